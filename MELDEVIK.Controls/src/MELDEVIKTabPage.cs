using System.Drawing;
using System.Windows.Forms;

namespace MELDEVIK.Controls
{
    /// <summary>
    /// Tab page with its own color and close-button state. MELDEVIKTabControl reads these when it
    /// paints tabs and checks mouse hits.
    /// </summary>
    public class MELDEVIKTabPage : TabPage
    {
        Color _tabColor = Color.FromArgb(158, 190, 245);
        bool _closeable = true;
        bool _closeActive = false;
        public bool Closeable
        {
            get { return _closeable; }
            set { _closeable = value; }
        }

        public bool CloseActive
        {
            get { return _closeActive; }
            set { _closeActive = value; }
        }

        public Color TabColor
        {
            get { return _tabColor; }
            set { _tabColor = value; }
        }
    }
}
