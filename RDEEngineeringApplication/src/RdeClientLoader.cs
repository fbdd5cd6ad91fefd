using Fenmelin;
using Fenmelin.Modbus;
using Fenmelin.RDE_Client;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace RDE_Engineering_Application
{
    /// <summary>
    /// Single-instance launcher that optionally starts a Modbus server, then picks a window from
    /// the command-line arguments.
    /// </summary>
    class RdeClientLoader
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Declare the Mutex to check whether another instance of the app is running
            Mutex mut = new Mutex(true, "RDE Client", out bool uniqueMutex);

            if (!uniqueMutex) // if the software is already running
            {
                // Alert the user and stop the program from being executed again
                MessageBox.Show("Another instance of the RDE Engineering Client software is already running.",
                            "Fenmelin program already running", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (args.Contains("StartServer"))
            {
                // The server runs on a background thread so it never keeps the process alive once
                // the UI closes.
                Thread t = new Thread(delegate () { ModbusServer.Main(new string[] { }); }) { IsBackground = true };
                t.Start();
                // Gives the server a short head start before a window that may connect to it
                // opens.
                Thread.Sleep(250);
            }

            if (args.Contains("RDE100") || args.Contains("RDE200"))
            {
                Application.Run(new RdeLegacyEngineering());
            }
            else
            {
                Application.Run(new RdeConnection());
            }

            // Keeps the mutex reachable until the UI exits; otherwise it could be collected and a
            // second instance would start.
            GC.KeepAlive(mut);
        }
    }
}
