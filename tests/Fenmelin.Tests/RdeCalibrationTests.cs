/*
 * Runs the calibration plan file from the output folder through RDECalibrationUI.RunTestPlan
 * against the RDE300 simulator, twice: first for a part number the plan does not list, then for
 * one it does. The test counts CALIBRATION_EXECUTION rows before and after each run and then
 * checks the stored points, results and verification rows of the new execution, and the slope
 * written to the device.
 */
using System;
using System.IO;
using System.Linq;
using Fenmelin.Calibration;
using Fenmelin.Database;
using Fenmelin.Modbus;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The RDE calibration window runs the shipped plan on the RDE300 simulator with the bench's
    /// stand-in instruments, on the SQL Server stand-in's RDE database.
    /// </summary>
    public class RdeCalibrationTests
    {
        [Fact]
        public void ShippedPlanCalibratesAndVerifiesAListedRdeAndRefusesAnother()
        {
            string plan = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RdeCalibrationPlan.xml");
            var dl = new DataLayer();
            dl.IntializeDatabaseConnection(SystemInitializer.GetRDECalibrationConnectionString());
            var executions = new DataStore(dl, "select CALIBRATION_EXECUTION_ID from CALIBRATION_EXECUTION");
            // Retrieve returns the row count, so before is the number of executions stored before
            // either run.
            int before = executions.Retrieve();
            Rde300Client client = RdeTests.Connect();
            // The PCBA part number is written through a short-lived client, and the client is
            // disconnected before the window connects.
            client.WriteRegister(0, Rde300Registers.RegisterAddress.PcbaPn, "710304-01");
            client.Disconnect();
            var window = new RDECalibrationUI();
            // An unlisted part number makes RunTestPlan return false, and the unchanged count
            // shows nothing was stored.
            Assert.False(window.RunTestPlan("127.0.0.1", 1, plan));
            Assert.Equal(before, executions.Retrieve());

            client = RdeTests.Connect();
            client.WriteRegister(0, Rde300Registers.RegisterAddress.PcbaPn, "710335-01");
            client.Disconnect();
            Assert.True(window.RunTestPlan("127.0.0.1", 1, plan));

            Assert.Equal(before + 1, executions.Retrieve());
            // Row index before is read, which is the row count before the successful run; -1 is
            // the value passed for when the id cannot be read.
            int id = executions.GetInt("CALIBRATION_EXECUTION_ID", before, -1);
            var points = new DataStore(dl, "select SCALE_ID from CALIBRATION_POINT where CALIBRATION_EXECUTION_ID = @0");
            var results = new DataStore(dl, "select SLOPE, OFFSET from CALIBRATION_RESULT where CALIBRATION_EXECUTION_ID = @0 and SCALE_ID = 3");
            var verification = new DataStore(dl, "select VERIFICATION_PASSED from VERIFICATION_POINT where CALIBRATION_EXECUTION_ID = @0");
            // The run stores 8 calibration points, a single slope and offset result for scale 3,
            // and 8 verification points.
            Assert.Equal(8, points.Retrieve(id));
            Assert.Equal(1, results.Retrieve(id));
            Assert.Equal(8, verification.Retrieve(id));
            Assert.All(Enumerable.Range(0, 8), row => Assert.True(verification.GetBoolean("VERIFICATION_PASSED", row, false)));

            client = RdeTests.Connect();
            float slope = client.ReadRegister<float>(1, Rde300Registers.RegisterAddress.V0Slope);
            client.Disconnect();
            // The slope written to the device must be 125 times 1.02, that is 127.5, to three
            // decimals, and the stored SLOPE must match it.
            Assert.Equal(125 * 1.02, slope, 3);
            Assert.Equal(slope, results.GetDouble("SLOPE", 0, 0), 3);
        }
    }
}
