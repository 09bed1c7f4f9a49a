/*
 * Form whose background is a vertical two-color gradient. OnPaintBackground paints it from
 * StartGradientColor at the top of the client area to EndGradientColor at the bottom. Setting
 * either color repaints the form, and ResizeRedraw repaints it whole on every resize.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace MELDEVIK.Controls
{
	public class GradientForm : System.Windows.Forms.Form
	{
        private Color _startGradientColor = Color.FromArgb(87, 171, 255);
        private Color _endGradientColor = Color.FromArgb(165, 204, 255);

        /// <summary>
        /// DefaultValue matches the field's starting color, so the designer writes the property
        /// into generated code only when it has been changed.
        /// </summary>
        [DefaultValue(typeof(Color), "165, 204, 255"),
        Category("Appearance"),
        Description("The Color to use as the end color for the background gradient.")]
        public Color EndGradientColor
        {
            get { return _endGradientColor; }
            set
            {
                // Invalidates only on a real change, so assigning the same color again does not
                // trigger a repaint.
                if (_endGradientColor != value)
                {
                    _endGradientColor = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof(Color), "87, 171, 255"),
        Category("Appearance"),
        Description("The Color to use as the end color for the background gradient.")]
        public Color StartGradientColor
        {
            get { return _startGradientColor; }
            set
            {
                if (_startGradientColor != value)
                {
                    _startGradientColor = value;
                    Invalidate();
                }
            }
        }

		#region Windows Forms Designer generated code
		private System.ComponentModel.Container             components      = null;

		public GradientForm()
		{
			InitializeComponent();
			// A resize repaints the whole form, so the gradient is stretched rather than banded.
			ResizeRedraw = true;
		}

		/// <summary>
		/// The designer's components container is disposed only on an explicit Dispose, not when
		/// called from the finalizer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "GradientForm";
		}
		#endregion

        /// <summary>
        /// Base background painting is not called. The gradient runs over the client area, so its
        /// bottom edge reaches EndGradientColor.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Both points lie on the y-axis, which makes the gradient vertical. The brush is
            // disposed after its single fill.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0),
                                                              new Point(0, this.ClientSize.Height),
                                                              StartGradientColor,
                                                              EndGradientColor))
            {
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
            }
        }
    }
}
