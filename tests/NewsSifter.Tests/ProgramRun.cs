using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MELDEVIK.Controls;
using Xunit;

namespace NewsSifter.Tests
{
    /// <summary>
    /// Runs the program as Program.Main does, on the tests' UI thread, in a fresh working folder
    /// holding words.jan, with one Feeds\*.url for each feed given.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        private readonly ManualResetEvent _ended = new ManualResetEvent(false);
        private NewsSifterApplicationContext _context;
        public readonly NewsSifterMainForm Window;

        public static string FeedsFolder
        {
            get { return Path.Combine(Application.StartupPath, "Feeds"); }
        }

        /// <summary>
        /// Makes the working folder and the Feeds folder, one shortcut per name and address.
        /// </summary>
        public static void Prepare(params string[] namesAndAddresses)
        {
            TestSupport.NewWorkingFolder();
            if (Directory.Exists(FeedsFolder))
                Directory.Delete(FeedsFolder, true);
            Directory.CreateDirectory(FeedsFolder);
            for (int i = 0; i < namesAndAddresses.Length; i += 2)
                File.WriteAllText(Path.Combine(FeedsFolder, namesAndAddresses[i] + ".url"),
                    "[InternetShortcut]\r\nURL=" + namesAndAddresses[i + 1] + "\r\n");
        }

        public ProgramRun()
        {
            UiThread.Post(delegate()
            {
                using (_context = new NewsSifterApplicationContext())
                    Application.Run(_context);
                _ended.Set();
            });
            TestSupport.WaitUntil(() => _context != null && Find<NewsSifterMainForm>().Visible);
            Window = Find<NewsSifterMainForm>();
            // The splash has faded out and its thread's loop has ended before the test goes on: under Mono,
            // a loop still running when the program ends keeps ApplicationExit from being raised.
            SplashScreen<SplashScreen> splash = SplashScreen<SplashScreen>.Instance;
            TestSupport.WaitUntil(() => Field(splash, "_workThread") == null && !splash.SplashScreenForm.Modal);
        }

        public bool Ended
        {
            get { return _ended.WaitOne(0); }
        }

        public static T Find<T>() where T : Form
        {
            foreach (Form form in new List<Form>(EnumerateForms()))
                if (form is T)
                    return (T)form;
            return null;
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        /// <summary>
        /// Runs the action on the window's thread and waits for it.
        /// </summary>
        public void Do(Action action)
        {
            Window.Invoke(action);
        }

        public T Get<T>(Func<T> read)
        {
            return (T)Window.Invoke(read);
        }

        /// <summary>
        /// Starts an action that opens a modal dialog; it returns at once.
        /// </summary>
        public void Start(Action action)
        {
            Window.BeginInvoke(action);
        }

        public T Control<T>(Control parent, string name) where T : Control
        {
            return Get(() => (T)parent.Controls.Find(name, true)[0]);
        }

        public T Control<T>(string name) where T : Control
        {
            return Control<T>(Window, name);
        }

        /// <summary>
        /// Waits for a dialog of the given type name, acts on it on its thread, then waits for its modal loop to end.
        /// </summary>
        public static void Answer(string typeName, Action<Form> act)
        {
            Form dialog = null;
            TestSupport.WaitUntil(() =>
            {
                foreach (Form form in new List<Form>(EnumerateForms()))
                    if (form.GetType().Name == typeName && form.Visible)
                        dialog = form;
                return dialog != null;
            });
            dialog.Invoke(new Action(() => act(dialog)));
            // Under Mono, an exit made while its modal loop still runs would leave the program's own loop running.
            TestSupport.WaitUntil(() => !dialog.Modal);
        }

        /// <summary>
        /// Answers the next message box with the button of that text and returns its message.
        /// </summary>
        public static string AnswerMessageBox(string button)
        {
            string message = null;
            Answer("MessageBoxForm", box =>
            {
                message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                foreach (Control control in box.Controls)
                    if (control is Button && control.Text.Replace("&", "") == button)
                        ((Button)control).PerformClick();
            });
            return message;
        }

        public static void AnswerQuestion(string answer)
        {
            Answer("QuestionBox", box =>
            {
                ((MELDEVIK.Controls.QuestionBox)box).Answer = answer;
                box.Close();
            });
        }

        /// <summary>
        /// Reads a private field, for what the window keeps out of sight.
        /// </summary>
        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        public ToolStripMenuItem TrayItem(string name)
        {
            return (ToolStripMenuItem)Field(Field(_context, "_cmd"), name);
        }

        /// <summary>
        /// Ends the program through the tray's Exit item.
        /// </summary>
        public void Exit()
        {
            ToolStripMenuItem exit = TrayItem("exitToolStripMenuItem");
            Do(() => exit.PerformClick());
            Assert.True(_ended.WaitOne(20000), "the message loop did not end");
        }

        public void Dispose()
        {
            if (!Ended)
                Exit();
        }
    }

    /// <summary>
    /// The one thread that runs the program's message loops. Mono ends a message loop whose context
    /// has no main form through a window of the first thread that used X11, so this thread uses it
    /// before any other.
    /// </summary>
    internal static class UiThread
    {
        private static readonly object Lock = new object();
        private static System.Collections.Concurrent.BlockingCollection<Action> _work;

        public static void Post(Action action)
        {
            lock (Lock)
            {
                if (_work == null)
                    Start();
            }
            _work.Add(action);
        }

        private static void Start()
        {
            System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();
            ManualResetEvent ready = new ManualResetEvent(false);
            // Without an input method Xlib keeps no event filters, which Mono's X11 driver otherwise changes
            // on one UI thread while another reads events (a native crash in XFilterEvent).
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            Thread thread = new Thread(delegate()
            {
                new Control().CreateControl();
                ready.Set();
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            _work = work;
        }
    }
}
