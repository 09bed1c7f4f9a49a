using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace RSSFeed
{
    /// <summary>
    /// Maps a news item to the <see cref="ListViewItem"/> and <see cref="TreeNode"/> entries that show it.
    /// </summary>
    /// <remarks>
    /// Creates an object to deal with a mapping between a <see cref="RSSFeed.RssHeader"/>
    /// and the <see cref="System.Windows.Forms.ListViewItem"/> and <see cref="System.Windows.Forms.TreeNode"/>
    /// entries created for it.  It keeps a reference to these objects, and contains properties that
    /// allow access to data like if the newsItem is IsLiked/Dislike or IsRead/Unread.
    /// </remarks>
    public class RssLVItem
    {
        /// <summary>
        /// These three events are raised with this item as the sender and EventArgs.Empty as the
        /// arguments.
        /// </summary>
        public event EventHandler LikedChanged;
        public event EventHandler CategoryChanged;
        public event EventHandler ReadChanged;
        private bool _isRead;
        private string _catagoryID;
        private RssHeader _rssHeader;
        private TreeNode _treeNode;

        /// <summary>
        /// Every list view row made by GetLVItem stays in this list so that read-state changes and
        /// removal reach all of them.
        /// </summary>
        List<ListViewItem> _lvItems = new List<ListViewItem>();

        protected virtual void OnLikedChanged(EventArgs e)
        {
            if (LikedChanged != null)
            {
                LikedChanged(this, e);
            }
        }

        protected virtual void OnCategoryChanged(EventArgs e)
        {
            if (CategoryChanged != null)
            {
                CategoryChanged(this, e);
            }
        }

        protected virtual void OnReadChanged(EventArgs e)
        {
            if (ReadChanged != null)
            {
                ReadChanged(this, e);
            }
            // Image index 0 marks read and 1 marks unread, and this must match the values set in
            // GetTreeItem.
            if (_treeNode != null)
            {
                _treeNode.ImageIndex = IsRead ? 0 : 1;
                _treeNode.SelectedImageIndex = _treeNode.ImageIndex;
            }
            foreach(ListViewItem lvsi in _lvItems)
            {
                // Only the first column holds the read state, so its Yes/No text is rewritten on
                // every row made for this item.
                lvsi.Text = IsRead ? "Yes" : "No"; 
            }
        }
        /// <summary>
        /// Get or set the "Like" value.
        /// </summary>
        public bool IsLiked
        {
            get
            {
                return _isLiked;
            }
            set
            {
                // The event fires only when the value actually changes, so setting the same value
                // raises nothing.
                if (value != _isLiked)
                {
                    _isLiked = value;
                    OnLikedChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Get or set the "Read" value.
        /// </summary>
        public bool IsRead
        {
            get
            {
                return _isRead;
            }
            set
            {
                if (value != _isRead)
                {
                    _isRead = value;
                    OnReadChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// An item defaults to liked, but both constructors overwrite this value.
        /// </summary>
        private bool _isLiked = true;
        /// <summary>
        /// Get or set the News Category.
        /// </summary>
        public string CategoryID
        {
            get
            {
                return _catagoryID;
            }
            set
            {
                _catagoryID = value;
                // Unlike IsLiked and IsRead, this raises CategoryChanged on every assignment, even
                // when the value is unchanged.
                OnCategoryChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Get a reference to the <see cref="RSSFeed.RssHeader"/>.
        /// </summary>
        public RssHeader RssHeader
        {
            get
            {
                return _rssHeader;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="it">Header to associate with this item.</param>
        /// <param name="liked">Contains "Liked" value.</param>
        /// <param name="read">Contains "Read" value.</param>
        /// <param name="Catagory">Initial value for Catagory.</param>
        public RssLVItem(RssHeader it, bool liked, bool read, string Catagory)
        {
            // The constructors set the fields directly, so no change events fire and no rows or
            // tree nodes exist yet.
            _catagoryID = Catagory;
            _isLiked = liked;
            _rssHeader = it;
            _isRead = read;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="it">Header to associate with this item.</param>
        /// <param name="liked">Contains "Liked" value.</param>
        /// <param name="read">Contains "Read" value.</param>
        public RssLVItem(RssHeader it, bool liked, bool read)
        {
            // This shorter overload puts the item in the "Undefined" category.
            _catagoryID = "Undefined";
            _isLiked = liked;
            _rssHeader = it;
            _isRead = read;
        }
        /// <summary>
        /// Converts this object to a <see cref="System.Windows.Forms.ListViewItem"/>.
        /// </summary>
        /// <remarks>
        /// The "Read" column shows "Yes" or "No".
        /// The returned <c>ListViewItem</c> is kept so that later changes can update or remove it.
        /// </remarks>
        /// <returns>Returns the created ListViewItem.</returns>
        public ListViewItem GetLVItem()
        {
            // Each call creates and keeps a new row, so calling this twice puts the item in two
            // rows that are updated together.
            ListViewItem lvsi = new ListViewItem(IsRead ? "Yes" : "No");
            lvsi.SubItems.Add(RssHeader.Title);
            lvsi.SubItems.Add(RssHeader["date"]);
            lvsi.Tag = this;
            _lvItems.Add(lvsi);
            return lvsi;
        }
        public TreeNode GetTreeItem()
        {
            // Only one tree node is ever created and then reused, until RemoveFromTree clears it.
            if(_treeNode == null)
            {
                _treeNode = new TreeNode(RssHeader.Title);
                _treeNode.Tag = this;
                _treeNode.ImageIndex = IsRead ? 0 : 1;
                _treeNode.SelectedImageIndex = _treeNode.ImageIndex;
            }
            return _treeNode;
        }

        public void RemoveFromTree()
        {
            if (_treeNode != null && _treeNode.Parent != null)
            {
                _treeNode.Parent.Nodes.Remove(_treeNode);
            }
            // The reference is cleared even when the node had no parent, so the next GetTreeItem
            // builds a new node.
            _treeNode = null;
        }

        public void RemoveFromRssList()
        {
            foreach(ListViewItem lvsi in _lvItems)
            {
                RemoveItemFromRssControls(lvsi);
            }
        }

        private void RemoveItemFromRssControls(ListViewItem item)
        {
            if (item.ListView != null)
            {
                // When called from a thread other than the one that owns the list view, the
                // removal is sent to the UI thread and run there.
                if (item.ListView.InvokeRequired)
                {
                    item.ListView.Invoke(new MELDEVIK.Frameworks.OneArgumentDelegate<ListViewItem>(RemoveItemFromRssControls), item);
                }
                else
                {
                    item.ListView.Items.Remove(item);
                }
            }
        }

        public void RemoveFromAllLists()
        {
            RemoveFromTree();
            RemoveFromRssList();
        }
    }
}
