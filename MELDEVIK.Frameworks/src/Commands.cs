using System.Windows.Forms;

namespace MELDEVIK.Frameworks
{
    public interface ICommand
    {
        void Do();
    }

    /// <summary>
    /// Ends the program: every message loop is told to stop and its windows close.
    /// </summary>
    public class ExitApplicationCommand : ICommand
    {
        public void Do()
        {
            Application.Exit();
        }
    }
}
