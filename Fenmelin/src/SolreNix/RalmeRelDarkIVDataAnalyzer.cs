/*
 * Runs a dark IV sweep through a native analysis library and turns its results into named Fenmelin
 * analysis parameters with values and units. Callers can use loadDLL to check that both native
 * libraries load, and loadCustomParameters to set the current scale, voltage scale and temperature
 * and to look up a workflow ID through a stored procedure. Fit copies the sweep into runtime-owned
 * double arrays, calls the analysis with five inputs, and then reads the returned cells into
 * _parameters. The runtime is started at most once per process through a static flag. The analysis
 * library is initialized and terminated around each Fit.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;

// This Analyzer will take IV sweep data as input and will output Voc, Isc, Pmp, FF, Vmp, etc.
// This Analyzer uses a Matlab DLL (Matlab Common Runtime).  The DLL will take the following input:
// (I array, V array, T, I_Scale, V_Scale)
// 
// And will output the following:
// (Name (units), Value)
// 
// Headers are included in dll once compiled.

namespace SolreNix
{
    /// <summary>
    /// Wraps two native libraries: the analysis library (initialize, terminate, analyze) and the
    /// runtime library, whose mx/mcl proxy functions build, read and free arrays.
    /// </summary>
    class RalmeRelDarkIVDataAnalyzer : Fenmelin.DataAnalyzer
    {
        /// <summary>
        /// _DarkIVAnalysisInitialize and _DarkIVAnalysisTerminate bracket each use of the analysis
        /// library; both loadDLL and Fit call them as a pair.
        /// </summary>
        [DllImport("DarkIVAnalysis.dll", EntryPoint = "_DarkIVAnalysisInitialize")]
        private static extern void _DarkIVAnalysisInitialize();
        [DllImport("DarkIVAnalysis.dll", EntryPoint = "_DarkIVAnalysisTerminate")]
        private static extern void _DarkIVAnalysisTerminate();
        [DllImport("DarkIVAnalysis.dll", EntryPoint = "_DarkIVAnalysisPrintStackTrace")]
        private static extern void _DarkIVAnalysisPrintStackTrace();
        [DllImport("DarkIVAnalysis.dll", EntryPoint = "_DarkIVAnalysisGetMcrID")]
        private static extern long _DarkIVAnalysisGetMcrID();
        /// <summary>
        /// The five-input overload is the one Fit uses. Each ref IntPtr output receives an mxArray
        /// handle only when the call returns true.
        /// </summary>
        [DllImport("DarkIVAnalysis.dll", EntryPoint = "_mlfAnalyzeIV")]
        private static extern bool _mlfAnalyzeIV([In] int nargout, ref IntPtr PName, ref IntPtr PValue, ref IntPtr PUnit, ref IntPtr PFormat, [In] IntPtr I, [In] IntPtr V, [In] IntPtr T, [In] IntPtr IScale, [In] IntPtr VScale);
        [DllImport("DarkIVAnalysis.dll", EntryPoint = "_mlfAnalyzeIV")]
        private static extern bool _mlfAnalyzeIV([In] int nargout, ref IntPtr PName, ref IntPtr PValue, ref IntPtr PUnit, ref IntPtr PFormat, [In] IntPtr I, [In] IntPtr V);
        [DllImport("DarkIVAnalysis.dll", EntryPoint = "_mlxAnalyzeIV")]
        private static extern bool _mlxAnalyzeIV([In] int nargout, [In] IntPtr I, [In] IntPtr V);
        /// <summary>
        /// mxComplexity 0 requests a real-valued matrix; Fit always passes numCols 1, so each input
        /// is a column vector.
        /// </summary>
        [DllImport("mclmcrrt710.dll", EntryPoint="mxCreateDoubleMatrix_700_proxy")]
        private static extern IntPtr mxCreateDoubleMatrix_700_proxy([In] int numRows, [In] int numCols, [In] int mxComplexity);
        [DllImport("mclmcrrt710.dll", EntryPoint="mxGetPr_proxy")]
        private static extern IntPtr mxGetPr_proxy([In] IntPtr mxArray);
        [DllImport("mclmcrrt710.dll", EntryPoint="mxDestroyArray_proxy")]
        private static extern void mxDestroyArray_proxy([In] IntPtr mxArray);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mclInitializeApplication_proxy")]
        private static extern Boolean mclInitializeApplication_proxy(String options, int count);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mclTerminateApplication_proxy")]
        private static extern void  mclTerminateApplication_proxy();
        [DllImport("mclmcrrt710.dll", EntryPoint="mxCreateDoubleScalar_proxy")]
        private static extern void mxCreateDoubleScalar_proxy([In] IntPtr mxScalar);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mxCreateDoubleScalar_proxy")]
        private static extern IntPtr mxCreateDoubleScalar_proxy(double scalar);        
        [DllImport("mclmcrrt710.dll", EntryPoint = "mxGetNumberOfElements_proxy")]
        private static extern int mxGetNumberOfElements_proxy([In] IntPtr mxArray);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mxGetData_proxy")]
        private static extern IntPtr mxGetData_proxy([In] IntPtr mxArray);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mxGetString_730_proxy")]
        private static extern int mxGetString_730_proxy([In] IntPtr mxArray, ref char[] str, int strlen);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mxGetN_proxy")]
        private static extern int mxGetN_proxy([In] IntPtr mxArray);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mxIsComplex_proxy")]
        private static extern bool mxIsComplex_proxy([In] IntPtr mxArray);
        [DllImport("mclmcrrt710.dll", EntryPoint = "mxIsDouble_proxy")]
        private static extern bool mxIsDouble_proxy([In] IntPtr mxArray);
        
        /// <summary>
        /// Used only inside loadCustomParameters; its connection string is set there before every
        /// open.
        /// </summary>
        private System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();

        private String workflowid = String.Empty;

        /// <summary>
        /// Static, so every instance shares it. Once the runtime has started, neither loadDLL nor
        /// Fit initializes it again, and no method here terminates it.
        /// </summary>
        private static bool mcrInitialized = false;

        /// <summary>
        /// Defaults passed to the analysis as its IScale and VScale inputs; loadCustomParameters
        /// overrides them from the "IScale" and "VScale" keys.
        /// </summary>
        private double ISCALE = -0.0189466;
        private double VSCALE = 0.00862069;
        /// <summary>
        /// Passed to the analysis as the scalar T input; the "T" key overrides it.
        /// </summary>
        private double TempK = 300; // this should always be in Kelvin
        
        public RalmeRelDarkIVDataAnalyzer(List<float> voltageList, List<float> currentList, List<Fenmelin.AnalysisParameter> paramDB)
            : base(voltageList, currentList, paramDB)
        {
            // Starts with an empty list. Fit and loadCustomParameters add entries through
            // getOrCreateParameter, and updateAnalysisParameters can swap in a caller's list.
            _parameters = new List<Fenmelin.AnalysisParameter>();
            AnalyzerName = "RalmeRel DarkIV";

            
         }

        ~RalmeRelDarkIVDataAnalyzer()
        {
        }

        /// <summary>
        /// Checks that both native libraries can be loaded. A runtime or analysis-library failure
        /// is reported and rethrown as a new exception that names the DLL. A failure while
        /// terminating is only reported.
        /// </summary>
        public void loadDLL()
        {
            try
            {
                if (!mcrInitialized)
                    mcrInitialized = mclInitializeApplication_proxy("NULL", 0);
                if (!mcrInitialized)
                    throw new Exception("mclInitializeApplication failed");
            }
            catch (Exception e)
            {
                // Could not load MCR
                new Fenmelin.FenmelinException(e);
                // The original exception, for example a DllNotFoundException raised by P/Invoke,
                // goes only to FenmelinException; callers see just this message.
                throw new Exception("Failed to find Matlab Runtime DLL: mclmcrrt710.dll\n The Dll is required to use this mode.");
            } 
            
            try
            {
                _DarkIVAnalysisInitialize();
            }
            catch (Exception e)
            {
                // Could not load DDL
                new Fenmelin.FenmelinException(e);
                throw new Exception("Failed to find DarkIV Analysis DLL: DarkIVAnalysis.dll\n The Dll is required to use this mode.");
            }

            try
            {
                // This initialize-then-terminate sequence only proves both native libraries can be
                // loaded. The application runtime stays initialized for Fit.
                _DarkIVAnalysisTerminate();
            }
            catch (Exception e)
            {
                new Fenmelin.FenmelinException(e);
            }
        }

        /// <summary>
        /// Reads optional settings from pcDict. Any exception is handed to FenmelinException and
        /// never reaches the caller, so bad input leaves earlier values in place.
        /// </summary>
        public void loadCustomParameters(Dictionary<String, String> pcDict)
        {
            String spname = "GetWorkFlowID";
            try
            {
                // The database step runs only when both subID and serverConnection are present and
                // non-empty; otherwise only the IScale, VScale and T keys are applied.
                if (pcDict.ContainsKey("subID") && pcDict["subID"].Length > 0 && pcDict.ContainsKey("serverConnection") && pcDict["serverConnection"].Length > 0)
                {
                    conn.ConnectionString = pcDict["serverConnection"];
                    if (pcDict.ContainsKey("serverCommand") && pcDict["serverCommand"].Length > 0)
                    {
                        // A non-empty serverCommand replaces the default stored procedure name.
                        spname = pcDict["serverCommand"];
                    }
                    try
                    {
                        conn.Open();
                        System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(spname, conn);
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@SubID", System.Data.SqlDbType.NChar, 15, "SubID"));
                        // Declares @WorkFlowID as an int output parameter, so the procedure sets
                        // its value during ExecuteNonQuery.
                        command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@WorkFlowID", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Output, false, ((byte)(0)), ((byte)(0)), "WorkFlowID", System.Data.DataRowVersion.Default, null));

                        command.Parameters["@SubID"].Value = pcDict["subID"];

                        command.UpdatedRowSource = UpdateRowSource.OutputParameters;
                        try
                        {
                            command.ExecuteNonQuery();
                            // The output value is read only after execution, because the procedure
                            // fills it then.
                            workflowid = command.Parameters["@WorkFlowID"].Value.ToString();
                        }
                        catch (Exception e)
                        {
                            new Fenmelin.FenmelinException(e);
                            workflowid = e.Message;
                        }

                        conn.Close();

                        // Careful with loaded DB values.
                        Fenmelin.AnalysisParameter aParamDBWorkflowID = getOrCreateParameter("WorkFlowID");
                        aParamDBWorkflowID.FittedValue = Convert.ToDouble(workflowid);
                        aParamDBWorkflowID.Units = "";
                    }
                    catch (Exception e)
                    {
                        new Fenmelin.FenmelinException(e);
                        try
                        {
                            // Closing is wrapped in its own try so a failure here is reported
                            // without hiding the first exception.
                            conn.Close();
                        }
                        catch (Exception e2)
                        {
                            new Fenmelin.FenmelinException(e2);
                        }
                    }
                }

                if (pcDict.ContainsKey("IScale"))
                {
                    ISCALE = Convert.ToDouble(pcDict["IScale"]);
                }
                if (pcDict.ContainsKey("VScale"))
                {
                    VSCALE = Convert.ToDouble(pcDict["VScale"]);
                }
                if (pcDict.ContainsKey("T"))
                {
                    TempK = Convert.ToDouble(pcDict["T"]);
                }

            }
            catch (Exception e)
            {
                new Fenmelin.FenmelinException(e);
            }
        }

        public void updateAnalysisParameters(List<Fenmelin.AnalysisParameter> aParams)
        {
            // Stores the caller's list itself, so later Fit results are written into that same
            // list.
            _parameters = aParams;            
        }

        /// <summary>
        /// Compute the values of the analysis parameters (Voc, Jsc, etc)
        /// </summary>
        /// <returns>A List of AnalysisParameters containing the computed values</returns>
        public override List<Fenmelin.AnalysisParameter> Fit()
        {
            // Any exception from starting the runtime, including a load failure, is replaced by
            // one that names the runtime DLL.
            try
            {
                // The runtime is initialized once per process. Only the analysis library is terminated
                // at the end, never the application.
                if (!mcrInitialized)
                    mcrInitialized = mclInitializeApplication_proxy("NULL", 0);
                if (!mcrInitialized)
                    throw new Exception("mclInitializeApplication failed");
            }
            catch
            {
                throw new Exception("Failed to find Matlab Runtime DLL: mclmcrrt710.dll\n The Dll is required to use this mode.");
            } 

            try
            {
                // Must run before _mlfAnalyzeIV. The matching terminate happens at the end of Fit,
                // on both the success and the failure paths.
                _DarkIVAnalysisInitialize();
            }
            catch
            {
                throw new Exception("Failed to find DarkIV Analysis DLL: DarkIVAnalysis.dll\n The Dll is required to use this mode.");
            }

            // Failures after this point are reported and do not reach the caller; Fit still
            // returns _parameters with any entries set before the failure.
            try
            {
                IntPtr inputI = mxCreateDoubleMatrix_700_proxy(dataArray[0].Length, 1, 0);
                IntPtr inputV = mxCreateDoubleMatrix_700_proxy(dataArray[1].Length, 1, 0);
                IntPtr inputT = mxCreateDoubleScalar_proxy(TempK);
                IntPtr inputIScale = mxCreateDoubleScalar_proxy(ISCALE);
                IntPtr inputVScale = mxCreateDoubleScalar_proxy(VSCALE);

                IntPtr inputPrI = mxGetPr_proxy(inputI);
                IntPtr inputPrV = mxGetPr_proxy(inputV);
                // Writes the managed doubles straight into the buffers returned by mxGetPr_proxy.
                // The copy lengths come from the same arrays used to size the matrices, so they
                // match.
                Marshal.Copy(dataArray[0], 0, inputPrI, dataArray[0].Length);
                Marshal.Copy(dataArray[1], 0, inputPrV, dataArray[1].Length);

                IntPtr outputName = System.IntPtr.Zero;
                IntPtr outputValue = System.IntPtr.Zero;
                IntPtr outputUnit = System.IntPtr.Zero;
                IntPtr outputFormat = System.IntPtr.Zero;
                bool analyzed = false;

                try
                {
                    // Asking for 4 outputs fills name, value, unit and format. Only name, value
                    // and unit are read below. If this call throws or fails, the error is logged
                    // and the output pointers are not read.
                    analyzed = _mlfAnalyzeIV(4, ref outputName, ref outputValue, ref outputUnit, ref outputFormat, inputI, inputV, inputT, inputIScale, inputVScale);
                }
                catch (Exception e)
                {
                    new Fenmelin.FenmelinException(e);   
                }
                // This throw goes to the outer catch, which reports it, terminates the analysis
                // library, and lets Fit return _parameters without new results.
                if (!analyzed)
                    throw new Exception("DarkIV analysis failed");

                // Each output is read as an array of element handles, one pointer per entry. The
                // count num is taken from the name output and used for all three.
                IntPtr outputNamestr = mxGetData_proxy(outputName);
                IntPtr outputValuestr = mxGetData_proxy(outputValue);
                IntPtr outputUnitstr = mxGetData_proxy(outputUnit);
                int num = mxGetNumberOfElements_proxy(outputName);
                IntPtr[] outputNamestr2 = new IntPtr[num];
                IntPtr[] outputValuestr2 = new IntPtr[num];
                IntPtr[] outputUnitstr2 = new IntPtr[num];
                Marshal.Copy(outputNamestr, outputNamestr2, 0, num);
                Marshal.Copy(outputValuestr, outputValuestr2, 0, num);
                Marshal.Copy(outputUnitstr, outputUnitstr2, 0, num);
            

                // A failure on one entry is reported and the loop moves on, so the other entries
                // are still stored.
                for (int i = 0; i < num; i++ )
                {
                    try
                    {
                        // Fix for bad characters showing up in name?
                        Fenmelin.AnalysisParameter aParamNext = getOrCreateParameter(Regex.Replace(getMatlabString(outputNamestr2[i]), @"[^\w-]+",""));
                        aParamNext.FittedValue = getMatlabDouble(outputValuestr2[i]);
                        aParamNext.Units = getMatlabString(outputUnitstr2[i]);
                    }
                    catch(Exception e)
                    {
                        new Fenmelin.FenmelinException(e);   
                    }
                }

                try
                {
                    // Frees the five input arrays created above. The output handles are not passed
                    // to mxDestroyArray_proxy here.
                    mxDestroyArray_proxy(inputI);
                    mxDestroyArray_proxy(inputV);
                    mxDestroyArray_proxy(inputT);
                    mxDestroyArray_proxy(inputIScale);
                    mxDestroyArray_proxy(inputVScale);
                }
                catch (Exception e)
                {
                    new Fenmelin.FenmelinException(e);   
                }

                try
                {
                    // Pairs with the initialize call at 227 on the success path.
                    _DarkIVAnalysisTerminate();
                    
                }
                catch (Exception e)
                {
                    new Fenmelin.FenmelinException(e);   
                }
            }
            catch (Exception e)
            {
                new Fenmelin.FenmelinException(e);   
                try
                {
                    // On the failure path the library is also terminated, so the next Fit starts
                    // with a fresh initialize.
                    _DarkIVAnalysisTerminate();
                }
                catch (Exception e3)
                {
                    new Fenmelin.FenmelinException(e3);   
                }
            }
            return _parameters;
        }

        /// <summary>
        /// mxGetN_proxy returns the column count, which is the character count for a 1-by-N char
        /// array. Marshal.Copy copies that many 16-bit chars, and the extra slot in str is never
        /// included. When length is 0, the result is an empty string.
        /// </summary>
        public string getMatlabString(IntPtr ptr)
        {
            int length = mxGetN_proxy(ptr);
            char[] str = new char[length+1];
            if (length > 0)
            {
                Marshal.Copy(mxGetData_proxy(ptr), str, 0, length);
            }
            return new string(str, 0, length > 0 ? length : 0);
        }

        /// <summary>
        /// Only the first element is read. For a 1-by-3 array, vals has 4 slots and only vals[0] is
        /// filled; when there are 0 columns, nothing is copied and the method returns 0.0 from the
        /// zeroed array.
        /// </summary>
        public double getMatlabDouble(IntPtr ptr)
        {
            int length = mxGetN_proxy(ptr);
            double[] vals = new double[length+1];
            if (length > 0)
            {
                Marshal.Copy(mxGetData_proxy(ptr),vals, 0, 1);
            }
            return vals[0];
        }
    }
}
