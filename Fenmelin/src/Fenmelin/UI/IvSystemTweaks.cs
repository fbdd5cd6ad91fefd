/*
 * Lets the user read and set device settings through the BlockingCommandInterpreter passed in: the
 * AC power flag, the SPI and I²C clock rates, the battery shutdown temperature and the battery
 * recharge capacity. One read handler fetches all five values in a fixed sequence and fills the
 * controls. Each write handler parses one control and sends a single set command. A NumericUpDown
 * subclass that shows its value as zero-padded hexadecimal is also defined here.
 */
using System;
using System.Windows.Forms;

using    SolreNix.SystemB;

namespace Fenmelin.UI
{
    public partial class IvSystemTweaks : Form
    {
        readonly BlockingCommandInterpreter _bci;

        public IvSystemTweaks(BlockingCommandInterpreter bci)
        {
            _bci = bci;
            InitializeComponent();
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            // The reads run one after another. If any execute or parse throws, the remaining reads
            // are skipped, fields filled so far keep their new values, and the full exception text
            // is shown.
            try
            {
                CommandResponse res = _bci.Execute(new GetHasAcPowerCommand());
                checkBoxHasAcPower.Checked = GetHasAcPowerCommand.ParseReponse(res);
                res = _bci.Execute(new GetSpiBaudRateCommand());
                textBoxSpiClock.Text = GetSpiBaudRateCommand.ParseResponse(res).ToString();
                res = _bci.Execute(new GetI2CBaudRateCommand());
                textBoxI2CClock.Text = GetI2CBaudRateCommand.ParseResponse(res).ToString();
                res = _bci.Execute(new GetBatteryTripPointCommand());
                textBoxBatteryShutdown.Text = GetBatteryTripPointCommand.ParseResponse(res).ToString();
                res = _bci.Execute(new GetBatteryRechargeCapacityCommand());
                textBoxBatteryRecharge.Text = GetBatteryRechargeCapacityCommand.ParseResponse(res).ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void buttonWriteHasAcPower_Click(object sender, EventArgs e)
        {
            _bci.Execute(new SetHasAcPowerCommand(checkBoxHasAcPower.Checked));
        }

        private void buttonWriteI2C_Click(object sender, EventArgs e)
        {
            // int.Parse throws on empty or non-numeric text. Nothing in these write handlers
            // catches it, and no command is sent.
            _bci.Execute(new SetI2CBaudRateCommand(int.Parse(textBoxI2CClock.Text)));
        }

        private void buttonWriteSpiClock_Click(object sender, EventArgs e)
        {
            _bci.Execute(new SetSpiBaudRateCommand(int.Parse(textBoxSpiClock.Text)));
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonWriteBatteryShutdownTemp_Click(object sender, EventArgs e)
        {
            // float.Parse uses the current culture, so the decimal separator follows the system
            // settings.
            _bci.Execute(new SetBatteryTripPointCommand(float.Parse(textBoxBatteryShutdown.Text)));
        }

        private void buttonWriteBatteryRecharge_Click(object sender, EventArgs e)
        {
            _bci.Execute(new SetBatteryRechargeCapacityCommand(int.Parse(textBoxBatteryRecharge.Text)));
        }
    }

    public class LeadingZeroNumericUpDown : NumericUpDown
    {
        public string Format = "0x{0:X4}";

        public LeadingZeroNumericUpDown()
            : this(4)
        {
        }

        public LeadingZeroNumericUpDown(int nibbles)
        {
            // nibbles sets the number of hex digits. With 2 and a Value of 10 the text is 0x0A;
            // the default of 4 gives 0x000A.
            this.Format = "0x{0:X" + nibbles.ToString() + "}";
        }

        protected override void UpdateEditText()
        {
            // Casting the decimal Value to Int32 drops any fraction and throws OverflowException
            // outside the Int32 range.
            Int32 v = (Int32)this.Value;
            this.Text = string.Format(Format, v);
        }
    }
}
