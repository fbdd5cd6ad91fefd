/*
 * Starts the Windows Forms application: a named mutex stops a second copy from running, the
 * exception handlers are attached, the thread culture is set to en-US, and MainForm runs until it
 * closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using Fenmelin.UI;

namespace Fenmelin
{
    public class Program
    {
        [STAThread]
        public static void Main()
        {
            bool createdNew;
            Mutex mutex = new Mutex(true, "SolrizoLS", out createdNew);

            if (!createdNew)
            {
                MessageBox.Show(
                    "Another instance of the Fenmelin Light Soaker software is already running.",
                    "Fenmelin program already running", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.ThreadException += FenmelinException.Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += FenmelinException.CurrentDomain_UnhandledException;

            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

            Application.EnableVisualStyles();
            
            Application.Run(new MainForm());

            // Keeps the mutex reachable until the message loop ends, so the garbage collector
            // cannot release it while the form is open.
            GC.KeepAlive(mutex);
        }
    }
}
