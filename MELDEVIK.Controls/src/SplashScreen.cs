using System;
using MELDEVIK.Frameworks;
using System.Windows.Forms;
using System.Threading;

namespace MELDEVIK.Controls
{
    /// <summary>
    /// Singleton management class 
    /// for SplashScreen forms
    /// </summary>
    /// <typeparam name="form">Type of the splash screen form</typeparam>
    public sealed class SplashScreen<form> where form : Form, new()
    {

        #region variable
        private form _splashScreen = null;
        private Form _owner;

        private double _opacityIncrement = 0.05;
        private double _opacityDecrement = 0.1;

        private System.Windows.Forms.Timer _animationTimer = new System.Windows.Forms.Timer();

        private Thread _workThread;

        private bool _closing;

        /// <summary>
        /// Interval of the
        /// animation timer
        /// </summary>
        public int TimerIncrementTime
        {
            get { return _animationTimer.Interval; }
            set { _animationTimer.Interval = value; }
        }

        /// <summary>
        /// Increments decreasing opacity
        /// on the splash screen
        /// when close
        /// </summary>
        public double OpacityDecrement
        {
            get { return _opacityDecrement; }
            set { _opacityDecrement = value; }
        }

        /// <summary>
        /// Increments value
        /// for increasing opacity
        /// on the splash screen
        /// </summary>
        public double OpacityIncrement
        {
            get { return _opacityIncrement; }
            set { _opacityIncrement = value; }
        }

        /// <summary>
        /// Gets the Splash screen
        /// form handle
        /// </summary>
        public form SplashScreenForm
        {
            get { return _splashScreen; }
        }
        #endregion

        #region Singleton implementation
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static SplashScreen<form> Instance
        {
            get
            {
                return Singleton<SplashScreen<form>>.Instance;
            }
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        private SplashScreen()
        {
            _splashScreen = new form();
            // Each show gets a fresh form, made when the one before has closed. It starts fully
            // transparent so it fades in rather than appearing at once.
            _splashScreen.Opacity = 0.0;
        }
        #endregion

        #region public Method
        /// <summary>
        /// Shows the splash screen
        /// animated
        /// </summary>
        public void ShowSplashScreen(Form owner)
        {
            // A call while the splash thread is still running starts no new thread. It only clears
            // a pending close, so the fade turns back up, or the thread shows the splash again
            // once its fade-out has ended.
            lock (this)
            {
                _closing = false;
                _owner = owner;

                if (_workThread == null)
                {
                    _workThread = new Thread(ShowForm);

                    // Background, so this thread never keeps the process alive. STA is required to
                    // run a Windows Forms dialog on it.
                    _workThread.IsBackground = true;
                    _workThread.SetApartmentState(ApartmentState.STA);
                    _workThread.Start();
                }
            }

        }

        /// <summary>
        /// Closes the splash screen
        /// animated
        /// </summary>
        public void CloseSplashScreen()
        {
            // Only sets a flag. The fade-out and close happen on later timer ticks, so this
            // returns before the splash is gone.
            _closing = true;
        }
        #endregion

        private void ShowForm()
        {
            // Created on this thread so Tick runs here, inside the message loop that ShowDialog
            // runs. It keeps the interval set on the timer before it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = _animationTimer.Interval;
            _animationTimer = timer;
            _animationTimer.Tick += new EventHandler(AnimationTimer_Tick);
            _animationTimer.Start();
            
            _splashScreen.ShowDialog();

            lock (this)
            {
                // The closed form's window belongs to this thread, which ends here, so the next
                // show gets a fresh form.
                _splashScreen.Dispose();
                _splashScreen = new form();
                _splashScreen.Opacity = 0.0;
                // Clearing _workThread lets a later ShowSplashScreen start a fresh thread; a show
                // asked for while the fade-out was ending starts one now.
                _workThread = null;
                if (!_closing)
                    ShowSplashScreen(_owner);
            }
        }

        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            if (_splashScreen != null)
            {
                if (_closing)
                {
                    // With the default steps, the fade-in takes about 20 ticks (0.05 each) and the
                    // fade-out about 10 ticks (0.1 each).
                    if (_splashScreen.Opacity > 0.0)
                        _splashScreen.Opacity -= OpacityDecrement;
                    else
                    {
                        _animationTimer.Stop();
                        // Closing ends ShowDialog, which lets the work thread finish.
                        _splashScreen.Close();
                        
                        _animationTimer.Tick -= new EventHandler(AnimationTimer_Tick);
                        _animationTimer.Dispose();

                        _owner = null;
                    }
                }
                else
                    if (_splashScreen.Opacity < 1.0)
                        _splashScreen.Opacity += OpacityIncrement;

            }
        }
    }
}
