using System;
using System.Collections.Generic;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Known RDE 300 PV Simulator and IV+PV Analyzer Part Types.
    /// </summary>
    class Rde300PartTypes
    {
        /// <summary>
        /// Membership is an exact, case-sensitive string match. Each base part number is listed
        /// with and without the "N" suffix, so both spellings count as known. Parts -21, -22, -24,
        /// -25, -34 and -35 have capability and range entries below but are not in this set, so
        /// IsKnown returns false for them.
        /// </summary>
        public static HashSet<string> KnownTypes = new HashSet<string> {
            "710335-01","710335-01N",    //  RDE303 I/V/P	15A	75V	NA	NA	0.2A	1V	1X	Bench use only.
            "710335-02","710335-02N",    // RDE303 I/V	15A	75V	NA	NA	0.2A	1V	1X	Yes	Yes; can disable I,V,P	Yes	N/A	
            "710335-03","710335-03N",    // RDE303 I	15A	N/A	NA	NA	0.2A	1V	1X	NA	NA	Yes	N/A	
            "710335-04","710335-04N",    // RDE302 I/V/P	5A	250V	NA	NA	0.2A	1V	1X	Bench use only.
            "710335-05","710335-05N",    // RDE302 I/V	5A	250V	NA	NA	0.2A	1V	1X	NA	NA	Yes	N/A	
            "710335-06","710335-06N",    // RDE302 I	5A	N/A	NA	NA	0.2A	1V	1X	NA	NA	Yes	NA	
            "710395-01","710395-01N",    // RDE305 I/V/P	15A	75V	15A	75V	0.2A	1V	1X..5X	Bench use only.
            "710395-02","710395-02N",    // RDE305 I/V	15A	75V	15A	75V	0.2A	1V	1X..5X	Yes	Yes; can disable I,V,P	Yes	N/A	
            "710395-03","710395-03N",    // RDE305 I	15A	N/A	15A	75V	0.2A	1V	1X..5X	NA	NA	Yes	N/A	
            "710395-04","710395-04N",    // RDE305H I/V/P	5A	250V	5A	250V	0.2A	1V	1X..5X	Bench use only.
            "710395-05","710395-05N",    // RDE305H I/V	5A	250V	5A	250V	0.2A	1V	1X..5X	Yes	Yes; can disable I,V,P	Yes	N/A	
            "710395-07","710395-07N",    // RDE305 I/V	10A	125V	10A	125V	0.2A	1V	1X..5X	Yes	PV Module sim	Yes	N/A	
            "710395-11","710395-11N",    // PVRDA310 I/V/P	15A	75V	NA	NA	0.2A	1V	1X..5X	Bench use only.
            "710395-12","710395-12N",    // PVRDA310 I/V	15A	75V	NA	NA	0.2A	1V	1X..5X	Yes	Yes; can disable I,V,P	Yes	N/A	
            "710395-13","710395-13N",    // PVRDA310 I	15A	N/A	NA	NA	0.2A	1V	1X..5X	NA	NA	Yes	N/A	
            "710395-14","710395-14N",    // PVRDA311 I/V/P	5A	250V	NA	NA	0.2A	1V	1X..5X	Bench use only.
            "710395-15","710395-15N",    // PVRDA311 I/V	5A	250V	NA	NA	0.2A	1V	1X..5X	NA	NA	Yes	N/A	
            "710395-16","710395-16N",    // PVRDA311 I	5A	N/A	NA	NA	0.2A	1V	1X..5X	NA	NA	Yes	NA	
            "710395-30","710395-30N",    // BLRDA342 PV	NA	NA	NA	NA	0.2A	1V	1X	NA	NA	NA	N/A	
            "710395-31","710395-31N",    // BLRDA342 PV + IV	5A	250V	NA	NA	0.2A	1V	1X	Bench use only.
            "710395-32","710395-32N",    // BLRDA343 PV	NA	NA	NA	NA	0.2A	1V	1X..5X	NA	NA	NA	N/A	
            "710395-33","710395-33N",    // BLRDA343 PV+IV	5A	250V	NA	NA	0.2A	1V	1X..5X	Bench use only.
        };

        /// <summary>
        /// Method to determine whether a device is equipped with a grid tie inverter
        /// </summary>
        public static bool HasACPower(string partType)
        {
            // The set is rebuilt on every call, so adding a part here takes effect with no other
            // table to update. The match is exact: "710395-11N" is not in this set and returns
            // false, even though KnownTypes accepts it.
            HashSet<string> ac = new HashSet<string>
            {
                 "710395-11", // PVRDA310 I/V/P	15A;75V
                 "710395-12", // PVRDA310 I/V	15A;75V
                 "710395-13", // PVRDA310 I	15A;N/A
                "710395-14", // PVRDA311 I/V/P	5A;250V
                "710395-15", // PVRDA311 I/V	5A;250V
                "710395-16", // PVRDA311 I	5A;N/A
                "710395-31", "710395-33"
            };
            // A null part type returns false rather than throwing, because HashSet<string> accepts
            // a null lookup.
            return ac.Contains(partType);
        }

        /// <summary>
        /// Method to determine whether a device is equiped with datalogging
        /// </summary>
        public static bool HasDatalogging(string partType)
        {
            // This set lists parts that are absent from KnownTypes, so a device can report
            // datalogging while IsKnown says it is unknown. Suffixed "N" numbers never match here.
            HashSet<string> logging = new HashSet<string>
            {
                "710395-21", "710395-22", "710395-24", "710395-25", "710395-31",
                "710395-34", // RDA350 DC Electronic Load + Datalogging 
                "710395-35" // RDA350 DC Electronic Load
            };
            return logging.Contains(partType);
        }

        /// <summary>
        /// Method to determine whether a device has been equipped with a charge controller
        /// </summary>
        public static bool HasChargeController(string partType)
        {
            // The charge-controller parts are also the only datalogging parts other than -31, -34
            // and -35. Keep both lists in step when adding a charge-controller model.
            HashSet<string> charge = new HashSet<string>
            {
                "710395-21", "710395-22", "710395-24", "710395-25"
            };
            return charge.Contains(partType);
        }

        /// <summary>
        /// Checks whether device has installed washer connector header (X9)
        /// </summary>
        /// <param name="partType"></param>
        /// <returns></returns>
        public static bool HasWasher(string partType)
        {
            // The washer, RTD and 12 V lists share most entries, but they are kept separate
            // because they differ. -31 has the washer and RTD headers but no 12 V output, and -34
            // has only the 12 V output.
            HashSet<string> hasWasher = new HashSet<string>
            {
                "710335-01", "710335-04", "710395-01", "710395-04", "710395-07",
                "710395-11", "710395-14", "710395-21", "710395-24", "710395-31",
                "710395-32", "710395-33"
            };
            return hasWasher.Contains(partType);
        }

        /// <summary>
        /// Checks whether device has installed RTD temperature sensor connector header (X20)
        /// </summary>
        /// <param name="partType"></param>
        /// <returns></returns>
        public static bool HasRtdHeater(string partType)
        {
            // This is the same membership as the washer list. Change both together only if the
            // hardware headers really are installed together.
            HashSet<string> hasRtd = new HashSet<string>
            {
                "710335-01", "710335-04", "710395-01", "710395-04", "710395-07",
                "710395-11", "710395-14", "710395-21", "710395-24", "710395-31",
                "710395-32", "710395-33"
            };
            return hasRtd.Contains(partType);
        }

        /// <summary>
        /// Checks whether device has 12 Vdc supply output (X13)
        /// </summary>
        /// <param name="partType"></param>
        /// <returns></returns>
        public static bool Has12Volts(string partType)
        {
            // Unlike the washer and RTD lists, this includes -34 and leaves out -31.
            HashSet<string> has12 = new HashSet<string>
            {
                "710335-01", "710335-04", "710395-01", "710395-04", "710395-07",
                "710395-11", "710395-14", "710395-21", "710395-24", "710395-32",
                "710395-33", "710395-34"
            };
            return has12.Contains(partType);
        }

        /// <summary>
        /// Method to determine whether a device can be controlled for PV output only
        /// </summary>
        /// <param name="partType">The caller institutes this value</param>
        /// <param name="channel">1 or 2, depending on input PV channel</param>
        /// <returns></returns>
        public static IvCapabilities GetIvCapabilites(string partType, int channel)
        {
            // Tuple<string,int> compares by value, so a freshly built key finds the static entry.
            Tuple<string, int> key = new Tuple<string, int>(partType, channel);
            // Any channel other than 1 or 2, a null part type, or a suffixed "N" number misses the
            // table and takes the default below.
            if (PvCapabilities.ContainsKey(key))
            {
                return PvCapabilities[key];
            }
            else
            {   // This should only happen with newly created devices or types
                // The default allows both PV and IV sweeps, the most permissive answer. An
                // unlisted part is therefore never restricted.
                return new IvCapabilities(true, true);
            }

        }

        /// <summary>
        /// Abstract type to describe if a device can be used for only pV sweeps, and can be used to do I and V sweeps
        /// </summary>
        public class IvCapabilities
        {
            /// <summary>
            /// True when the channel can be driven for PV output.
            /// </summary>
            public readonly bool HasPv;
            public readonly bool HasIvSweep;

            public IvCapabilities(bool hasPv, bool hasIvSweep)
            {
                HasPv = hasPv;
                HasIvSweep = hasIvSweep;
            }
        }

        /// <summary>
        /// These are per-channel rows. Channel 2 of the single-channel "I" models (-03, -06, -13,
        /// -16) is listed as (false,false), so those lookups do not fall back to the permissive
        /// default.
        /// </summary>
        static Dictionary<Tuple<string, int>, IvCapabilities> PvCapabilities = new Dictionary<Tuple<string, int>, IvCapabilities> {
            {new Tuple<string,int>("710335-01",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710335-04",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710335-01",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-04",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-02",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-05",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-02",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-05",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-03",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-06",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710335-03",2), new IvCapabilities(false,false)},
            {new Tuple<string,int>("710335-06",2), new IvCapabilities(false,false)},
            {new Tuple<string,int>("710395-01",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-04",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-01",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-04",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-02",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-05",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-02",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-05",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-03",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-03",2), new IvCapabilities(false,false)},
            {new Tuple<string,int>("710395-07",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-07",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-11",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-14",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-11",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-14",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-12",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-15",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-12",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-15",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-13",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-16",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-13",2), new IvCapabilities(false,false)},
            {new Tuple<string,int>("710395-16",2), new IvCapabilities(false,false)},
            {new Tuple<string,int>("710395-21",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-24",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-21",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-24",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-22",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-25",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-22",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-25",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-30",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-31",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-30",2), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-31",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-32",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-34",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-32",2), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-34",2), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-33",1), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-35",1), new IvCapabilities(true,true)},
            {new Tuple<string,int>("710395-33",2), new IvCapabilities(true,false)},
            {new Tuple<string,int>("710395-35",2), new IvCapabilities(true,true)}
        };

        /// <summary>
        /// Maximum value per part type, PV channel, and scale ('I0','I1','V0', or 'V1')
        /// </summary>
        static Dictionary<Tuple<string, int, string>, float> Scales = new Dictionary<Tuple<string, int, string>, float> {
            // 710335-01
            {new Tuple<string,int,string>("710335-01",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710335-01",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710335-01",1,"V0"), 1.0f},
            {new Tuple<string,int,string>("710335-01",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710335-01",2,"I0"), 15f},
            {new Tuple<string,int,string>("710335-01",2,"I1"), 3f},
            {new Tuple<string,int,string>("710335-01",2,"V0"), 75f},
            {new Tuple<string,int,string>("710335-01",2,"V1"), 15f},
            // 710335-04
            {new Tuple<string,int,string>("710335-04",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710335-04",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710335-04",1,"V0"), 1f},
            {new Tuple<string,int,string>("710335-04",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710335-04",2,"I0"), 5f},
            {new Tuple<string,int,string>("710335-04",2,"I1"), 1f},
            {new Tuple<string,int,string>("710335-04",2,"V0"), 250f},
            {new Tuple<string,int,string>("710335-04",2,"V1"), 50f},
            // 710335-02
            {new Tuple<string,int,string>("710335-02",1,"I0"), 15f},
            {new Tuple<string,int,string>("710335-02",1,"I1"), 3f},
            {new Tuple<string,int,string>("710335-02",1,"V0"), 75f},
            {new Tuple<string,int,string>("710335-02",1,"V1"), 15f},
            {new Tuple<string,int,string>("710335-02",2,"I0"), 15f},
            {new Tuple<string,int,string>("710335-02",2,"I1"), 3f},
            {new Tuple<string,int,string>("710335-02",2,"V0"), 75f},
            {new Tuple<string,int,string>("710335-02",2,"V1"), 15f},
            // 710335-05
            {new Tuple<string,int,string>("710335-05",1,"I0"), 5f},
            {new Tuple<string,int,string>("710335-05",1,"I1"), 1f},
            {new Tuple<string,int,string>("710335-05",1,"V0"), 250f},
            {new Tuple<string,int,string>("710335-05",1,"V1"), 50f},
            {new Tuple<string,int,string>("710335-05",2,"I0"), 5f},
            {new Tuple<string,int,string>("710335-05",2,"I1"), 1f},
            {new Tuple<string,int,string>("710335-05",2,"V0"), 250f},
            {new Tuple<string,int,string>("710335-05",2,"V1"), 50f},
            // 710335-03
            {new Tuple<string,int,string>("710335-03",1,"I0"), 15f},
            {new Tuple<string,int,string>("710335-03",1,"I1"), 3f},
            {new Tuple<string,int,string>("710335-03",1,"V0"), 75f},
            {new Tuple<string,int,string>("710335-03",1,"V1"), 15f},
            // 710335-06
            {new Tuple<string,int,string>("710335-06",1,"I0"), 5f},
            {new Tuple<string,int,string>("710335-06",1,"I1"), 1f},
            {new Tuple<string,int,string>("710335-06",1,"V0"), 250f},
            {new Tuple<string,int,string>("710335-06",1,"V1"), 50f},
            // 710395-01
            {new Tuple<string,int,string>("710395-01",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-01",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-01",1,"V0"), 1.0f},
            {new Tuple<string,int,string>("710395-01",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-01",2,"I0"), 15f},
            {new Tuple<string,int,string>("710395-01",2,"I1"), 3f},
            {new Tuple<string,int,string>("710395-01",2,"V0"), 75f},
            {new Tuple<string,int,string>("710395-01",2,"V1"), 15f},
            // 710395-02
            {new Tuple<string,int,string>("710395-02",1,"I0"), 15f},
            {new Tuple<string,int,string>("710395-02",1,"I1"), 3f},
            {new Tuple<string,int,string>("710395-02",1,"V0"), 75f},
            {new Tuple<string,int,string>("710395-02",1,"V1"), 15f},
            {new Tuple<string,int,string>("710395-02",2,"I0"), 15f},
            {new Tuple<string,int,string>("710395-02",2,"I1"), 3f},
            {new Tuple<string,int,string>("710395-02",2,"V0"), 75f},
            {new Tuple<string,int,string>("710395-02",2,"V1"), 15f},
            // 710395-03
            {new Tuple<string,int,string>("710395-03",1,"I0"), 15f},
            {new Tuple<string,int,string>("710395-03",1,"I1"), 3f},
            {new Tuple<string,int,string>("710395-03",1,"V0"), 75f},
            {new Tuple<string,int,string>("710395-03",1,"V1"), 15f},
            // 710395-04
            {new Tuple<string,int,string>("710395-04",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-04",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-04",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-04",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-04",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-04",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-04",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-04",2,"V1"), 50f},
            // 710395-05
            {new Tuple<string,int,string>("710395-05",1,"I0"), 5f},
            {new Tuple<string,int,string>("710395-05",1,"I1"), 1f},
            {new Tuple<string,int,string>("710395-05",1,"V0"), 250f},
            {new Tuple<string,int,string>("710395-05",1,"V1"), 50f},
            {new Tuple<string,int,string>("710395-05",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-05",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-05",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-05",2,"V1"), 50f},
            // 710395-07
            {new Tuple<string,int,string>("710395-07",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-07",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-07",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-07",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-07",2,"I0"), 10f},
            {new Tuple<string,int,string>("710395-07",2,"I1"), 2f},
            {new Tuple<string,int,string>("710395-07",2,"V0"), 125f},
            {new Tuple<string,int,string>("710395-07",2,"V1"), 25f},
            // 710395-11
            {new Tuple<string,int,string>("710395-11",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-11",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-11",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-11",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-11",2,"I0"), 15f},
            {new Tuple<string,int,string>("710395-11",2,"I1"), 3f},
            {new Tuple<string,int,string>("710395-11",2,"V0"), 75f},
            {new Tuple<string,int,string>("710395-11",2,"V1"), 15f},
            // 710395-12
            {new Tuple<string,int,string>("710395-12",1,"I0"), 15f},
            {new Tuple<string,int,string>("710395-12",1,"I1"), 3f},
            {new Tuple<string,int,string>("710395-12",1,"V0"), 75f},
            {new Tuple<string,int,string>("710395-12",1,"V1"), 15f},
            {new Tuple<string,int,string>("710395-12",2,"I0"), 15f},
            {new Tuple<string,int,string>("710395-12",2,"I1"), 3f},
            {new Tuple<string,int,string>("710395-12",2,"V0"), 75f},
            {new Tuple<string,int,string>("710395-12",2,"V1"), 15f},
            // 710395-13
            {new Tuple<string,int,string>("710395-13",1,"I0"), 15f},
            {new Tuple<string,int,string>("710395-13",1,"I1"), 3f},
            {new Tuple<string,int,string>("710395-13",1,"V0"), 75f},
            {new Tuple<string,int,string>("710395-13",1,"V1"), 15f},
            // 710395-14
            {new Tuple<string,int,string>("710395-14",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-14",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-14",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-14",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-14",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-14",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-14",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-14",2,"V1"), 50f},
            // 710395-15
            {new Tuple<string,int,string>("710395-15",1,"I0"), 5f},
            {new Tuple<string,int,string>("710395-15",1,"I1"), 1f},
            {new Tuple<string,int,string>("710395-15",1,"V0"), 250f},
            {new Tuple<string,int,string>("710395-15",1,"V1"), 50f},
            {new Tuple<string,int,string>("710395-15",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-15",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-15",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-15",2,"V1"), 50f},
            // 710395-16
            {new Tuple<string,int,string>("710395-16",1,"I0"), 5f},
            {new Tuple<string,int,string>("710395-16",1,"I1"), 1f},
            {new Tuple<string,int,string>("710395-16",1,"V0"), 250f},
            {new Tuple<string,int,string>("710395-16",1,"V1"), 50f},
            // 710395-21
            {new Tuple<string,int,string>("710395-21",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-21",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-21",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-21",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-21",2,"I0"), 15f},
            {new Tuple<string,int,string>("710395-21",2,"I1"), 3f},
            {new Tuple<string,int,string>("710395-21",2,"V0"), 75f},
            {new Tuple<string,int,string>("710395-21",2,"V1"), 15f},
            // 710395-22
            {new Tuple<string,int,string>("710395-22",1,"I0"), 15f},
            {new Tuple<string,int,string>("710395-22",1,"I1"), 3f},
            {new Tuple<string,int,string>("710395-22",1,"V0"), 75f},
            {new Tuple<string,int,string>("710395-22",1,"V1"), 15f},
            {new Tuple<string,int,string>("710395-22",2,"I0"), 15f},
            {new Tuple<string,int,string>("710395-22",2,"I1"), 3f},
            {new Tuple<string,int,string>("710395-22",2,"V0"), 75f},
            {new Tuple<string,int,string>("710395-22",2,"V1"), 15f},
            // 710395-24
            {new Tuple<string,int,string>("710395-24",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-24",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-24",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-24",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-24",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-24",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-24",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-24",2,"V1"), 50f},
            // 710395-25
            {new Tuple<string,int,string>("710395-25",1,"I0"), 5f},
            {new Tuple<string,int,string>("710395-25",1,"I1"), 1f},
            {new Tuple<string,int,string>("710395-25",1,"V0"), 250f},
            {new Tuple<string,int,string>("710395-25",1,"V1"), 50f},
            {new Tuple<string,int,string>("710395-25",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-25",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-25",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-25",2,"V1"), 50f},
            // 710395-30
            {new Tuple<string,int,string>("710395-30",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-30",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-30",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-30",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-30",2,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-30",2,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-30",2,"V0"), 1f},
            {new Tuple<string,int,string>("710395-30",2,"V1"), float.NaN},
            // 710395-31
            {new Tuple<string,int,string>("710395-31",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-31",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-31",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-31",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-31",2,"I0"), 15f},
            {new Tuple<string,int,string>("710395-31",2,"I1"), 3f},
            {new Tuple<string,int,string>("710395-31",2,"V0"), 75f},
            {new Tuple<string,int,string>("710395-31",2,"V1"), 15f},
            // 710395-32
            {new Tuple<string,int,string>("710395-32",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-32",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-32",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-32",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-32",2,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-32",2,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-32",2,"V0"), 1f},
            {new Tuple<string,int,string>("710395-32",2,"V1"), float.NaN},
            // 710395-33
            {new Tuple<string,int,string>("710395-33",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-33",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-33",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-33",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-33",2,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-33",2,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-33",2,"V0"), 1f},
            {new Tuple<string,int,string>("710395-33",2,"V1"), float.NaN},
            // 710395-34
            {new Tuple<string,int,string>("710395-34",1,"I0"), 0.2f},
            {new Tuple<string,int,string>("710395-34",1,"I1"), 0.04f},
            {new Tuple<string,int,string>("710395-34",1,"V0"), 1f},
            {new Tuple<string,int,string>("710395-34",1,"V1"), float.NaN},
            {new Tuple<string,int,string>("710395-34",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-34",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-34",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-34",2,"V1"), 50f},
            // 710395-35
            {new Tuple<string,int,string>("710395-35",1,"I0"), 5f},
            {new Tuple<string,int,string>("710395-35",1,"I1"), 1f},
            {new Tuple<string,int,string>("710395-35",1,"V0"), 250f},
            {new Tuple<string,int,string>("710395-35",1,"V1"), 50f},
            {new Tuple<string,int,string>("710395-35",2,"I0"), 5f},
            {new Tuple<string,int,string>("710395-35",2,"I1"), 1f},
            {new Tuple<string,int,string>("710395-35",2,"V0"), 250f},
            {new Tuple<string,int,string>("710395-35",2,"V1"), 50f}
        };

        /// <summary>
        /// The channel count is inferred from whether the range table has a channel 2 "I0" entry.
        /// For example, -03 has only channel 1 rows and gives 1, while -01 gives 2. A part absent
        /// from Scales, or a null one, also gives 1.
        /// </summary>
        public static int NumberOfChannels(string partNumber)
        {
            // This starts at 1, so even an unknown part reports one channel.
            int rval = 1;
            try
            {
                // The return value is ignored. Only whether the lookup throws matters.
                Rde300PartTypes.GetRange(partNumber, 2, "I0");
                // This is reached only if the lookup found a channel 2 row.
                ++rval;
            }
            catch (Exception)
            { }
            return rval;
        }

        /// <summary>
        /// This throws KeyNotFoundException when the part, channel or scale combination is not in
        /// Scales. This covers suffixed "N" numbers, channels other than 1 or 2, and scale names
        /// other than "I0", "I1", "V0" and "V1", which are case-sensitive. Callers such as
        /// NumberOfChannels rely on that throw. A NaN result marks a scale that exists in the table
        /// but has no usable maximum.
        /// </summary>
        public static float GetRange(string partNumber, int pvChannel, string scale)
        {
            return Scales[new Tuple<string, int, string>(partNumber, pvChannel, scale)];
        }

        /// <summary>
        /// Get the format, units, and multiplier for a particular scale. Ranges below 1 are shown
        /// in mA or mV with a multiplier of 1000.0, all others in A or V with a multiplier of 1.0.
        /// </summary>
        /// <param name="partNumber"></param>
        /// <param name="pvChannel"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static PrintingInfo GetFormatAndUnits(string partNumber, int pvChannel, string scale)
        {
            string fmt = "0.0#"; // Normal
            string units = "A";
            float multiplier = 1.0f;

            // An unknown key throws here, before the scale string is indexed below. An empty or
            // null scale therefore surfaces as a lookup failure, not an index error.
            float max = GetRange(partNumber, pvChannel, scale);
            // Only the first character picks current or voltage. Any scale not starting with 'I'
            // is treated as voltage.
            bool isCurrent = scale[0] == 'I';

            // A NaN maximum makes this comparison false, so NaN scales (the "V1" scales of the 0.2
            // A channels) fall through to A/V with multiplier 1. For example, the 0.04 A "I1"
            // scale lands here: a 0.0123 A reading times 1000 shows as 12.3 mA.
            if (max < 1.0f)
            {
                units = isCurrent ? "mA" : "mV";
                multiplier = 1000f;
                fmt = "0.000#";
            }
            else
            {
                units = isCurrent ? "A" : "V";
                multiplier = 1.0f;
                // Both branches use the same format string, so only the units and multiplier
                // differ between small and large ranges.
                fmt = "0.000#";
            }
            // The multiplier is meant to scale the raw value before it is formatted with Format
            // and labelled with Units.
            return new PrintingInfo(fmt, units, multiplier);
        }

        /// <summary>
        /// Checks to see if we know this type of device.
        /// </summary>
        /// <param name="partNumber"></param>
        /// <returns></returns>
        public static bool IsKnown(string partNumber)
        {
            // The match is exact, so only the part numbers in KnownTypes return true. A null part
            // number returns false.
            return Rde300PartTypes.KnownTypes.Contains(partNumber);
        }

        /// <summary>
        /// Type to convey to printing information
        /// </summary>
        public class PrintingInfo
        {
            /// <summary>
            /// A .NET custom numeric format string. "0.000#" always shows three decimals and at
            /// most four.
            /// </summary>
            public string Format;
            public string Units;
            /// <summary>
            /// This is 1000 for sub-unit ranges (A to mA, V to mV) and 1 otherwise.
            /// </summary>
            public float Multiplier;
            public PrintingInfo(string format, string units, float multiplier)
            {
                Format = format;
                Units = units;
                Multiplier = multiplier;
            }
        }
    }

}
