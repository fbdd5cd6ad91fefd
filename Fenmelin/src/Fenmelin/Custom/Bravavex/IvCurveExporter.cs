/*
 * Writes one sweep's points to a timestamped CSV file in the report directory. The file is headed
 * by the execution's chamber, recipe and task and by the conditions passed in. Every value goes
 * through GenerateCsvReport.Field, so the file is formatted like the reports, and any exception is
 * caught so the caller always carries on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Fenmelin.Database;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin.Custom.Bravavex
{
    /// <summary>
    /// Writes each IV sweep to its own CSV file beside the reports: the conditions of the sweep,
    /// then its voltage/current points as stored in IV_DATA.
    /// </summary>
    public static class IvCurveExporter
    {
        public static void PrintIvCurve(BaseDb dl, int taskExecutionId, int oneBasedChannel, List<MeasurementPoint> points,
            string dutId, double moduleTemperature, double lightIntensity, double refCellTemperature)
        {
            try
            {
                DataStore ds = new DataStore(dl,
                    @"select c.CHAMBER_CUSTOMER_NAME, r.RECIPE_NAME, t.TASK_DESCRIPTION
                        from TASK_EXECUTION te, RECIPE_EXECUTION re, RECIPE r, CHAMBER c, TASK t
                       where te.RECIPE_EXECUTION_ID = re.RECIPE_EXECUTION_ID
                         and re.RECIPE_ID = r.RECIPE_ID
                         and re.CHAMBER_ID = c.CHAMBER_ID
                         and te.TASK_ID = t.TASK_ID
                         and te.TASK_EXECUTION_ID = @0");
                // When the execution id has no row, the chamber, recipe and task are passed to
                // Field as null.
                bool found = ds.Retrieve(taskExecutionId) > 0;
                // One timestamp serves both the header and the file name, so the two agree.
                DateTime now = DateTime.Now;

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Chamber," + GenerateCsvReport.Field(found ? ds.GetString("CHAMBER_CUSTOMER_NAME", 0) : null));
                sb.AppendLine("Recipe," + GenerateCsvReport.Field(found ? ds.GetString("RECIPE_NAME", 0) : null));
                sb.AppendLine("Task," + GenerateCsvReport.Field(found ? ds.GetString("TASK_DESCRIPTION", 0) : null));
                sb.AppendLine("Task Execution Id," + taskExecutionId);
                sb.AppendLine("Channel," + oneBasedChannel);
                sb.AppendLine("DUT Id," + GenerateCsvReport.Field(dutId));
                sb.AppendLine("Timestamp," + GenerateCsvReport.Field(now));
                sb.AppendLine("Module Temperature," + GenerateCsvReport.Field(moduleTemperature));
                sb.AppendLine("Light Intensity," + GenerateCsvReport.Field(lightIntensity));
                sb.AppendLine("Ref Cell Temperature," + GenerateCsvReport.Field(refCellTemperature));
                sb.AppendLine("Voltage,Current");
                foreach (MeasurementPoint p in points)
                {
                    sb.AppendLine(GenerateCsvReport.Field(p.Voltage) + "," + GenerateCsvReport.Field(p.Current));
                }

                Directory.CreateDirectory(GenerateCsvReport.ReportDirectory);
                // The file name is appended directly to ReportDirectory, so that string must end
                // with a separator. The millisecond timestamp keeps repeated sweeps apart; for
                // example, task execution 42 on channel 3 gives a name starting IvCurve_42_CH3_
                // followed by the time.
                File.WriteAllText(GenerateCsvReport.ReportDirectory + "IvCurve_" + taskExecutionId + "_CH" + oneBasedChannel
                    + "_" + now.ToString("yyyyMMdd_HHmmssfff") + ".csv", sb.ToString());
            }
            catch (Exception e)
            {
                // A failed export must not stop the sweep being analyzed.
                new FenmelinException(e);
            }
        }
    }
}
