using System;
using System.Windows.Forms;

namespace SplashScreen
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
            Application.SetCompatibleTextRenderingDefault(false);
            // Returns when MainForm closes, which ends the process.
            Application.Run(new MainForm());
        }
    }
}
