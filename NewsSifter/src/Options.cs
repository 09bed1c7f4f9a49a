/*
 * A settings dialog whose controls hold the settings: each property reads or writes a check box,
 * the minutes spinner or the category list directly, so the form keeps no separate copy of those
 * values. Serialize writes seven values by position to options.ini with a SoapFormatter, and
 * Deserialize reads them back by the same positions, replaces the category list and then raises
 * Apply. The buttons act through events (Apply, CleanDB, DCleanDB, FeedAdded, FeedRemoved) that
 * other code handles. The feed list is rebuilt from the .url files in the Feeds folder each time
 * the form becomes visible and after a feed is added or removed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using MELDEVIK.Frameworks;

namespace NewsSifter
{
    /// <summary>
    /// Displays saved options.
    /// </summary>
    public class Options : Form
    {
        /// <summary>
        /// Raised by the Apply and Ok buttons and at the end of a Deserialize that succeeds;
        /// handlers read the property values at that moment.
        /// </summary>
        public event EventHandler Apply;

        /// <summary>
        /// Raises the <see cref="Apply">Apply</see>
        /// event if appropriate.
        /// </summary>
        protected virtual void OnApply()
        {
            if (Apply != null)
            {
                Apply(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised only after the user answers Yes to the "Reset Values" prompt.
        /// </summary>
        public event EventHandler CleanDB;

        /// <summary>
        /// Raises the <see cref="CleanDB">CleanDB</see> event
        /// if appropriate.
        /// </summary>
        protected virtual void OnCleanDB()
        {
            if (CleanDB != null)
            {
                CleanDB(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised only after the user answers Yes to the "Remove All" prompt.
        /// </summary>
        public event EventHandler DCleanDB;

        /// <summary>
        /// Raises the <see cref="DCleanDB">DCleanDB</see> event
        /// if appropriate.
        /// </summary>
        protected virtual void OnDCleanDB()
        {
            if (DCleanDB != null)
            {
                DCleanDB(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Carries the full path StartupPath\Feeds\name.url. The form does not delete the file
        /// itself; it re-reads the folder after raising this, so the list shows whatever the
        /// handler did.
        /// </summary>
        public event EventHandler<EventArgs<string>> FeedRemoved;

        /// <summary>
        /// Raises the <see cref="FeedRemoved">FeedRemoved</see>
        /// event if appropriate.
        /// </summary>
        /// <param name="e">The file path of the feed to remove.</param>
        protected virtual void OnFeedRemoved(EventArgs<string> e)
        {
            if (FeedRemoved != null)
            {
                FeedRemoved(this, e);
            }
        }

        /// <summary>
        /// Carries the name exactly as typed. Creating the feed file is left to handlers, and the
        /// folder is re-read afterwards.
        /// </summary>
        public event EventHandler<EventArgs<string>> FeedAdded;
        
        /// <summary>
        /// Raises the <see cref="FeedAdded">FeedAdded</see> event if
        /// appropriate.
        /// </summary>
        /// <param name="e">The name of the feed the user wishes to add.</param>
        protected virtual void OnFeedAdded(EventArgs<string> e)
        {
            if (FeedAdded != null)
            {
                FeedAdded(this, e);
            }
        }

        /// <summary>
        /// words and articles back Words and Articles for display only; Serialize does not store
        /// them.
        /// </summary>
        private int words;
        private int articles;
        private GroupBox settingsBox;
        private CheckBox filterBox;
        private GroupBox groupBox1;
        private Button cleanDB;
        private Button dcleanDB;
        private Label label1;
        private Label label2;
        private Label numWords;
        private Label numArts;
        private CheckBox autoDialBox;
        private GroupBox groupBox2;
        private Button _deleteCategoryButton;
        private Button _addCategoryButton;
        private ListBox CatListBox;
        private CheckBox categorizeBox;
        private GroupBox _feedGroupBox;
        private ListBox _feeds;
        private Button _addFeedButton;
        private Button _deleteFeedButton;
        private TableLayoutPanel tableLayoutPanel1;
        private Button okBut;
        private Button appBut;
        private Button canBut;
        private Label label3;
        private NumericUpDown _headerMinutes;
        private CheckBox _autoGetHeaders;
        private Label label4;
        private CheckBox _minimizeOnCloseCheckbox;
        private System.ComponentModel.Container components = null;

        public Options()
        {
            InitializeComponent();
        }

        /// <summary>
        /// options.ini is a relative path, so it resolves against the current directory.
        /// FileMode.Create empties any existing file first. The array order must match the indexes
        /// 0 to 6 that Deserialize reads.
        /// </summary>
        public void Serialize()
        {
            IFormatter formatter = new SoapFormatter();
            Stream stream = new FileStream("options.ini", FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            // One envelope holding all seven values, in the order Deserialize reads them.
            formatter.Serialize(stream, new object[] { AutoDial, Filtered, AutoGetHeaders, AutoGetMinutes,
                MinimizeOnClose, CategorizeResults, GetCatItems() });
            stream.Close();
        }

        /// <summary>
        /// Any failure, such as a missing file, a different array shape or a bad cast, is
        /// swallowed. Properties assigned before the failure keep their new values, and Apply is
        /// not raised.
        /// </summary>
        public void Deserialize()
        {
            try
            {
                IFormatter formatter = new SoapFormatter();
                object[] values;
                // Closed however reading ends, so a damaged file can still be written over.
                using (Stream stream = new FileStream("options.ini", FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                    values = (object[])formatter.Deserialize(stream);
                AutoDial = (bool) values[0];
                Filtered = (bool) values[1];
                AutoGetHeaders = (bool)values[2];
                // The spinner throws outside 1 to 1440. For example, a stored 0 throws here, so
                // MinimizeOnClose, CategorizeResults and the categories keep their current values
                // and Apply is skipped.
                AutoGetMinutes = (int)values[3]; 
                MinimizeOnClose = (bool)values[4]; 
                CategorizeResults = (bool) values[5];
                object[] categories = (object[])values[6];
                // Clearing first makes the stored list replace the designer's default categories
                // rather than add to them.
                CatListBox.Items.Clear();
                CatListBox.Items.AddRange(categories);
                OnApply();
            }
            catch{}
        }

        public bool Filtered
        {
            get
            {
                return filterBox.Checked;
            }

            set
            {
                filterBox.Checked = value;
            }
        }

        /// <summary>
        /// The setter also shows the number in the numWords label; the caller supplies the value.
        /// </summary>
        public int Words
        {
            get
            {
                return words;
            }

            set
            {
                words = value;
                numWords.Text = words.ToString();
            }
        }

        public int Articles
        {
            get
            {
                return articles;
            }

            set
            {
                articles = value;
                numArts.Text = articles.ToString();
            }
        }

        public bool AutoDial
        {
            get
            {
                return autoDialBox.Checked;
            }

            set
            {
                autoDialBox.Checked = value;
            }
        }

        public bool CategorizeResults
        {
            get
            {
                return categorizeBox.Checked;
            }

            set
            {
                categorizeBox.Checked = value;
            }
        }

        public bool AutoGetHeaders
        {
            get
            {
                return _autoGetHeaders.Checked;
            }

            set
            {
                _autoGetHeaders.Checked = value;
            }
        }

        /// <summary>
        /// The spinner's range is 1 to 1440, as set in InitializeComponent, and its decimal value
        /// is truncated to an int.
        /// </summary>
        public int AutoGetMinutes
        {
            get
            {
                return (int) _headerMinutes.Value;
            }

            set
            {
                _headerMinutes.Value = value;
            }
        }

        public bool MinimizeOnClose
        {
            get
            {
                return _minimizeOnCloseCheckbox.Checked;
            }

            set
            {
                _minimizeOnCloseCheckbox.Checked = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            settingsBox = new GroupBox();
            label4 = new Label();
            label3 = new Label();
            _headerMinutes = new NumericUpDown();
            _autoGetHeaders = new CheckBox();
            _feedGroupBox = new GroupBox();
            _addFeedButton = new Button();
            _deleteFeedButton = new Button();
            _feeds = new ListBox();
            categorizeBox = new CheckBox();
            groupBox2 = new GroupBox();
            _addCategoryButton = new Button();
            _deleteCategoryButton = new Button();
            CatListBox = new ListBox();
            autoDialBox = new CheckBox();
            groupBox1 = new GroupBox();
            numArts = new Label();
            numWords = new Label();
            label2 = new Label();
            label1 = new Label();
            dcleanDB = new Button();
            cleanDB = new Button();
            filterBox = new CheckBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            okBut = new Button();
            appBut = new Button();
            canBut = new Button();
            _minimizeOnCloseCheckbox = new CheckBox();
            settingsBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_headerMinutes)).BeginInit();
            _feedGroupBox.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // settingsBox
            // 
            settingsBox.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            settingsBox.Controls.Add(_minimizeOnCloseCheckbox);
            settingsBox.Controls.Add(label4);
            settingsBox.Controls.Add(label3);
            settingsBox.Controls.Add(_headerMinutes);
            settingsBox.Controls.Add(_autoGetHeaders);
            settingsBox.Controls.Add(_feedGroupBox);
            settingsBox.Controls.Add(categorizeBox);
            settingsBox.Controls.Add(groupBox2);
            settingsBox.Controls.Add(autoDialBox);
            settingsBox.Controls.Add(groupBox1);
            settingsBox.Controls.Add(filterBox);
            settingsBox.Location = new Point(8, 0);
            settingsBox.Name = "settingsBox";
            settingsBox.Size = new Size(296, 572);
            settingsBox.TabIndex = 1;
            settingsBox.TabStop = false;
            settingsBox.Text = "Settings";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(27, 166);
            label4.Name = "label4";
            label4.Size = new Size(34, 13);
            label4.TabIndex = 9;
            label4.Text = "Every";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(144, 167);
            label3.Name = "label3";
            label3.Size = new Size(44, 13);
            label3.TabIndex = 8;
            label3.Text = "Minutes";
            // 
            // _headerMinutes
            // 
            _headerMinutes.Location = new Point(63, 165);
            _headerMinutes.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            _headerMinutes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            _headerMinutes.Name = "_headerMinutes";
            _headerMinutes.Size = new Size(75, 20);
            _headerMinutes.TabIndex = 7;
            _headerMinutes.TextAlign = HorizontalAlignment.Right;
            _headerMinutes.ThousandsSeparator = true;
            _headerMinutes.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _autoGetHeaders
            // 
            _autoGetHeaders.AutoSize = true;
            _autoGetHeaders.Checked = true;
            _autoGetHeaders.CheckState = CheckState.Checked;
            _autoGetHeaders.Location = new Point(8, 141);
            _autoGetHeaders.Name = "_autoGetHeaders";
            _autoGetHeaders.Size = new Size(174, 17);
            _autoGetHeaders.TabIndex = 6;
            _autoGetHeaders.Text = "Automatically Retrieve Headers";
            _autoGetHeaders.UseVisualStyleBackColor = true;
            _autoGetHeaders.CheckedChanged += new EventHandler(_autoGetHeaders_CheckedChanged);
            // 
            // _feedGroupBox
            // 
            _feedGroupBox.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            _feedGroupBox.Controls.Add(_addFeedButton);
            _feedGroupBox.Controls.Add(_deleteFeedButton);
            _feedGroupBox.Controls.Add(_feeds);
            _feedGroupBox.Location = new Point(8, 313);
            _feedGroupBox.Name = "_feedGroupBox";
            _feedGroupBox.Size = new Size(280, 127);
            _feedGroupBox.TabIndex = 5;
            _feedGroupBox.TabStop = false;
            _feedGroupBox.Text = "Feeds";
            // 
            // _addFeedButton
            // 
            _addFeedButton.Location = new Point(192, 20);
            _addFeedButton.Name = "_addFeedButton";
            _addFeedButton.Size = new Size(75, 23);
            _addFeedButton.TabIndex = 4;
            _addFeedButton.Text = "Add";
            _addFeedButton.Click += new EventHandler(AddFeedButton_Click);
            // 
            // _deleteFeedButton
            // 
            _deleteFeedButton.Location = new Point(192, 49);
            _deleteFeedButton.Name = "_deleteFeedButton";
            _deleteFeedButton.Size = new Size(75, 23);
            _deleteFeedButton.TabIndex = 3;
            _deleteFeedButton.Text = "Delete";
            _deleteFeedButton.Click += new EventHandler(DeleteFeedButton_Click);
            // 
            // _feeds
            // 
            _feeds.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            _feeds.FormattingEnabled = true;
            _feeds.Location = new Point(8, 20);
            _feeds.Name = "_feeds";
            _feeds.Size = new Size(171, 95);
            _feeds.TabIndex = 0;
            // 
            // categorizeBox
            // 
            categorizeBox.Location = new Point(8, 54);
            categorizeBox.Name = "categorizeBox";
            categorizeBox.Size = new Size(227, 16);
            categorizeBox.TabIndex = 4;
            categorizeBox.Text = "Categorize News Items";
            // 
            // groupBox2
            // 
            groupBox2.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
            groupBox2.Controls.Add(_addCategoryButton);
            groupBox2.Controls.Add(_deleteCategoryButton);
            groupBox2.Controls.Add(CatListBox);
            groupBox2.Location = new Point(8, 446);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(280, 120);
            groupBox2.TabIndex = 3;
            groupBox2.TabStop = false;
            groupBox2.Text = "Categories";
            // 
            // _addCategoryButton
            // 
            _addCategoryButton.Location = new Point(192, 16);
            _addCategoryButton.Name = "_addCategoryButton";
            _addCategoryButton.Size = new Size(75, 23);
            _addCategoryButton.TabIndex = 2;
            _addCategoryButton.Text = "Add";
            _addCategoryButton.Click += new EventHandler(AddCategory_Click);
            // 
            // _deleteCategoryButton
            // 
            _deleteCategoryButton.Location = new Point(192, 45);
            _deleteCategoryButton.Name = "_deleteCategoryButton";
            _deleteCategoryButton.Size = new Size(75, 23);
            _deleteCategoryButton.TabIndex = 1;
            _deleteCategoryButton.Text = "Delete";
            _deleteCategoryButton.Click += new EventHandler(DeleteCategory_Click);
            // 
            // CatListBox
            // 
            CatListBox.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            CatListBox.Items.AddRange(new object[] {
            "Undefined",
            "Local News",
            "National News",
            "World News",
            "Tech News",
            "Entertainment",
            "Science and Health "});
            CatListBox.Location = new Point(8, 16);
            CatListBox.Name = "CatListBox";
            CatListBox.Size = new Size(171, 95);
            CatListBox.TabIndex = 0;
            // 
            // autoDialBox
            // 
            autoDialBox.Location = new Point(8, 76);
            autoDialBox.Name = "autoDialBox";
            autoDialBox.Size = new Size(280, 32);
            autoDialBox.TabIndex = 2;
            autoDialBox.Text = "Dial Default Connection When no Internet Connection Present";
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            groupBox1.Controls.Add(numArts);
            groupBox1.Controls.Add(numWords);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(dcleanDB);
            groupBox1.Controls.Add(cleanDB);
            groupBox1.Location = new Point(8, 195);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(280, 112);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Stored Information";
            // 
            // numArts
            // 
            numArts.Location = new Point(64, 48);
            numArts.Name = "numArts";
            numArts.Size = new Size(208, 23);
            numArts.TabIndex = 5;
            numArts.Text = "# of articles";
            // 
            // numWords
            // 
            numWords.Location = new Point(64, 24);
            numWords.Name = "numWords";
            numWords.Size = new Size(208, 23);
            numWords.TabIndex = 4;
            numWords.Text = "# of words";
            // 
            // label2
            // 
            label2.Location = new Point(16, 48);
            label2.Name = "label2";
            label2.Size = new Size(48, 23);
            label2.TabIndex = 3;
            label2.Text = "Articles:";
            // 
            // label1
            // 
            label1.Location = new Point(16, 24);
            label1.Name = "label1";
            label1.Size = new Size(48, 23);
            label1.TabIndex = 2;
            label1.Text = "Words:";
            // 
            // dcleanDB
            // 
            dcleanDB.Location = new Point(168, 80);
            dcleanDB.Name = "dcleanDB";
            dcleanDB.Size = new Size(96, 23);
            dcleanDB.TabIndex = 1;
            dcleanDB.Text = "Remove All";
            dcleanDB.Click += new EventHandler(dcleanDB_Click);
            // 
            // cleanDB
            // 
            cleanDB.Location = new Point(16, 80);
            cleanDB.Name = "cleanDB";
            cleanDB.Size = new Size(96, 23);
            cleanDB.TabIndex = 0;
            cleanDB.Text = "Reset Values";
            cleanDB.Click += new EventHandler(cleanDB_Click);
            // 
            // filterBox
            // 
            filterBox.Location = new Point(8, 24);
            filterBox.Name = "filterBox";
            filterBox.Size = new Size(112, 16);
            filterBox.TabIndex = 0;
            filterBox.Text = "Filter News Items";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(okBut, 0, 0);
            tableLayoutPanel1.Controls.Add(appBut, 1, 0);
            tableLayoutPanel1.Controls.Add(canBut, 2, 0);
            tableLayoutPanel1.Dock = DockStyle.Bottom;
            tableLayoutPanel1.Location = new Point(0, 572);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(314, 42);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // okBut
            // 
            okBut.Anchor = AnchorStyles.Right;
            okBut.Location = new Point(38, 9);
            okBut.Name = "okBut";
            okBut.Size = new Size(75, 23);
            okBut.TabIndex = 8;
            okBut.Text = "Ok";
            okBut.Click += new EventHandler(okBut_Click);
            // 
            // appBut
            // 
            appBut.Anchor = AnchorStyles.None;
            appBut.Location = new Point(119, 9);
            appBut.Name = "appBut";
            appBut.Size = new Size(75, 23);
            appBut.TabIndex = 9;
            appBut.Text = "Apply";
            appBut.Click += new EventHandler(appBut_Click);
            // 
            // canBut
            // 
            canBut.Anchor = AnchorStyles.Left;
            canBut.DialogResult = DialogResult.Cancel;
            canBut.Location = new Point(200, 9);
            canBut.Name = "canBut";
            canBut.Size = new Size(75, 23);
            canBut.TabIndex = 10;
            canBut.Text = "Cancel";
            canBut.Click += new EventHandler(canBut_Click);
            // 
            // _minimizeOnCloseCheckbox
            // 
            _minimizeOnCloseCheckbox.Location = new Point(8, 114);
            _minimizeOnCloseCheckbox.Name = "_minimizeOnCloseCheckbox";
            _minimizeOnCloseCheckbox.Size = new Size(280, 21);
            _minimizeOnCloseCheckbox.TabIndex = 10;
            _minimizeOnCloseCheckbox.Text = "Minimize to System Try when Close Clicked";
            // 
            // Options
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(314, 614);
            ControlBox = false;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(settingsBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            Name = "Options";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Options";
            TopMost = true;
            settingsBox.ResumeLayout(false);
            settingsBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_headerMinutes)).EndInit();
            _feedGroupBox.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);

        }


        private void appBut_Click(object sender, EventArgs e)
        {
            OnApply();
        }

        private void cleanDB_Click(object sender, EventArgs e)
        {
            if(MessageBox.Show("This will remove all filtering of articles.  Would you like to continue?", "Continue Clean?",
                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                OnCleanDB();
            }
        }

        private void dcleanDB_Click(object sender, EventArgs e)
        {
            if(MessageBox.Show("This will reset all articles to the unknown category.  Would you like to continue?",
                "Continue Deep Clean?", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                OnDCleanDB();
            }
        }

        /// <summary>
        /// Refreshing on every show picks up feed files added or removed since the form was last
        /// open.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                UpdateFeeds();
            }

            base.OnVisibleChanged(e);
        }


        private void UpdateFeeds()
        {
            _feeds.Items.Clear();
            // The Feeds folder must exist under the startup path; otherwise GetFiles throws, and
            // nothing here catches it.
            string[] files = Directory.GetFiles(Application.StartupPath + "\\Feeds\\", "*.url");
            foreach (var file in files)
            {
                // Takes the text after the last separator and drops the four-character ".url". For
                // example, C:\App\Feeds\World.url becomes World.url, then World. A name of four
                // characters or fewer is skipped.
                string[] parts = file.Split('/', '\\');

                if (parts.Length > 0)
                {
                    string s = parts[parts.Length - 1];

                    if (s.Length > 4)
                    {
                        _feeds.Items.Add(s.Substring(0, s.Length - 4));
                    }
                }
            }
        }

        /// <summary>
        /// Apply is raised before Hide, so handlers run while the dialog is still shown.
        /// </summary>
        private void okBut_Click(object sender, EventArgs e)
        {
            OnApply();
            Hide();
        }

        /// <summary>
        /// Hides without raising Apply.
        /// </summary>
        private void canBut_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void AddCategory_Click(object sender, EventArgs e)
        {
            // The answer is added as returned; this method makes no empty or duplicate check.
            string category = MELDEVIK.Controls.QuestionBox.Show("Category Name", "Enter new Category name:");
            CatListBox.Items.Add(category);
        }

        private void DeleteCategory_Click(object sender, EventArgs e)
        {
            if (CatListBox.SelectedItem == null)
            {
                return;
            }

            // Matched by text, so any item whose text is exactly "Undefined" stays, including one
            // loaded from options.ini.
            if (CatListBox.SelectedItem.ToString() != "Undefined")
            {
                CatListBox.Items.Remove(CatListBox.SelectedItem);
            }

            else
            {
                MessageBox.Show("Sorry you can not remove this category ");
            }
        }

        /// <summary>
        /// Copies the items in display order; Serialize stores this array as its seventh value.
        /// </summary>
        public string[] GetCatItems()
        {
            string[] catItems = new string[CatListBox.Items.Count];
            CatListBox.Items.CopyTo(catItems, 0);
            return catItems;
        }

        private void AddFeedButton_Click(object sender, EventArgs e)
        {
            // The typed name is passed on unchanged. UpdateFeeds then shows whatever files the
            // handlers created.
            string name = MELDEVIK.Controls.QuestionBox.Show("Name of Rss Feed", "What is the name of the feed?");
            OnFeedAdded(new EventArgs<string>(name));
            UpdateFeeds();
        }

        private void DeleteFeedButton_Click(object sender, EventArgs e)
        {
            if (_feeds.SelectedItem != null)
            {
                string name = _feeds.SelectedItem.ToString();

                if (MessageBox.Show("Are you sure you wish to delete the feed from " + name, "Confirm delete",
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Reverses the trimming done in UpdateFeeds: World becomes
                    // StartupPath\Feeds\World.url.
                    name = Application.StartupPath + "\\Feeds\\" + name + ".url";

                    OnFeedRemoved(new EventArgs<string>(name));

                    UpdateFeeds();
                }
            }
        }

        private void _autoGetHeaders_CheckedChanged(object sender, EventArgs e)
        {
            // The minutes spinner is usable only while automatic header retrieval is checked; the
            // designer starts it checked.
            _headerMinutes.Enabled = _autoGetHeaders.Checked;
        }
    }
}
