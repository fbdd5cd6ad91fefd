/*
 * Checks that values written through the AllenBradley OPC layer, whether directly, by
 * PlcRegisterDirectory names or from the PID tuner window, read back unchanged from the MicroLogix
 * simulator, and that the simulated ladder reacts to the run-recipe bit. Each test names its own
 * OPC topic.
 */
using System.Windows.Forms;
using Xunit;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>The PLC register layer against the OPC and MicroLogix stand-in.</summary>
    public class PlcTests
    {
        static PlcRegisterDirectory Registers(string topic)
        {
            // Each call builds a new OPC connection, so the second tuner below reads from the PLC,
            // not from state kept by the first.
            return new PlcRegisterDirectory(new AllenBradley(new OpcControl(), topic));
        }

        [Fact]
        public void PidTunerSettingsReadBackAfterReopening()
        {
            using (var tuner = new PidTuner(Registers("PidChamber")))
            {
                tuner.Show();
                // Downloading first fills every field with the PLC's values, so the upload sends
                // those back unchanged along with the two edited fields.
                Click(tuner, "buttonDownloadTuningParameters");
                Find<TextBox>(tuner, "textBoxKcLs").Text = "120";
                Find<TextBox>(tuner, "textBoxLsDut1").Text = "0.25";
                Click(tuner, "buttonUploadTuningParameters");
            }
            using (var tuner = new PidTuner(Registers("PidChamber")))
            {
                tuner.Show();
                // Only a download fills the fields, so these values come from the PLC, not from
                // the closed window.
                Click(tuner, "buttonDownloadTuningParameters");
                Assert.Equal("120", Find<TextBox>(tuner, "textBoxKcLs").Text);
                Assert.Equal("0.25", Find<TextBox>(tuner, "textBoxLsDut1").Text);
            }
        }

        [Fact]
        public void DataTableValuesReadBackThroughAllenBradley()
        {
            var plc = new AllenBradley(new OpcControl(), "TableChamber");
            // 23 floats go out as two blocks of 10 and a block of 3
            float[] profile = new float[23];
            for (int i = 0; i < profile.Length; i++) profile[i] = i * 1.5f;
            // Float file 30 from element 0; reading the same 23 elements back must give the same
            // values after the split into blocks.
            plc.writeFloatArray(30, 0, profile);
            Assert.Equal(profile, plc.readFloatArray(30, 0, 23));

            plc.writeBoolArray(34, 0, 6, new[] { true, false, true, true, false, true });
            Assert.Equal(new[] { true, false, true, true, false, true }, plc.readBitArray(34, 6));

            plc.writeString(62, 3, "Soak 1000 h");
            Assert.Equal("Soak 1000 h", plc.readString(62, 3));

            PlcRegisterDirectory registers = new PlcRegisterDirectory(plc);
            registers.getBitRegister("HMI_RUN_RECIPE").write(true);
            // Setting HMI_RUN_RECIPE is enough for the simulated ladder to report a running recipe
            // and a task in the RUNNING state.
            Assert.True(registers.getBitRegister("RECIPE_RUNNING").read());
            Assert.Equal((int)PlcTaskState.RUNNING, registers.getIntRegister("TASK_STATE").read(-1));
        }
    }
}
