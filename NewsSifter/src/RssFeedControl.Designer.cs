namespace NewsSifter
{
    partial class RssFeedControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {            
            this.listView1 = new System.Windows.Forms.ListView();
            this._readColumn = new System.Windows.Forms.ColumnHeader();
            this._nameColumn = new System.Windows.Forms.ColumnHeader();
            this._dateColumn = new System.Windows.Forms.ColumnHeader();
            this._listMenu = new System.Windows.Forms.ContextMenuStrip();
            this._getHeadersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.ContextMenuStrip = this._listMenu;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._readColumn,
            this._nameColumn,
            this._dateColumn});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.LabelWrap = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(784, 150);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listView1_ColumnWidthChanged);
            this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
            this.listView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseMove);
            this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseUp);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
            // 
            // _readColumn
            // 
            this._readColumn.Text = "Read";
            this._readColumn.Width = 61;
            // 
            // _nameColumn
            // 
            this._nameColumn.Text = "Name";
            this._nameColumn.Width = 627;
            // 
            // _dateColumn
            // 
            this._dateColumn.Text = "Date";
            // 
            // _listMenu
            // 
            this._listMenu.Items.Add(this._getHeadersMenuItem);
            this._listMenu.Name = "_listMenu";
            // 
            // _getHeadersMenuItem
            // 
            this._getHeadersMenuItem.Name = "_getHeadersMenuItem";
            this._getHeadersMenuItem.Text = "Get Headers";
            this._getHeadersMenuItem.Click += new System.EventHandler(this.getHeadersMenuItem_Click);
            // 
            // RssFeedControl
            // 
            this.Controls.Add(this.listView1);
            this.Name = "RssFeedControl";
            this.Size = new System.Drawing.Size(784, 150);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader _readColumn;
        private System.Windows.Forms.ColumnHeader _nameColumn;
        private System.Windows.Forms.ColumnHeader _dateColumn;
        private System.Windows.Forms.ContextMenuStrip _listMenu;
        private System.Windows.Forms.ToolStripMenuItem _getHeadersMenuItem;
    }
}
