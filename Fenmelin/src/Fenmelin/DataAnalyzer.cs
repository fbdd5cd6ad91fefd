/*
 * Base analyzer for current–voltage data and the dispatcher that runs a fit and stores its
 * results. PerformAnalysis picks an analyzer from the command and light state: LightIVFit, an
 * analyzer returned by the Analyze delegate imported from a plugin assembly, or TrackingAnalyzer.
 * It then calls Fit, and when a database is given, Save writes one IV_ANALYSIS row and one
 * IV_ANALYSIS_PARAMETER row per entry in Parameters. Parameters are found or created by name,
 * taking ID and units from the constructor's paramDB. IDs for saving come from a static cache of
 * SETUP_PARAMETER.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolreNix.SystemB.Communication.Data;
using Fenmelin;
using System.Data;
using Fenmelin.Database;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows.Forms;
using SolreNix.SystemB;
using System.IO;

namespace Fenmelin {
    public class DataAnalyzer {
        /// <summary>
        /// Set by the list constructor to the row names of dataArray, in the same order: current
        /// then voltage.
        /// </summary>
        protected Array nameArray;

        /// <summary>
        /// Row 0 holds current and row 1 voltage, one column per measurement point. Both rows stay
        /// null until loadIV runs.
        /// </summary>
        protected double[][] dataArray = new double[2][];

        protected List<AnalysisParameter> _parameters = new List<AnalysisParameter>();
        /// <summary>
        /// Reference parameters from the constructor's paramDB, used only to copy ID and Units into
        /// parameters that getOrCreateParameter creates.
        /// </summary>
        protected List<AnalysisParameter> _parametersDatabase = new List<AnalysisParameter>();

        /// <summary>
        /// Written as IV_ANALYSIS_TYPE by Save and CreateAnalysisRecord.
        /// </summary>
        protected String AnalyzerName = "No Fit";
        protected double Fit_Quality = 1.0;
        /// <summary>
        /// Filled from fitted values by SetStandardParameters just before Save inserts them.
        /// </summary>
        protected StandardAnalysisParameterSet StandardParameterSet = new StandardAnalysisParameterSet();

        public List<AnalysisParameter> Parameters{
            get { return this._parameters; }
            set { this._parameters = value; }
        }

        /// <summary>
        /// MEF fills this from the plugin when Compose succeeds; otherwise it stays null.
        /// PerformAnalysis passes the measurement points, a dictionary for custom parameter values
        /// and the channel's module settings, and uses the returned analyzer in place of this one.
        /// </summary>
        [Import("DarkIvAnalysis")]
        public Func<List<MeasurementPoint>,
                    Dictionary<string, AnalysisParameter>,
                    Dictionary<string, string>,
                    DataAnalyzer> Analyze { get; set; }

        /// <summary>
        /// Constructor. Copies data into internal arrays and sets the names
        /// </summary>
        /// <param name="voltageList">Voltage values</param>
        /// <param name="currentList">Current values</param>
        public DataAnalyzer() { }
        /// <summary>
        /// Copies paramDB's items into a separate list, so later additions to paramDB are not seen
        /// here, though the items themselves are shared.
        /// </summary>
        public DataAnalyzer(List<float> voltageList, List<float> currentList, List<AnalysisParameter> paramDB) {
            loadIV(voltageList, currentList);
            nameArray = new string[] { "Current", "Voltage" };
            foreach(AnalysisParameter ap in paramDB) {
                this._parametersDatabase.Add(ap);
            }
        }

        /// <summary>
        /// Converts to double. The loop runs over currentList, so voltageList must be at least as
        /// long, and any extra voltages stay 0.0 in a row sized to voltageList.Count.
        /// </summary>
        public void loadIV(List<float> voltageList, List<float> currentList) {
            dataArray[0] = new double[currentList.Count];
            dataArray[1] = new double[voltageList.Count];
            for (int i = 0; i < currentList.Count; i++) {
                dataArray[0][i] = (double)currentList[i];
                dataArray[1][i] = (double)voltageList[i];
            }
        }

        /// <summary>
        /// Rebuilds lists from dataArray, sized by the current row. It throws
        /// NullReferenceException if loadIV was never called, as with the parameterless
        /// constructor.
        /// </summary>
        public void getIVData(out List<double> currentList, out List<double> voltageList) {
            currentList = new List<double>();
            voltageList = new List<double>();
            for (int i = 0; i < dataArray[0].GetLength(0); i++) {
                currentList.Add(dataArray[0][i]);
                voltageList.Add(dataArray[1][i]);
            }
        }

        /// <summary>
        /// Name-to-ID map for SETUP_PARAMETER, shared by all instances. It is null until first use,
        /// then replaced whole whenever LoadParameters reloads the table.
        /// </summary>
        private static Dictionary<string, int> parameterIds;
        public static int GetOrCreateParameterId(BaseDb dl, string name)
        {
            if (parameterIds == null)
            {
                LoadParameters(dl);
            }
            // An unknown name is inserted and the whole table reloaded so its new ID is picked up.
            // If the reload still lacks the name, the indexer below throws KeyNotFoundException.
            // Names are matched case-sensitively.
            if (!parameterIds.ContainsKey(name))
            {
                InsertParameter(dl, name);
                LoadParameters(dl);
            }
            return parameterIds[name];
        }

        private static void InsertParameter(BaseDb dl, string name)
        {
            dl.Execute("insert into SETUP_PARAMETER(PARAMETER_NAME, PARAMETER_TIMESTAMP) values(@0,@1)", name, DateTime.Now);
        }

        private static void LoadParameters(BaseDb dl)
        {
            parameterIds = new Dictionary<string, int>();
            string sql = "select PARAMETER_ID, PARAMETER_NAME from SETUP_PARAMETER";
            DataStore ds = new DataStore(dl, sql);
            int rowCount = ds.Retrieve();
            for (int i = 0; i < rowCount; i++)
            {
                // When two rows share a name, the last row read wins.
                parameterIds[ds.GetString("PARAMETER_NAME", i)] = ds.GetInt("PARAMETER_ID", i, -1);
            }
        }

        /// <summary>
        /// Looks up the exact name in Parameters. If it is absent, creates one, copies ID and Units
        /// from a same-named entry in the paramDB copy if there is one, and appends it. Each name
        /// therefore occurs once, and repeated calls return the same object.
        /// </summary>
        public AnalysisParameter getOrCreateParameter(String name) {
            AnalysisParameter ap = this.Parameters.Find((AnalysisParameter param) => { return param.Parameter == name; });
            if (ap == null) {
                ap = new AnalysisParameter(name);
                AnalysisParameter pTemp = this._parametersDatabase.Find((AnalysisParameter param) => { return param.Parameter == ap.Parameter; });
                if (pTemp != null) {
                    ap.ID = pTemp.ID;
                    ap.Units = pTemp.Units;
                }
                this.Parameters.Add(ap);
            }
            return ap;
        }

        /// <summary>
        /// All overloads update the object from getOrCreateParameter in place; this one leaves
        /// FittedValue and Units untouched.
        /// </summary>
        public void initializeParameter(String name, double guess, int index) {
            AnalysisParameter param = getOrCreateParameter(name);
            param.Index = index;
            param.InitalGuess = guess;
        }
        public void initializeParameter(String name, double guess, int index, double fittedValue, String units) {
            AnalysisParameter param = getOrCreateParameter(name);
            param.Index = index;
            param.InitalGuess = guess;
            param.FittedValue = fittedValue;
            param.Units = units;
        }
        /// <summary>
        /// Copies values from analysisParam into this analyzer's own parameter of the same name
        /// rather than storing analysisParam itself. useFitting and ID are not copied.
        /// </summary>
        public void initializeParameter(AnalysisParameter analysisParam) {
            AnalysisParameter param = getOrCreateParameter(analysisParam.Parameter);
            param.Index = analysisParam.Index;
            param.InitalGuess = analysisParam.InitalGuess;
            param.FittedValue = analysisParam.FittedValue;
            param.Units = analysisParam.Units;
        }


        // Overload this function to provide a basic fit
        public virtual List<AnalysisParameter> Fit() {
            // The base analyzer does no fitting and returns its own Parameters list, not a copy.
            return this._parameters;
        }

        public int CreateAnalysisRecord(BaseDb dl, int parentId) {
            // Inserts an IV_ANALYSIS row with every result column null.
            return CreateAnalysisRecord(dl, parentId, null, null, null, null, null, null, null, null, null);
        }

        public int CreateAnalysisRecord(BaseDb dl, int parentId, double? isc, double? voc, double? pMax, double? vMax,
                                        double? iMax, double? vMaxP, double? iMaxP, double? rsc, double? fillFactor)
        {
            String sql = @"insert into IV_ANALYSIS(IV_ANALYSIS_TYPE, IV_ANALYSIS_TIMESTAMP, IV_RESULT_ID, ISC, VOC, PMAX, VMAX, IMAX, VMAXP, IMAXP, RSC, ROC, FILL_FACTOR)
                            values(@0,@1,@2,@3,@4,@5,@6,@7,@8,@9,@10,@11,@12)";

            // ROC is always null here. The value InsertRecord returns is what Save treats as the
            // new analysis ID.
            return dl.InsertRecord(sql, AnalyzerName, DateTime.Now, parentId, isc, voc, pMax, vMax, iMax, vMaxP, iMaxP, rsc, null, fillFactor);
        }
        /// <summary>
        /// Call this only after the IV_ANALYSIS row exists. Each parameter gets its SETUP_PARAMETER
        /// ID, creating the name if needed, before its row is written under analysisId.
        /// </summary>
        public void SaveAnalysisParameters(BaseDb dl, int analysisId) {
            foreach (AnalysisParameter ap in this.Parameters) {
                int paramId = DataAnalyzer.GetOrCreateParameterId(dl, ap.Parameter);
                ap.ID = paramId;
                ap.InsertAnalysisParameter(dl, analysisId);
            }
        }

        /// <summary>
        /// Loads the analysis plugin from a fixed path and lets MEF satisfy the Analyze import. A
        /// missing file or a composition error returns false and leaves Analyze null.
        /// </summary>
        private bool Compose() {
            String filename = @"c:\Fenmelin\Analysis\DarkIvAnalysis.dll";
            if (!File.Exists(filename)) {
                return false;
            }
            AssemblyCatalog catalog = new AssemblyCatalog(filename);
            CompositionContainer container = new CompositionContainer(catalog);

            try {
                container.ComposeParts(this);
            }
            catch (Exception e) {
                new FenmelinException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This version of PerformAnalysis does not save any data.
        /// </summary>
        /// <param name="dataPoints"></param>
        /// <returns></returns>
        public static List<AnalysisParameter> PerformAnalysis(List<MeasurementPoint> dataPoints, SystemCommand command, double lightIntensity, double moduleArea) {
            // Any positive intensity selects the lighted fit.
            bool areLightsOn = (lightIntensity > 0.0f);
            Dictionary<int, Dictionary<string, string>> moduleParameters = new Dictionary<int, Dictionary<string, string>>();

            // Passes no database, channel -1, empty module settings and no callback, so nothing is
            // saved and no callback runs.
            return PerformAnalysis(null, areLightsOn, dataPoints, -1, command, -1, lightIntensity, moduleArea, moduleParameters, null);
        }

        public static List<AnalysisParameter> PerformAnalysis(BaseDb dl, bool areLightsOn, List<MeasurementPoint> dataPoints, int ivResultId,
                                                              SystemCommand command, int oneBasedChannel, double lightIntensity, double moduleArea,
                                                              Dictionary<int, Dictionary<string, string>> moduleParameters, VisualizeAnalysis callback) {
            List<AnalysisParameter> newMppValues = new List<AnalysisParameter>();
            try{
                List<float> voltageList, currentList;
                // Splits the points into voltage and current lists for the list-based analyzer.
                // The plugin and tracking paths use dataPoints directly.
                MeasurementPoint.MeasurementPointsToLists(dataPoints, out voltageList, out currentList);
                List<AnalysisParameter> fitValues = new List<AnalysisParameter>();

                DataAnalyzer analyzer = null;

                switch (command)
                {
                    case SystemCommand.SET_V_RAMP:
                    case SystemCommand.INTERVAL_IV:
				    {
					    if (areLightsOn)
					    {
						    // The reference list is empty, so parameters created during the fit
						    // get no ID or units from it; SaveAnalysisParameters assigns IDs
						    // later.
						    analyzer = new LightIVFit(voltageList, currentList, new List<AnalysisParameter>());
						    ((LightIVFit)analyzer).LightIntensity = lightIntensity;
						    ((LightIVFit)analyzer).AreaValue = moduleArea;
					    }
					    else
					    {
						    Dictionary<string, AnalysisParameter> customParameterValues = new Dictionary<string,AnalysisParameter>();
						    analyzer = new DataAnalyzer();
                            // If the plugin cannot be composed, analyzer stays a bare DataAnalyzer
                            // with no parameters. Fit then returns an empty list, and with a
                            // database an analysis row with null results is still saved.
                            if(analyzer.Compose()) {
						        Dictionary<String, String> tempModuleParam = new Dictionary<string, string>();
						        // Channels with no entry in moduleParameters get an empty settings
						        // dictionary.
						        if (moduleParameters.ContainsKey(oneBasedChannel))
						        {
						            tempModuleParam = moduleParameters[oneBasedChannel];
						        }
						        analyzer = analyzer.Analyze(dataPoints, customParameterValues, tempModuleParam);
						        // Whatever the delegate left in customParameterValues is appended
						        // to the returned analyzer's Parameters, so it is saved with the
						        // rest.
						        foreach (AnalysisParameter ap in customParameterValues.Values) {
						            analyzer.Parameters.Add(ap);
						        }
                            }
					    }
					    break;
				    }
                    case SystemCommand.MPP_TRACK:
                    case SystemCommand.VOC_TRACK:
                    case SystemCommand.ISC_TRACK:
                        analyzer = new TrackingAnalyzer(dataPoints, command);
                        break;
                }

			    // Stays -1 when nothing was saved, which also keeps the callback below from
			    // running.
			    int analysisId = -1;
			    // Commands other than the ramp, interval and tracking ones leave analyzer null,
			    // and an empty list is returned.
			    if (analyzer != null)
			    {
				    fitValues = analyzer.Fit();
				    newMppValues = fitValues;
				    if (dl != null)
				    {
					    analysisId = analyzer.Save(dl, ivResultId, fitValues);
				    }
			    }

			    if (callback != null && analysisId > -1)
			    {
				    callback(dl, command, oneBasedChannel, analysisId);
			    }
            }catch(Exception e){
                new FenmelinException(e);
            }

			return newMppValues;
        }

        /// <summary>
        /// Maps fitted values to the standard set by lower-cased name, so "Fill Factor" becomes
        /// "fill factor" and sets FillFactor. Unknown names are ignored, and a later duplicate
        /// overwrites an earlier one. Names never seen keep their previous value, which starts as
        /// null.
        /// </summary>
        private void SetStandardParameters(List<AnalysisParameter> fitValues) {
            foreach (AnalysisParameter ap in fitValues) {
                switch (ap.Parameter.ToLower()) {
                    case "isc":
                        this.StandardParameterSet.Isc = ap.FittedValue;
                        break;
                    case "voc":
                        this.StandardParameterSet.Voc = ap.FittedValue;
                        break;
                    case "pmax":
                        this.StandardParameterSet.Pmax = ap.FittedValue;
                        break;
                    case "vmax":
                        this.StandardParameterSet.Vmax = ap.FittedValue;
                        break;
                    case "imax":
                        this.StandardParameterSet.Imax = ap.FittedValue;
                        break;
                    case "imaxp":
                        this.StandardParameterSet.ImaxP = ap.FittedValue;
                        break;
                    case "vmaxp":
                        this.StandardParameterSet.VmaxP = ap.FittedValue;
                        break;
                    case "rsc":
                        this.StandardParameterSet.Rsc = ap.FittedValue;
                        break;
                    case "roc":
                        this.StandardParameterSet.Roc = ap.FittedValue;
                        break;
                    case "fill factor":
                        this.StandardParameterSet.FillFactor = ap.FittedValue;
                        break;
                    case "efficiency":
                        this.StandardParameterSet.Efficiency = ap.FittedValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Saves the IV_ANALYSIS and IV_ANALYSIS_PARAMETER entries.
        /// </summary>
        /// <param name="dl">The database proxy to use</param>
        /// <param name="ivResultId">The parent IV_RESULT_ID</param>
        /// <param name="fitValues">The analyzed results.</param>
        /// <returns></returns>
        private int Save(BaseDb dl, int ivResultId, List<AnalysisParameter> fitValues) {
            // The standard columns come from fitValues, but the per-parameter rows written by
            // SaveAnalysisParameters come from this analyzer's Parameters.
            SetStandardParameters(fitValues);

            // The twelve values bind in order to the twelve listed columns.
            int newID = dl.InsertRecord(@"insert into IV_ANALYSIS( IV_ANALYSIS_TYPE,           IV_ANALYSIS_TIMESTAMP,              IV_RESULT_ID,
                                                                        ISC,                        VOC,                                PMAX,
                                                                                                                                        IMAXP,
                                                                        VMAXP,                      RSC,                                ROC,
                                                                        FILL_FACTOR,                EFFICIENCY
                                                                      ) values(@0,@1,@2,@3,@4,@5,@6,@7,@8,@9,@10,@11)", AnalyzerName, DateTime.Now, ivResultId,
                this.StandardParameterSet.Isc, this.StandardParameterSet.Voc, this.StandardParameterSet.Pmax,
                this.StandardParameterSet.ImaxP,
                this.StandardParameterSet.VmaxP, this.StandardParameterSet.Rsc, this.StandardParameterSet.Roc,
                this.StandardParameterSet.FillFactor, this.StandardParameterSet.Efficiency);

            SaveAnalysisParameters(dl, newID);
            return newID;
        }
    }
}
