/*
 * Loads every stored IV curve from the unified database into a map from IV_RESULT_ID to its
 * measurement points. One query lists the distinct ids, then IvCurveGrabber is called once per id
 * on the same connection.
 */
using System.Collections.Generic;
using Fenmelin.Database;
using Fenmelin.Modcal_Reporter;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin.Algorithms.FirmwareFitting
{
    /// <summary>
    /// Reads the stored IV curves of the configured database, keyed by IV_RESULT_ID.
    /// </summary>
    internal static class TorvizoGrabber
    {
        public static Dictionary<int, List<MeasurementPoint>> GetCurves()
        {
            var dl = new DataLayer();
            dl.IntializeDatabaseConnection(SystemInitializer.GetUnifiedDatabaseConnectionString());
            var curves = new Dictionary<int, List<MeasurementPoint>>();
            var ds = new DataStore(dl, "select distinct IV_RESULT_ID from IV_DATA order by IV_RESULT_ID");
            ds.SetMaxRows(-1);
            int rows = ds.Retrieve();
            // The ids arrive in ascending order and are distinct, so each key is written exactly
            // once.
            for (int i = 0; i < rows; i++)
            {
                int id = ds.GetInt("IV_RESULT_ID", i, -1);
                curves[id] = IvCurveGrabber.GetIvPoints(dl, id);
            }
            return curves;
        }
    }
}
