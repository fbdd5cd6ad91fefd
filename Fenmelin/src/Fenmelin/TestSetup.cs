/*
 * Holds the settings for one IV measurement test: sweep voltages, step count, scale indices,
 * current limits, looping, analysis mode, fitted analysis parameters and free-form name/value
 * parameters. The fields are reached through plain properties and move between memory, the current
 * user's registry (storeSetupInfo) and an XML file (writeXMLStorageFile and readXMLStorageFile).
 * Loading an XML file ends by calling storeSetupInfo, so a loaded file is also written to the
 * registry and SetupChanged subscribers are notified. Many failures are caught, handed to a new
 * FenmelinException, and then execution carries on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;

namespace Fenmelin
{
    public class TestSetup
    {
        /// <summary>
        /// Only LIGHTIV, DARKIV, NOFIT and CUSTOM are recognised when reading XML; a stored name of
        /// any other member leaves the current analysis mode unchanged.
        /// </summary>
        public enum AnalysisMode { NOFIT, LIGHTIV, DARKIV,REFERENCE_CELL,MPPT,ISC,VOC,FIXEDVOLTAGE,FIXEDCURRENT,CUSTOM};
        /// <summary>
        /// The registry keeps this under "Mode", but the XML file does not store it, so a loaded
        /// file keeps whatever test mode the object already had.
        /// </summary>
        public enum TestMode { VOLTAGERAMP, MPPT, ISCTRACK, VOCTRACK, FIXEDVOLTAGE, FIXEDCURRENT, NONE ,CUSTOM};
        /// <summary>
        /// Raises SetupChanged without writing anything to the registry, unlike storeSetupInfo. The
        /// null check is needed because the event is null when nothing has subscribed.
        /// </summary>
        public void updateToSetup()
        {
            if (SetupChanged != null)
                SetupChanged();
        }
        public delegate void NotifyObserversHandler();
        /// <summary>
        /// Raised by updateToSetup and at the end of storeSetupInfo, which readXMLStorageFile also
        /// calls.
        /// </summary>
        public event NotifyObserversHandler SetupChanged;
        //Stored registry info
        private int SetupAveragingIndex;
        /// <summary>
        /// The four scale fields and the temperature sensor field hold integer indices that are
        /// passed through unchanged; nothing in this class checks their range.
        /// </summary>
        private int SetupVoltageScaleIndex;
        private int SetupCurrentScaleIndex;
        private int SetupLowestAutoscaleIndex;
        private int SetupTemperatureSensorIndex;
        private bool SetupLooping;
        private bool SetupUseReferenceCell;
        private int SetupRefCellScaleIndex;
        /// <summary>
        /// With no assignment this starts at VOLTAGERAMP, the enum's zero member, and
        /// SetupAnalysisMode likewise starts at NOFIT.
        /// </summary>
        private TestMode tMode;
        private AnalysisMode SetupAnalysisMode;
        /// <summary>
        /// Not copied by the copy constructor and never stored in the registry or the XML file.
        /// </summary>
        public bool LampsOn = false;
        private float SetupVoltageStart = -20f;
        private float SetupVoltageEnd = 150f;
        private int SetupNumberOfSteps = 100;
        private bool SetupPositiveCurrentTesterSink = true;
        private int SetupLoopTotal = 1;
        private int SetupLoopDelaySeconds = 5;
        /// <summary>
        /// Only the sinking limit is persisted, under "CurrentLimit". The sourcing limit lives only
        /// in memory and in copies made by the copy constructor.
        /// </summary>
        private double SetupCurrentLimitSinking = 4;
        private double SetupCurrentLimitSourcing = 4;
        private double SetupMPPTSweepPercent = 20;
        /// <summary>
        /// The two Impp values and the two power-supply flags below are copied by the copy
        /// constructor but never written to the registry or XML.
        /// </summary>
        private double SetupImppPercentage = 0.02;
        private double SetupImppFreq = 120;
        private Int32 SetupChannel = 1;
        public List<GenericParameter> customParameters = new List<GenericParameter>();
        /// <summary>
        /// Filled by addAnalysisParameter. Names may repeat, and lookups by name use the first
        /// match.
        /// </summary>
        public List<AnalysisParameter> fitParameters = new List<AnalysisParameter>();
        // Not the curretn parameters, but the ones in the dB!
        public List<AnalysisParameter> ParameterDB = new List<AnalysisParameter>();
        private bool SetupUsePositivePower = true;
        private bool SetupUseNegativePower = true;

        public TestSetup()
        {
        }
        /// <summary>
        /// Copies every setting except LampsOn. The three lists are new, so adding to or removing
        /// from one setup's lists does not affect the other. The AnalysisParameter items are the
        /// same objects in both, so changing an InitalGuess through one setup shows in the other.
        /// </summary>
        public TestSetup(TestSetup setupToCopy)
        {


            SetupChannel = setupToCopy.SetupChannel;
            SetupVoltageStart = setupToCopy.SetupVoltageStart;
            SetupVoltageEnd = setupToCopy.SetupVoltageEnd;
            SetupAveragingIndex = setupToCopy.SetupAveragingIndex;
            SetupNumberOfSteps = setupToCopy.SetupNumberOfSteps;
            SetupVoltageScaleIndex = setupToCopy.SetupVoltageScaleIndex;
            SetupCurrentScaleIndex = setupToCopy.SetupCurrentScaleIndex;
            SetupLowestAutoscaleIndex = setupToCopy.SetupLowestAutoscaleIndex;
            SetupAnalysisMode = setupToCopy.SetupAnalysisMode;
            SetupPositiveCurrentTesterSink = setupToCopy.SetupPositiveCurrentTesterSink;
            SetupTemperatureSensorIndex = setupToCopy.SetupTemperatureSensorIndex;
            SetupLooping = setupToCopy.SetupLooping;
            SetupRefCellScaleIndex = setupToCopy.SetupRefCellScaleIndex;
            SetupUseReferenceCell = setupToCopy.SetupUseReferenceCell;
            SetupLoopTotal = setupToCopy.SetupLoopTotal;
            SetupLoopDelaySeconds = setupToCopy.SetupLoopDelaySeconds;
            SetupCurrentLimitSinking = setupToCopy.SetupCurrentLimitSinking;
            SetupCurrentLimitSourcing = setupToCopy.SetupCurrentLimitSourcing;
            SetupMPPTSweepPercent = setupToCopy.SetupMPPTSweepPercent;
            TrackingValue = setupToCopy.TrackingValue;
            SetupUseNegativePower = setupToCopy.SetupUseNegativePower;
            SetupUsePositivePower = setupToCopy.SetupUsePositivePower;
            try
            {
                SetupImppFreq = setupToCopy.SetupImppFreq;
                SetupImppPercentage = setupToCopy.SetupImppPercentage;
            }
            catch (Exception ex) 
            { 
                FenmelinException h = new FenmelinException(ex);
            }

            // Goes through the Test property, which simply returns the source's tMode.
            tMode = setupToCopy.Test;
            foreach (AnalysisParameter ap in setupToCopy.fitParameters)
            {
                fitParameters.Add(ap);
            }
            foreach (AnalysisParameter ap in setupToCopy.ParameterDB)
            {
                ParameterDB.Add(ap);
            }
            foreach (GenericParameter ap in setupToCopy.customParameters)
            {
                customParameters.Add(ap);
            }


        }

        /// <summary>
        /// Builds a short display summary. Example: VOLTAGERAMP with LIGHTIV, start -20, end 150
        /// and 100 steps gives "Light IV Ramp: -20V to 150V\n 100 Steps\n". Numbers are formatted
        /// with the current culture.
        /// </summary>
        public override string ToString()
        {
            try
            {
                // This initial value only matters in the VOLTAGERAMP branch. Every other mode
                // returns its own text.
                string str = "Ramp";
                switch (Test)
                {
                    case TestMode.VOLTAGERAMP:
                        if (AnalysisType == AnalysisMode.LIGHTIV) str = "Light IV Ramp";
                        else if (AnalysisType == AnalysisMode.DARKIV) str = "Dark IV Ramp";
                        else str = "Ramp";
                        return string.Format("{0}: {1}V to {2}V\n {3} Steps\n", str, SetupVoltageStart.ToString(), SetupVoltageEnd.ToString(), SetupNumberOfSteps.ToString());

                    case TestMode.MPPT:
                        return string.Format("MPPT: Full Range {0}V to {1}V", SetupVoltageStart.ToString(), SetupVoltageEnd.ToString());

                    case TestMode.ISCTRACK:
                        return string.Format("Isc Tracking: {0}V to {1}V", SetupVoltageStart.ToString(), SetupVoltageEnd.ToString());

                    case TestMode.VOCTRACK:
                        return string.Format("Voc Tracking");
                    case TestMode.FIXEDVOLTAGE:
                        // Fixed-voltage mode shows TrackingValue, not the sweep range.
                        return string.Format("Fixed Voltage: {0}V",TrackingValue);
                    // Covers FIXEDCURRENT, NONE and CUSTOM, which fall back to the plain ramp
                    // text.
                    default:
                        return string.Format("Ramp: {0}V to {1}V\n {2} Steps\n", SetupVoltageStart.ToString(), SetupVoltageEnd.ToString(), SetupNumberOfSteps.ToString());

                }
            }
            catch (Exception ex) 
            {
                FenmelinException a = new FenmelinException(ex);
                // Falls back to the object's default text, which is the type name.
                return base.ToString(); 
            }
            
        }
        #region Properties
        public TestMode Test
        {
            get { return tMode; }
            set { tMode = value; }
        }
        
        /// <summary>
        /// Used to select between between the two channels found on the IV module
        /// </summary>
        public Int32 Channel
        {
            // Besides choosing the channel, a value above 1 makes storeSetupInfo write under a
            // per-channel registry subkey. Channel 1 or lower uses the base key.
            get
            {
                return SetupChannel;
            }
            set
            {
                SetupChannel = value;
            }
        }
        public double MPPTSweepPercentage
        {
            get
            {
                return SetupMPPTSweepPercent;
            }
            set
            {
                SetupMPPTSweepPercent = value;
            }
        }
        public float VoltageStart
        {
            get
            {
                return SetupVoltageStart;
            }
            set
            {
                SetupVoltageStart = value;
            }
        }
        public float VoltageEnd
        {
            get
            {
                return SetupVoltageEnd;
            }
            set
            {
                SetupVoltageEnd = value;
            }
        }
        public int NumberOfSteps
        {
            get
            {
                return SetupNumberOfSteps;
            }
            set
            {
                SetupNumberOfSteps = value;
            }
        }
        public double CurrentLimitSinking
        {
            get
            {
                return SetupCurrentLimitSinking;
            }
            set
            {
                SetupCurrentLimitSinking = value;
            }
        }
        public double CurrentLimitSourcing
        {
            get
            {
                return SetupCurrentLimitSourcing;
            }
            set
            {
                SetupCurrentLimitSourcing = value;
            }
        }
        public int Averaging
        {
            get
            {
                return SetupAveragingIndex;
            }
            set
            {
                SetupAveragingIndex = value;
            }
        }
        public int VoltageScale
        {
            get
            {
                return SetupVoltageScaleIndex;
            }
            set
            {
                SetupVoltageScaleIndex = value;
            }
        }
        public int CurrentScale
        {
            get
            {
                return SetupCurrentScaleIndex;
            }
            set
            {
                SetupCurrentScaleIndex = value;
            }
        }
        public int LowestAutoscale
        {
            get
            {
                return SetupLowestAutoscaleIndex;
            }
            set
            {
                SetupLowestAutoscaleIndex = value;
            }
        }
        public int RefCellScale
        {
            get
            {
                return SetupRefCellScaleIndex;
            }
            set
            {
                SetupRefCellScaleIndex = value;
            }
        }
        public bool TesterSink
        {
            get
            {
                // true means the field named for the tester sinking positive current is set. It is
                // written to XML as "True"/"False" and read back with Convert.ToBoolean.
                return SetupPositiveCurrentTesterSink;
            }
            set
            {
                SetupPositiveCurrentTesterSink = value;
            }
        }
        public int TemperatureSensor
        {
            get
            {
                return SetupTemperatureSensorIndex;
            }
            set
            {
                SetupTemperatureSensorIndex = value;
            }
        }
        public int LoopTotal
        {
            get
            {
                return SetupLoopTotal;
            }
            set
            {
                SetupLoopTotal = value;
            }
        }
        public int LoopDelay
        {
            get
            {
                // Value in seconds. It is stored and loaded as a whole number.
                return SetupLoopDelaySeconds;
            }
            set
            {
                SetupLoopDelaySeconds = value;
            }
        }
        public bool Looping
        {
            get
            {
                return SetupLooping;
            }
            set
            {
                SetupLooping = value;
            }
        }
        public bool ReferenceCell
        {
            get
            {
                return SetupUseReferenceCell;
            }
            set
            {
                SetupUseReferenceCell = value;
            }
        }
        public double IMPP_FREQ
        {
            get
            {
                return SetupImppFreq;
            }
            set
            {
                SetupImppFreq = value;
            }
        }
        public double IMPP_Percent
        {
            get
            {
                return SetupImppPercentage;
            }
            set
            {
                SetupImppPercentage = value;
            }
        }
        public AnalysisMode AnalysisType
        {
            get
            {
                return SetupAnalysisMode;
            }
            set
            {
                SetupAnalysisMode = value;
            }
        }
        public double TrackingValue
        {
            // Auto-property that defaults to 0. It is copied by the copy constructor and shown by
            // ToString for FIXEDVOLTAGE, but it is not persisted.
            get;
            set;

        }
        public bool UseNegativePS
        {
            get
            {
                return SetupUseNegativePower;
            }
            set
            {
                SetupUseNegativePower = value;
            }
        }
        public bool UsePositivePS
        {
            get
            {
                return SetupUsePositivePower;
            }
            set
            {
                SetupUsePositivePower = value;
            }
        }
        #endregion

        /// <summary>
        /// Appends without clearing first, so calling this twice duplicates entries.
        /// addAnalysisParameter's Find then matches the first copy.
        /// </summary>
        public void setParameterDB(List<AnalysisParameter> paramDB)
        {
            foreach (AnalysisParameter ap in paramDB)
            {
                ParameterDB.Add(ap);
            }

        }
        /// <summary>
        /// Creates a new parameter and, if ParameterDB has an entry with the same name, copies its
        /// Units and ID. Otherwise those stay at their defaults. The parameter is appended even
        /// when fitParameters already holds that name, so later lookups by name still see the
        /// earlier one.
        /// </summary>
        public void addAnalysisParameter(string name, double initalValue, bool useFitting)
        {
            AnalysisParameter newParam = new AnalysisParameter();
            newParam.Parameter = name;
            newParam.useFitting = useFitting;
            newParam.InitalGuess = initalValue;
            // The match is an exact, case-sensitive string comparison on Parameter.
            AnalysisParameter db_param = ParameterDB.Find(delegate(AnalysisParameter param)
            {
                return param.Parameter == newParam.Parameter;
            });
          if(db_param!=null)
          {
              newParam.Units = db_param.Units;
              newParam.ID = db_param.ID;
          }
            fitParameters.Add(newParam);
        }
        public void addGenericParameter(string name, string value, string units)
        {
            GenericParameter gp = new GenericParameter(name, value, units);
            customParameters.Add(gp);
        }

        /// <summary>
        /// Builds a name-to-value map from customParameters. Dictionary.Add throws on a repeated
        /// name, and that entry is caught and skipped, so the first value for each name wins.
        /// </summary>
        public Dictionary<string, string> getGenericParameterDictionary()
        {
            Dictionary<string, string> gpd = new Dictionary<string, string>();
            foreach (GenericParameter gp in customParameters)
            {
                try { gpd.Add(gp.Name, gp.Value); }
                catch (Exception ex) { FenmelinException h = new FenmelinException(ex); }
            }
            return gpd;
        }
        /// <summary>
        /// Empties only the working lists. ParameterDB is kept so that later addAnalysisParameter
        /// calls can still find units and IDs.
        /// </summary>
        public void clearParameters()
        {
            fitParameters.Clear();
            customParameters.Clear();
        }
        /// <summary>
        /// Returns the first matching InitalGuess. A missing name gives 0, which callers cannot
        /// tell apart from a stored zero.
        /// </summary>
        public double getParameterInitialValue(string name)
        {
            foreach(AnalysisParameter ap in fitParameters)
            {
                if (ap.Parameter == name)
                    return ap.InitalGuess;
            }
            return 0;
        }
        /// <summary>
        /// Writes every persisted field as a string under the current user's registry, then raises
        /// SetupChanged. The two steps have separate try blocks, so observers are still notified
        /// when the registry write fails, and an exception from a handler is caught too.
        /// </summary>
        public void storeSetupInfo()
        {
            

            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise. For Channel 2
                // the next line switches to "Software\Fenmelin\Module IV\Channel2".
                RegistryKey l_regKey0 = Registry.CurrentUser.CreateSubKey(@"Software\Fenmelin\Module IV\");
                if (SetupChannel > 1) l_regKey0 = Registry.CurrentUser.CreateSubKey(String.Format(@"Software\Fenmelin\Module IV\Channel{0}", SetupChannel));
                l_regKey0.SetValue("VoltageStart", SetupVoltageStart.ToString());
                l_regKey0.SetValue("VoltageEnd", SetupVoltageEnd.ToString());
                l_regKey0.SetValue("Steps", SetupNumberOfSteps.ToString());
                l_regKey0.SetValue("Averaging", SetupAveragingIndex.ToString());
                l_regKey0.SetValue("CurrentRange", SetupCurrentScaleIndex.ToString());
                l_regKey0.SetValue("VoltageRange", SetupVoltageScaleIndex.ToString());
                l_regKey0.SetValue("LowestAutoscale", SetupLowestAutoscaleIndex.ToString());
                l_regKey0.SetValue("CurrentLimit", SetupCurrentLimitSinking.ToString());
                l_regKey0.SetValue("TesterSink", SetupPositiveCurrentTesterSink.ToString());
                l_regKey0.SetValue("Loop", SetupLooping.ToString());
                l_regKey0.SetValue("UseRefCell", SetupUseReferenceCell.ToString());
                l_regKey0.SetValue("LoopTotal", SetupLoopTotal.ToString());
                l_regKey0.SetValue("LoopDelay", SetupLoopDelaySeconds.ToString());
                l_regKey0.SetValue("TemperatureSensor", SetupTemperatureSensorIndex.ToString());
                l_regKey0.SetValue("ReferenceScale", SetupRefCellScaleIndex.ToString());
                // In the registry "Mode" holds the test mode and "AnalysisMode" holds the analysis
                // mode.
                l_regKey0.SetValue("Mode", tMode.ToString());
                l_regKey0.SetValue("AnalysisMode", SetupAnalysisMode.ToString());
                l_regKey0.SetValue("MPPTSweepPercentage", SetupMPPTSweepPercent.ToString());
                // Fit parameters go under an Analysis subkey that follows the same channel rule as
                // above, for example "...\Channel2\Analysis".
                l_regKey0 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Fenmelin\Module IV\Analysis");
                if (SetupChannel > 1) l_regKey0 = Registry.CurrentUser.CreateSubKey(String.Format(@"Software\Fenmelin\Module IV\Channel{0}\Analysis", SetupChannel));
                foreach (AnalysisParameter ap in fitParameters)
                {
                    // Each parameter name becomes a value name, and its initial guess is written
                    // as text formatted in the current culture.
                    l_regKey0.SetValue(ap.Parameter.ToString(), ap.InitalGuess.ToString());
                }
                // Custom parameters always go to this one key whatever the channel, so every
                // channel shares and overwrites the same custom values.
                l_regKey0 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Fenmelin\Module IV\Analysis\Custom");
                foreach (GenericParameter ap in customParameters)
                {
                    l_regKey0.SetValue(ap.Name, ap.Value);
                    // Each custom parameter takes two values. For example, the name "Gain" writes
                    // "Gain" and "Gain__Units".
                    l_regKey0.SetValue(string.Format("{0}__Units",ap.Name), ap.Units);
                }
                // Flushes the whole current-user hive before closing the last key that was opened.
                Microsoft.Win32.Registry.CurrentUser.Flush();
                l_regKey0.Close();
            }
            catch (Exception ex) 
            { FenmelinException h = new FenmelinException(ex); }

            try
            {
                if (SetupChanged != null)
                    SetupChanged();
            }
            catch (Exception ex)
            {
                FenmelinException h = new FenmelinException(ex);
            }

        }

        /// <summary>
        /// Writes a subset of the settings as indented XML under a root "Setup" element, with one
        /// child element per setting. Nothing is written when fileName is null. File errors are not
        /// caught here and reach the caller.
        /// </summary>
        public void writeXMLStorageFile(string fileName)
        {
            

            if ((fileName != null))
            {
                XmlTextWriter writer = null;

               // No WriteStartDocument is called, so the file has no XML declaration.
               writer = new XmlTextWriter(fileName, null);

                writer.Formatting = Formatting.Indented;
                writer.Indentation = 4;
                // start writing stuff to the document

                
                writer.WriteStartElement("Setup");


                writer.WriteStartElement("VoltageStart");
                writer.WriteString(SetupVoltageStart.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("VoltageEnd");
                writer.WriteString(SetupVoltageEnd.ToString());
                writer.WriteEndElement();


                writer.WriteStartElement("Steps");
                writer.WriteString(SetupNumberOfSteps.ToString());
                writer.WriteEndElement();

                

                writer.WriteStartElement("VoltageRange");
                writer.WriteString(SetupVoltageScaleIndex.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("CurrentRange");
                writer.WriteString(SetupCurrentScaleIndex.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("LowestAutoscale");
                writer.WriteString(SetupLowestAutoscaleIndex.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("TesterSink");
                writer.WriteString(SetupPositiveCurrentTesterSink.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("TemperatureSensor");
                writer.WriteString(SetupTemperatureSensorIndex.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("CurrentLimit");
                writer.WriteString(SetupCurrentLimitSinking.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Mode");
                // The analysis mode is written under "Mode", which the reader takes as "AnalysisMode".
                writer.WriteString(SetupAnalysisMode.ToString());
                writer.WriteEndElement();
               
                // This element is not ended after the loop, so UseRefCell through LoopTotal are
                // written nested inside Analysis. The reader matches element names at any depth,
                // so the nesting does not change what it loads.
                writer.WriteStartElement("Analysis");
                foreach (AnalysisParameter ap in fitParameters)
                {
                    // Spaces become underscores so the name can serve as an element name. For
                    // example, "Light Intensity" becomes "Light_Intensity", which
                    // readXMLStorageFile maps back. Of the fit parameters, only Light_Intensity
                    // and Area are read back.
                    writer.WriteStartElement(ap.Parameter.ToString().Replace(' ', '_'));
                    writer.WriteString(ap.InitalGuess.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteStartElement("UseRefCell");
                // Booleans are written as 0 or 1, matching the reader's "0"/"1" checks. TesterSink
                // above is the exception and is written as True/False.
                writer.WriteString(Convert.ToByte(SetupUseReferenceCell).ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("ReferenceScale");
                writer.WriteString(SetupRefCellScaleIndex.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("MPPTSweepPercentage");
                writer.WriteString(SetupMPPTSweepPercent.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Loop");
                writer.WriteString(Convert.ToByte(SetupLooping).ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("LoopDelay");
                writer.WriteString(SetupLoopDelaySeconds.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("LoopTotal");
                writer.WriteString(SetupLoopTotal.ToString());
                writer.WriteEndElement();


                writer.WriteEndElement();
                writer.Close();

            }
        }

        /// <summary>
        /// Walks every node in the file. On a known element name it steps one node further and, if
        /// that node is text, parses it into the matching field with current-culture Convert calls.
        /// Unknown names, empty elements and unrecognised values leave fields unchanged. A value
        /// that fails to parse throws out of the method before the reader is closed or the registry
        /// updated.
        /// </summary>
        public void readXMLStorageFile(string fXMLFile)
        {
            XmlTextReader tr = new XmlTextReader(fXMLFile);
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            tr.XmlResolver = null;

            while (tr.Read())
            {
                tr.MoveToElement();
                // End tags carry the same name, so a case also runs on them. Its Read then lands
                // on the indentation whitespace, which is not Text, so nothing is assigned.
                switch (tr.Name)
                {
                    case "VoltageStart":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupVoltageStart = (float)(Convert.ToDouble(tr.Value));
                        break;

                    case "VoltageEnd":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupVoltageEnd = (float)(Convert.ToDouble(tr.Value));
                        break;


                    // If fitParameters has no "Light Intensity" entry, Find returns null and
                    // setting InitalGuess throws. The catch then adds the parameter with fitting
                    // off, taking units and ID from ParameterDB when present. A non-numeric value
                    // also ends up in the catch, where the second Convert call throws out of the
                    // method.
                    case "Light_Intensity":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                        {
                            try
                            {
                                fitParameters.Find(delegate(AnalysisParameter new_param)
                                {
                                    return new_param.Parameter == "Light Intensity";
                                }).InitalGuess = (Convert.ToDouble(tr.Value));
                            }
                            catch (Exception ex)
                            {
                                FenmelinException h = new FenmelinException(ex);
                                this.addAnalysisParameter("Light Intensity", (Convert.ToDouble(tr.Value)), false);
                            }
                        }
                        break;
                    // Same find-or-add handling as Light_Intensity, for the "Area" parameter.
                    case "Area":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                        {
                            try
                            {
                                fitParameters.Find(delegate(AnalysisParameter new_param)
                                {
                                    return new_param.Parameter == "Area";
                                }).InitalGuess = (Convert.ToDouble(tr.Value));
                            }
                            catch (Exception ex)
                            {
                                FenmelinException h = new FenmelinException(ex);
                                this.addAnalysisParameter("Area", (Convert.ToDouble(tr.Value)), false);
                            }
                        }
                        break;

                    case "Steps":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupNumberOfSteps = Convert.ToInt32(tr.Value);
                        break;

                    case "CurrentLimit":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupCurrentLimitSinking = Convert.ToDouble(tr.Value);          
                        break;


                    // Only "0" and "1" are accepted, as written by writeXMLStorageFile. Any other
                    // text leaves SetupLooping unchanged.
                    case "Loop":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                        {
                            switch(tr.Value)
                            {
                                case "0":
                                    SetupLooping = false;
                                    break;
                                case "1":
                                    SetupLooping = true;
                                    break;
                                default:
                                    break;
                            }
                            
                            
                        }
                        break;
                    case "UseRefCell":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                        {
                            switch (tr.Value)
                            {
                                case "0":
                                    SetupUseReferenceCell = false;
                                    break;
                                case "1":
                                    SetupUseReferenceCell = true;
                                    break;
                                default:
                                    break;
                            }


                        }
                        break;
                    case "LoopDelay":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupLoopDelaySeconds = Convert.ToInt32(tr.Value);
                        break;
                    case "MPPTSweepPercentage":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupMPPTSweepPercent = (float)Convert.ToDouble(tr.Value);
                        break;
                    case "LoopTotal":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupLoopTotal = Convert.ToInt32(tr.Value);

                        break;
                    case "TemperatureSensor":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupTemperatureSensorIndex = Convert.ToInt32(tr.Value);
                        break;
                    // Both names map here because the writer stores the analysis mode under
                    // "Mode". Only four mode names are recognised.
                    case "Mode":
                    case "AnalysisMode":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                        {
                            switch (tr.Value)
                            {
                                case "LIGHTIV":
                                    SetupAnalysisMode = AnalysisMode.LIGHTIV;
                                    break;
                                case "DARKIV":
                                    SetupAnalysisMode = AnalysisMode.DARKIV;
                                    break;
                                case "NOFIT":
                                    SetupAnalysisMode = AnalysisMode.NOFIT;
                                    break;
                                case "CUSTOM":
                                    SetupAnalysisMode = AnalysisMode.CUSTOM;
                                    break;
                                default:
                                    break;
                            }

                        }
                        break;
                    case "TesterSink":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupPositiveCurrentTesterSink = Convert.ToBoolean(tr.Value);
                        break;

                    case "VoltageRange":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupVoltageScaleIndex = Convert.ToInt32(tr.Value);
                        break;

                    case "CurrentRange":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupCurrentScaleIndex = Convert.ToInt32(tr.Value);
                        break;

                    case "LowestAutoscale":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupLowestAutoscaleIndex = Convert.ToInt32(tr.Value);
                        break;

                    case "ReferenceScale":
                        tr.Read();
                        if (tr.NodeType == XmlNodeType.Text)
                            SetupRefCellScaleIndex = Convert.ToInt32(tr.Value);
                        break;
                }

            }
            // Closing comes before storeSetupInfo, so the loaded values are written to the
            // registry under the current Channel, which the file does not contain, and
            // SetupChanged fires.
            tr.Close();
            storeSetupInfo();

        }

        /// <summary>
        /// Advances the reader to the next element with the given name and returns its text
        /// content. If no such element follows, the reader ends at end of file and the content read
        /// throws.
        /// </summary>
        private String ProcessItem(XmlReader reader, String name)
        {

            reader.ReadToFollowing(name);
            return reader.ReadElementContentAsString(name, reader.NamespaceURI).ToString();
        }

    }
}
