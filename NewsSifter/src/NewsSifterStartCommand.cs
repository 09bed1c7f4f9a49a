/*
 * Starts the application with a splash screen and then shows the main form, while keeping a
 * notification-area icon for it. Do shows the splash, waits one second, then calls Initialize to
 * build the tray icon and its two-item menu before showing the form. Both the icon's double-click
 * and the Open item restore the form, and Exit hands off to ExitApplicationCommand. Dispose and
 * HideNotifier act on the tray icon, which exists only once Do has run.
 */
using System;
using System.Collections.Generic;
using MELDEVIK.Frameworks;
using MELDEVIK.Controls;
using System.Windows.Forms;
using NewsSifter.Properties;
using System.Threading;

namespace NewsSifter
{
    class NewsSifterStartCommand : ICommand, IDisposable
    {
        /// <summary>
        /// Owns the tray icon and menu. It stays null until Initialize runs, and Dispose uses that
        /// to tell whether there is anything to release.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private NewsSifterMainForm _startForm;
        private NotifyIcon _trayIcon;
        private ContextMenuStrip _trayMenu;
        private ToolStripMenuItem openNewsSifterToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;

        public NewsSifterStartCommand(NewsSifterMainForm startForm)
        {
            _startForm = startForm;
        }

        private void Initialize()
        {
            this.components = new System.ComponentModel.Container();
            // The tray icon image is read from the main form's resources under the key
            // "_trayIcon.Icon", so that resource must exist there.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewsSifterMainForm));
            // Creating the icon and menu with the container makes disposing the container also
            // dispose them.
            this._trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this._trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openNewsSifterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._trayMenu.SuspendLayout();

            // 
            // _trayIcon
            // 
            this._trayIcon.BalloonTipText = "An RSS aggregator that will filter and categorize articles based on user actions.";
            this._trayIcon.BalloonTipTitle = "News Sifter";
            this._trayIcon.ContextMenuStrip = this._trayMenu;
            this._trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("_trayIcon.Icon")));
            this._trayIcon.Text = "News Sifter";
            this._trayIcon.Visible = true;
            // Double-clicking the icon uses the same handler as the Open menu item, so both
            // restore the form in the same way.
            this._trayIcon.DoubleClick += new System.EventHandler(this.openNewsSifterToolStripMenuItem_Click);
             
            // 
            // _trayMenu
            // 
            this._trayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openNewsSifterToolStripMenuItem,
            this.exitToolStripMenuItem});
            this._trayMenu.Name = "_trayMenu";
            this._trayMenu.Size = new System.Drawing.Size(167, 48);
            // 
            // openNewsSifterToolStripMenuItem
            // 
            this.openNewsSifterToolStripMenuItem.Name = "openNewsSifterToolStripMenuItem";
            this.openNewsSifterToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.openNewsSifterToolStripMenuItem.Text = "&Open NewsSifter";
            this.openNewsSifterToolStripMenuItem.Click += new System.EventHandler(this.openNewsSifterToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);

            this._trayMenu.ResumeLayout(false);
        }

        /// <summary>
        /// Show by itself leaves a minimized form minimized, so the state is reset to Normal and
        /// the form is raised above other windows.
        /// </summary>
        private void openNewsSifterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this._startForm.Show();

            this._startForm.WindowState = FormWindowState.Normal;
            this._startForm.BringToFront();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new ExitApplicationCommand().Do();
        }

        #region ICommand Members

        /// <summary>
        /// Runs on the calling thread, which is blocked for the whole one-second wait. The tray
        /// icon appears only after the wait, just before the main form is shown.
        /// </summary>
        public void Do()
        {
            SplashScreen<SplashScreen>.Instance.ShowSplashScreen(_startForm);
            
            //Sleep so splash screen is shown for at least 1 second
            Thread.Sleep(1000);

            Initialize();
            _startForm.Show();
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            // The icon is hidden before the container is disposed so that it leaves the
            // notification area. Setting components to null makes later calls do nothing.
            if (components != null)
            {
                _trayIcon.Visible = false;
                components.Dispose();
                components = null;
            }
        }

        #endregion
        #region internal methods

        /// <summary>
        /// Before Initialize has run, _trayIcon is null. The empty catch swallows that exception
        /// and any other, so callers need no check.
        /// </summary>
        internal void HideNotifier()
        {
            try
            {
                _trayIcon.Visible = false;
            }
            catch { }
        }

        #endregion
    }
}
