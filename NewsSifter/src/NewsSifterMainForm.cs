using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Funct;
using Lex;
using MELDEVIK.Controls;
using MELDEVIK.Frameworks;
using NewsSifter.Properties;
using RSSFeed;

namespace NewsSifter
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);

            // Disposing the context removes the tray icon once the message loop has ended.
            using (NewsSifterApplicationContext context = new NewsSifterApplicationContext())
                Application.Run(context);
        }
    }
    public class NewsSifterApplicationContext  : ApplicationContext
    {
        private NewsSifterStartCommand _cmd;
        public NewsSifterApplicationContext()
        {
            _cmd = new NewsSifterStartCommand(new NewsSifterMainForm());
            _cmd.Do();
            
        }
        /// <summary>
        /// Hides the notifier while the message loop still runs, before the base call ends it.
        /// </summary>
        protected override void ExitThreadCore()
        {
            _cmd.HideNotifier();
            base.ExitThreadCore();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _cmd.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The main window: a tab for each feed in Feeds\*.url, the category tree and the summary
    /// pane, joined to one Functionality and one Options dialog for the program's life.
    /// </summary>
    public partial class NewsSifterMainForm : Form
    {
        private readonly Functionality _functionality = new Functionality();
        private readonly Options _options = new Options();
        private readonly Dictionary<RssFeed, RssFeedControl> _feedTabs = new Dictionary<RssFeed, RssFeedControl>();
        // The items each feed lists now, and every listed item by its header.
        private readonly Dictionary<RssFeed, ArrayList> _listed = new Dictionary<RssFeed, ArrayList>();
        private readonly Dictionary<RssHeader, RssLVItem> _items = new Dictionary<RssHeader, RssLVItem>();

        private static string FeedsFolder
        {
            get { return Path.Combine(Application.StartupPath, "Feeds"); }
        }

        public NewsSifterMainForm()
        {
            InitializeComponent();
            // Image 0 marks a read item and 1 an unread one, as RssLVItem sets them.
            _treeImages.Images.Add(new Bitmap(16, 16));
            _treeImages.Images.Add(new Bitmap(16, 16));
            _functionality.FeedFinished += new ArticlesToAdd(Functionality_FeedFinished);
            Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
            _options.Apply += new EventHandler(Options_Apply);
            _options.CleanDB += delegate { _functionality.ClearDatabase(); };
            _options.DCleanDB += delegate { _functionality.DeepCleanDatabase(); };
            _options.FeedAdded += new EventHandler<EventArgs<string>>(Options_FeedAdded);
            _options.FeedRemoved += new EventHandler<EventArgs<string>>(Options_FeedRemoved);

            Directory.CreateDirectory(FeedsFolder);
            foreach (string file in Directory.GetFiles(FeedsFolder, "*.url"))
                AddFeed(new RssFeed(file, true));

            // Deserialize applies what options.ini holds; with no file yet, the defaults are applied.
            if (File.Exists("options.ini"))
                _options.Deserialize();
            else
                Options_Apply(_options, EventArgs.Empty);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            SplashScreen<SplashScreen>.Instance.CloseSplashScreen();
            if (_options.AutoGetHeaders)
                _functionality.GetAllHeaders();
        }

        /// <summary>
        /// With MinimizeOnClose the user's close only hides the window, which the tray brings back.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_options.MinimizeOnClose && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (e.CloseReason != CloseReason.ApplicationExitCall)
                new ExitApplicationCommand().Do();
        }

        /// <summary>
        /// Every ending passes Application.Exit, which raises ApplicationExit once, under Mono too,
        /// where FormClosed is not raised on exit; a connection the program dialled is hung up here.
        /// </summary>
        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            Application.ApplicationExit -= new EventHandler(Application_ApplicationExit);
            if (_functionality.StartedConnection)
                Functionality.InternetDisconnect();
        }

        private void AddFeed(RssFeed feed)
        {
            _functionality.AddFeed(feed);
            RssFeedControl tab = new RssFeedControl();
            tab.Text = feed.Title;
            tab.Feeds.Add(feed);
            tab.ShowSummary += new EventHandler<EventArgs<RssHeader>>(FeedTab_ShowSummary);
            tab.ShowArticle += new EventHandler<EventArgs<RssHeader>>(FeedTab_ShowArticle);
            tab.DontLike += new EventHandler<EventArgs<RssHeader>>(FeedTab_DontLike);
            tab.GetHeaders += delegate(object sender, EventArgs<List<RssFeed>> e) { _functionality.GetHeaders(e.Value.ToArray()); };
            string[] widths = Settings.Default.ColumnWidths.Split(',');
            for (int i = 0; i < widths.Length; i++)
                tab.SetColumnWidth(i, int.Parse(widths[i]));
            tab.ColumnSizeChanged += new EventHandler<EventArgs<KeyValuePair<int, int>>>(FeedTab_ColumnSizeChanged);
            _feedTabs[feed] = tab;
            _tabs.TabPages.Add(tab);
        }

        private void GetHeadersButton_Click(object sender, EventArgs e)
        {
            _functionality.GetAllHeaders();
        }

        /// <summary>
        /// Called on a pool thread; the feed's items replace its earlier ones on the UI thread.
        /// </summary>
        private void Functionality_FeedFinished(FeedEventArgs args, ArrayList items)
        {
            Invoke(new TwoArgumentDelegate<RssFeed, ArrayList>(ListItems), args.Feed, items);
        }

        private void ListItems(RssFeed feed, ArrayList items)
        {
            RssFeedControl tab;
            if (!_feedTabs.TryGetValue(feed, out tab))
                return;
            ForgetItems(feed);
            tab.ClearItems();
            tab.ShowItems(items, _functionality.Filter);
            ArrayList listed = new ArrayList();
            foreach (RssLVItem item in items)
            {
                if (_functionality.Filter && !item.IsLiked)
                    continue;
                listed.Add(item);
                _items[item.RssHeader] = item;
                item.CategoryChanged += new EventHandler(Item_CategoryChanged);
                PlaceInTree(item);
            }
            _listed[feed] = listed;
        }

        private void ForgetItems(RssFeed feed)
        {
            ArrayList listed;
            if (!_listed.TryGetValue(feed, out listed))
                return;
            foreach (RssLVItem item in listed)
            {
                item.CategoryChanged -= new EventHandler(Item_CategoryChanged);
                item.RemoveFromTree();
                _items.Remove(item.RssHeader);
            }
            _listed.Remove(feed);
        }

        #region Articles

        private void FeedTab_ShowSummary(object sender, EventArgs<RssHeader> e)
        {
            _summary.Text = e.Value.Title + Environment.NewLine + Environment.NewLine
                + new Lexer().HtmlStrip(e.Value.Description);
        }

        private void FeedTab_ShowArticle(object sender, EventArgs<RssHeader> e)
        {
            RssLVItem item;
            if (_items.TryGetValue(e.Value, out item))
                item.IsRead = true;
            _functionality.Like(e.Value);
            RssDetails details = new RssDetails();
            details.RssHeader = e.Value;
            _tabs.TabPages.Add(details);
            _tabs.SelectedTab = details;
        }

        private void FeedTab_DontLike(object sender, EventArgs<RssHeader> e)
        {
            _functionality.DontLike(e.Value);
            RssLVItem item;
            if (_items.TryGetValue(e.Value, out item))
            {
                item.CategoryChanged -= new EventHandler(Item_CategoryChanged);
                item.RemoveFromAllLists();
                _items.Remove(e.Value);
            }
        }

        /// <summary>
        /// Keeps the new width for the feed tabs to come and the runs to come, and gives it to the
        /// other tabs now; a width already kept is not handed on again.
        /// </summary>
        private void FeedTab_ColumnSizeChanged(object sender, EventArgs<KeyValuePair<int, int>> e)
        {
            string[] widths = Settings.Default.ColumnWidths.Split(',');
            string width = e.Value.Value.ToString();
            if (widths[e.Value.Key] == width)
                return;
            widths[e.Value.Key] = width;
            Settings.Default.ColumnWidths = string.Join(",", widths);
            Settings.Default.Save();
            foreach (RssFeedControl tab in _feedTabs.Values)
                if (tab != sender)
                    tab.SetColumnWidth(e.Value.Key, e.Value.Value);
        }

        #endregion

        #region Category tree

        /// <summary>
        /// Lists the Options' categories as the tree's top nodes; with categorizing on, the listed
        /// items are classified again and so placed under them.
        /// </summary>
        private void ShowCategories()
        {
            foreach (RssLVItem item in _items.Values)
                item.RemoveFromTree();
            _categoryTree.Nodes.Clear();
            foreach (string category in _options.GetCatItems())
                _categoryTree.Nodes.Add(category, category);
            if (_functionality.Categorize)
                _functionality.UpdateCategories(new List<RssLVItem>(_items.Values).ToArray());
        }

        private void Item_CategoryChanged(object sender, EventArgs e)
        {
            PlaceInTree((RssLVItem)sender);
        }

        /// <summary>
        /// With categorizing on, the item's node goes under its category's node, or under
        /// "Undefined" when no node has that name.
        /// </summary>
        private void PlaceInTree(RssLVItem item)
        {
            item.RemoveFromTree();
            if (!_functionality.Categorize)
                return;
            TreeNode category = _categoryTree.Nodes[item.CategoryID ?? ""] ?? _categoryTree.Nodes["Undefined"];
            if (category != null)
                category.Nodes.Add(item.GetTreeItem());
        }

        private void CategoryTree_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(typeof(RssLVItem)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// An item dropped on a category, or on an item under one, takes that category and the
        /// Functionality learns it.
        /// </summary>
        private void CategoryTree_DragDrop(object sender, DragEventArgs e)
        {
            RssLVItem item = e.Data.GetData(typeof(RssLVItem)) as RssLVItem;
            TreeNode node = _categoryTree.GetNodeAt(_categoryTree.PointToClient(new Point(e.X, e.Y)));
            if (item == null || node == null)
                return;
            if (node.Parent != null)
                node = node.Parent;
            item.CategoryID = node.Text;
            _functionality.ArticalCategory(node.Text, item.RssHeader);
        }

        #endregion

        #region Options

        private void OptionsButton_Click(object sender, EventArgs e)
        {
            _options.Words = _functionality.NumWords();
            _options.Articles = _functionality.NumArticles();
            _options.Show();
            _options.Activate();
        }

        private void Options_Apply(object sender, EventArgs e)
        {
            _functionality.Filter = _options.Filtered;
            _functionality.Categorize = _options.CategorizeResults;
            _functionality.AutoDial = _options.AutoDial;
            _timer.Interval = _options.AutoGetMinutes * 60000;
            _timer.Enabled = _options.AutoGetHeaders;
            ShowCategories();
            _options.Serialize();
        }

        /// <summary>
        /// Asks for the new feed's address, writes it as Feeds\name.url, gives it a tab and
        /// retrieves it.
        /// </summary>
        private void Options_FeedAdded(object sender, EventArgs<string> e)
        {
            string address = QuestionBox.Show("Address of Rss Feed", "What is the address of the feed?");
            if (string.IsNullOrEmpty(e.Value) || string.IsNullOrEmpty(address))
                return;
            string file = Path.Combine(FeedsFolder, e.Value + ".url");
            File.WriteAllText(file, "[InternetShortcut]\r\nURL=" + address + "\r\n");
            RssFeed feed = new RssFeed(file, true);
            AddFeed(feed);
            _functionality.GetHeaders(feed);
        }

        private void Options_FeedRemoved(object sender, EventArgs<string> e)
        {
            File.Delete(e.Value);
            string name = Path.GetFileNameWithoutExtension(e.Value.Replace('\\', Path.DirectorySeparatorChar));
            foreach (KeyValuePair<RssFeed, RssFeedControl> pair in _feedTabs)
            {
                if (pair.Key.Title == name)
                {
                    _functionality.RemoveFeed(pair.Key);
                    ForgetItems(pair.Key);
                    _tabs.TabPages.Remove(pair.Value);
                    _feedTabs.Remove(pair.Key);
                    break;
                }
            }
        }

        #endregion
    }
}
