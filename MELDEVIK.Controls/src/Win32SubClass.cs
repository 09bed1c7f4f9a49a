/*
 * Wraps an existing window handle and sends each of its messages to SubClassedWndProc handlers,
 * skipping default handling. A handler must call DefWndProc itself. With no handler, the base
 * procedure runs.
 */
using System;
using System.Windows.Forms;
using MELDEVIK.Frameworks;

namespace MELDEVIK.Controls
{
    public class Win32SubClass : NativeWindow
    {
        public event WndProc SubClassedWndProc;

        protected virtual bool OnSubClassedWndProc(ref Message m)
        {
            if (SubClassedWndProc != null)
            {
                SubClassedWndProc(ref m);
                return true;
            }
            return false;
        }

        public Win32SubClass(IntPtr handle)
        {
            AssignHandle(handle);
        }

        protected override void WndProc(ref Message m)
        {
            if (!OnSubClassedWndProc(ref m))
                base.WndProc(ref m);
        }
    }
}
