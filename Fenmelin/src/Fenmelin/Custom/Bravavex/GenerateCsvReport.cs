using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Fenmelin.Database;

namespace Fenmelin.Custom.Bravavex
{
    /// <summary>
    /// Collects the task executions whose IV sweeps belong in one report and, on WriteFile, writes
    /// one CSV row per IV result (with its analyses) read back from the database. The recipe state
    /// machine writes the report when the next task starts, so the analyses are stored by then.
    /// </summary>
    public class GenerateCsvReport
    {
        public const string ReportDirectory = @"C:\Fenmelin\Bravavex\";

        private readonly BaseDb _dl;
        private readonly List<int> _taskExecutionIds = new List<int>();

        public GenerateCsvReport(BaseDb dl)
        {
            _dl = dl;
        }

        // Called for every IV response of the task, so each id is kept once.
        public void AddTaskExecutionId(int taskExecutionId)
        {
            lock (_taskExecutionIds)
            {
                if (!_taskExecutionIds.Contains(taskExecutionId))
                {
                    _taskExecutionIds.Add(taskExecutionId);
                }
            }
        }

        /// <summary>
        /// Returns the path written, or null when nothing was written (no task execution added, or
        /// the query or the file failed).
        /// </summary>
        public string WriteFile()
        {
            List<int> ids;
            lock (_taskExecutionIds)
            {
                ids = new List<int>(_taskExecutionIds);
            }
            if (ids.Count == 0)
            {
                return null;
            }

            string sql = @"select te.TASK_EXECUTION_ID, c.CHAMBER_CUSTOMER_NAME, r.RECIPE_NAME, t.TASK_DESCRIPTION,
                                  coalesce(ite.CHAMBER_DUT_LOCATION, sc.CHANNEL_INDEX) as CHANNEL_INDEX, ite.DUT_ID,
                                  res.IV_RESULT_ID, res.IV_RESULT_TIMESTAMP, res.MODULE_TEMPERATURE, res.CHAMBER_LIGHT_INTENSITY,
                                  res.REF_CELL_CALIBRATED_TEMPERATURE, an.IV_ANALYSIS_TYPE, an.ISC, an.VOC, an.PMAX, an.IMAXP,
                                  an.VMAXP, an.RSC, an.ROC, an.FILL_FACTOR, an.EFFICIENCY
                             from TASK_EXECUTION te
                                  inner join RECIPE_EXECUTION re on re.RECIPE_EXECUTION_ID = te.RECIPE_EXECUTION_ID
                                  inner join RECIPE r on r.RECIPE_ID = re.RECIPE_ID
                                  inner join CHAMBER c on c.CHAMBER_ID = re.CHAMBER_ID
                                  inner join TASK t on t.TASK_ID = te.TASK_ID
                                  inner join IV_TEST_EXECUTION ite on ite.TASK_EXECUTION_ID = te.TASK_EXECUTION_ID
                                  inner join IV_RESULT res on res.IV_TEST_EXECUTION_ID = ite.IV_TEST_EXECUTION_ID
                                  left outer join IV_SYSTEM_CHANNEL sc on sc.IV_SYSTEM_CHANNEL_ID = ite.IV_SYSTEM_CHANNEL_ID
                                  left outer join IV_ANALYSIS an on an.IV_RESULT_ID = res.IV_RESULT_ID
                            where te.TASK_EXECUTION_ID in (" + string.Join(",", ids.Select((id, i) => "@" + i)) + @")
                         order by res.IV_RESULT_ID, an.IV_ANALYSIS_ID";

            DataStore ds = new DataStore(_dl, sql);
            ds.SetMaxRows(0);
            int rows = ds.Retrieve(ids.Cast<object>().ToArray());
            if (rows < 0)
            {
                return null;
            }

            string[] columns = { "TASK_EXECUTION_ID", "CHAMBER_CUSTOMER_NAME", "RECIPE_NAME", "TASK_DESCRIPTION", "CHANNEL_INDEX",
                                 "DUT_ID", "IV_RESULT_ID", "IV_RESULT_TIMESTAMP", "MODULE_TEMPERATURE", "CHAMBER_LIGHT_INTENSITY",
                                 "REF_CELL_CALIBRATED_TEMPERATURE", "IV_ANALYSIS_TYPE", "ISC", "VOC", "PMAX", "IMAXP",
                                 "VMAXP", "RSC", "ROC", "FILL_FACTOR", "EFFICIENCY" };
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Task Execution Id,Chamber,Recipe,Task,Channel,DUT Id,IV Result Id,Timestamp,Module Temperature,"
                + "Light Intensity,Ref Cell Temperature,Analysis,Isc,Voc,Pmax,Imp,Vmp,Rsc,Roc,Fill Factor,Efficiency");
            for (int row = 0; row < rows; row++)
            {
                sb.AppendLine(string.Join(",", columns.Select(col => Field(ds.GetObject(col, row, null)))));
            }

            string path = ReportDirectory + "Report_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ids.Min() + ".csv";
            try
            {
                Directory.CreateDirectory(ReportDirectory);
                File.WriteAllText(path, sb.ToString());
            }
            catch (Exception e)
            {
                // Logged only: the recipe state machine writes this while starting the next task.
                new FenmelinException(e);
                return null;
            }
            return path;
        }

        /// <summary>
        /// One CSV field: invariant numbers and dates, quoted when it holds a comma, quote or line break.
        /// </summary>
        internal static string Field(object value)
        {
            if (value == null || value is DBNull)
            {
                return "";
            }
            string s = value is DateTime
                ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                s = "\"" + s.Replace("\"", "\"\"") + "\"";
            }
            return s;
        }
    }
}
