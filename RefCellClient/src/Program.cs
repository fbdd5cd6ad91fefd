/*
 * Starts the reference cell client by running its main window.
 */
using System;
using System.Windows.Forms;

namespace Ref_Cell_Client
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new RefCellMain());
        }
    }
}
