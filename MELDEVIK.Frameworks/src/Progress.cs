/*
 * Shows a small window with a label and a progress bar on a UI thread of its own, so a worker
 * thread can drive it without a message loop. ShowProgress starts that thread, which builds the
 * form and runs it. ShowProgress blocks until the form's Shown event has put the form and bar in
 * the shared static fields. Increment and CloseForm read those fields and marshal their work onto
 * the window's thread with Invoke. They do nothing while the fields are null, so they only act
 * between ShowProgress and CloseForm.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace MELDEVIK.Frameworks
{
    /// <summary>
    /// A small window with a text and a progress bar, run on a UI thread of its own so that a
    /// worker thread can show it, advance it and close it.
    /// </summary>
    public static class Progress
    {
        /// <summary>
        /// Written by the window's thread in Shown and cleared by CloseForm; null means no window
        /// is up.
        /// </summary>
        private static Form _form;
        private static ProgressBar _bar;

        /// <summary>
        /// Returns once the window exists.
        /// </summary>
        public static void ShowProgress(int min, int max, string text)
        {
            // Released by the Shown handler, so ShowProgress returns only after _form and _bar are
            // set.
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(delegate()
            {
                Form form = new Form();
                form.Text = text;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ControlBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(320, 64);
                Label label = new Label();
                label.Text = text;
                label.SetBounds(8, 8, 304, 20);
                ProgressBar bar = new ProgressBar();
                bar.Minimum = min;
                bar.Maximum = max;
                bar.SetBounds(8, 32, 304, 20);
                form.Controls.Add(label);
                form.Controls.Add(bar);
                // The fields are published in Shown because by then the form's handle exists,
                // which Invoke from another thread needs.
                form.Shown += delegate
                {
                    _form = form;
                    _bar = bar;
                    shown.Set();
                };
                // Pumps this thread's messages until the form closes, and then the thread ends.
                Application.Run(form);
            });
            // A background thread does not keep the process running if the form is never closed;
            // WinForms controls need an STA thread.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
        }

        public static void Increment(int step)
        {
            // Copied to a local, so a CloseForm clearing the field between the null check and the
            // Invoke cannot null it under this call.
            ProgressBar bar = _bar;
            if (bar != null)
                bar.Invoke(new VoidFunction(delegate { bar.Increment(step); }));
        }

        public static void CloseForm()
        {
            // The fields are cleared before closing, so later Increment or CloseForm calls see
            // null and skip.
            Form form = _form;
            _form = null;
            _bar = null;
            if (form != null)
                form.Invoke(new VoidFunction(form.Close));
        }
    }
}
