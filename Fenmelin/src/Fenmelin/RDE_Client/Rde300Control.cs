/*
 * Base control for RDE screens that holds the shared client ft and the channel number its
 * subclasses read and write. HandleRdeAction passes device work to RdeUiHandler together with the
 * parent form.
 */
using Fenmelin.Modbus;
using System;
using System.Windows.Forms;

namespace Fenmelin.RDE_Client
{
    public class Rde300Control: UserControl
    {
        protected Rde300Client ft;
        protected int Channel;
        
        public Rde300Control()
        {
        }

        /// <summary>
        /// Defaults to channel 0.
        /// </summary>
        public Rde300Control(Rde300Client client) : this(client, 0)
        {
        }

        public Rde300Control(Rde300Client client, int channel)
        {
            SetRde300Client(client);
            Channel = channel;
        }

        protected void SetRde300Client (Rde300Client client)
        {
            ft = client;
        }

        protected bool HandleRdeAction(Action a)
        {
            return RdeUiHandler.Handle(a, ft, this.ParentForm);
        }

        protected void UnlockTabs(bool shouldLock)
        {
            ((Rde300Engineering)this.ParentForm).allowTabChange = shouldLock;
        }
    }

}
