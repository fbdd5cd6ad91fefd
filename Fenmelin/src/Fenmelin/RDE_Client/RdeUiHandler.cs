using System;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Runs an action that talks to an RDE on behalf of a window, and tells the user when it
    /// fails.
    /// </summary>
    public static class RdeUiHandler
    {
        /// <summary>True when the action ran through; otherwise the error is shown over the form.</summary>
        public static bool Handle(Action action, Rde300Client client, Form form)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                new FenmelinException(e);
                string device = client == null ? "the RDE" : "the RDE at " + client.GetIpAddress();
                MessageBox.Show(form, "Communication with " + device + " failed: " + e.Message, "RDE", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
    }
}
