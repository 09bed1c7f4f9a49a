namespace NewsSifter
{
    partial class NewsSifterMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._getHeadersButton = new System.Windows.Forms.Button();
            this._optionsButton = new System.Windows.Forms.Button();
            this._mainSplit = new System.Windows.Forms.SplitContainer();
            this._categoryTree = new System.Windows.Forms.TreeView();
            this._treeImages = new System.Windows.Forms.ImageList(this.components);
            this._tabSplit = new System.Windows.Forms.SplitContainer();
            this._tabs = new MELDEVIK.Controls.MELDEVIKTabControl();
            this._summary = new System.Windows.Forms.TextBox();
            this._timer = new System.Windows.Forms.Timer(this.components);
            this._buttonPanel.SuspendLayout();
            this._mainSplit.Panel1.SuspendLayout();
            this._mainSplit.Panel2.SuspendLayout();
            this._mainSplit.SuspendLayout();
            this._tabSplit.Panel1.SuspendLayout();
            this._tabSplit.Panel2.SuspendLayout();
            this._tabSplit.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonPanel
            // 
            this._buttonPanel.AutoSize = true;
            this._buttonPanel.Controls.Add(this._getHeadersButton);
            this._buttonPanel.Controls.Add(this._optionsButton);
            this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._buttonPanel.Name = "_buttonPanel";
            // 
            // _getHeadersButton
            // 
            this._getHeadersButton.AutoSize = true;
            this._getHeadersButton.Name = "_getHeadersButton";
            this._getHeadersButton.Text = "Get Headers";
            this._getHeadersButton.Click += new System.EventHandler(this.GetHeadersButton_Click);
            // 
            // _optionsButton
            // 
            this._optionsButton.AutoSize = true;
            this._optionsButton.Name = "_optionsButton";
            this._optionsButton.Text = "Options";
            this._optionsButton.Click += new System.EventHandler(this.OptionsButton_Click);
            // 
            // _mainSplit
            // 
            this._mainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainSplit.Name = "_mainSplit";
            this._mainSplit.Panel1.Controls.Add(this._categoryTree);
            this._mainSplit.Panel2.Controls.Add(this._tabSplit);
            this._mainSplit.Size = new System.Drawing.Size(1000, 620);
            this._mainSplit.SplitterDistance = 220;
            // 
            // _categoryTree
            // 
            this._categoryTree.AllowDrop = true;
            this._categoryTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this._categoryTree.ImageList = this._treeImages;
            this._categoryTree.Name = "_categoryTree";
            this._categoryTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.CategoryTree_DragOver);
            this._categoryTree.DragOver += new System.Windows.Forms.DragEventHandler(this.CategoryTree_DragOver);
            this._categoryTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.CategoryTree_DragDrop);
            // 
            // _treeImages
            // 
            this._treeImages.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // _tabSplit
            // 
            this._tabSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabSplit.Name = "_tabSplit";
            this._tabSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this._tabSplit.Panel1.Controls.Add(this._tabs);
            this._tabSplit.Panel2.Controls.Add(this._summary);
            this._tabSplit.Size = new System.Drawing.Size(776, 620);
            this._tabSplit.SplitterDistance = 420;
            // 
            // _tabs
            // 
            this._tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabs.Name = "_tabs";
            // 
            // _summary
            // 
            this._summary.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summary.Multiline = true;
            this._summary.Name = "_summary";
            this._summary.ReadOnly = true;
            this._summary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // _timer
            // 
            this._timer.Tick += new System.EventHandler(this.GetHeadersButton_Click);
            // 
            // NewsSifterMainForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 650);
            this.Controls.Add(this._mainSplit);
            this.Controls.Add(this._buttonPanel);
            this.Name = "NewsSifterMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "News Sifter";
            this._buttonPanel.ResumeLayout(false);
            this._buttonPanel.PerformLayout();
            this._mainSplit.Panel1.ResumeLayout(false);
            this._mainSplit.Panel2.ResumeLayout(false);
            this._mainSplit.ResumeLayout(false);
            this._tabSplit.Panel1.ResumeLayout(false);
            this._tabSplit.Panel2.ResumeLayout(false);
            this._tabSplit.Panel2.PerformLayout();
            this._tabSplit.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel _buttonPanel;
        private System.Windows.Forms.Button _getHeadersButton;
        private System.Windows.Forms.Button _optionsButton;
        private System.Windows.Forms.SplitContainer _mainSplit;
        private System.Windows.Forms.TreeView _categoryTree;
        private System.Windows.Forms.ImageList _treeImages;
        private System.Windows.Forms.SplitContainer _tabSplit;
        private MELDEVIK.Controls.MELDEVIKTabControl _tabs;
        private System.Windows.Forms.TextBox _summary;
        private System.Windows.Forms.Timer _timer;
    }
}
