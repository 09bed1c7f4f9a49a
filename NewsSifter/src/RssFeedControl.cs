/*
 * Tab page that lists feed headers in a details view and turns user actions into events. Selecting
 * a row raises ShowSummary, double-clicking raises ShowArticle, Delete raises DontLike, the
 * context menu raises GetHeaders with this tab's Feeds, and resizing a column reports its index
 * and new width. Rows are read back through their Tag as RssLVItem, and that Tag is what a drag
 * carries. ShowItems, ClearItems and SetColumnWidth marshal onto the UI thread when called from
 * another thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MELDEVIK.Frameworks;
using System.Drawing;
using RSSFeed;
using MELDEVIK.Controls;

namespace NewsSifter
{
    public partial class RssFeedControl : MELDEVIKTabPage
    {
        private List<RssFeed> _feeds = new List<RssFeed>();
        /// <summary>
        /// Lets AddListViewItems go through Invoke when ShowItems runs off the UI thread.
        /// </summary>
        private delegate void AddFeedHeaders(ListViewItem[] items);
        /// <summary>
        /// Point of the last press in list coordinates; MouseMove measures drag distance from it.
        /// </summary>
        private Point _mousePoint = Point.Empty;

        public event EventHandler<EventArgs<RssHeader>> ShowSummary;
        protected virtual void OnShowSummary(EventArgs<RssHeader> e)
        {
            if (ShowSummary != null)
                ShowSummary(this, e);
        }
        public event EventHandler<EventArgs<RssHeader>> ShowArticle;
        protected virtual void OnShowArticle(EventArgs<RssHeader> e)
        {
            if (ShowArticle != null)
                ShowArticle(this, e);
        }
        public event EventHandler<EventArgs<RssHeader>> DontLike;
        protected virtual void OnDontLike(EventArgs<RssHeader> e)
        {
            if (DontLike != null)
                DontLike(this, e);
        }
        public event EventHandler<EventArgs<List<RssFeed>>> GetHeaders;
        protected virtual void OnGetHeaders(EventArgs<List<RssFeed>> e)
        {
            if (GetHeaders != null)
                GetHeaders(this, e);
        }
        public event EventHandler<EventArgs<KeyValuePair<int,int>>> ColumnSizeChanged;
        protected virtual void OnColumnSizeChanged(EventArgs<KeyValuePair<int,int>> e)
        {
            if (ColumnSizeChanged != null)
                ColumnSizeChanged(this, e);
        }

        /// <summary>
        /// Returns the tab's own list, not a copy: the main form adds feeds to it, and GetHeaders
        /// hands out this same list.
        /// </summary>
        public List<RssFeed> Feeds
        {
            get { return _feeds; }
        }
        public RssFeedControl()
        {
            InitializeComponent();
            Closeable = false;
        }
        /// <summary>
        /// MultiSelect is off, so each change raises at most one ShowSummary; a change that clears
        /// the selection raises none.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach(ListViewItem item in listView1.SelectedItems)
            {
                RssLVItem rss = item.Tag as RssLVItem;
                OnShowSummary(new EventArgs<RssHeader>(rss.RssHeader));
            }
        }
        /// <summary>
        /// The main form marks the item read and opens the article in a new tab.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            foreach(ListViewItem item in listView1.SelectedItems)
            {
                RssLVItem rss = item.Tag as RssLVItem;
                OnShowArticle(new EventArgs<RssHeader>(rss.RssHeader));
            }
        }
        private void getHeadersMenuItem_Click(object sender, EventArgs e)
        {
            OnGetHeaders(new EventArgs<List<RssFeed>>(Feeds));
        }
        /// <summary>
        /// For example, dragging the Name column to 400 pixels reports the pair (1, 400).
        /// </summary>
        private void listView1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Save to EventArgs the Widths
            OnColumnSizeChanged(new EventArgs<KeyValuePair<int, int>>(
                new KeyValuePair<int, int>(e.ColumnIndex, listView1.Columns[e.ColumnIndex].Width)));
        }
        /// <summary>
        /// Setting Width raises ColumnWidthChanged again, but the main form stores the width before
        /// passing it to the other tabs, so that repeat finds it already stored and stops.
        /// </summary>
        public void SetColumnWidth(int index, int width)
        {
            if (InvokeRequired)
            {
                Invoke(new TwoArgumentDelegate<int, int>(SetColumnWidth), index, width);
                return;
            }
            listView1.Columns[index].Width = width;
        }
        /// <summary>
        /// Appends rows without clearing the list; with filterResults only liked items are listed.
        /// The rows are built on the calling thread, and only the AddRange runs on the UI thread.
        /// An exception is shown in a message box rather than passed to the caller.
        /// </summary>
        public void ShowItems(ArrayList items, bool filterResults)
        {
            try
            {
                List<ListViewItem> lvItems = new List<ListViewItem>();
                foreach (RssLVItem item in items)
                {
                    if(!filterResults ||
                        item.IsLiked)
                        lvItems.Add(item.GetLVItem());
                }

                if (InvokeRequired)
                {
                    AddFeedHeaders d = new AddFeedHeaders(AddListViewItems);
                    Invoke(d, new object[] { lvItems.ToArray() });
                    return;
                }
                else
                    AddListViewItems(lvItems.ToArray());
            }
            catch (Exception e)
            { MessageBox.Show(e.ToString()); }
        }
        /// <summary>
        /// Removes the first row whose Tag equals the item; does nothing when no row matches.
        /// </summary>
        public void RemoveItem(RssLVItem item)
        {
            foreach (ListViewItem listItem in listView1.Items)
            {
                if (listItem.Tag.Equals(item))
                {
                    listView1.Items.Remove(listItem); break;
                }
            }
        }

        /// <summary>
        /// Marshals onto the UI thread the same way, then empties the list.
        /// </summary>
        public void ClearItems()
        {
            if (InvokeRequired)
            {
                Invoke(new VoidFunction(ClearItems));
                return;
            }
            listView1.Items.Clear();
        }
        private void AddListViewItems(ListViewItem[] items)
        {
            listView1.Items.AddRange(items);
        }

        /// <summary>
        /// This method removes no row itself; that is left to the DontLike handlers.
        /// </summary>
        private void listView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                foreach (ListViewItem item in listView1.SelectedItems)
                {
                    if (item.Tag is RssLVItem)
                        OnDontLike(new EventArgs<RssHeader>((item.Tag as RssLVItem).RssHeader));
                }
                // After a Delete, the first row is selected when rows exist. That raises
                // SelectedIndexChanged and so ShowSummary.
                if (listView1.Items.Count > 0)
                {
                    listView1.Items[0].Selected = true;
                }
            }
        }

        /// <summary>
        /// Set at MouseDown and cleared at MouseUp or when a drag starts; a drag can only start while it is true.
        /// </summary>
        bool _mouseDown;
        private void listView1_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
        }

        /// <summary>
        /// A drag starts only while the button is held and the pointer has moved more than the
        /// system drag size from the press on either axis. For example, with a 4 by 4 drag size, a
        /// move of 5 pixels on one axis is enough. Exactly one row must be selected. Clearing the
        /// flag first stops later moves from starting a second drag.
        /// </summary>
        private void listView1_MouseMove(object sender, MouseEventArgs e)
        {
            int xMove = Math.Abs(e.X - _mousePoint.X);
            int yMove = Math.Abs(e.Y - _mousePoint.Y);
            if (_mouseDown)
            {
                if (xMove > SystemInformation.DragSize.Width || yMove > SystemInformation.DragSize.Height)
                {
                    if (listView1.SelectedItems.Count == 1)
                    {
                        _mouseDown = false;
                        // The category tree accepts this data when it is an RssLVItem.
                        DoDragDrop(listView1.SelectedItems[0].Tag, DragDropEffects.Move);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a possible drag and records where it began.
        /// </summary>
        private void listView1_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseDown = true;
            _mousePoint = e.Location;
        }
    }
}
