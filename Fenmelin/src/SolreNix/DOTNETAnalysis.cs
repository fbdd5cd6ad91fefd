/*
 * Provides a dark IV DataAnalyzer, exported through MEF, that loads a measured curve and module
 * parameters, looks up workflow details in SQL Server, and fetches a light IV curve. AnalyzeDarkIv
 * passes the measured points to the base class and hands the module parameters to
 * loadCustomParameters. loadCustomParameters records the connection and scale settings and, when a
 * subID is given, calls a stored procedure for the workflow ID, temperature and series.
 * getLightIVData then uses that series and workflow ID to choose scale factors and read scaled
 * current and voltage pairs. Fit performs no fitting; it returns the _parameters list. Errors in
 * the SQL and conversion steps are caught and handed to FenmelinException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using SolreNix.SystemB.Communication.Data;

namespace SolreNix
{
    using System.Data.SqlClient;
    using System.Windows.Forms;

    /// <summary>
    /// One instance holds one connection plus the workflow state. loadCustomParameters fills
    /// workflowid, series, the scales and customParams, and getLightIVData reads them, so
    /// loadCustomParameters must run first.
    /// </summary>
    public class DOTNETAnalysis : Fenmelin.DataAnalyzer
    {
        #region Class Members

        /// <summary>
        /// DB Connection
        /// </summary>
        SqlConnection conn = new SqlConnection();

        /// <summary>
        /// Control variables
        /// </summary>
        bool debugFile;
        
        /// <summary>
        /// Various strings used on a per workflow basis
        /// </summary>
        string workflowid = string.Empty, temperature = string.Empty, series = "2";

        /// <summary>
        /// Module temperature and Series used
        /// </summary>
        public double ModuleTemperature;
        /// <summary>
        /// Scale factors for current and voltage readings, and the temperature in kelvin. TempK
        /// stays 300 until the T key or a database temperature sets it.
        /// </summary>
        double ISCALE = 1, VSCALE = 1, TempK = 300;
        /// <summary>
        /// -1 means no series was supplied; only the Series custom parameter sets it.
        /// </summary>
        int SeriesNumber = -1;

        /// <summary>
        /// Custom parameters passed in via the main form
        /// </summary>
        Dictionary<string, string> customParams = new Dictionary<string, string>();

        /// <summary>
        /// Raw data from the dbase for light IV Curves
        /// </summary>
        List<double> LightIV_I = new List<double>();
        /// <summary>
        /// Light IV points are only ever appended, so repeated getLightIVData calls accumulate
        /// points.
        /// </summary>
        List<double> LightIV_V = new List<double>();

        #endregion


        #region Constructor

        /// <summary>
        /// Construct the analyzer with an empty parameter list
        /// </summary>
        /// <param name="voltageList"></param>
        /// <param name="currentList"></param>
        /// <param name="paramDB"></param>
        public DOTNETAnalysis(List<float> voltageList, List<float> currentList, List<Fenmelin.AnalysisParameter> paramDB)
            : base(voltageList, currentList, paramDB)
        {
            // _parameters is set to a new empty list after the base constructor runs, so this
            // analyzer starts with no parameters of its own.
            _parameters = new List<Fenmelin.AnalysisParameter>();
            this.AnalyzerName = "DotNET DarkIV";
        }

        /// <summary>
        /// The analyzer MEF creates to export AnalyzeDarkIv.
        /// </summary>
        public DOTNETAnalysis()
            : this(new List<float>(), new List<float>(), new List<Fenmelin.AnalysisParameter>())
        {
        }

        /// <summary>
        /// The dark IV analysis DataAnalyzer imports from c:\Fenmelin\Analysis\DarkIvAnalysis.dll:
        /// loads the curve and takes the channel's module parameters as the custom parameters.
        /// </summary>
        [Export("DarkIvAnalysis")]
        public Fenmelin.DataAnalyzer AnalyzeDarkIv(List<MeasurementPoint> points,
            Dictionary<string, Fenmelin.AnalysisParameter> customParameterValues, Dictionary<string, string> moduleParameters)
        {
            List<float> voltages, currents;
            // The points are split into parallel voltage and current lists before loading.
            MeasurementPoint.MeasurementPointsToLists(points, out voltages, out currents);
            loadIV(voltages, currents);
            loadCustomParameters(moduleParameters);
            // Returns the same instance on every call, so workflow state, scales and the parameter
            // list carry over between calls.
            return this;
        }

        #endregion


        #region Custom Parameters Initialization

        /// <summary>
        /// Set up our custom parameters
        /// </summary>
        /// <param name="pcDict"></param>
        public void loadCustomParameters(Dictionary<string, string> pcDict)
        {
            string storedProcedure = "GetWorkFlowID";
            // Series is reset on each call so a value from an earlier call does not carry over.
            SeriesNumber = -1;
            try
            {
                debugFile = true;
                if (pcDict.ContainsKey("DEBUG"))
                    debugFile = true;
                // T is read directly as kelvin; a database temperature later overrides it as
                // Celsius + 273.15.
                if (pcDict.ContainsKey("T"))
                    TempK = Convert.ToDouble(pcDict["T"]);
                if (pcDict.ContainsKey("serverConnection") && pcDict["serverConnection"].Length > 0)
                {
                    debug(string.Format("Setting Connection String for Workflow ID {0}", pcDict["serverConnection"]));
                    this.conn.ConnectionString = pcDict["serverConnection"];
                }
                // The workflow query runs only when both subID and serverConnection are non-empty.
                // A non-empty serverCommand replaces GetWorkFlowID as the procedure name.
                if (pcDict.ContainsKey("subID") && pcDict["subID"] != null && pcDict["subID"].Length > 0 &&
                    pcDict.ContainsKey("serverConnection") && pcDict["serverConnection"].Length > 0)
                {
                    if (pcDict.ContainsKey("serverCommand") && pcDict["serverCommand"].Length > 0)
                    {
                        storedProcedure = pcDict["serverCommand"];
                    }
                    try
                    {

                        debug(string.Format("Opening Connection for Workflow ID calling {0}", storedProcedure));

                        // Create a SQL report
                        conn.Open();
                        SqlCommand cmd = new SqlCommand(storedProcedure, conn);
                        // subID is the procedure's only parameter, sent as NChar with size 15.
                        cmd.Parameters.Add(new SqlParameter("@SubID", System.Data.SqlDbType.NChar, 15, "SubID"));
                        cmd.Parameters["@SubID"].Value = pcDict["subID"];
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        debug(string.Format("Execute the SQL call with SubID = {0}", pcDict["subID"]));

                        SqlDataReader dr = cmd.ExecuteReader();
                        debug("Returned from SQL call");
                        try
                        {
                            // Each row overwrites all three values, so the last row wins. A
                            // failing column keeps its previous value: empty at first for the
                            // workflow ID and temperature, and "2" for series.
                            while (dr.Read())
                            {
                                try { workflowid = Convert.ToString(dr[0]); }
                                catch (Exception ex) { new Fenmelin.FenmelinException(ex); }
                                try { temperature = Convert.ToString(dr[1]); }
                                catch (Exception ex) { new Fenmelin.FenmelinException(ex); }
                                try { series = Convert.ToString(dr[2]); }
                                catch (Exception ex) { new Fenmelin.FenmelinException(ex); }
                            }
                            dr.Close();
                        }
                        catch (Exception ex)
                        {
                            new Fenmelin.FenmelinException(ex);
                            debug(ex.Message);
                            // The exception message replaces the workflow ID, so the numeric
                            // conversion below throws and the outer handler runs before the
                            // temperature is set.
                            workflowid = ex.Message;
                        }

                        conn.Close();

                        debug(string.Format("Closed SQL connection with WorkFlowID: {0} and Temperature: {1}", workflowid, temperature));

                        // Load to workflow and close connection
                        Fenmelin.AnalysisParameter aParam = getOrCreateParameter("WorkFlowID");
                        aParam.FittedValue = Convert.ToDouble(workflowid);
                        aParam.Units = "";
                        aParam = getOrCreateParameter("Temperature");
                        aParam.FittedValue = Convert.ToDouble(temperature);
                        // Example: a database temperature of 25 gives TempK 298.15.
                        TempK = aParam.FittedValue + 273.15;
                        aParam.Units = "C";
                        debug(string.Format("Loaded to Analysis Parameter Array"));
                    }

                    catch (Exception ex)
                    {
                        new Fenmelin.FenmelinException(ex);
                        // Close has its own guard so a failure while closing does not escape.
                        try { conn.Close(); }
                        catch (Exception ex2) { new Fenmelin.FenmelinException(ex2); }
                    }
                }
                // Both scales set here are overwritten by the series switch in getLightIVData.
                if (pcDict.ContainsKey("IScale"))
                    ISCALE = Convert.ToDouble(pcDict["IScale"]);
                if (pcDict.ContainsKey("VScale"))
                    VSCALE = Convert.ToDouble(pcDict["VScale"]);
                if (pcDict.ContainsKey("Series"))
                {
                    SeriesNumber = Convert.ToInt32(pcDict["Series"]);
                    debug(string.Format("PLC sent Series {0}", SeriesNumber));
                }
            }
            catch (Exception ex)
            {
                // A conversion failure anywhere above skips the remaining keys. For example, a bad
                // T value prevents the connection, the query and the scale settings.
                new Fenmelin.FenmelinException(ex);
            }
            // Stored even after a failure, so getLightIVData sees the dictionary most recently
            // passed in.
            customParams = pcDict;
            debug(string.Format("Loaded Custom Parameters"));

        }

        /// <summary>
        /// Retrieve the Light IV curve
        /// </summary>
        private void getLightIVData()
        {
            // Create a SQL report
            string storedProcedure = "DarkIVGetIVData";
            // A non-empty lightIVStoredProcedure replaces DarkIVGetIVData as the procedure name.
            if (customParams.ContainsKey("lightIVStoredProcedure")
                && customParams["lightIVStoredProcedure"].Length > 0)
            {
                storedProcedure = customParams["lightIVStoredProcedure"];
            }

            int SeriesN = -1;
            try
            {
                // A Series of 2 or 3 from the custom parameters takes priority. Otherwise the
                // series text from the database, or the default "2", is parsed, and a parse
                // failure leaves -1.
                if (SeriesNumber == 2 || SeriesNumber == 3)
                {
                    SeriesN = SeriesNumber;
                }
                else
                {
                    SeriesN = Convert.ToInt32(series);
                }
            }
            catch (Exception ex)
            {
                new Fenmelin.FenmelinException(ex);
                debug(series);
            }

            // Only in LAB mode, and only when the series is neither 2 nor 3, is the user asked for
            // a series through a modal dialog.
            if (SeriesN != 2 && SeriesN != 3
                && customParams.ContainsKey("MODE") && customParams["MODE"] == "LAB")
            {

                FSSeries2_3 x = new FSSeries2_3();
                x.ShowDialog();
                SeriesN = x.Series;
                try
                {
                    series = Convert.ToString(SeriesN);
                }
                catch (Exception ex)
                { new Fenmelin.FenmelinException(ex); }

            }
            // Series 2 and 3 use fixed current and voltage scales. Any other value uses 1 for both
            // and records series as "-1".
            switch (SeriesN)
            {
                case 2:
                    debug("Series 2 ");
                    ISCALE = 0.01894657;
                    VSCALE = 0.00862069;
                    series = "2";
                    break;
                case 3:
                    debug("Series 3 ");
                    ISCALE = 0.01126126;
                    VSCALE = 0.01298701;
                    series = "3";
                    break;
                default:
                    debug("Series Unknown");
                    ISCALE = 1;
                    VSCALE = 1;
                    series = "-1";
                    break;
            }

            try
            {
                debug("opening DB connection for Light IV stored procedure");
                // Create a SQL report
                if (conn.ConnectionString != string.Empty)
                {
                    debug(string.Format("Connection String for Light IV {0}", conn.ConnectionString));
                    conn.Open();
                    debug("DB connection Opened");
                    SqlCommand cmd = new SqlCommand(storedProcedure, conn);
                    cmd.Parameters.Add(new SqlParameter("@WorkFlowID",
                                                        System.Data.SqlDbType.NChar, 15, "WorkFlowID"));
                    cmd.Parameters["@WorkFlowID"].Value = workflowid;
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;

                    debug(string.Format("Calling:  {0} with {1}", storedProcedure, workflowid));
                    debug(string.Format("Object:  {0}", cmd.CommandText));
                    SqlDataReader dr = cmd.ExecuteReader();
                    try
                    {
                        while (dr.Read())
                        {
                            // Current is scaled and negated, voltage is only scaled, and column 0
                            // is only logged. Example: a raw current of 100 in series 2 gives 100
                            // * 0.01894657 * -1 = -1.894657.
                            LightIV_I.Add(Convert.ToDouble(dr[1]) * ISCALE * -1.0);
                            LightIV_V.Add(Convert.ToDouble(dr[2]) * VSCALE);
                            debug(string.Format("{0},{1},{2},{3},{4}",
                                                dr[0], dr[1], dr[2], Convert.ToDouble(dr[1]) * ISCALE * -1, Convert.ToDouble(dr[2]) * VSCALE));
                        }
                    }
                    catch (Exception ex)
                    {
                        // After a read error, the points already appended are kept, and the reader
                        // and connection are still closed below.
                        new Fenmelin.FenmelinException(ex);
                        debug(ex.Message);
                    }

                    debug("Closing reader");
                    dr.Close();

                    debug("Closing connection");
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                new Fenmelin.FenmelinException(ex);
                debug(ex.Message);
            }
            try
            {
                // This dump goes through debug, so it produces no output.
                debug(string.Format("Number of Datapoints: {0}", LightIV_I.Count));
                debug("I,V");
                for (int i = 0; i < LightIV_I.Count; i++)
                {
                    debug(string.Format("{0},{1}", LightIV_I[i], LightIV_V[i]));
                }
            }
            catch (Exception ex)
            {
                new Fenmelin.FenmelinException(ex);
            }

        }

        /// <summary>
        /// Empty body, so every debug message in this class is discarded.
        /// </summary>
        private void debug(string Message)
        {
        }

        #endregion

        #region Initialization, Update parameters with proper order

        /// <summary>
        /// Update the list of analysis parameters that will be returned to the main thread
        /// </summary>
        /// <param name="aParams"></param>
        public void updateAnalysisParameters(List<Fenmelin.AnalysisParameter> aParams)
        {
            // Replaces the list reference, so later Fit calls return the given list itself.
            _parameters = aParams;
        }

        /// <summary>
        /// Get all the list of analysis parameters that will be returned to the main thread
        /// </summary>
        /// <returns></returns>
        public override List<Fenmelin.AnalysisParameter> Fit()
        {
            // Returns the held list without computing anything. It includes the WorkFlowID and
            // Temperature parameters if loadCustomParameters added them.
            return _parameters;
        }

        public void initalize()
        {
        }

        #endregion
    }
}
