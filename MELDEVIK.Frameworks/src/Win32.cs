using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace MELDEVIK.Frameworks
{
    /// <summary>
    /// The user32 calls, messages and constants that the painted tab control uses.
    /// </summary>
    public static class Win32
    {
        public static readonly IntPtr NULL = IntPtr.Zero;
        public static readonly IntPtr FALSE = IntPtr.Zero;

        /// <summary>
        /// Relations asked for with GetWindow.
        /// </summary>
        public enum GW : uint
        {
            HWNDNEXT = 2,
            CHILD = 5
        }

        public enum WM
        {
            DESTROY = 0x0002,
            PAINT = 0x000F
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, GW uCmd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// The RECT's left, top, right and bottom land in X, Y, Width and Height as they are.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out Rectangle lpRect);

        /// <summary>
        /// Like GetWindowRect, the raw RECT: Width holds right and Height holds bottom.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr hWnd, out Rectangle lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        public static extern bool ValidateRect(IntPtr hWnd, ref Rectangle lpRect);
    }
}
