/*
 * Records a chamber status snapshot in the database. LogChamberUpdate inserts one
 * CHAMBER_STATUS_UPDATE row and uses the id it gets back to attach sensor readings (through
 * LogReading) and ballast rows (through LogBallastState). Sensor and ballast ids are resolved
 * inside the SQL by subqueries on the chamber id plus a location name or a ballast index.
 * HasBallastStatusTables and SetupBallasts check for the ballast tables and seed BALLAST rows for
 * a chamber.
 */
using System;
using System.Collections.Generic;
using Fenmelin.Database;
using Fenmelin.PLC;

namespace Fenmelin
{
    class ChamberStatusUpdate
    {
        public static void LogChamberUpdate(BaseDb dl, 
                                            int taskExecutionId,
                                            int chamberId,  
                                            Dictionary<string,double> temperatures, 
                                            Dictionary<string,double> intensities,
                                            string enabledTCs,
                                            float[] analogInputs,
                                            double? accumulation,
                                            BallastState ballastState,
                                            int ballastCount) 
        {
            // Ids below 1 skip logging entirely, and nothing is written.
            if (taskExecutionId < 1)
            {
                return;
            }
            const string insertUpdateSql = @"insert into CHAMBER_STATUS_UPDATE(CHAMBER_STATUS_UPDATE_TIMESTAMP, TASK_EXECUTION_ID, ENABLED_DUT_THERMOCOUPLES) values(@0,@1,@2)";
            // The value returned here is the key that every row written below uses as its
            // CHAMBER_STATUS_UPDATE_ID.
            var updateIndex = dl.InsertRecord(insertUpdateSql, DateTime.Now, taskExecutionId, enabledTCs);

            // UV accumulation is only written when a value is supplied.
            if (accumulation != null)
            {
                dl.Execute("update CHAMBER_STATUS_UPDATE set UV_ACCUMULATION = @0 where CHAMBER_STATUS_UPDATE_ID = @1", accumulation, updateIndex);
            }
            // Dictionary keys are used as CHAMBER_LOCATION_name values to find the sensor;
            // thermocouple and intensity readings are logged the same way.
            foreach (var thermoCoupleName in temperatures.Keys)
            {
                LogReading(dl, updateIndex, chamberId, thermoCoupleName, temperatures[thermoCoupleName]);
            }
            foreach (var intensitySensorAddress in intensities.Keys)
            {
                LogReading(dl, updateIndex, chamberId, intensitySensorAddress, intensities[intensitySensorAddress]);
            }

            var analogIndex = 1;
            // A null array is treated as empty. Readings are named from 1 upward, so the first
            // value is logged as ANALOG_INPUT_1 and the second as ANALOG_INPUT_2.
            foreach (var analogReading in analogInputs ?? new float[0])
            {
                LogReading(dl, updateIndex, chamberId, string.Format("ANALOG_INPUT_{0}", analogIndex++), analogReading);
            }
            if (ballastState != null)
            {
                LogBallastState(dl, updateIndex, chamberId, ballastState, ballastCount);
            }
        }

        public static void LogBallastState(BaseDb dl, int updateId, int chamberId, BallastState ballastState, int ballastCount)
        {
            var ballastTimeStamp = DateTime.Now;
            const string ballastStateSql = @"insert into BALLAST_STATUS(CHAMBER_STATUS_UPDATE_ID,
                                                   BALLAST_ID,
                                                   BALLAST_STATE,
	                                               BALLAST_ERROR,
	                                               BALLAST_POWER,
	                                               BALLAST_STATUS_TIMESTAMP) values(@0,
                                                                                    (select BALLAST_ID from BALLAST where CHAMBER_ID = @1 and BALLAST_INDEX = @2),
                                                                                    @3,@4, @5, @6)";
            // Writes one row per index from 0 to ballastCount-1, all with the same timestamp. The
            // Status, Error and CalibratedPower arrays must hold at least ballastCount entries.
            for (int i = 0; i < ballastCount; i++)
            {
                dl.Execute(ballastStateSql, updateId, chamberId, i, ballastState.Status[i], ballastState.Error[i], ballastState.CalibratedPower[i], ballastTimeStamp);
            }
        }


        /// <summary>
        /// The sensor id comes from the chamber id plus the location name. Each reading gets its
        /// own DateTime.Now timestamp, separate from the update row's timestamp.
        /// </summary>
        public static void LogReading(BaseDb dl, int updateId, int chamberId, string sensorName, double value)
        {
            const string insertSql = @"insert into SENSOR_READING(CHAMBER_STATUS_UPDATE_ID, SENSOR_READING_TIMESTAMP, SENSOR_ID, SENSOR_VALUE)
                        values(@0, @1, (select SENSOR_id from SENSOR
                                        where chamber_id = @2 and CHAMBER_LOCATION_ID = 
                                                (select CHAMBER_LOCATION_ID from CHAMBER_LOCATION
                                                  where CHAMBER_LOCATION_name = @3)),@4)";
            dl.Execute(insertSql, updateId, DateTime.Now, chamberId, sensorName, value);
        }

        public static bool HasBallastStatusTables(BaseDb dl)
        {
            // Counts how many of the two table names appear in SQL Server's sys.tables.
            var countResult = new DataStore(dl, @"SELECT count(*) as count FROM sys.tables where name in ('BALLAST', 'BALLAST_STATUS')");
            countResult.Retrieve();
            // True only when the count is 2, meaning both BALLAST and BALLAST_STATUS exist.
            return 1 < countResult.GetInt("count",0) ;
        }

        public static void SetupBallasts(BaseDb dl, int chamberId, List<AbMl1400Chamber.BallastDescription> ballasts)
        {
            const string ballastExistsSql = @"select count(*) as count from BALLAST where CHAMBER_ID = @0";
            var count = new DataStore(dl, ballastExistsSql);
            count.Retrieve(chamberId);
            var existingBallasts = count.GetInt("count", 0);
            var desiredBallasts = ballasts.Count;

            // When the row count already matches the list, nothing is changed.
            if (existingBallasts == desiredBallasts)
            {
                return;
            }

            // When some rows exist but the count differs, no rows are added or removed. For
            // example, 3 stored ballasts and 4 wanted still returns here.
            if (existingBallasts > 0)
            {
                new FenmelinException(
                    string.Format("Found {0} database ballasts for chamber {1}, should have {2}.",
                        existingBallasts,chamberId, desiredBallasts));
                return;
            }

            // Only a chamber with no BALLAST rows gets every ballast inserted, all with the same
            // timestamp.
            if (existingBallasts == 0)
            {

                var timestamp = DateTime.Now;

                const string insertBallastSql =
                    @"insert into BALLAST(CHAMBER_ID, BALLAST_INDEX, BALLAST_NAME, BALLAST_ROW, BALLAST_COLUMN, BALLAST_TIMESTAMP) values(@0,@1,@2,@3,@4,@5)";

                foreach (var ballast in ballasts)
                {
                    dl.Execute(insertBallastSql, chamberId, ballast.Index, ballast.Name,
                        ballast.Row, ballast.Column, timestamp);
                }
            }
        }
    }
}
