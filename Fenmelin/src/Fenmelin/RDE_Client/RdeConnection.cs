/*
 * Lets the user choose an RDE address and, optionally, unlock engineering access, then connects a
 * fresh Rde300Client. On success it either opens Rde300Engineering modally over itself or, when
 * built as a dialog, closes with OK so the caller can take Client and Configuration. The access
 * level is read when Connect runs, so the password must be entered before connecting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Connects to an RDE: the user enters its address and, for engineering access, the password;
    /// Connect opens the engineering window for it (or, as a dialog, hands the connection back).
    /// </summary>
    public class RdeConnection : Form
    {
        /// <summary>
        /// Handed to every RdeApplicationConfiguration that Connect builds.
        /// </summary>
        public const int PingTimeoutSeconds = 2;

        /// <summary>The password that unlocks engineering access, the program's internal-mode key.</summary>
        private const string EngineeringAccessKey = "INTERNAL_MODE_KEY_PLACEHOLDER";

        /// <summary>
        /// Set only after a successful connect; after a failed attempt it keeps its earlier value,
        /// null before any success.
        /// </summary>
        public Rde300Client Client { get; private set; }
        public RdeApplicationConfiguration Configuration { get; private set; }

        private readonly bool _asDialog;
        private readonly TextBox _address = new TextBox { Text = "127.0.0.1", Width = 140 };
        private readonly Label _access = new Label { AutoSize = true, Text = "Customer access" };
        /// <summary>
        /// Set by each password dialog, so a wrong entry after a right one drops back to customer
        /// access.
        /// </summary>
        private bool _engineeringAccess;

        public RdeConnection() : this(false)
        {
        }

        public RdeConnection(bool asDialog)
        {
            _asDialog = asDialog;
            Text = "Connect to RDE";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new Size(420, 110);

            var connect = new Button { Text = "Connect", AutoSize = true };
            connect.Click += (s, e) => Connect();
            var password = new Button { Text = "Engineering Access...", AutoSize = true };
            password.Click += (s, e) => AskPassword();
            AcceptButton = connect;

            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(10) };
            layout.Controls.AddRange(new Control[] { new Label { Text = "RDE IP address:", AutoSize = true, Margin = new Padding(3, 8, 3, 3) }, _address, connect, password, _access });
            layout.SetFlowBreak(connect, true);
            Controls.Add(layout);
        }

        private void AskPassword()
        {
            using (var dialog = new EngineeringPassword())
            {
                dialog.ShowDialog(this);
                // Any outcome of the dialog, including closing it without typing, re-evaluates the
                // flag.
                _engineeringAccess = dialog.PASSWORD == EngineeringAccessKey;
                _access.Text = _engineeringAccess ? "Engineering access" : "Customer access";
            }
        }

        private void Connect()
        {
            var client = new Rde300Client();
            string address = _address.Text.Trim();
            // A new client is made for each attempt; when Handle reports failure the properties
            // keep their earlier values and the form stays open for another try.
            if (!RdeUiHandler.Handle(() => client.Connect(address), client, this))
                return;
            Client = client;
            Configuration = new RdeApplicationConfiguration(_engineeringAccess, PingTimeoutSeconds);
            if (_asDialog)
            {
                // Setting DialogResult closes the modal form and returns OK to whoever called
                // ShowDialog.
                DialogResult = DialogResult.OK;
                return;
            }
            // The connection form stays open behind the engineering window and is usable again
            // when that window closes.
            using (var window = new Rde300Engineering(Client, Configuration))
                window.ShowDialog(this);
        }
    }
}
