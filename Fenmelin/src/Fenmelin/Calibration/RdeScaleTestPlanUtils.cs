/*
 * Loads a calibration test plan from XML into an RDE_TestPlan, which holds plan-level attributes,
 * a part-number/channel validator and a list of RDEScaleTestPoint records, and can write part of a
 * plan back out. LoadFromXml passes the root element through readRdeXml to readTestPlan. That
 * method fills the plan attributes, builds the validator from either a comma list or VALID_PCB_PN
 * child elements, and hands the RDE_TEST_POINT nodes to RDEScaleTestPoint.ParsePoints. Each test
 * point then checks measured readings against its expected value and tolerance. validTestPlan
 * relies on the validator that loading creates, so it must follow a load. Load and export errors
 * are shown in a message box rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Fenmelin.Calibration
{
   /// <summary>
   /// Structure to hold parameters, limits and descriptions for a particular test point
   /// </summary>
   class RDEScaleTestPoint:ExecutableTest
   {
      /// <summary>
      /// Measurement delay used when MEASUREMENT_DELAY can't be parsed (default 5000ms)
      /// </summary>
      public static int DEFAULT_DELAY_TIME_MS = 5000;

      /// <summary>
      /// The nullable fields stay null when ParsePoints finds their attribute absent or
      /// unparseable, so callers must check HasValue before using them.
      /// </summary>
      public double? LowerLimit;
      public double? UpperLimit;
      public bool UseCalibratedValue;
      public string TestPointDescription;
      public string TestPointName;
      public string RDEScale;
      public int PVConnect;
      public double? SourceCurrent;
      public double? SourceVoltage;
      /// <summary>
      /// This default is kept when SOURCE_DEVICE is absent; a present value replaces it in upper
      /// case.
      /// </summary>
      public string SourceDevice = "MAGNAPOWER";
      public int? Order;
      public double? TestTolerance;
      public double? SimulatedMeterReading;
      public double? SimulatedMeterVerifyReading;
      public double? SimulatedI0_Raw;
      public double? SimulatedI0_Scaled;
      public double? SimulatedI1_Raw;
      public double? SimulatedI1_Scaled;
      public double? SimulatedV0_Raw;
      public double? SimulatedV0_Scaled;
      public double? SimulatedV1_Raw;
      public double? SimulatedV1_Scaled;
      /// <summary>
      /// Stays null when MEASUREMENT_DELAY is absent; only a present but unparseable value falls
      /// back to DEFAULT_DELAY_TIME_MS.
      /// </summary>
      public int? TestMeasurmentDelayMS;
      public int? RepeatCount;
      /// <summary>
      /// ParsePoints does not fill this list; it stores the SETUP_DMM text in
      /// DemmSetupCommandsFlat, so the list stays empty until something else assigns it.
      /// </summary>
      public IEnumerable<string> DmmSetupCommands = new List<string>();
      public string DmmReadCommand = string.Empty;

      /// <summary>
      /// This value can be used to indicate an expected value. The ExpectedValueTolerance determines how
      /// close the measured value must be to this value.  Typically the ExpectedValue is the expected scale factor.
      /// </summary>
      public double? ExpectedValue;

      /// <summary>
      /// This determines how close the measuredValue must be to the ExpectedValue
      /// </summary>
      public double? ExpectedValueTolerance;

      public string OutputChannelScaleName;

      public string DemmSetupCommandsFlat;

      /// <summary>
      /// Set only when ValidMeasurement fails, and a later passing check does not clear it, so it
      /// keeps the most recent failure message.
      /// </summary>
      public string ErrorList;

      /// <summary>
      /// returns true if the measured value falls within the tolerance.
      /// </summary>
      public bool ValidMeasurement(double measuredValue)
      {
         // With no expected value or no tolerance there is nothing to check against, so any
         // reading passes.
         if (   ExpectedValue.HasValue == false 
             || ExpectedValueTolerance.HasValue == false)
         {
            return true;
         }

         // The tolerance is an absolute offset, its sign is ignored, and both bounds are
         // exclusive. For example, ExpectedValue 2.0 with tolerance -0.05 accepts 1.96 and 2.04
         // but rejects exactly 2.05.
         if (   (ExpectedValue + Math.Abs(ExpectedValueTolerance.GetValueOrDefault()) > measuredValue )
             && (ExpectedValue -Math.Abs(ExpectedValueTolerance.GetValueOrDefault()) < measuredValue ))
         {
            return true;
         }

         // Placeholder 0 is the upper bound, 1 the lower bound and 2 the measured value.
         ErrorList = string.Format( "Invalid Measurement Value:  Value: {2} and Expected Range: <= {0} and >= {1}", 
                            ExpectedValue + Math.Abs(ExpectedValueTolerance.GetValueOrDefault()), 
                            ExpectedValue - Math.Abs(ExpectedValueTolerance.GetValueOrDefault()),
                            measuredValue);

         return false;
      }

      /// <summary>
      /// returns null if setup commands haven't been loaded, true if low current scale is set, false if it's not
      /// </summary>
      public bool? UseFlukeLowCurrentScale()
      {
         // A null or empty list returns null, so callers can tell "not configured" apart from "not
         // on the low scale".
         if (this.DmmSetupCommands == null || this.DmmSetupCommands.Count() < 1)
            return null;

         return FlukeMultimeter.DoesCommandUseLowCurrentScale(this.DmmSetupCommands);
      }

      public int? GetResistorId()
      {
         return null;
      }

      public bool UseCtfDcDc()
      {
         return false;
      }

      /// <summary>
      /// Here the tolerance is a fraction of the expected value, not an absolute offset as in
      /// ValidMeasurement. The sign factor keeps this bound below the upper one. ExpectedValue 10
      /// with tolerance 0.1 gives 0.9*10 = 9, and -10 gives 1.1*-10 = -11. A null in either value
      /// yields null, and an ExpectedValue of 0 yields 0.
      /// </summary>
      public  double? GetExpectedValueLowerLimit()
      {
          return (1.0 - (ExpectedValue > 0 ? 1 : -1) * ExpectedValueTolerance) * ExpectedValue;
      }

      public double? GetExpectedValueUpperLimit()
      {
          // Mirrors the lower limit: 10 with tolerance 0.1 gives 1.1*10 = 11, and -10 gives
          // 0.9*-10 = -9.
          return (1.0 + (ExpectedValue > 0 ? 1 : -1) * ExpectedValueTolerance) * ExpectedValue;
      }

      /// <summary>
      /// Parses the test points of an RDE_Test_Plan from a list of XML nodes
      /// </summary>
      /// <param name="points">the RDE_TEST_POINT nodes</param>
      public static List<RDEScaleTestPoint> ParsePoints(XmlNodeList points)
      {
         List<RDEScaleTestPoint> testPlan = new List<RDEScaleTestPoint>();

         // Produces one point per node in document order; a node with no recognised attributes
         // still adds a point holding only defaults.
         foreach(XmlNode point in points)
         {
            RDEScaleTestPoint p = new RDEScaleTestPoint();
            foreach(XmlAttribute atr in point.Attributes)
            {
               int io;
               double d;
               bool b;
               
               // Matching uses the case-sensitive local name, so a namespace prefix is ignored and
               // any other attribute name is skipped. TryParse here uses the current culture's
               // number format.
               switch(atr.LocalName)
               {
               case "RDE_SCALE":                   p.RDEScale = atr.InnerText;                                   break;
               // PVConnect is not nullable, so an unparseable value becomes 0;
               // USE_CALIBRATED_LIMITS likewise becomes false.
               case "PV_CONNECT":                  p.PVConnect = int.TryParse(atr.InnerText, out io) ? io : 0;   break;
               case "SOURCE_CURRENT":              p.SourceCurrent = double.TryParse(atr.InnerText, out d) ? d : (double?)null; break;
               case "SOURCE_VOLTAGE":              p.SourceVoltage = double.TryParse(atr.InnerText, out d) ? d : (double?)null; break;
               case "SOURCE_DEVICE":               p.SourceDevice = atr.InnerText.ToUpper();                     break;
               case "RDE_SCALE_TEST_POINT_NAME":   p.TestPointName = atr.InnerText;                              break;
               case "RDE_TEST_POINT_DESCRIPTION":  p.TestPointDescription = atr.InnerText;                       break;
               case "OUTPUT_CHANNEL_SCALE_NAME":   p.OutputChannelScaleName = atr.InnerText;                     break;
               case "LOWER_LIMIT":                 p.LowerLimit = double.TryParse(atr.InnerText, out d) ? d : (double?)null; break;
               case "UPPER_LIMIT":                 p.UpperLimit = double.TryParse(atr.InnerText, out d) ? d : (double?)null; break;
               case "USE_CALIBRATED_LIMITS":       p.UseCalibratedValue = bool.TryParse(atr.InnerText, out b) ? b : false; break;
               case "ORDER_ID":                    p.Order = int.TryParse(atr.InnerText, out io) ? io : (int?)null; break;
               case "REPEAT_COUNT":                p.RepeatCount = int.TryParse(atr.InnerText, out io) ? io : (int?)null; break;
               case "SETUP_DMM":                   p.DemmSetupCommandsFlat = atr.InnerText;                                  break;
               case "READ_DMM":                    p.DmmReadCommand = atr.InnerText;                                         break;
               case "EXPECTED_CALIBRATED_READING": p.ExpectedValue = double.TryParse(atr.InnerText, out d) ? d : (double?)null;  break;
               case "EXPECTED_CALIBRATED_READING_TOLERANCE":  p.ExpectedValueTolerance = double.TryParse(atr.InnerText, out d) ? d : (double?)null;  break;
               case "TEST_TOLERANCE":              p.TestTolerance = double.TryParse(atr.InnerText, out d) ? d : (double?)null; break;
               case "SIMULATED_METER_CAL_READING": p.SimulatedMeterReading = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_METER_VERIFY_READING": p.SimulatedMeterVerifyReading = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_I0_RAW":            p.SimulatedI0_Raw = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_I0_SCALED":         p.SimulatedI0_Scaled = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_I1_RAW":            p.SimulatedI1_Raw = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_I1_SCALED":         p.SimulatedI1_Scaled = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_V0_RAW":            p.SimulatedV0_Raw = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_V0_SCALED":         p.SimulatedV0_Scaled = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_V1_RAW":            p.SimulatedV1_Raw = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               case "SIMULATED_V1_SCALED":         p.SimulatedV1_Scaled = double.TryParse(atr.InnerText, out d) ? d : (double?)null;break;
               // Unlike the other numeric attributes, a parse failure here gives 5000 rather than
               // null.
               case "MEASUREMENT_DELAY":           p.TestMeasurmentDelayMS = int.TryParse(atr.InnerText, out io) ? io : DEFAULT_DELAY_TIME_MS; break;
               }
            }
           
            testPlan.Add(p);
         }
         return testPlan;
      }

   }

   /// <summary>
   /// Holds the allowed channels for one PCBA part number. Duplicate channels collapse, and lookups
   /// are exact ordinal, case-sensitive matches, so "1" and " 1" differ.
   /// </summary>
   class RdeTestPlanChannelOption
   {
      public readonly string PcbaPn;
      public readonly HashSet<string> Channels;

      public RdeTestPlanChannelOption(string pcbaPn, params string[] channels)
      {
         PcbaPn = pcbaPn;
         Channels = new HashSet<string>(channels);
      }

      public bool Validate(string channel)
      {
         return Channels.Contains(channel);
      }
   }

   /// <summary>
   /// Indexes channel options by part number. ToDictionary throws ArgumentException on a duplicate
   /// PcbaPn; during loading, LoadFromXml catches it and shows it in a message box.
   /// </summary>
   class RdeTestPlanValidator
   {
      public readonly Dictionary<string, RdeTestPlanChannelOption> PcbaPns;

      public RdeTestPlanValidator(params RdeTestPlanChannelOption[] options)
      {
         PcbaPns = options.ToDictionary(k => k.PcbaPn, v => v);
      }

      public bool Validate(string pcbaPn, string channel)
      {
         // An unknown part number returns false instead of throwing, but a null pcbaPn throws
         // ArgumentNullException from the dictionary lookup.
         if (!PcbaPns.ContainsKey(pcbaPn))
            return false;

         return PcbaPns[pcbaPn].Validate(channel);
      }
   }

   class RDE_TestPlan
   {
      public string TestPlanName;
      public string TestPlanType;
      public string ScaleName;
      public HashSet<string> ValidPNs;
      private RdeTestPlanValidator _theValidator;
      public int? OrderId;
      public List<RDEScaleTestPoint> TestPlan;

      public void ExportTestPlan(string fileName, int channel)
      {
         try
         {
            XmlWriterSettings xmlwriterSettings = new XmlWriterSettings();
            xmlwriterSettings.Indent = true;
            // XmlWriter.Create overwrites an existing file. The writer is closed only on success;
            // any failure goes to the message box below rather than to the caller.
            XmlWriter writer = XmlWriter.Create(fileName, xmlwriterSettings);
            writer.WriteStartDocument();
         
            WriteTestPlan(writer, TestPlan);
            
            writer.WriteEndDocument();
            writer.Close();
         }
         catch (Exception ex)
         {
            MessageBox.Show("Error exporting file \n" + ex.ToString(), "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }
      
      public XmlWriter WriteTestPlan(XmlWriter writer, List<RDEScaleTestPoint> testPlan)
      {
         // A null OrderId is written as an empty string, because Nullable.ToString returns "" when
         // there is no value; readTestPlan then reads it back as null because TryParse fails on
         // "".
         writer.WriteStartElement("TEST_PLAN");

         writer.WriteStartAttribute("TEST_PLAN_NAME");
         writer.WriteString(TestPlanName);
         writer.WriteEndAttribute();

         // The attribute is omitted only when TestPlanType is exactly the empty string.
         if (TestPlanType != string.Empty)
         {
            writer.WriteStartAttribute("TEST_PLAN_TYPE_NAME");
            writer.WriteString(TestPlanType);
            writer.WriteEndAttribute();
         }

         writer.WriteStartAttribute("SCALE_NAME");
         writer.WriteString(ScaleName);
         writer.WriteEndAttribute();

         writer.WriteStartAttribute("ORDER_ID");
         writer.WriteString(OrderId.ToString());
         writer.WriteEndAttribute();

         WriteTestPoints(writer, testPlan);

         writer.WriteEndElement();
         return writer;
      }

      public XmlWriter WriteTestPoints(XmlWriter writer, List<RDEScaleTestPoint> testList)
      {
         // Each point writes only RDE_SCALE, PV_CONNECT, SOURCE_CURRENT, SOURCE_VOLTAGE and an
         // optional SOURCE_DEVICE. A null source value is written as an empty attribute, which
         // ParsePoints reads back as null.
         foreach (RDEScaleTestPoint point in testList)
         {
            writer.WriteStartElement("RDE_TEST_POINT");

            writer.WriteStartAttribute("RDE_SCALE");
            writer.WriteString(point.RDEScale);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("PV_CONNECT");
            writer.WriteString(point.PVConnect.ToString());
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("SOURCE_CURRENT");
            writer.WriteString(point.SourceCurrent.ToString());
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("SOURCE_VOLTAGE");
            writer.WriteString(point.SourceVoltage.ToString());
            writer.WriteEndAttribute();

            if (!string.IsNullOrEmpty(point.SourceDevice))
            {
               writer.WriteStartAttribute("SOURCE_DEVICE");
               writer.WriteString(point.SourceDevice.ToString());
               writer.WriteEndAttribute();
            }

            writer.WriteEndElement();
         }

         return writer;
      }

      private List<RDEScaleTestPoint> readTestPlan(XmlElement root)
      {
         int nums;
         HashSet<string> validPnList = null;

         // Root attributes not named below are ignored.
         foreach (XmlAttribute atr in root.Attributes)
         {
            switch (atr.LocalName)
            {
               case "TEST_PLAN_NAME": TestPlanName = atr.InnerText; break;
               case "TEST_PLAN_TYPE_NAME": TestPlanType = atr.InnerText; break;
               case "SCALE_NAME": ScaleName = atr.InnerText; break;
               case "ORDER_ID": OrderId = int.TryParse(atr.InnerText, out nums) ? nums : (int?)null; break;
               case "VALID_PCB_PNS":
                  // Entries are trimmed and deduplicated, so "A1, B2,A1" gives {"A1","B2"}. A
                  // trailing comma adds an empty-string part number.
                  validPnList = new HashSet<string>(atr.InnerText.Split(',').Select(s => s.Trim()).ToArray());
                  break;
            }
         }

         // The comma list takes precedence: every listed part number is allowed only channel "1",
         // and VALID_PCB_PN children are then ignored.
         if (validPnList != null)
         {
            _theValidator = new RdeTestPlanValidator(validPnList.Select(s => new RdeTestPlanChannelOption(s, "1")).ToArray());
         }
         else
         {
            // With neither form present, the validator is empty and rejects every part number.
            _theValidator = parsePnValidation(root.SelectNodes(@"./VALID_PCB_PN"));
         }

         // The validator is assigned before the points are parsed, so it survives a failure during
         // point parsing.
         return RDEScaleTestPoint.ParsePoints( root.SelectNodes(@"./RDE_TEST_POINT") );
      }

      private RdeTestPlanValidator parsePnValidation(XmlNodeList list)
      {
         var opts = new List<RdeTestPlanChannelOption>();

         foreach (XmlNode n in list)
         {
            // A VALID_PCB_PN without a PN attribute, or a PV_CHANNEL without INDEX, throws
            // NullReferenceException here; LoadFromXml catches it.
            string pn = n.Attributes["PN"].InnerText;
            XmlNodeList channels = n.SelectNodes(@"./PV_CHANNEL");
            HashSet<string> ch = new HashSet<string>();

            foreach (XmlNode channel in channels)
            {
               ch.Add(channel.Attributes["INDEX"].InnerText);
            }

            // A part number with no PV_CHANNEL children gets an empty channel set, so every
            // channel fails for it.
            opts.Add(new RdeTestPlanChannelOption(pn, ch.ToArray()));
         }

         return new RdeTestPlanValidator(opts.ToArray());
      }

      private List<RDEScaleTestPoint> readRdeXml(XmlElement root)
      {
         return readTestPlan(root);            
      }

      public void LoadFromXml(string fileName)
      {
         try
         {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the document from resolving external entities or DTDs while it
            // loads.
            doc.XmlResolver = null;
            doc.Load(fileName);
            XmlElement xmlRoot = doc.DocumentElement;

            // If loading throws, TestPlan keeps its previous list, while plan attributes and the
            // validator may already have been overwritten.
            this.TestPlan = readRdeXml( xmlRoot );
         }
         catch (Exception ex)
         {
            MessageBox.Show("Error loading from XML:\n" + ex.ToString(), 
               "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }

      public bool validTestPlan( string partNumberToTest, string channelToTest )
      {
         // _theValidator stays null until a load reaches readTestPlan, so calling this before then
         // throws NullReferenceException.
         return _theValidator.Validate(partNumberToTest, channelToTest);
      }
   }
}
