using System;
using System.Windows.Forms;

namespace Fenmelin
{
    /// <summary>
    /// Shows the digital address the PLC holds for each ballast (file N24) in the lamp grid. Only
    /// in internal mode can the addresses be edited and downloaded.
    /// </summary>
    public class BallastAddressForm : BallastGridForm
    {
        public BallastAddressForm(Chamber chamber, bool internalMode)
            : base(chamber, "Ballast Addresses", 50, 24)
        {
            grid.ReadOnly = !internalMode;
            AddButton("Download to PLC", buttonDownload_Click).Enabled = internalMode;
            AddButton("Close", (sender, e) => Close());
            // Read once the dialog shows, when the RSLinx hand-off is paused for it.
            Load += (sender, e) => readAddresses();
        }

        private void readAddresses()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                short[] addresses = chamber.GetBallastAddressesFromPlc();
                for (int i = 0; i < addresses.Length && i < rows * columns; i++)
                {
                    Cell(i).Value = addresses[i].ToString();
                }
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                ShowPlcError(ex);
            }
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            grid.EndEdit();
            short[] addresses = new short[rows * columns];
            for (int i = 0; i < addresses.Length; i++)
            {
                if (!short.TryParse(Convert.ToString(Cell(i).Value), out addresses[i]))
                {
                    grid.CurrentCell = Cell(i);
                    MessageBox.Show("Each ballast needs a whole-number address.");
                    return;
                }
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                chamber.SetBallastAddressesOnPlc(addresses);
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                ShowPlcError(ex);
                return;
            }
            readAddresses();
        }
    }
}
