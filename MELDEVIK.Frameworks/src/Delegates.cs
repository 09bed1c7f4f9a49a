using System.Windows.Forms;

namespace MELDEVIK.Frameworks
{
    /// <summary>
    /// Receives a window message; the handler decides whether it is passed on.
    /// </summary>
    public delegate void WndProc(ref Message m);

    public delegate void OneArgumentDelegate<T>(T arg);

    public delegate void TwoArgumentDelegate<T1, T2>(T1 arg1, T2 arg2);

    public delegate void VoidFunction();
}
