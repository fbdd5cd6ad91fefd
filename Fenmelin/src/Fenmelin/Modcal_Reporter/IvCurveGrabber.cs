/*
 * Loads the stored IV curve for one result id by mapping each IV_DATA row to a point in row order;
 * an id with no rows gives an empty list.
 */
using System.Collections.Generic;

using SolreNix.SystemB.Communication.Data;
using Fenmelin.Database;

namespace Fenmelin.Modcal_Reporter
{
    public class IvCurveGrabber
    {
        public static List<MeasurementPoint> GetIvPoints(BaseDb dl, int ivResultId)
        {
            List<MeasurementPoint> results = new List<MeasurementPoint>();
            string sql = "select I,V from IV_DATA where IV_RESULT_ID = @0";
            DataStore ds = new DataStore(dl, sql);
            int rows = ds.Retrieve(ivResultId);
            for (int i = 0; i < rows; i++)
            {
                // Voltage is the first argument and current the second, and both are narrowed from
                // double to float.
                results.Add(new MeasurementPoint((float)ds.GetDouble("V", i, 0), (float)ds.GetDouble("I", i, 0)));
            }
            return results;
        }
    }
}
