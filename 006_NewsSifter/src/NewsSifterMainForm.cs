using System;
using System.Windows.Forms;

namespace NewsSifter
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new NewsSifterApplicationContext());
        }
    }
    public class NewsSifterApplicationContext  : ApplicationContext
    {
        private NewsSifterStartCommand _cmd;
        public NewsSifterApplicationContext()
        {
            _cmd = new NewsSifterStartCommand(new NewsSifterMainForm());
            _cmd.Do();
            
        }
        /// <summary>
        /// Hides the notifier while the message loop still runs, before the base call ends it.
        /// </summary>
        protected override void ExitThreadCore()
        {
            _cmd.HideNotifier();
            base.ExitThreadCore();
        }
    }
}
