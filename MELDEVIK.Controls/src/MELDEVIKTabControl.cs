/*
 * Draws a tab control's background, border, tabs, close icons and scroll arrows itself. OnPaint
 * fills the gradient and border, then clips to the tab strip left of the native up-down scroll
 * child and paints each tab in turn. That up-down child is found by class name after creation,
 * resize and page changes, and wrapped in a Win32SubClass. Its WM_PAINT is taken over so
 * PaintSpinners draws arrow bitmaps instead. Mouse moves set each closeable MELDEVIKTabPage's
 * CloseActive for the hover icon, and a click on a close icon removes that page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using MELDEVIK.Frameworks;
using System.Text;

namespace MELDEVIK.Controls
{
    /// <summary>
    /// Tab control that paints its own tabs, close icons and scroll arrows. Pages that are
    /// MELDEVIKTabPage get their own color and a close button.
    /// </summary>
    public class MELDEVIKTabControl : TabControl
    {
        /// <summary>
        /// Extended window style that CreateParams adds, so the native window is created with the
        /// transparent extended style.
        /// </summary>
        private const int WS_EX_TRANSPARENT = 0x20;

        Color _borderColor = Color.FromArgb(145, 155, 156);
        Color _tabColor = Color.FromArgb(158, 190, 245);
        Color _tabGradientStart = Color.FromArgb(158, 190, 245);
        Color _tabGradientEnd = Color.FromArgb(195, 217, 250);

        /// <summary>
        /// Subclass wrapping the up-down scroll child. It is null when no such child is found or
        /// after it was destroyed.
        /// </summary>
        Win32SubClass _tabSpinners;
        private Win32SubClass TabSpinners
        {
            get { return _tabSpinners; }
            // Moves the paint handler from the old subclass to the new one, so messages reach
            // TabSpinners_SubClassedWndProc only from the window currently held. Assigning the
            // same instance does nothing.
            set
            {
                if (_tabSpinners != value)
                {
                    if (_tabSpinners != null)
                        _tabSpinners.SubClassedWndProc -= new WndProc(TabSpinners_SubClassedWndProc);
                    if (value != null)
                        value.SubClassedWndProc += new WndProc(TabSpinners_SubClassedWndProc);
                    _tabSpinners = value;
                }
            }
        }

        /// <summary>
        /// These color properties only store the value and do not invalidate, so a change shows at
        /// the next repaint.
        /// </summary>
        public Color TabGradientEnd
        {
            get { return _tabGradientEnd; }
            set { _tabGradientEnd = value; }
        }

        public Color TabGradientStart
        {
            get { return _tabGradientStart; }
            set { _tabGradientStart = value; }
        }

        public Color TabColor
        {
            get { return _tabColor; }
            set { _tabColor = value; }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        public MELDEVIKTabControl()
        {
            // UserPaint hands all drawing to OnPaint, AllPaintingInWmPaint skips the separate
            // background erase, and the double buffer paints off screen, which together reduce
            // flicker.
            SetStyle(
                 ControlStyles.UserPaint |
                 ControlStyles.AllPaintingInWmPaint | 
                ControlStyles.OptimizedDoubleBuffer,
                 true);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parms = base.CreateParams;
                parms.ExStyle |= WS_EX_TRANSPARENT;
                return parms;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            this.PaintTabs(e.Graphics);
        }

        #region Paint Methods
        protected virtual void PaintTabs(Graphics g)
        {
            // padLeft keeps the first two pixels clear of tab drawing. tabContentLength becomes
            // the top of the clip region and stays 0 unless the case below applies.
            int padLeft = 2;
            int tabContentLength = 0;
            int width = this.Width;

            Rectangle displayRect = this.DisplayRectangle;
            int tabAreaHeight = displayRect.Y;
            if (SelectedTab != null)
            {
                Rectangle selectedTabRectangle = GetTabRect(SelectedIndex);
                // When the selected tab is scrolled completely off the left, the clip starts at
                // its Y plus 4 instead of 0.
                if (selectedTabRectangle.X < 0 && selectedTabRectangle.Right <= padLeft)
                    tabContentLength = selectedTabRectangle.Y + 4;
            }

            // The gradient runs horizontally across the full width and fills only the page area,
            // from DisplayRectangle.Y down.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(this.Width, 0), TabGradientStart, TabGradientEnd))
                g.FillRectangle(brush, new Rectangle(0, tabAreaHeight, this.Width, this.ClientRectangle.Height - tabAreaHeight));

            using (Pen pen = new Pen(BorderColor))
            {
                // The border starts one pixel above the page area, so its top line runs along the
                // tab bottoms. Its height of Height minus Y puts the bottom line at Height - 1,
                // inside the control.
                Rectangle borderArea = new Rectangle(0, this.DisplayRectangle.Y - 1, this.Width - 1, this.Height - this.DisplayRectangle.Y);
                g.DrawRectangle(pen, borderArea);
            }

            if (TabSpinners != null && Win32.IsWindowVisible(TabSpinners.Handle))
            {
                Rectangle rSpinners;
                Win32.GetWindowRect(TabSpinners.Handle, out rSpinners);

                // Narrows the tab clip so tabs are not drawn under the arrows. For a spinner whose
                // window rectangle has Left 500 and Width holding the right edge 540, this takes
                // 540 - 500 + 2 = 42 pixels off the width.
                width -= rSpinners.Width - rSpinners.Left + 2;
            }

            // The clip spans from padLeft to the narrowed width and is tabAreaHeight tall, so tab
            // drawing stays inside the strip.
            g.Clip = new Region(new Rectangle(padLeft, tabContentLength, width - padLeft, tabAreaHeight));
            for (int index = 0; index < TabPages.Count; index++)
                this.PaintTab(g, index);
        }

        protected virtual void PaintTab(Graphics g, int pageIndex)
        {
            TabPage tab = TabPages[pageIndex];
            Rectangle tabRect = GetTabRect(pageIndex);
            // The selected tab is drawn two pixels taller. Others start four pixels lower and are
            // three shorter, so the selected tab stands above them. For a tab at Y 2 and height
            // 20, the selected one spans 2 to 24 and the others 6 to 23.
            if (SelectedIndex == pageIndex)
            {
                tabRect.Height += 2;
            }
            else
            {
                tabRect.Y += 4;
                tabRect.Height -= 3;
            }

            Color tabColor = TabColor;
            // A MELDEVIKTabPage's own TabColor overrides the control's TabColor.
            if (tab is MELDEVIKTabPage)
                tabColor = ((MELDEVIKTabPage)tab).TabColor;

            using (SolidBrush brush = new SolidBrush(tabColor))
                g.FillRectangle(brush, tabRect);
                
            using (Pen pen = new Pen(BorderColor))
            {
                // Only the left, right and top edges are drawn. No bottom line is drawn.
                g.DrawLine(pen, tabRect.Left, tabRect.Top, tabRect.Left, tabRect.Bottom);
                g.DrawLine(pen, tabRect.Right, tabRect.Top, tabRect.Right, tabRect.Bottom);
                g.DrawLine(pen, tabRect.Left + 1, tabRect.Top, tabRect.Right - 1, tabRect.Top);
            }

            using (SolidBrush brush = new SolidBrush(Color.Black))
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Center;

                    if (tab is MELDEVIKTabPage)
                        if (((MELDEVIKTabPage)tab).Closeable)
                        {
                            // The alternate bitmap is used while CloseActive is set, which
                            // OnMouseMove does when the pointer is over the icon.
                            Bitmap closeIcon;
                            if (((MELDEVIKTabPage)tab).CloseActive)
                                closeIcon = new Bitmap(typeof(MELDEVIKTabControl), "TabControl.CircleXAlt.bmp");
                            else
                                closeIcon = new Bitmap(typeof(MELDEVIKTabControl), "TabControl.CircleX.bmp");
                            using (closeIcon)
                            {
                                // Lime pixels in the bitmap become transparent, so the tab color
                                // shows around the icon.
                                closeIcon.MakeTransparent(Color.Lime);
                                g.DrawImage(closeIcon, GetCloseImageRect(tabRect, closeIcon.Size));
                                // Shrinking the width by the icon's width keeps the centered text
                                // clear of the icon.
                                tabRect.Width -= closeIcon.Width;
                            }
                        }

                    format.LineAlignment = StringAlignment.Center;
                    // The text is inset two pixels from the left and centered both ways in what
                    // remains of the tab.
                    g.DrawString(tab.Text, Font, brush, new Rectangle(tabRect.X + 2, tabRect.Y, tabRect.Width - 2, tabRect.Height), format);
                }
        }

        protected virtual void PaintSpinners(Graphics g, Rectangle rect)
        {
            // Shrinks the rectangle by one so the right edge used below sits inside the client
            // rectangle.
            rect.Width -= 1; rect.Height -= 1;

            if (TabCount > 0 && TabSpinners != null && Win32.IsWindowVisible(TabSpinners.Handle))
            {
                string leftIcon = "TabControl.ArrowLeft.bmp";
                string rightIcon = "TabControl.ArrowRight.bmp";

                // A tab scrolled off either side switches that arrow to the blue bitmap. The left
                // arrow turns blue when the first tab's X is below 0, and the right arrow when the
                // last tab's Right passes the control width.
                if (GetTabRect(0).X < 0)
                    leftIcon = "TabControl.ArrowLeftBlue.bmp";
                if (GetTabRect(this.TabCount - 1).Right > this.Width)
                    rightIcon = "TabControl.ArrowRightBlue.bmp";

                using (Bitmap bmpLeft = new Bitmap(typeof(MELDEVIKTabControl), leftIcon))
                {
                    bmpLeft.MakeTransparent(Color.Lime);
                    // The left arrow is drawn 4 pixels from the left and the right arrow 12 from
                    // the right edge, both 5 pixels down.
                    g.DrawImage(bmpLeft, rect.X + 4, rect.Y + 5);
                }

                using (Bitmap bmpRight = new Bitmap(typeof(MELDEVIKTabControl), rightIcon))
                {
                    bmpRight.MakeTransparent(Color.Lime);
                    g.DrawImage(bmpRight, rect.Width - 12, rect.Y + 5);
                }
            }
        }
        #endregion

        #region Event Handler Management
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // The up-down child can already exist once the handle is created, so it is looked for
            // here.
            FindUpDown();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // Adding or removing a page can make the native up-down appear or vanish, so it is
            // found again and its area repainted.
            FindUpDown();
            UpdateUpDown();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            FindUpDown();
            UpdateUpDown();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Selecting a tab can scroll the strip and change which arrows are blue, so the
            // spinner area is invalidated.
            UpdateUpDown();
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // A resize changes whether all tabs fit, which can show or hide the up-down.
            FindUpDown();
            UpdateUpDown();
        }

        private void UpdateUpDown()
        {

            if (TabSpinners != null && Win32.IsWindowVisible(TabSpinners.Handle))
            {
                // The window rectangle is in screen coordinates, its Width and Height holding the
                // right and bottom edges.
                Rectangle windowRect;
                Win32.GetWindowRect(TabSpinners.Handle, out windowRect);
                // The rectangle is converted to client coordinates and then given the full strip
                // height, so the repaint covers the arrows.
                Rectangle rSpinners = this.RectangleToClient(Rectangle.FromLTRB(windowRect.X, windowRect.Y, windowRect.Width, windowRect.Height));
                rSpinners.Height = this.DisplayRectangle.Y;
                this.Invalidate(rSpinners);
            }
        }

        private void FindUpDown()
        {
            bool foundUpDown = false;
            // Walks the direct child windows one after another until the next handle is null.
            IntPtr ip = Win32.GetWindow(Handle, Win32.GW.CHILD);
            while (ip != Win32.NULL)
            {
                StringBuilder resultClassName = new StringBuilder(100);

                Win32.GetClassName(ip, resultClassName, 100);
                string className = resultClassName.ToString();
                // msctls_updown32 is the common-controls up-down class, used here as the scroll
                // arrows.
                if (className == "msctls_updown32")
                {
                    foundUpDown = true;
                    // An existing subclass is kept as it is. Otherwise the found window is wrapped
                    // and subscribed through the TabSpinners setter.
                    if (TabSpinners != null)
                        break;

                    TabSpinners = new Win32SubClass(ip);
                    break;
                }
                ip = Win32.GetWindow(ip, Win32.GW.HWNDNEXT);
            }
            // When no up-down is among the children, the held subclass is dropped, and the setter
            // unsubscribes its handler.
            if (!foundUpDown && TabSpinners != null)
                TabSpinners = null;
        }

        private void TabSpinners_SubClassedWndProc(ref Message m)
        {
            switch ((Win32.WM)m.Msg)
            {
                case Win32.WM.PAINT:
                    {
                        // Painting goes through the window DC, not BeginPaint, so ValidateRect
                        // below marks the area as painted. Without it, Windows would keep sending
                        // WM_PAINT.
                        IntPtr hDC = Win32.GetWindowDC(TabSpinners.Handle);
                        Rectangle r;
                        Win32.GetClientRect(TabSpinners.Handle, out r);

                        using (Graphics g = Graphics.FromHdc(hDC))
                            this.PaintSpinners(g, r);

                        Win32.ReleaseDC(TabSpinners.Handle, hDC);

                        Win32.ValidateRect(TabSpinners.Handle, ref r);
                        // Returning without DefWndProc keeps the native arrows from being drawn
                        // over the bitmaps.
                        m.Result = Win32.FALSE;

                        return;
                    }
                case Win32.WM.DESTROY:
                    {
                        // The window is being destroyed, so the setter unsubscribes and drops it.
                        // FindUpDown wraps a new one if one appears.
                        TabSpinners = null;

                        return;
                    }
            }

            // Every other message goes to the wrapped window's default handling, if a subclass is
            // still held.
            if (TabSpinners != null)
                TabSpinners.DefWndProc(ref m);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // A click counts for a closeable MELDEVIKTabPage when it is inside the tab and inside
            // the close icon's rectangle, sized from the CircleX bitmap.
            for (int x = 0; x < this.TabCount; x++)
            {
                TabPage tPage = TabPages[x];

                if (tPage is MELDEVIKTabPage)
                    if (((MELDEVIKTabPage)tPage).Closeable)
                    {
                        Rectangle tabRect = GetTabRect(x);
                        if (tabRect.Contains(e.Location))
                        {
                            using (Bitmap closeIcon = new Bitmap(typeof(MELDEVIKTabControl), "TabControl.CircleX.bmp"))
                            {
                                closeIcon.MakeTransparent(Color.Lime);

                                if (GetCloseImageRect(tabRect, closeIcon.Size).Contains(e.Location))
                                {
                                    // The page is removed, and base.OnMouseClick is skipped, so no
                                    // MouseClick event is raised for this click.
                                    this.TabPages.RemoveAt(x);
                                    return;
                                }
                            }
                        }
                    }
            }

            base.OnMouseClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // CloseActive is updated on each closeable MELDEVIKTabPage. The control refreshes only
            // when a flag actually changes, so plain movement over a tab does not repaint.
            for (int x = 0; x < this.TabCount; x++)
            {
                TabPage tPage = TabPages[x];

                if (tPage is MELDEVIKTabPage)
                    if (((MELDEVIKTabPage)tPage).Closeable)
                    {
                        Rectangle tabRect = GetTabRect(x);
                        if (tabRect.Contains(e.Location))
                        {
                            using (Bitmap closeIcon = new Bitmap(typeof(MELDEVIKTabControl), "TabControl.CircleX.bmp"))
                            {
                                closeIcon.MakeTransparent(Color.Lime);

                                if (GetCloseImageRect(tabRect, closeIcon.Size).Contains(e.Location))
                                {
                                    MELDEVIKTabPage atPage = (MELDEVIKTabPage)tPage;
                                    if (!atPage.CloseActive)
                                    {
                                        atPage.CloseActive = true;
                                        this.Refresh();
                                    }
                                    
                                }
                                else
                                {
                                    MELDEVIKTabPage atPage = (MELDEVIKTabPage)tPage;
                                    if (atPage.CloseActive)
                                    {
                                        atPage.CloseActive = false;
                                        this.Refresh();
                                    }
                                }
                            }
                        }
                        // Leaving the tab straight from its close icon also ends the hover.
                        else if (((MELDEVIKTabPage)tPage).CloseActive)
                        {
                            ((MELDEVIKTabPage)tPage).CloseActive = false;
                            this.Refresh();
                        }
                    }
            }

            base.OnMouseMove(e);
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Places the icon flush right with a two-pixel margin, centered vertically. A tab at X 10,
        /// Y 2, 80 wide and 20 high with a 16 by 16 icon gives X 10 + 80 - 16 - 2 = 72 and Y 2 + 10
        /// - 8 = 4.
        /// </summary>
        private Rectangle GetCloseImageRect(Rectangle tabRect, Size imageSize)
        {
            return ( new Rectangle(
                tabRect.X + tabRect.Width - imageSize.Width - 2,
                tabRect.Y + tabRect.Height/2 - imageSize.Height/2,
                imageSize.Width,
                imageSize.Height
                ) );
        }
        #endregion
    }
}
