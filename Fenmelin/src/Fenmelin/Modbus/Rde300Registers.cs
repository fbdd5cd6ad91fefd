/*
 * Builds one catalogue of RDE 300 Modbus registers: an address enum, a template list of
 * per-channel registers with default values, and a list of global registers. The constructor
 * copies the channel templates for devices 1 to 4, shifting each copy's start register by 1000 per
 * device. It then generates 2500 IV point registers per channel and 65 error registers. Everything
 * is indexed four ways: a flat list, a per-device map keyed by address with 0 for globals, a name
 * lookup for device 1, and a set of string-valued addresses. All indexes are filled once in the
 * constructor, so later edits to the public lists do not reach them.
 */
namespace Fenmelin.Modbus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;


    /// <summary>
    /// Contains the list of RDE 300 registers for both a master and client interface.
    /// </summary>
    public class Rde300Registers
    {
        /// <summary>
        /// Addresses below 8000 form the channel block that the templates use, and the constructor
        /// shifts copies of it by 1000 per device. Addresses from 8000 up are global. IvPoint and
        /// RdeError each name the first register of a generated run rather than a single register.
        /// </summary>
        public enum RegisterAddress
        {
            //Channel registers
            Irradiance = 1000,
            /// <summary>
            /// Within a run, each channel entry starts where the one before ends, using the length
            /// given in the template list. For example, Irradiance at 1000 has length 2, so
            /// ShortCircuitCurrent starts at 1002.
            /// </summary>
            ShortCircuitCurrent = 1002,
            PvTemperature = 1004,
            MaximumPower = 1006,
            SoilingRatio = 1008,
            IscIndex = 1010,
            PowerIndex = 1012,
            InitiateMeasurement = 1014,
            ErrorCodeOriginal = 1020,
            SRDailyAvg = 1022,
            SRIscDailyAvg = 1024,
            SRPmaxDailyAvg = 1026,
            SRIrradianceDailyAvg = 1028,
            SRAvgNumberOfPoints = 1030,
            DailyAvgTimestamp = 1088,
            SRCurrentNumberOfPoints = 1091,
            SRAccum = 1092,
            SRIscAccum = 1094,
            SRPmaxAccum = 1096,
            SRIrradianceAccum = 1098,
            /// <summary>
            /// The uncalibrated readings are built with length 4, so they step by 4 from 1100.
            /// RtdUncal therefore covers 1116 through 1119.
            /// </summary>
            I0Uncal = 1100,
            I1Uncal = 1104,
            V0Uncal = 1108,
            V1Uncal = 1112,
            RtdUncal = 1116,
            PvConnect = 1124,
            TempSensorConfig = 1125,
            /// <summary>
            /// Slopes and offsets alternate two apart because each template has length 2. They run
            /// from I0Slope at 1126 to RtdOffset at 1144.
            /// </summary>
            I0Slope = 1126,
            I0Offset = 1128,
            I1Slope = 1130,
            I1Offset = 1132,
            V0Slope = 1134,
            V0Offset = 1136,
            V1Slope = 1138,
            V1Offset = 1140,
            RtdSlope = 1142,
            RtdOffset = 1144,
            IscTemperatureCoefficient = 1146,
            IscRef = 1148,
            IrradianceRef = 1150,
            TempRef = 1152,
            VocTemperatureCoefficient = 1154,
            VocRef = 1156,
            VmppTemperatureCoefficient = 1158,
            ImppTemperatureCoefficient = 1160,
            PmaxTemperatureCoefficient = 1162,
            PmaxRef = 1164,
            Noct = 1166,
            VocNoct = 1168,
            /// <summary>
            /// These part-type settings are one register each, from 1200 to 1206. PvAveragingTime
            /// then jumps to 1210.
            /// </summary>
            PvDeviceType = 1200,
            PvIrradianceMeasurementType = 1201,
            PvTemperatureMeasurementType = 1202,
            PvTemperatureCorrectionMethod = 1203,
            PvHoldState = 1204,
            PvIvSweep = 1205,
            PvIvDirection = 1206,
            PvAveragingTime = 1210,
            MeasurementPeriod = 1212,
            MeasurementInitiation = 1214,
            IvPotentiometer = 1280,
            /// <summary>
            /// The template gives RefModuleSn a length of 64, so it spans 1300 through 1363. That
            /// stays clear of CableResistance at 1370.
            /// </summary>
            RefModuleSn = 1300,
            CableResistance = 1370,
            PeakPowerLimit = 1372,
            TTRPW = 1374,
            HSCTPW = 1376,
            Isc = 1400,
            Voc = 1402,
            Vmpp = 1404,
            Impp = 1406,
            Pmax = 1408,
            MeasurementTemperature = 1410,
            NumberOfIvPointsAvailableToRead = 1500,
            SoilingHistoryDate = 1600,
            SoilingHistoryDataSR = 1602,
            SoilingHistoryDataSRIsc = 1604,
            SoilingHistoryDataSRPmax = 1606,
            SoilingHistoryDataIrr = 1608,
            SoilingHistoryDataNumPts = 1610,
            SoilingHistoryDataVersion = 1611,
            /// <summary>
            /// This is the last channel address. With length 2 it ends at 1613, so the whole
            /// channel range 1000 to 1613 fits under the 1000 step the constructor adds per device.
            /// </summary>
            SoilingHistoryDataTimestamp = 1612,

            // Global Registers
            InitiateMeasurements = 8000,
            ErrorCode = 8001,
            SystemMode = 8010,
            IpAddress = 8100,
            SubnetMask = 8102,
            Gateway = 8104,
            MacAddress = 8106,
            BootloadMode = 8110,
            ReinitializeFirmware = 8112,
            DipSwitchSettings = 8113,
            WriteProtect = 8114,
            RtcCompensation = 8115,
            /// <summary>
            /// Four 16-register string fields sit back to back: 8120, 8136, 8152 and 8168.
            /// FirmwareVersion therefore ends at 8183.
            /// </summary>
            RdeSn = 8120,
            PcbaPn = 8136,
            PcbaSn = 8152,
            FirmwareVersion = 8168,
            PcbTemperature = 8202,
            PcbTemperatureOffset = 8204,
            Uptime = 8206,
            OutputCommunication = 8301,
            OutputBroadcast = 8302,
            RefIscRatioForVocTemp = 8304,
            IvSweepValidation = 8390,
            /// <summary>
            /// The six clock fields are one register each, from 8400 to 8405, and are listed as
            /// separate parts rather than one packed value.
            /// </summary>
            RtClockSecond = 8400,
            RtClockMinute = 8401,
            RtClockHour = 8402,
            RtClockDay = 8403,
            RtClockMonth = 8404,
            RtClockYear = 8405,
            ScheduledWashingEnabled = 8410,
            ScheduledWashingStartSecond = 8411,
            ScheduledWashingStartMinute = 8412,
            ScheduledWashingStartHour = 8413,
            ScheduledWashingStartDay = 8414,
            ScheduledWashingStartMonth = 8415,
            ScheduledWashingStartYear = 8416,
            ScheduledWashingInterval = 8418,
            WashingVolume = 8420,
            WashingTime = 8422,
            WashingMode = 8424,
            MinimumFlowRate = 8426,
            MaximumFlowRate = 8428,
            MinimumWashingTemperature = 8430,
            FlowSensorCalibration = 8432,
            FlowSensorCalibrationOffset = 8434,
            TankHeaterMode = 8500,
            RefCellHeaterMode = 8501,
            WasherPumpMode = 8502,
            WasherCycleRunning = 8503,
            WashCycleLastCompletedTime = 8510,
            WashCycleLastElapsedTime = 8512,
            FluidLevel = 8520,
            VolumeWashed = 8522,
            WasherFluidFlow = 8524,
            TwelveVoltCurrentSense = 8526,
            TwelveVoltError = 8529,
            TankHeaterState = 8530,
            RefCellHeaterState = 8531,
            WasherPumpState = 8532,
            TankTemperature = 8540,
            WasherHeaterLowTemperatureSetpoint = 8550,
            WasherHeaterHighTemperatureSetpoint = 8551,
            WasherHeaterDutyCycleLimit = 8552,
            WasherHeaterControlMode = 8553,
            RefCellLowTemperatureSetpoint = 8554,
            RefCellHeaterHighTemperatureSetpoint = 8555,
            RefCellHeaterDutyCycleLimit = 8556,
            RefCellHeaterControlMode = 8557,
            /// <summary>
            /// Seven lookup points for -30 to 30 in steps of 10 sit two registers apart. Each is a
            /// two-register float in the template list, so the block spans 8560 to 8573.
            /// </summary>
            TankThermistorLookupNeg30C = 8560,
            TankThermistorLookupNeg20C = 8562,
            TankThermistorLookupNeg10C = 8564,
            TankThermistorLookup0C = 8566,
            TankThermistorLookup10C = 8568,
            TankThermistorLookup20C = 8570,
            TankThermistorLookup30C = 8572,
            OverrideMinimumIvSweepMinimum = 8574,
            ChargeControllerPowerMode = 8600,
            /// <summary>
            /// The template gives the part number a length of 32, so it covers 8602 to 8633.
            /// ChargeControllerBatteryVoltage follows at 8634.
            /// </summary>
            ChargeControllerPN = 8602,
            ChargeControllerBatteryVoltage = 8634,
            ChargeControllerChargeState = 8636,
            ChargeControllerSOC = 8637,
            ChargeControllerChargeCurrent = 8638,
            ChargeControllerLoadCurrent = 8640,
            ChargeControllerChargeConnect = 8642,
            ChargeControllerLoadConnect = 8643,
            ChargeControllerReset = 8644,
            DataLogEnable = 8700,
            DataLogErase = 8701,
            DataLogSize = 8702,
            DataLogFreespace = 8704,
            /// <summary>
            /// The header block has length 20, so it ends at 8729. DataLogRegisters follows at 8730
            /// with length 70 and ends at 8799, just below RdeError.
            /// </summary>
            DataLogHeaderRegisters = 8710,
            DataLogRegisters = 8730,
            /// <summary>
            /// The constructor generates 65 error registers of length 3 from here. The last starts
            /// at 8800 + 3 * 64 = 8992 and ends at 8994, below SoilingTimeWindow at 9000.
            /// </summary>
            RdeError = 8800,
            SoilingTimeWindow = 9000,
            SoilingMinIrradiance = 9002,
            SoilingClearHistory = 9004,
            SoilingMinDataPts = 9006,
            /// <summary>
            /// Equals channel 1's IV start (1 * 10000) in the constructor's formula. Every
            /// generated IV point carries this same enum value, whatever its channel.
            /// </summary>
            IvPoint = 10000,
        }

        /// <summary>
        /// Stays null until the end of the constructor. It is built from device 1's map, so it
        /// holds the device 1 copies plus "Channel 1 IV Point 1". ToDictionary throws on a repeated
        /// name, so names in the template list must stay unique.
        /// </summary>
        public Dictionary<string, RdeRegister> Channel1RegistersByName;
        /// <summary>
        /// Holds templates only. Neither Registers nor RegisterMap contains these instances; the
        /// constructor builds new registers from them for each of devices 1 to 4. Arguments are
        /// name, enum address, length, default value, datalog type and an optional export type. The
        /// default value's runtime type varies between float, UInt16, uint, string and Uncal.
        /// </summary>
        public List<RdeRegister> Channel1Registers = new List<RdeRegister>
        {
            new RdeRegister("Irradiance", RegisterAddress.Irradiance, 2, 1000f, RdeRegisterDatalogType.Data),
            new RdeRegister("Isc", RegisterAddress.ShortCircuitCurrent, 2, 2.512f, RdeRegisterDatalogType.Data),
            new RdeRegister("PV Temperature", RegisterAddress.PvTemperature, 2, 25.012346f, RdeRegisterDatalogType.Data),
            new RdeRegister("Maximum Power", RegisterAddress.MaximumPower, 2, 90.012344f, RdeRegisterDatalogType.Data),

            new RdeRegister("Soiling Ratio", RegisterAddress.SoilingRatio, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("Isc Index", RegisterAddress.IscIndex, 2, 0.85123456f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("Power Index", RegisterAddress.PowerIndex, 2, 0.9512346f, RdeRegisterDatalogType.NotChannel1),

            new RdeRegister("Initiate Measurement", RegisterAddress.InitiateMeasurement, 1, (UInt16)1, RdeRegisterDatalogType.NA),
            new RdeRegister("Error Code (Original)", RegisterAddress.ErrorCodeOriginal, 1, (UInt16)0, RdeRegisterDatalogType.NA),

            //Soiling registers
            new RdeRegister("SR Daily Average", RegisterAddress.SRDailyAvg, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SRIsc Daily Average", RegisterAddress.SRIscDailyAvg, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SRPmax Daily Average", RegisterAddress.SRPmaxDailyAvg, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SR Irradiance Daily Average", RegisterAddress.SRIrradianceDailyAvg, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("Timestamp Daily Average", RegisterAddress.DailyAvgTimestamp, 2, (uint)0, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SR Avg Number of Points", RegisterAddress.SRAvgNumberOfPoints, 1, (UInt16)0, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SR Number of Points", RegisterAddress.SRCurrentNumberOfPoints, 1, (UInt16)0, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SR Accumulation", RegisterAddress.SRAccum, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SRIsc Accumulation", RegisterAddress.SRIscAccum, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SRPmax Accumulation", RegisterAddress.SRPmaxAccum, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),
            new RdeRegister("SR Irradiance Accumulation", RegisterAddress.SRIrradianceAccum, 2, 0.75123453f, RdeRegisterDatalogType.NotChannel1),

            new RdeRegister("I0 Uncal", RegisterAddress.I0Uncal, 4, new Uncal(2, 5), RdeRegisterDatalogType.NA),
            new RdeRegister("I1 Uncal", RegisterAddress.I1Uncal, 4, new Uncal(2, 1), RdeRegisterDatalogType.NA),
            new RdeRegister("V0 Uncal", RegisterAddress.V0Uncal, 4, new Uncal(2, 250), RdeRegisterDatalogType.NA),
            new RdeRegister("V1 Uncal", RegisterAddress.V1Uncal, 4, new Uncal(2, 20), RdeRegisterDatalogType.NA),
            new RdeRegister("RTD Uncal", RegisterAddress.RtdUncal, 4, new Uncal(2, 120), RdeRegisterDatalogType.NA),
            new RdeRegister("PV Connect", RegisterAddress.PvConnect, 1, (UInt16)0, RdeRegisterDatalogType.NA),

            new RdeRegister("Temp Sensor Config", RegisterAddress.TempSensorConfig, 1, (UInt16)1, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("I0_Slope", RegisterAddress.I0Slope, 2, 2.5f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("I0_Offset", RegisterAddress.I0Offset, 2, 0.034f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("I1_Slope", RegisterAddress.I1Slope, 2, 0.5f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("I1_Offset", RegisterAddress.I1Offset, 2, 0.001f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("V0_Slope", RegisterAddress.V0Slope, 2, 125f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("V0_Offset", RegisterAddress.V0Offset, 2, 0.01f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("V1_Slope", RegisterAddress.V1Slope, 2, 10f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("V1_Offset", RegisterAddress.V1Offset, 2, 0.0005f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("RTD_Slope", RegisterAddress.RtdSlope, 2, 62.5f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("RTD_Offset", RegisterAddress.RtdOffset, 2, 0.01f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Isc_Tempco", RegisterAddress.IscTemperatureCoefficient, 2, 0.04f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Isc_Ref", RegisterAddress.IscRef, 2, 2.5f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Irradiance_Ref", RegisterAddress.IrradianceRef, 2, 1000f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Temp_Ref", RegisterAddress.TempRef, 2, 25f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Voc_Tempco", RegisterAddress.VocTemperatureCoefficient, 2, -0.2f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Voc_Ref", RegisterAddress.VocRef, 2, 60.5f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Vmpp_Tempco", RegisterAddress.VmppTemperatureCoefficient, 2, -0.2f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Impp_Tempco", RegisterAddress.ImppTemperatureCoefficient, 2, 0.04f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Pmax_Tempco", RegisterAddress.PmaxTemperatureCoefficient, 2, -0.15f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Pmax_Ref", RegisterAddress.PmaxRef, 2, 100f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("NOCT", RegisterAddress.Noct, 2, 45f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Voc NOCT", RegisterAddress.VocNoct, 2, 85f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),

            new RdeRegister("PV_Device_Type", RegisterAddress.PvDeviceType, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PV_Irradiance_Measurement_Type", RegisterAddress.PvIrradianceMeasurementType, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PV_Temperature_Measurement_Type", RegisterAddress.PvTemperatureMeasurementType, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PV_Temperature_Correction_Method", RegisterAddress.PvTemperatureCorrectionMethod, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PV_Hold_State", RegisterAddress.PvHoldState, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PV_IV_Sweep", RegisterAddress.PvIvSweep, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PV_IV_Direction", RegisterAddress.PvIvDirection, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PV_Averaging_Time", RegisterAddress.PvAveragingTime, 2, (float)1, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Measurement Period (s)", RegisterAddress.MeasurementPeriod, 2, (float)2, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Measurement Initiation", RegisterAddress.MeasurementInitiation, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("IV Potentiometer", RegisterAddress.IvPotentiometer, 2, (UInt32)500, RdeRegisterDatalogType.NA),
            new RdeRegister("Ref Module SN", RegisterAddress.RefModuleSn, 64, "123456789", RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Round-Trip Cable Resistance", RegisterAddress.CableResistance, 2, (float)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),

            new RdeRegister("IV-Fit Isc", RegisterAddress.Isc, 2, 2.5f, RdeRegisterDatalogType.NA),
            new RdeRegister("IV-Fit Voc", RegisterAddress.Voc, 2, 65.1f, RdeRegisterDatalogType.NA),
            new RdeRegister("IV-Fit Vmpp", RegisterAddress.Vmpp, 2, 45.2f, RdeRegisterDatalogType.NA),
            new RdeRegister("IV-Fit Impp", RegisterAddress.Impp, 2, 2.2f, RdeRegisterDatalogType.NA),
            new RdeRegister("IV-Fit Pmax", RegisterAddress.Pmax, 2, 85.3f, RdeRegisterDatalogType.NA),
            new RdeRegister("IV-Fit Temp", RegisterAddress.MeasurementTemperature, 2, 25f, RdeRegisterDatalogType.NA),
            new RdeRegister("Number Of Sweep Points", RegisterAddress.NumberOfIvPointsAvailableToRead, 2, (UInt32)250, RdeRegisterDatalogType.NA),


            // Extra Channel 1 registers to import datalog
            new RdeRegister("Soiling History Date", RegisterAddress.SoilingHistoryDate, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling History SR", RegisterAddress.SoilingHistoryDataSR, 2, 1f, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling History SRIsc", RegisterAddress.SoilingHistoryDataSRIsc, 2, 1.1f, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling History SRPmax", RegisterAddress.SoilingHistoryDataSRPmax, 2, 1.1f, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling History Irradiance", RegisterAddress.SoilingHistoryDataIrr, 2, 1.1f, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling History Points", RegisterAddress.SoilingHistoryDataNumPts, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling History Version", RegisterAddress.SoilingHistoryDataVersion, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling History Timestamp", RegisterAddress.SoilingHistoryDataTimestamp, 2, (uint)0, RdeRegisterDatalogType.NA),
            new RdeRegister("PPL", RegisterAddress.PeakPowerLimit, 2, 500f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("TTRPW", RegisterAddress.TTRPW, 2, 0f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("HSCTPW", RegisterAddress.HSCTPW, 2, 0f, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
        };

        /// <summary>
        /// Globals are not copied per device. Each entry goes into RegisterMap[0] and onto the end
        /// of Registers. The list is not in address order (Ref ISC Ratio at 8304 comes last), so
        /// the sorted map and the flat list order them differently.
        /// </summary>
        public List<RdeRegister> GlobalRegisters = new List<RdeRegister>
        {
            new RdeRegister("Initiate Measurements", RegisterAddress.InitiateMeasurements, 1, (UInt16)1, RdeRegisterDatalogType.NA),
            new RdeRegister("Error Code", RegisterAddress.ErrorCode, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("System Mode", RegisterAddress.SystemMode, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("IP Address", RegisterAddress.IpAddress, 2, new byte[]{10,244,69,33}, default(RdeRegisterDatalogType), default(RdeRegisterExportType)),
            new RdeRegister("Subnet Mask", RegisterAddress.SubnetMask, 2, new byte[]{255,0,0,0}, RdeRegisterDatalogType.NA, default(RdeRegisterExportType)),
            new RdeRegister("Gateway", RegisterAddress.Gateway, 2, new byte[]{10,244,69,1}, RdeRegisterDatalogType.NA, default(RdeRegisterExportType)),
            new RdeRegister("MAC Address", RegisterAddress.MacAddress, 3, new byte[]{10,244,69,1,21,22}, default(RdeRegisterDatalogType), RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Bootload Mode", RegisterAddress.BootloadMode, 2, new byte[]{0x62, 0x6F, 0x6F, 0x74}, RdeRegisterDatalogType.NA),
            new RdeRegister("Reinitialize Firmware", RegisterAddress.ReinitializeFirmware, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("DIP Switch Settings", RegisterAddress.DipSwitchSettings, 1, (UInt16)3, RdeRegisterDatalogType.NA),
            new RdeRegister("Write Protect", RegisterAddress.WriteProtect, 1, true, RdeRegisterDatalogType.NA),
            new RdeRegister("RTC Compensation", RegisterAddress.RtcCompensation, 1, (short)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),

            new RdeRegister("RDE SN", RegisterAddress.RdeSn, 16, "SN1001", default(RdeRegisterDatalogType), RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("PCBA PN", RegisterAddress.PcbaPn, 16, "710335-01", default(RdeRegisterDatalogType), RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("PCBA SN", RegisterAddress.PcbaSn, 16, "SN1002", default(RdeRegisterDatalogType), RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Firmware Version", RegisterAddress.FirmwareVersion, 16, "3.0.0.3006", default(RdeRegisterDatalogType), RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("PCB Temperature", RegisterAddress.PcbTemperature, 2, (float)31, default(RdeRegisterDatalogType)),
            new RdeRegister("PCB Temperature Offset", RegisterAddress.PcbTemperatureOffset, 1, (short)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Uptime", RegisterAddress.Uptime, 2, 1000f, RdeRegisterDatalogType.Data),

            new RdeRegister("Output Communication", RegisterAddress.OutputCommunication, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Output Broadcast", RegisterAddress.OutputBroadcast, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("IV Sweep Validation", RegisterAddress.IvSweepValidation, 1, (UInt16)1, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("RT Clock - Seconds", RegisterAddress.RtClockSecond, 1, (UInt16)59, RdeRegisterDatalogType.NA),
            new RdeRegister("RT Clock - Minutes", RegisterAddress.RtClockMinute, 1, (UInt16)15, RdeRegisterDatalogType.NA),
            new RdeRegister("RT Clock - Hours", RegisterAddress.RtClockHour, 1, (UInt16)21, RdeRegisterDatalogType.NA),
            new RdeRegister("RT Clock - Days", RegisterAddress.RtClockDay, 1, (UInt16)25, RdeRegisterDatalogType.NA),
            new RdeRegister("RT Clock - Month", RegisterAddress.RtClockMonth, 1, (UInt16)12, RdeRegisterDatalogType.NA),
            new RdeRegister("RT Clock - Years", RegisterAddress.RtClockYear, 1, (UInt16)2013, RdeRegisterDatalogType.NA),
            new RdeRegister("Scheduled Washing Enabled", RegisterAddress.ScheduledWashingEnabled, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Scheduled Washing Start Second", RegisterAddress.ScheduledWashingStartSecond, 1, (UInt16)15, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Scheduled Washing Start Minute", RegisterAddress.ScheduledWashingStartMinute, 1, (UInt16)21, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Scheduled Washing Start Hour", RegisterAddress.ScheduledWashingStartHour, 1, (UInt16)12, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Scheduled Washing Start Day", RegisterAddress.ScheduledWashingStartDay, 1, (UInt16)12, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Scheduled Washing Start Month", RegisterAddress.ScheduledWashingStartMonth, 1, (UInt16)11, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Scheduled Washing Start Year", RegisterAddress.ScheduledWashingStartYear, 1, (UInt16)2013, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Scheduled Washing Interval", RegisterAddress.ScheduledWashingInterval, 2, (float)(24 * 60 * 60), RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Washing Volume", RegisterAddress.WashingVolume, 2, 50f, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Washing Time", RegisterAddress.WashingTime, 2, 120f, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Washing Mode", RegisterAddress.WashingMode, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.CustomerSpecific),
            new RdeRegister("Minimum Flow Rate", RegisterAddress.MinimumFlowRate, 2, (float)20, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Maximum Flow Rate", RegisterAddress.MaximumFlowRate, 2, (float)80, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Minimum Washing Temperature", RegisterAddress.MinimumWashingTemperature, 1, (short)-2, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),

            new RdeRegister("Flow Sensor Calibration", RegisterAddress.FlowSensorCalibration, 2, (float)1, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),
            new RdeRegister("Flow Sensor Calibration Offset", RegisterAddress.FlowSensorCalibrationOffset, 2, (float)1, RdeRegisterDatalogType.NA, RdeRegisterExportType.DeviceSpecific),

            new RdeRegister("Tank Heater Mode", RegisterAddress.TankHeaterMode, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Ref Cell Heater Mode", RegisterAddress.RefCellHeaterMode, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Washer Pump Mode", RegisterAddress.WasherPumpMode, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Last Wash Timestamp", RegisterAddress.WashCycleLastCompletedTime, 2, (uint)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Last Wash Time Elapsed", RegisterAddress.WashCycleLastElapsedTime, 2, (float)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Washer Cycle Running", RegisterAddress.WasherCycleRunning, 1, (UInt16)1, RdeRegisterDatalogType.NA),
            new RdeRegister("Fluid Level", RegisterAddress.FluidLevel, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Last Volume Washed", RegisterAddress.VolumeWashed, 2, (float)50, RdeRegisterDatalogType.NA),
            new RdeRegister("Washer Fluid Flow", RegisterAddress.WasherFluidFlow, 2, (float)3, RdeRegisterDatalogType.NA),
            new RdeRegister("12 V Current Sense", RegisterAddress.TwelveVoltCurrentSense, 2, (float)9.2, RdeRegisterDatalogType.NA),
            new RdeRegister("12 V Error", RegisterAddress.TwelveVoltError, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Tank Heater State", RegisterAddress.TankHeaterState, 1, (UInt16)0, RdeRegisterDatalogType.Data),
            new RdeRegister("Ref Cell Heater State", RegisterAddress.RefCellHeaterState, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Washer Pump State", RegisterAddress.WasherPumpState, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Tank Temperature", RegisterAddress.TankTemperature, 2, (float)80, RdeRegisterDatalogType.Data),
            new RdeRegister("Thermistor -30", RegisterAddress.TankThermistorLookupNeg30C, 2, 3.193f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Thermistor -20", RegisterAddress.TankThermistorLookupNeg20C, 2, 2.462f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Thermistor -10", RegisterAddress.TankThermistorLookupNeg10C, 2, 1.78f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Thermistor 0", RegisterAddress.TankThermistorLookup0C, 2, 1.231f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Thermistor 10", RegisterAddress.TankThermistorLookup10C, 2, 0.83f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Thermistor 20", RegisterAddress.TankThermistorLookup20C, 2, 0.555f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Thermistor 30", RegisterAddress.TankThermistorLookup30C, 2, 0.373f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Override Minimum Measurement Period", RegisterAddress.OverrideMinimumIvSweepMinimum, 1, (UInt16)60, RdeRegisterDatalogType.NA, RdeRegisterExportType.HiddenImportOnly),

            new RdeRegister("Washer Heater Low Temperature Setpoint", RegisterAddress.WasherHeaterLowTemperatureSetpoint, 1, (Int16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Washer Heater High Temperature Setpoint", RegisterAddress.WasherHeaterHighTemperatureSetpoint, 1, (Int16)10, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Washer Heater Duty Cycle Limit", RegisterAddress.WasherHeaterDutyCycleLimit, 1, (UInt16)50, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Washer Heater Mode", RegisterAddress.WasherHeaterControlMode, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Ref Cell Low Temperature Setpoint", RegisterAddress.RefCellLowTemperatureSetpoint, 1, (Int16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Ref Cell Heater High Temperature Setpoint", RegisterAddress.RefCellHeaterHighTemperatureSetpoint, 1, (Int16)10, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Ref Cell Heater Duty Cycle Limit", RegisterAddress.RefCellHeaterDutyCycleLimit, 1, (UInt16)50, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Ref Cell Heater Mode", RegisterAddress.RefCellHeaterControlMode, 1, (UInt16)0, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Charge Controller Power Mode", RegisterAddress.ChargeControllerPowerMode, 1, (UInt16)0, RdeRegisterDatalogType.NA),   
            new RdeRegister("Charge Controller Part Number", RegisterAddress.ChargeControllerPN, 32, "CC-MPPT", RdeRegisterDatalogType.NA),             
            new RdeRegister("Charge Controller Battery Voltage", RegisterAddress.ChargeControllerBatteryVoltage, 2, (float)0.001, RdeRegisterDatalogType.NA),               
            new RdeRegister("Charge Controller Charge State", RegisterAddress.ChargeControllerChargeState, 1, (UInt16)0, RdeRegisterDatalogType.NA),           
            new RdeRegister("Charge Controller SOC Led", RegisterAddress.ChargeControllerSOC, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Charge Controller Charge Current", RegisterAddress.ChargeControllerChargeCurrent, 2, (float)0.001, RdeRegisterDatalogType.NA),             
            new RdeRegister("Charge Controller Load Currnet", RegisterAddress.ChargeControllerLoadCurrent, 2, (float)0.001, RdeRegisterDatalogType.NA),              
            new RdeRegister("Charge Controller Charge Connect", RegisterAddress.ChargeControllerChargeConnect, 1, (UInt16)0, RdeRegisterDatalogType.NA),         
            new RdeRegister("Charge Controller Load Connect", RegisterAddress.ChargeControllerLoadConnect, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Charge Controller Reset", RegisterAddress.ChargeControllerReset, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            

            new RdeRegister("Datalog Enabled", RegisterAddress.DataLogEnable, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Datalog Size", RegisterAddress.DataLogSize, 2, (float)0.001, RdeRegisterDatalogType.NA),
            new RdeRegister("Datalog Free Disk Space", RegisterAddress.DataLogFreespace, 2, (uint)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Erase Datalog", RegisterAddress.DataLogErase, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Datalog Header Registers", RegisterAddress.DataLogHeaderRegisters, 20, new byte[20], RdeRegisterDatalogType.NA),
            new RdeRegister("Datalog Registers", RegisterAddress.DataLogRegisters, 70, new byte[70], RdeRegisterDatalogType.NA),

            new RdeRegister("Soiling Hours around Noon", RegisterAddress.SoilingTimeWindow, 2, 2f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Soiling Min Irradiance", RegisterAddress.SoilingMinIrradiance, 2, 500f, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Soiling Clear History", RegisterAddress.SoilingClearHistory, 1, (UInt16)0, RdeRegisterDatalogType.NA),
            new RdeRegister("Soiling Min Data Points", RegisterAddress.SoilingMinDataPts, 2, (ushort)25, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
            new RdeRegister("Ref ISC Ratio for Voc Temp", RegisterAddress.RefIscRatioForVocTemp, 2, (float)0.1, RdeRegisterDatalogType.NA, RdeRegisterExportType.PartTypeSpecific),
        };

        /// <summary>
        /// Filled in constructor order: device 1 to 4 channel copies, then 4 × 2500 IV points, then
        /// 65 errors, then the global registers. Its count is 4 × the template count + 10000 + 65 +
        /// the global count.
        /// </summary>
        public List<RdeRegister> Registers = new List<RdeRegister>();

        /// <summary>
        /// Key 0 holds globals and keys 1 to 4 hold devices. Each inner map is keyed by enum
        /// address, so it holds one register per enum value. For IvPoint and RdeError only the
        /// first generated register is present; the rest exist only in Registers.
        /// </summary>
        public Dictionary<int, SortedDictionary<RegisterAddress, RdeRegister>> RegisterMap = new Dictionary<int, SortedDictionary<RegisterAddress, RdeRegister>>();

        /// <summary>
        /// Holds enum addresses cast to int, not per-device start registers. So a channel string
        /// register adds the same value for all four devices, for example 1300 for RefModuleSn, and
        /// the HashSet keeps just one.
        /// </summary>
        public HashSet<int> StringRegisters = new HashSet<int>();

        /// <summary>
        /// Order matters here. The device maps must exist before the IV loop writes into them, and
        /// the name lookup and string set are built last so they see every generated register.
        /// </summary>
        public Rde300Registers()
        {
            // These numbers become the RegisterMap keys and the device argument of each copy. The
            // IV loop indexes RegisterMap[1] to [4], so removing a device here would make that
            // read throw KeyNotFoundException.
            List<int> deviceList = new List<int> { 1, 2, 3, 4 };

            foreach (int device in deviceList)
            {
                // Assignment replaces any existing map for the device, so each device starts with
                // an empty SortedDictionary.
                RegisterMap[device] = new SortedDictionary<RegisterAddress, RdeRegister>();
                foreach (RdeRegister r in Channel1Registers)
                {
                    // Copies the template with this device number and moves its start register by
                    // 1000 per device past the first. For example, device 3 starts 2000 above the
                    // template's StartRegister. This constructor takes export types before datalog
                    // types, the reverse of the order used in the template list.
                    RdeRegister register = new RdeRegister(r.Name, r.Address, r.Length, r.DefaultValue, device, r.StartRegister + (device - 1) * 1000, r.ExportTypes, r.DatalogTypes);
                    // The key is the template's enum address, which is identical for all four
                    // devices, so a separate map per device keeps them apart. If two templates
                    // shared an address, the indexer would quietly keep only the later one, while
                    // Registers would keep both.
                    RegisterMap[device][register.Address] = register;
                    // The flat list gets the per-device copy, never the template.
                    Registers.Add(register);
                }
            }

            // IV Sweep points
            for (int p = 0; p < 4; p++)
            {
                // Channels run 1 to 4 so they line up with the device keys already created in
                // RegisterMap.
                int channel = p + 1;

                // 2500 points per channel, four registers apart, fills the channel's block up to
                // 19999 for channel 1.
                for (int i = 0; i < 2500; i++)
                {
                    // Point i of a channel starts at channel * 10000 + 4 * i. Channel 1 runs from
                    // 10000 up to the start of point 2500 at 19996, and channel 2 begins at 20000,
                    // so the 2500 points fit inside each channel's 10000 block.
                    RdeRegister r = new RdeRegister("Channel " + channel + " IV Point " + (i + 1), RegisterAddress.IvPoint, 4, new RdeIvPoint(0, 0), channel, channel * 10000 + 4 * i, null, null);
                    // All points share the IvPoint key, so storing each one would leave only point
                    // 2500 in the map. Only point 1 is stored, and it carries the channel's start
                    // address, for example 20000 for channel 2.
                    if (i == 0)
                    {
                        RegisterMap[channel][r.Address] = r;
                    }
                    // Every point lands in the flat list: 2500 per channel, 10000 in total, each
                    // with an empty RdeIvPoint(0, 0) default.
                    Registers.Add(r);
                }
            }

            // Key 0 is reserved for globals and created only after the device loops, so nothing
            // above may write to it.
            RegisterMap[0] = new SortedDictionary<RegisterAddress, RdeRegister>();
            foreach (RdeRegister r in GlobalRegisters)
            {
                // Globals keep their own addresses unchanged. Indexer assignment means a repeated
                // enum value in GlobalRegisters would overwrite the earlier entry.
                RegisterMap[0][r.Address] = r;
            }

            // Errors
            for (ushort i = 0; i < 65; i++)
            {
                // Each error register has device 0, length 3 and a start of 8800 + 3 * i. For
                // example, i = 2 gives "Error 3" at 8806. The default RdeEvent is built from the
                // loop index for both arguments, and a ushort loop counter easily covers 0 to 64.
                RdeRegister r = new RdeRegister("Error " + (i + 1), RegisterAddress.RdeError, 3, new RdeEvent(i, i), 0, 8800 + 3 * i, null, null);
                if (i == 0)
                {
                    // As with IV points, every error shares the RdeError key, so only the first,
                    // starting at 8800, goes into the global map.
                    RegisterMap[0][r.Address] = r;
                }
                // All 65 error registers are added to the flat list ahead of the global list.
                Registers.Add(r);
            }

            // Globals are appended last and in list order, so Registers is not sorted by address.
            Registers.AddRange(GlobalRegisters);

            // Built from the sorted device 1 map, so this runs after the IV loop has added channel
            // 1's first point, and that point appears under its generated name.
            Channel1RegistersByName = RegisterMap[1].Values.ToDictionary(s => s.Name, s => s);

            // Scans the finished flat list, so IV points, errors and globals are checked along
            // with the channel copies.
            foreach (RdeRegister r in Registers)
            {
                // Matches when the register's Type text equals "System.String", the full name that
                // a System.Type reports for string. A different spelling or a short name would not
                // match.
                if (r.Type.ToString().Equals("System.String"))
                {
                    // Records the enum address rather than the start register, so repeats across
                    // devices collapse into one entry.
                    StringRegisters.Add((int)r.Address);
                }
            }
        }
    }
}
