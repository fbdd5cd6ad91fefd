/*
 * Starts the desktop application. Visual styles and text rendering defaults are set before any
 * form is created, then Application.Run shows the engineering command form and returns when it
 * closes.
 */
using System;
using System.Windows.Forms;
using SolreNix.SystemB.Engineering;

namespace WindowsFormsApplication1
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
            Application.Run(new EngineeringCommandInterface());
        }
    }
}
