/*
 * Builds a borderless splash window of fixed size, centred on screen and kept off the taskbar,
 * whose whole client area is one large title label.
 */
using System.Drawing;
using System.Windows.Forms;
using MELDEVIK.Controls;

namespace NewsSifter
{
    /// <summary>
    /// The form that SplashScreen&lt;SplashScreen&gt; fades in while the program starts.
    /// </summary>
    public class SplashScreen : GradientForm
    {
        /// <summary>
        /// This constructor must stay public and parameterless, because the generic manager's new()
        /// constraint creates a fresh form for every show.
        /// </summary>
        public SplashScreen()
        {
            Label name = new Label();
            name.Text = "News Sifter";
            name.Font = new Font(FontFamily.GenericSansSerif, 24F, FontStyle.Bold);
            // Transparent, so the form's own background shows behind the text.
            name.BackColor = Color.Transparent;
            name.TextAlign = ContentAlignment.MiddleCenter;
            name.Dock = DockStyle.Fill;
            Controls.Add(name);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 160);
            Text = "News Sifter";
        }
    }
}
