/*
 * Tests the data layer on a live SQL Server instance. The areas covered are identity returns from
 * inserts, round-tripping each column type through a reader, saving edits through DataStore and
 * DataWindow, and recovery after a failing query. Every test opens its own DataLayer through
 * Connect. Each test inserts the rows it needs and then looks them up by the identity returned, so
 * the tests do not depend on what other rows the databases hold.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using Fenmelin.Database;
using Xunit;

namespace Fenmelin.Tests
{
    /// <summary>
    /// The data layer against the SQL Server stand-in that tests/run starts, reached through the
    /// same .\SQLEXPRESS connection strings the programs use.
    /// </summary>
    public class DatabaseTests
    {
        static DataLayer Connect(string database)
        {
            var dl = new DataLayer();
            // MultipleActiveResultSets lets a reader stay open on the connection while other
            // commands run on it. The connection method returns false on failure, which fails the
            // test here.
            Assert.True(dl.IntializeDatabaseConnection(@"Server=.\SQLEXPRESS;Database=" + database + ";User ID=fenmelin;Password=fenmelin;MultipleActiveResultSets=true"));
            return dl;
        }

        [Fact]
        public void InsertRecordReturnsTheNewIdentity()
        {
            DataLayer dl = Connect("FenmelinCalibration");
            // Parameters are bound by position: @0 takes the first value after the SQL, @1 the
            // second.
            int first = dl.InsertRecord("insert into DMM_COMMAND (DMM_COMMAND_TEXT, ORDER_ID) values (@0, @1)", "*RST", 1);
            int second = dl.InsertRecord("insert into DMM_COMMAND (DMM_COMMAND_TEXT, ORDER_ID) values (@0, @1)", "CONF:VOLT:DC", 2);
            Assert.True(first > 0);
            // The second insert must get the very next identity. This holds only while no other
            // insert into the table happens in between.
            Assert.Equal(first + 1, second);
        }

        [Fact]
        public void ReaderGivesEachColumnTypeBack()
        {
            DataLayer dl = Connect("FenmelinCalibration");
            var when = new DateTime(2026, 3, 4, 5, 6, 7, 890);
            int id = dl.InsertRecord("insert into TEST_RAMP_RESULT (TEST_RAMP_ID, TEST_RAMP_RESULT_TIMESTAMP, SLOPE, INTERCEPT, MINIMUM_TEST_PASSED) values (@0, @1, @2, @3, @4)",
                12, when, 1.25, null, true);
            using (SqlDataReader r = dl.GetDataReader("select TEST_RAMP_ID, TEST_RAMP_RESULT_TIMESTAMP, SLOPE, INTERCEPT, MINIMUM_TEST_PASSED from TEST_RAMP_RESULT where TEST_RAMP_RESULT_ID = @0", id))
            {
                Assert.True(r.Read());
                Assert.Equal(12, r.GetInt32(0));
                // The timestamp must come back equal down to the millisecond.
                Assert.Equal(when, r.GetDateTime(1));
                Assert.Equal(1.25, r.GetDouble(2));
                Assert.True(r.IsDBNull(3));
                Assert.True(r.GetBoolean(4));
            }

            DataLayer rde = Connect("RDE");
            var hash = new byte[] { 0, 1, 2, 250, 255 };
            int file = rde.InsertRecord("insert into CALIBRATION_SETTINGS_FILE (CALIBRATION_SETTINGS_FILE_NAME, CALIBRATION_SETTINGS_FILE_HASH) values (@0, @1)", "settings.xml", hash);
            // The row was inserted as "settings.xml" but is looked up as "SETTINGS.XML". Finding
            // it therefore relies on the database comparing names without regard to case, as well
            // as on the byte array matching exactly.
            using (SqlDataReader r = rde.GetDataReader("select CALIBRATION_SETTINGS_FILE_ID from CALIBRATION_SETTINGS_FILE where CALIBRATION_SETTINGS_FILE_HASH = @0 and CALIBRATION_SETTINGS_FILE_NAME = @1", hash, "SETTINGS.XML"))
            {
                Assert.True(r.Read());
                Assert.Equal(file, r.GetInt32(0));
            }
        }

        [Fact]
        public void DataStoreSavesAChangedValue()
        {
            DataLayer dl = Connect("FenmelinCalibration");
            int id = dl.InsertRecord("insert into DMM_COMMAND (DMM_COMMAND_TEXT) values (@0)", "before");

            // The update table and primary key are set before Save, so the store knows which table
            // to write and which row the changed value belongs to. Retrieve returns the number of
            // rows read, here 1.
            var ds = new DataStore(dl, "select * from DMM_COMMAND where DMM_COMMAND_ID = @0");
            ds.SetUpdateTable("DMM_COMMAND");
            ds.SetPrimaryKey("DMM_COMMAND_ID");
            Assert.Equal(1, ds.Retrieve(id));
            ds.SetValue("DMM_COMMAND_TEXT", 0, "Woo Hoo");
            ds.Save();

            // A second, separate store reads the row back, so the check sees what Save wrote to
            // the database and not the first store's cached value.
            var check = new DataStore(dl, "select DMM_COMMAND_TEXT from DMM_COMMAND where DMM_COMMAND_ID = @0");
            check.Retrieve(id);
            Assert.Equal("Woo Hoo", check.GetString("DMM_COMMAND_TEXT", 0));
        }

        [Fact]
        public void DataWindowShowsTheRows()
        {
            DataLayer dl = Connect("FenmelinCalibration");
            dl.InsertRecord("insert into DMM_CONFIGURATION (DMM_CONFIGURATION_NAME, METER_COUNT) values (@0, @1)", "Two meters", 2);
            using (var form = new Form())
            {
                var window = new DataWindow();
                form.Controls.Add(window);
                window.Initialize(dl, "select DMM_CONFIGURATION_NAME, METER_COUNT from DMM_CONFIGURATION where METER_COUNT = @0");
                // Retrieve binds 2 to @0 and returns the row count. Only the row inserted above
                // has a meter count of 2.
                Assert.Equal(1, window.Retrieve(2));
                Assert.Equal("Two meters", window.Rows[0].Cells[0].Value);
            }
        }

        [Fact]
        public void DataWindowClearsALookupValueWithItsEmptyEntry()
        {
            DataLayer dl = Connect("FenmelinCalibration");
            int type = dl.InsertRecord("insert into SETUP_TEST_FIXTURE_TYPE (TEST_FIXTURE_TYPE_NAME) values (@0)", "CTF rev C");
            int fixture = dl.InsertRecord("insert into TEST_FIXTURE (TEST_FIXTURE_SERIAL_NUMBER, TEST_FIXTURE_TYPE_ID) values (@0, @1)", "F-0042", type);
            // The column id cache is loaded once per process from the first database asked, as the
            // calibration station loads it from FenmelinCalibration.
            var cache = typeof(ColumnIdCache).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The cache held before the test is kept and restored in the finally block, so later
            // tests in the process get the same cache back.
            object otherCache = cache.GetValue(null);
            cache.SetValue(null, null);
            try
            {
                using (var form = new Form())
                {
                    var window = new DataWindow();
                    form.Controls.Add(window);
                    window.Initialize(dl, "select * from TEST_FIXTURE where TEST_FIXTURE_ID = @0");
                    window.SetPrimaryKey("TEST_FIXTURE_ID");
                    window.SetUpdateTable("TEST_FIXTURE");
                    Assert.Equal(1, window.Retrieve(fixture));
                    // The fixture-type column is a lookup, so the cell shows the type's name
                    // rather than its id.
                    Assert.Equal("CTF rev C", window["TEST_FIXTURE_TYPE_ID", 0].Value);
                    // Choosing the empty entry and saving must store NULL, which the separate
                    // DataStore check after the finally block confirms.
                    window["TEST_FIXTURE_TYPE_ID", 0].Value = "";
                    window.Save();
                }
            }
            finally
            {
                cache.SetValue(null, otherCache);
            }
            var check = new DataStore(dl, "select TEST_FIXTURE_TYPE_ID from TEST_FIXTURE where TEST_FIXTURE_ID = @0");
            Assert.Equal(1, check.Retrieve(fixture));
            Assert.Null(check.GetObject("TEST_FIXTURE_TYPE_ID", 0));
        }

        [Fact]
        public void MissingTableRaisesSqlExceptionAndTheConnectionStaysUsable()
        {
            DataLayer dl = Connect("Fenmelin");
            // Dispose is called in case a reader is returned. The test expects the call to throw a
            // SqlException instead.
            var e = Assert.Throws<SqlException>(() => dl.GetDataReader("select * from NO_SUCH_TABLE").Dispose());
            Assert.Equal(208, e.Number);
            // The same DataLayer must still run a normal query after the failure. The test expects
            // the status table to hold at least one row.
            using (SqlDataReader r = dl.GetDataReader("select count(*) from SETUP_TASK_STATUS"))
            {
                Assert.True(r.Read());
                Assert.True(r.GetInt32(0) > 0);
            }
        }
    }
}
