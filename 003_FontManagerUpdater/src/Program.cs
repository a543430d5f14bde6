/*
 * Starts the updater's Windows Forms message loop with Form_Main and passes the command-line
 * arguments to it.
 */
using System;
using System.Windows.Forms;

namespace FontManagerUpdater
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main(string[] argv)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_Main(argv));
        }
    }
}
