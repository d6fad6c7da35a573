using System;
using System.Windows.Forms;

namespace LazyNet
{
    static class Program
    {
        /// <summary>
        /// Applies the settings of the network now joined, then opens the main window
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Tools.connect();
            Application.Run(new Form1());
        }
    }
}
