/*
 * Talks to an RDE device over Modbus by reading and writing numbered registers through one shared
 * ModbusClient, and keeps the latest values in public fields and private caches. Measurement reads
 * take the first element of each register reply and store -1 when the reply is empty, so -1 means
 * no value was obtained. The calibration and operation tables live in memory; their items are
 * refreshed by reading each item's register, and writes go to the device and are then read back.
 * Connect must come before any read or write. Some methods check the connection first and return
 * empty, null or cached values; others call the client directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenmelin.Modbus;
using System.Threading;

namespace Fenmelin.RDE_Client
{
    /// <summary>
    /// Holds the client, the cached device state and the last I-V curve, so a single instance
    /// should be used for a single device connection.
    /// </summary>
    public class RDE
    {
        #region "Variables"

        /// <summary>
        /// Set by Connect and Disconnect; the isConnected property does not read this flag and asks
        /// the client instead.
        /// </summary>
        protected bool _isConnected = false;

        /// <summary>
        /// Measurement fields start at -1, and each read method sets them back to -1 when the
        /// device returns an empty reply.
        /// </summary>
        public double Irradiance = -1;
        public double Temperature = -1;
        public double Isc = -1;
        public double Isc_TC = -1;
        public double Pmax = -1;
        public double Pmax_TC = -1;
        public double Voc = -1;
        public double Voc_TC = -1;
        public double Vmpp = -1;
        public double Vmpp_TC = -1;
        public double Impp = -1;
        public double Impp_TC = -1;

        /// <summary>
        /// Scaled channel values come from the second element of each internal channel reply in
        /// ReadInternalReadingsData.
        /// </summary>
        public double I0_Scaled = -1;
        public double I1_Scaled = -1;
        public double V0_Scaled = -1;
        public double V1_Scaled = -1;
        public double RTD_Scaled = -1;

        /// <summary>
        /// Raw channel values come from the first element of the same replies.
        /// </summary>
        public double I0_Raw = -1;
        public double I1_Raw = -1;
        public double V0_Raw = -1;
        public double V1_Raw = -1;
        public double RTD_Raw = -1;
        
        /// <summary>
        /// Last fault status value read by readFaultStatus; a failed read leaves it unchanged.
        /// </summary>
        private float _faultStatus = 0;
        
        /// <summary>
        /// Filled by readSN; stays empty until a read succeeds, and a failed read resets it to
        /// empty.
        /// </summary>
        private string _serialNumber = string.Empty;
        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        private string _pcbaPartNumber = string.Empty;
        public string PCBAPartNumber
        {
            get { return _pcbaPartNumber; }
        }

        private string _pcbaSerialNumber = string.Empty;
        public string PCBASerialNumber
        {
            get { return _pcbaSerialNumber; }
        }

        /// <summary>
        /// Cached RTD wiring mode; getRTDMode returns it unchanged while disconnected.
        /// </summary>
        private RTDMode _rtdConfig = RTDMode.RTD_3_WIRE;
        
        /// <summary>
        /// Cached lock state, refreshed by GetCalibrationLock and SetCalibrationLock; it starts
        /// locked.
        /// </summary>
        private bool _calibrationLocked = true;

        /// <summary>
        /// RDE Data Registers.  This is the client used to communicate to the RDE.
        /// </summary>
        protected ModbusClient _client = new ModbusClient();
        public bool isConnected
        {
            // Asks the client on every call, so it reflects the socket state rather than the last
            // Connect or Disconnect call.
            get { return _client == null ? false : _client.IsConnected(); }
        }

        public bool isCalibrationLocked
        {
            get
            {
                // Reports locked whenever there is no connection, whatever the cache holds.
                return isConnected ? _calibrationLocked : true;
            }
        }

        /// <summary>
        /// Calibration Table.
        /// </summary>
        protected RDE_Calibration _rdeCalibrationTable = new RDE_Calibration(true);

        /// <summary>
        /// Operation Table.
        /// </summary>
        protected RDEOperationMode _rdeOperationTable = new RDEOperationMode();

        /// <summary>
        /// Current I-V Curve data being read from the RDE.
        /// </summary>
        protected List<RDE_IV_MeasurementPoint> _currentIVData = new List<RDE_IV_MeasurementPoint>();
        #endregion
        #region "enums"

        /// <summary>
        /// Enumeration that represent the version of RDEs.
        /// </summary>
        public enum RDE_VERSION : byte
        {
            RDE100 = 0x01,
            RDE200 = 0x02,
            RDE300 = 0x03,
            RDE200_NOOP = 0x04
        }

        /// <summary>
        /// The operation mode of the RDE
        /// </summary>
        public enum RDEMode : byte
        {
            /// <summary>
            /// Written by updateStatusMode as the first byte of the SYSTEM_MODE payload;
            /// readStatusMode returns 0xFF, which is none of these, when the reply is empty.
            /// </summary>
            Automatic = 0x00,
            Engineering = 0x01,
            Fault = 0x02
        }

        /// <summary>
        /// RTD mode of the RDE
        /// </summary>
        public enum RTDMode : byte
        {
            /// <summary>
            /// Sent as the first byte of the four-byte RTD_CONFIG payload and read back as a single
            /// byte.
            /// </summary>
            RTD_3_WIRE = 0x01,
            RTD_4_WIRE = 0x02
        }

        /// <summary>
        /// Enumeration of Registers that are used in the RDE
        /// </summary>
        public enum Register : ushort
        {
            #region "Input Registers"

            /// <summary>
            /// Each value is a register address cast to UInt16 for ReadRegister and WriteRegister.
            /// </summary>
            IRRADIANCE = 0x0000,
            CURRENT = 0x0001,
            TEMPERATURE = 0x0002,
            PMAX = 0x0003,

            //There is no named register for this, but the address
            //is used to trigger a new measurement and should be used.
            INITIATE_MEASUREMENT = 0x0007,

            #endregion

            #region "Discrete Registers"

            SYSTEM_MODE = 0x0008,
            ERROR_MESSAGE = 0x0009,
            FAULT_STATUS = 0x000A,

            /// <summary>
            /// Internal channel registers; ReadInternalReadingsData expects each reply to hold the
            /// raw value first and the scaled value second.
            /// </summary>
            I0 = 0x000B,
            I1 = 0x000C,
            V0 = 0x000D,
            V1 = 0x000E,
            RTD = 0x000F,

            PV_CONNECT = 0x0013,

            CALIBRATION_LOCK = 0x0014,

            I0_SLOPE = 0x0015,
            I0_OFFSET = 0x0016,

            I1_SLOPE = 0x0017,
            I1_OFFSET = 0x0018,

            V0_SLOPE = 0x0019,
            V0_OFFSET = 0x001A,

            V1_SLOPE = 0x001B,
            V1_OFFSET = 0x001C,

            RTD_SLOPE = 0x001D,
            RTD_OFFSET = 0x001E,

            ISC_TEMPCO = 0x001F,
            ISC_CAL = 0x0020,

            IRRADIANCE_CAL = 0x0021,
            TEMP_CAL = 0x0022,

            VOC_TEMPCO = 0x0023,
            VOC_REF = 0x0024,

            VMPP_TEMPCO = 0x0025,
            IMPP_TEMPCO = 0x0026,
            PMAX_TEMPCO = 0x0027,

            /// <summary>
            /// 0x51 is 81 decimal, the literal case label that readOperationTableValue uses for
            /// this register.
            /// </summary>
            RTD_CONFIG = 0x0051,
            LED_TEST = 0x0052,
            DIP_SWITCH = 0x0061,
            BOOTLOAD_MODE = 0x0063,

            IPADDRESS = 0x0064,
            MACADDRESS = 0x0065,
            SUBNETADDRESS = 0x0066,
            GATEWAYADDRESS = 0x0067,

            RDE_SN = 0x006E,
            REF_MODULE_SN = 0x006F,
            PCBA_PN = 0x0070,
            PCBA_SN = 0x0071,
            FIRMWARE_VERSION = 0x0072,
            SUPPLY_VOLTAGE = 0x0078,
            PCB_TEMPERATURE = 0x0079,

            RDE_UPTIME = 0x0081,
	        /// <summary>
	        /// 0x82 through 0x8C are 130 through 140 decimal, and readOperationTableValue matches
	        /// them with those literal numbers.
	        /// </summary>
	        MEASUREMENT_INITIATION = 0x0082,
            OUTPUT_COMMUNICATION = 0x0083,
            OUTPUT_BROADCAST = 0x0084,
            PV_DEVICE_TYPE =0x0085,	    
	        PV_IRRADIANCE_MEASUREMENT_TYPE =0x0086,
	        PV_TEMPERATURE_MEASUREMENT_TYPE =0x0087,
	        PV_TEMPERATURE_CORRECTION_METHOD =0x0088,	    
	        PV_HOLD_STATE =0x0089,

            PV_IV_SWEEP = 0x008A,
            PV_IV_DIRECTION = 0x008B,
            MEASUREMENT_PERIOD = 0x008C,
            PV_AVERAGING_TIME = 0x008D,
            IV_SWEEP_VMAX = 0x008E,
            
            #endregion

            #region "Holding Registers"

            /// <summary>
            /// Read as floats by ReadOutputData together with the input registers above.
            /// </summary>
            ISC = 0x00C8,
            VOC = 0x00C9,
            VMPP = 0x00CA,
            IMPP = 0x00CB,

            ISC_TC = 0x00DC,
            VOC_TC = 0x00DD,
            VMPP_TC = 0x00DE,
            IMPP_TC = 0x00DF,
            PMAX_TC = 0x00E0,

            NUMBER_OF_SWEEP_POINTS = 0x00FA,

            /// <summary>
            /// 0xFB is 251 decimal; generateDemoIV writes to it, and readOperationTableValue reads
            /// it as a ushort.
            /// </summary>
            IV_READ_WRITE = 0x00FB,
            IV_PARAMETER = 0x00FC,
            
            IV_RESISTOR = 0x00FD,

            #endregion
        }

        #endregion

        #region "Connect"

        /// <summary>
        /// Connect to RDE at the specified IP.
        /// </summary>
        /// <param name="ipAddress">RDE IP Address</param>
        public virtual void Connect(String ipAddress)
        {
            // If the client throws here, the flag below stays unchanged.
            _client.Connect(ipAddress);
            _isConnected = true;
        }

        /// <summary>
        /// Disconnect from RDE
        /// </summary>
        public virtual void Disconnect()
        {
            // The flag is cleared only after the client's Disconnect returns.
            _client.Disconnect();
            _isConnected = false;
        }
        #endregion

        #region "Configuration"

        public virtual void GetHardwareStatus()
        {
            // Refreshes the RTD mode cache first and the calibration lock cache second; both reads
            // need a live connection.
            getRTDMode();
            GetCalibrationLock();
        }

        public virtual String GetIpAddress()
        {
            return _client.GetIpAddress();
        }

        /// <summary>
        /// Sets the RDE into bootload mode.  This function does not work correctly,
        /// because the ESP never receives the ACK from the RDE to trigger the bootload
        /// sequence, but since data has been written, the RDE does pull the select pin
        /// low and reset, which is what we want it to do.
        /// </summary>
        public void EnterBootloadMode()
        {
            // Does nothing while disconnected.
            if (_client.IsConnected())
            {
                // Create and start a new thread
                Thread t = new Thread(() => enterBootloadModeHandler());
                // Join(100) waits at most 100 ms, so the caller continues even when the write has
                // not finished; the thread keeps running afterwards.
                t.Start();
                t.Join(100);
            }
        }

        private void enterBootloadModeHandler()
        {
            try
            {
                // Every exception is swallowed, so a failed write or disconnect never escapes the
                // worker thread.
                _client.WriteRegister((UInt16)Register.BOOTLOAD_MODE, "BOOT");
                _client.Disconnect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates the serial number supplied in the sn parameter's value, to the RDE's 
        /// serial number register specified in the sntype parameter.
        /// </summary>
        /// <param name="sntype">Enumerator that identifies the correct serial
        /// number register to update on the RDE.</param>
        /// <param name="sn">Serial number to store in the RDE.</param>
        public void writeSN(Register sntype, String sn)
        {
            // Does nothing while disconnected, so the caller gets no sign that nothing was
            // written.
            if (_client.IsConnected())
            {
                _client.WriteRegister((UInt16)sntype, sn);
            }
        }

        /// <summary>
        /// Reads the the serial number for the enumeration type specified in the sntype
        /// parameter.
        /// </summary>
        /// <param name="sntype">Enumerator that identifies the which serial number type to read.</param>
        /// <returns>Serial number for the specified type.</returns>
        public String readSN(Register sntype)
        {
            String snString = String.Empty;
            if (_client.IsConnected())
            {
                // Only a reply with exactly one element is decoded as ASCII; any other count
                // leaves the result empty.
                List<byte[]> snReadings = _client.ReadRegister<byte[]>((UInt16)sntype);
                if (snReadings.Count == 1)
                {
                    snString = Encoding.ASCII.GetString(snReadings[0]);
                }
                else if (snReadings.Count == 0)
                {
                    // An empty reply triggers a reconnect to the address the client reports, and
                    // the method then still returns an empty string.
                    Disconnect();
                    Connect(GetIpAddress());
                }

                // The cached property is updated even when the read failed, which clears it to
                // empty; REF_MODULE_SN is returned but has no cache.
                switch (sntype)
                {
                    case Register.PCBA_PN:
                        _pcbaPartNumber = snString;
                        break;

                    case Register.RDE_SN:
                        _serialNumber = snString;
                        break;

                    case Register.PCBA_SN:
                        _pcbaSerialNumber = snString;
                        break;
                }

                return snString;
            }

            return snString;
        }

        /// <summary>
        /// Reads the firmware version of the RDE.
        /// </summary>
        /// <returns>Firmware version text.</returns>
        public String readFirmwareVersion()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (_client.IsConnected())
            {
                 // Each returned integer becomes one dot-separated part of the version text.
                 List<int> versionReadings = _client.ReadRegister<int>((UInt16)Register.FIRMWARE_VERSION);
                 foreach (int version in versionReadings)
                 {
                     stringBuilder.AppendFormat("{0}.", version);
                 }

                 // The trailing dot is removed, so a reply of 2, 1, 7 gives "2.1.7"; an empty
                 // reply gives "No Version Found".
                 return stringBuilder.Length > 0 ? stringBuilder.Remove(stringBuilder.Length - 1, 1).ToString() : "No Version Found";
            }

            // While disconnected the result is an empty string, which callers can tell apart from
            // "No Version Found".
            return stringBuilder.ToString();
        }

        /// <summary>
        /// This uses the rde300 timestamped data- does not use a separate IO request.
        /// </summary>
        /// <param name="readTCs"></param>
        /// <returns></returns>
        public RdeResult ReadOutputData(bool readTCs)
        {
            // Returns null rather than a result of -1 values when there is no connection.
            if (!_client.IsConnected())
            {
                return null;
            }

            RdeResult result = new RdeResult();

            // All the reads are issued before any field is assigned, so a client exception leaves
            // every field with its earlier value.
            List<float> readIrradiance = _client.ReadRegister<float>((UInt16)Register.IRRADIANCE);
            _client.ReadRegister<float>((UInt16)Register.CURRENT);
            List<float> readTemperature = _client.ReadRegister<float>((UInt16)Register.TEMPERATURE);
            List<float> readImpp = _client.ReadRegister<float>((UInt16)Register.IMPP);
            List<float> readVmpp = _client.ReadRegister<float>((UInt16)Register.VMPP);
            List<float> readVoc = _client.ReadRegister<float>((UInt16)Register.VOC);
            List<float> readPmax = _client.ReadRegister<float>((UInt16)Register.PMAX);
            List<float> readIsc = _client.ReadRegister<float>((UInt16)Register.ISC);

            // The temperature-corrected registers are read only on request; otherwise the *_TC
            // fields keep the values of an earlier call.
            if(readTCs)
            {
                List<float> readIscTc = _client.ReadRegister<float>((UInt16)Register.ISC_TC);
                List<float> readPmaxTc = _client.ReadRegister<float>((UInt16)Register.PMAX_TC);
                List<float> readVocTc = _client.ReadRegister<float>((UInt16)Register.VOC_TC);
                List<float> readVmppTc = _client.ReadRegister<float>((UInt16)Register.VMPP_TC);
                List<float> readImppTc = _client.ReadRegister<float>((UInt16)Register.IMPP_TC);

                Isc_TC = readIscTc.Count > 0 ? readIscTc[0] : -1;
                Pmax_TC = readPmaxTc.Count > 0 ? readPmaxTc[0] : -1;
                Voc_TC = readVocTc.Count > 0 ? readVocTc[0] : -1;
                Vmpp_TC = readVmppTc.Count > 0 ? readVmppTc[0] : -1;
                Impp_TC = readImppTc.Count > 0 ? readImppTc[0] : -1;

                result.Impp_TC = Impp_TC;
                result.Vmpp_TC = Vmpp_TC;
                result.Voc_TC = Voc_TC;
                result.Pmax_TC = Pmax_TC;
                result.Isc_TC = Isc_TC;
            }

            // An empty reply turns into -1, which callers must treat as missing rather than as a
            // measured value.
            Irradiance = readIrradiance.Count > 0 ? readIrradiance[0] : -1;
            Isc = readIsc.Count > 0 ? readIsc[0] : -1;
            Temperature = readTemperature.Count > 0 ? readTemperature[0] : -1;
            Isc = readIsc.Count > 0 ? readIsc[0] : -1;
            Pmax = readPmax.Count > 0 ? readPmax[0] : -1;
            Voc = readVoc.Count > 0 ? readVoc[0] : -1;
            Vmpp = readVmpp.Count > 0 ? readVmpp[0] : -1;
            Impp = readImpp.Count > 0 ? readImpp[0] : -1;
             

            result.Irradiance = Irradiance;
            result.Temperature = Temperature;
            result.Impp = Impp;
            result.Vmpp = Vmpp;
            result.Voc = Voc;
            result.Pmax = Pmax;
            result.Isc = Isc;

            return result;
        }



        /// <summary>
        /// This uses the rde300 timestamped data- does not use a separate call 
        /// or a separate IO request.
        /// </summary>
        public RdeResult ReadSimpleResult(bool acquirePower)
        {
            // Returns null when there is no connection.
            if (!_client.IsConnected())
            {
                return null;
            }

            RdeResult result = new RdeResult();

            // Reads only irradiance, Isc and temperature, which is fewer round trips than
            // ReadOutputData.
            List<float> readIrradiance = _client.ReadRegister<float>((UInt16)Register.IRRADIANCE);
            List<float> readIsc = _client.ReadRegister<float>((UInt16)Register.ISC);
            List<float> readTemperature = _client.ReadRegister<float>((UInt16)Register.TEMPERATURE);
            
            Irradiance = readIrradiance.Count > 0 ? readIrradiance[0] : -1;
            Isc = readIsc.Count > 0 ? readIsc[0] : -1;
            Temperature = readTemperature.Count > 0 ? readTemperature[0] : -1;
            
             result.Irradiance = Irradiance;
             result.Isc = Isc;
             result.Temperature = Temperature;

             // Pmax is read only when asked for and goes only into the result; the Pmax field is
             // not updated here.
             if (acquirePower)
             {
                 List<float> readPmax = _client.ReadRegister<float>((UInt16)Register.PMAX);
                 result.Pmax = readPmax.Count > 0 ? readPmax[0] : -1;
             }

            return result;
        }

/// <summary>
/// Performs no connection check, so a disconnected client fails inside ReadRegister.
/// </summary>
public virtual RdeInternalReadings ReadInternalReadingsData(){
List<float> readI0 = _client.ReadRegister<float>((UInt16)Register.I0);
List<float> readI1 = _client.ReadRegister<float>((UInt16)RDE.Register.I1);
List<float> readV0 = _client.ReadRegister<float>((UInt16)RDE.Register.V0);
List<float> readV1 = _client.ReadRegister<float>((UInt16)RDE.Register.V1);
List<float> readRTD = _client.ReadRegister<float>((UInt16)RDE.Register.RTD);

// Scaled values need at least two elements: a one-element reply sets the raw value and leaves the
// scaled value at -1.
I0_Scaled = readI0.Count > 1 ? readI0[1] : -1;
I0_Raw = readI0.Count > 0 ? readI0[0] : -1;
I1_Scaled = readI1.Count > 1 ? readI1[1] : -1;
I1_Raw = readI1.Count > 0 ? readI1[0] : -1;

V0_Scaled = readV0.Count > 1 ? readV0[1] : -1;
V0_Raw = readV0.Count > 0 ? readV0[0] : -1;
V1_Scaled = readV1.Count > 1 ? readV1[1] : -1;
V1_Raw = readV1.Count > 0 ? readV1[0] : -1;

RTD_Scaled = readRTD.Count > 1 ? readRTD[1] : -1;
RTD_Raw = readRTD.Count > 0 ? readRTD[0] : -1;

// The array alternates raw and scaled values per channel in the order I0, I1, V0, V1, RTD, giving
// ten floats.
return new RdeInternalReadings(new float[] {
            (float)I0_Raw, (float)I0_Scaled, 
            (float)I1_Raw, (float)I1_Scaled, 
            (float)V0_Raw, (float)V0_Scaled, 
            (float)V1_Raw, (float)V1_Scaled, 
            (float)RTD_Raw, (float)RTD_Scaled});
}


  public bool? ConnectedToPV()
         {
             List<byte> pvConnectStatus = _client.ReadRegister<byte>((UInt16)Register.PV_CONNECT);
             // Returns null for an empty reply; any non-zero first byte means connected.
             return pvConnectStatus.Count > 0 ? Convert.ToBoolean(pvConnectStatus[0]) : (Nullable<bool>)null;
         }

         public void ConnectToPV(bool on, byte fast)
         {
             // Payload byte 0 is the on/off flag and byte 1 carries the fast argument unchanged;
             // the last two bytes are zero.
             _client.WriteRegister((UInt16)Register.PV_CONNECT, on ? new byte[] { 1, fast, 0, 0 } : new byte[] { 0, fast, 0, 0 });
         }

         public String GetNetworkAddressValue(Register reg)
         {
             // MAC addresses are shown as colon-separated hex, and the other address registers as
             // dotted decimal.
             if (reg == Register.MACADDRESS)
             {
                 return GetMACAddress();
             }

             return GetNetworkAddress((UInt16)reg);
         }
         
         private String GetMACAddress()
         {
             System.Text.StringBuilder ipAddress = new System.Text.StringBuilder();

             List<byte[]> address = _client.ReadRegister<byte[]>((UInt16)Register.MACADDRESS);
             // Needs exactly one reply holding at least six bytes; any other count gives an empty
             // string.
             if (address.Count == 1)
             {
                 // Hex without zero padding, so bytes 0x00, 0x1A, 0x05 show as "0:1A:5".
                 ipAddress.Append(address[0][0].ToString("X"));
                 ipAddress.Append(":");
                 ipAddress.Append(address[0][1].ToString("X"));
                 ipAddress.Append(":");
                 ipAddress.Append(address[0][2].ToString("X"));
                 ipAddress.Append(":");
                 ipAddress.Append(address[0][3].ToString("X"));
                 ipAddress.Append(":");
                 ipAddress.Append(address[0][4].ToString("X"));
                 ipAddress.Append(":");
                 ipAddress.Append(address[0][5].ToString("X"));
             }

             return ipAddress.ToString();
         }

         private String GetNetworkAddress(UInt16 AddressRegister)
         {

             System.Text.StringBuilder ipAddress = new System.Text.StringBuilder();

             List<byte[]> address = _client.ReadRegister<byte[]>(AddressRegister);
             if (address.Count == 1)
             {
                 ipAddress.Append(address[0][0].ToString());
                 ipAddress.Append(".");
                 ipAddress.Append(address[0][1].ToString());
                 ipAddress.Append(".");
                 ipAddress.Append(address[0][2].ToString());
                 ipAddress.Append(".");
                 ipAddress.Append(address[0][3].ToString());
             }
             return ipAddress.ToString();
         }

         public void SetNetworkAddress(Register reg, byte[] addressData)
         {
             // Only the MAC, IP, subnet and gateway registers are written; any other register is
             // ignored without an error.
             switch (reg)
             {
                 case Register.MACADDRESS:
                     _client.WriteRegister((UInt16)Register.MACADDRESS, addressData);
                     break;
                 case Register.IPADDRESS:
                 case Register.SUBNETADDRESS:
                 case Register.GATEWAYADDRESS:
                     _client.WriteRegister((UInt16)reg, addressData);
                     break;
             }
         }

         /// <summary>
         /// Read the Calibration table.
         /// </summary>
         public void readCalibrationTable()
         {
            // Refreshes the cached Value of every item from the device, one read per item.
            foreach (RDE_CalibrationItem item in _rdeCalibrationTable.CalibrationTable.Values)
            {
                try
                {
                    // A null register becomes address 65000; an empty reply or a client exception
                    // stores -1 for that item and the loop moves on.
                    item.Value = _client.ReadRegister<float>((UInt16)(item.Register ?? 65000))[0];
                }
                catch (Exception)
                {
                    item.Value = -1;
                }
            }
         }

         public Dictionary<string, RDE_CalibrationItem> getRdeModeCalItems()
         {
             // Returns the module calibration subset chosen by the calibration table itself.
             return _rdeCalibrationTable.GetRdeModuleCalibrationItems();
         }

         /// <summary>
         /// Read the default calibration tables from the local file..
         /// </summary>
         public void LoadCalibrationTableFromFile()
         {
             // Passed by ref, so the loader may replace the table object this instance holds.
             RDECalibrationSerialization.loadCalibrationFile(ref _rdeCalibrationTable, true);
         }

         /// <summary>
         /// Gets the entire calibration table.
         /// </summary>
         public Dictionary<String, RDE_CalibrationItem> getCalibrationTable()
         {
             // Returns the live dictionary, so any changes callers make go straight into this
             // instance's cache.
             return _rdeCalibrationTable.CalibrationTable;
         }

        /// <summary>
        /// Get a list of all the RDE calibration items from the calibration
        /// table.
        /// </summary>
        /// <returns>List of RDE calibration Items.</returns>
         public List<RDE_CalibrationItem> GetCalibrationTableValueList()
         {
             // The list is new, but its items are the same objects as in the cache.
             return _rdeCalibrationTable.CalibrationTable.Values.ToList();
         }

         /// <summary>
         /// Gets the read value of a specified register. 
         /// </summary>
         /// <returns>Double of the value read or -1 if read failed.</returns>
         public double getCalibrationTableValue(Register reg)
         {
             try
             {
                 // A live device read, unlike the overload that takes a name; any exception,
                 // including an empty reply, gives -1.
                 return _client.ReadRegister<float>((UInt16)reg)[0];
             }
             catch
             {
                 return -1;
             }
         }


         /// <summary>
         /// Gets the value of an RDE calibration based on the name of the calibration.
         /// </summary>
         /// <param name="calName">Calibration name.</param>
         /// <returns>Last read calibration table value based on calibration name.</returns>
         public double getCalibrationTableValue(String calName)
         {
             RDE_CalibrationItem item;
             // Returns the cached value from the last table read; an unknown name gives -1, the
             // same as a failed read.
             if (_rdeCalibrationTable.CalibrationTable.TryGetValue(calName, out item))
             {
                 return item.Value;
             }

             return -1;
         }

         /// <summary>
         /// Writes the value of a particular calibration field
         /// </summary>
         /// <param name="calRegister"></param>
         /// <param name="caldata"></param>
         public void writeCalibrationTableValue(String calRegister, double caldata)
         {
             RDE_CalibrationItem item;
             // An unknown name or a null register skips the write, but the table is still re-read
             // below.
             if (_rdeCalibrationTable.CalibrationTable.TryGetValue(calRegister, out item))
             {
                if (item != null)
                {
                    try
                    {
                        if (item.Register != null)
                        {
                            // The value is narrowed to float before sending, so extra double
                            // precision is lost.
                            _client.WriteRegister((UInt16)item.Register, (float)caldata);
                        }
                    }
                    catch (FormatException)
                    {
                    }
                }
            }

             //update the value read back
             readCalibrationTable();
         }

         public void SaveCalibrationTable()
         {
             // Reads the device first so the saved file holds device values rather than stale
             // cache values.
             readCalibrationTable();
             RDECalibrationSerialization.SaveCalibrationTable(_rdeCalibrationTable);
         }

         /// <summary>
         /// Gets the entire calibration table value list for all read operations.
         /// </summary>
         public List<RDE_OperationItem> GetOperationValueList()
         {
             return _rdeOperationTable.OperationsTable.Values.ToList();
         }

         /// <summary>
         /// Gets a list of available options for a specified operation element.
         /// </summary>
         /// <param name="name">The name of the operation element.</param>
         /// <returns>List<string> of available operations.</returns>
         public List<string> getOperationValueOptions(string name)
         {
             // Option lists come from the operation table and give the text values that
             // writeOperationTableValue accepts.
             return _rdeOperationTable.getOperationElementOptions(name);
         }

         /// <summary>
         /// Reads the register value of the operation and returns it.
         /// </summary>
         /// <param name="reg">Register to read</param>
         /// <returns>Value of the operation table item.</returns>
         public float readOperationTableValue(ushort reg)
         {
             //The period, averaging time and sweep voltage are floats- the others are integers.
             switch (reg)
             {
                 // Labels are the decimal forms of the Register values; case 81 goes through
                 // getRTDMode, which also refreshes the RTD cache.
                 case 81:    // RTD_CONFIG
                     return (byte)getRTDMode();
                 case 130:	// MEASUREMENT_INITIATION
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 131:   // OUTPUT_COMMUNICATION
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 132:   // OUTPUT_BROADCAST
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 133:   // PV_DEVICE_TYPE
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 134:   // PV_IRRADIANCE_MEASUREMENT_TYPE
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 135:   // PV_TEMPERATURE_MEASUREMENT_TYPE
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 136:   // PV_TEMPERATURE_CORRECTION_METHOD
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 137:   // PV_HOLD_STATE
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 138:   // PV_IV_SWEEP
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 139:   // PV_IV_DIRECTION
                     return _client.ReadRegister<ushort>(reg)[0];
                 case 140:   // MEASUREMENT_PERIOD
                     // Cases 140 to 142 are the only float registers; every other register is read
                     // as a ushort and widened to float.
                     return _client.ReadRegister<float>(reg)[0];
                 case 141:   // PV_AVERAGING_TIME
                     return _client.ReadRegister<float>(reg)[0];
                 case 142:   // IV_SWEEP_VMAX
                     return _client.ReadRegister<float>(reg)[0];
                 case 251:   // IV SWEEP READ OPERATION
                     return _client.ReadRegister<ushort>(reg)[0];

                 default:
                     // Every branch takes [0] without a check, so an empty reply throws to the
                     // caller.
                     return _client.ReadRegister<ushort>(reg)[0];
             }
         }

        /// <summary>
        /// Gets the value of the dip switch.
        /// </summary>
        /// <returns></returns>
        public double getDipSwitchSetting()
        {
            try
            {
                // Returns the first byte of the first reply; any failure, including an empty
                // reply, gives -1.
                return _client.ReadRegister<byte[]>((ushort)Register.DIP_SWITCH)[0][0];
            }
            catch
            {
            }

            return -1;
        }

         /// <summary>
         /// Read the Operation table.
         /// </summary>
         public void readOperationTable()
         {
             // Each item is read with the type its register needs, and a failure stores -1 for
             // that item only.
             foreach (RDE_OperationItem item in _rdeOperationTable.OperationsTable.Values)
             {
                 try
                 {
                     switch (item.Register)
                     {
                         case (ushort)Register.SYSTEM_MODE:
                             // SYSTEM_MODE goes through readStatusMode, which yields 0xFF instead
                             // of throwing when the reply is empty.
                             item.Value = readStatusMode();
                             break;
                         case (ushort)Register.MEASUREMENT_PERIOD:			// MEASUREMENT_PERIOD
                         case (ushort)Register.PV_AVERAGING_TIME:            // PV_AVERAGING_TIME
                         case (ushort)Register.IV_SWEEP_VMAX:                //IV_SWEEP_VMAX
                             item.Value = _client.ReadRegister<float>((UInt16)(item.Register ?? 65000))[0];
                             break;
                         default:
                             item.Value = _client.ReadRegister<ushort>((UInt16)(item.Register ?? 65000))[0];
                             break;
                     }
                 }
                 catch (Exception)
                 {
                     item.Value = -1;
                 }
             }
         }

         /// <summary>
         /// Write the operation table value.
         /// </summary>
         /// <param name="Register"></param>
         /// <param name="Data"></param>
         /// <returns>True if the value was written and read-back as expected.</returns>
         public bool writeOperationTableValue(String Register, String Data)
         {
             RDE_OperationItem item;
             float val = 0;
             bool returnval = false;
             // Upper-casing makes the text matches below case-insensitive, so "triggered" is
             // treated as "TRIGGERED".
             Data = Data.ToUpper();

             // An unknown name skips everything and returns false.
             if (_rdeOperationTable.OperationsTable.TryGetValue(Register, out item))
             {
                 if (item != null)
                 {
                     try
                     {
                         if (item.Register != null)
                         {
                             // True means the generic ushort write after the switch is still
                             // needed; branches that write on their own clear it.
                             Boolean noSpecialConversion = true;

                             switch (item.Register)
                             {
                                 case (ushort)RDE.Register.MEASUREMENT_PERIOD:           // MEASUREMENT_PERIOD
                                 case (ushort)RDE.Register.PV_AVERAGING_TIME:            // PV_AVERAGING_TIME
                                 case (ushort)RDE.Register.IV_SWEEP_VMAX:                // IV_SWEEP_VMAX
                                     val = (float)Convert.ToDouble(Data);
                                     _client.WriteRegister((UInt16)item.Register, val);
                                     noSpecialConversion = false;
                                     break;
                                 case (ushort)RDE.Register.MEASUREMENT_INITIATION:	    // MEASUREMENT_INITIATION
                                     {
                                         // Each text mapping matches only one word, and any other
                                         // text selects the other code; for example "BROADCAST"
                                         // for OUTPUT_COMMUNICATION gives 1.
                                         val = (Data.Equals("TRIGGERED") ? 1 : 0);
                                     }
                                     break;
                                 case (ushort)RDE.Register.OUTPUT_COMMUNICATION:         // OUTPUT_COMMUNICATION
                                     {
                                         val = (Data.Equals("DIGITAL") ? 0 : 1);  // 1 = BROADCAST
                                     }
                                     break;
                                 case (ushort)RDE.Register.OUTPUT_BROADCAST:             // OUTPUT_BROADCAST
                                 case (ushort)RDE.Register.PV_IV_SWEEP:                  // PV_IV_SWEEP
                                     {
                                         val = (Data.Equals("NO") ? 0 : 1);
                                     }
                                     break;
                                 case (ushort)RDE.Register.PV_IRRADIANCE_MEASUREMENT_TYPE://PV_IRRADIANCE_MEASUREMENT_TYPE
                                     {
                                         val = (Data.Equals("CURRENT") ? 0 : 1);
                                     }
                                     break;
                                 case (ushort)RDE.Register.PV_DEVICE_TYPE:               // PV_DEVICE_TYPE
                                     {
                                         val = (Data.Equals("CELL") ? 1 : 0);  // 1 = PV Cell
                                     }
                                     break;
                                 case (ushort)RDE.Register.PV_TEMPERATURE_MEASUREMENT_TYPE: //PV_TEMPERATURE_MEASUREMENT_TYPE
                                     {
                                         val = (Data.Equals("RTD") ? 0 : 1); // 1 = THERMOCOUPLE
                                     }
                                     break;
                                 case (ushort)RDE.Register.PV_TEMPERATURE_CORRECTION_METHOD:// PV_TEMPERATURE_CORRECTION_METHOD
                                     {
                                         // ISC_TEMPCO is -1 in the 16-bit register, 0xFFFF, which
                                         // is also what reads back.
                                         val = (Data.Equals("LINEAR") ? 0 : 0xFFFF); // 0 = LINEAR, -1 = ISC_TEMPCO
                                     }
                                     break;
                                 case (ushort)RDE.Register.PV_HOLD_STATE:                // PV_HOLD_STATE
                                     {
                                         val = (Data.Equals("VOC") ? 1 : 0); // 1 = HOLD VOC
                                     }
                                     break;
                                 case (ushort)RDE.Register.PV_IV_DIRECTION:              // PV_IV_DIRECTION
                                     {
                                         val = (Data.Equals("ISC TO VOC") ? 0 : 1); // 0 = ISC TO VOC
                                     }
                                     break;
                                 case (ushort)RDE.Register.SYSTEM_MODE:                  // SYSTEM_MODE
                                     {
                                         // Text that is neither mode writes nothing and leaves val
                                         // at 0, so the result depends on whether the device
                                         // already reads back 0.
                                         if (Data.Equals("ENGINEERING"))
                                         {
                                             updateStatusMode((byte)RDEMode.Engineering);
                                             val = (byte)RDEMode.Engineering;
                                         }
                                         else if (Data.Equals("AUTOMATIC"))
                                         {
                                             updateStatusMode((byte)RDEMode.Automatic);
                                             val = (byte)RDEMode.Automatic;
                                         }
                                         noSpecialConversion = false;
                                     }
                                     break;
                                 case (ushort)RDE.Register.RTD_CONFIG:
                                     // Any text other than "4 WIRE" selects 3-wire mode.
                                     if (Data.Equals("4 WIRE"))
                                     {
                                         setRTDMode(RDE.RTDMode.RTD_4_WIRE);
                                         val = (byte)RDE.RTDMode.RTD_4_WIRE;
                                     }
                                     else
                                     {
                                         setRTDMode(RDE.RTDMode.RTD_3_WIRE);
                                         val = (byte)RDE.RTDMode.RTD_3_WIRE;
                                     }
                                     noSpecialConversion = false;
                                     break;
                             }

                             // The float is narrowed to ushort, so 0xFFFF is sent as 65535 and 1
                             // as 1.
                             if (noSpecialConversion)
                                 _client.WriteRegister((UInt16)item.Register, (ushort)val);

                             // The value is read back from the device and compared with the value
                             // that was sent.
                             item.Value = readOperationTableValue((ushort)(item.Register ?? 65000));
                             // An exact float comparison; for example "2.5" for MEASUREMENT_PERIOD
                             // sends 2.5f and succeeds only if 2.5f reads back.
                             if (val == item.Value)
                                 returnval = true;
                         }
                     }
                     catch (Exception ex)
                     {
                         // Only format errors become a false result; any other exception reaches
                         // the caller.
                         if (!(ex is FormatException))
                             throw ex;
                     }
                 }
             }

             return returnval;//true if read back is as expected. 
         }

        public void GetCalibrationLock()
        {
            // A non-zero register byte means unlocked. While disconnected the cache becomes false,
            // yet isCalibrationLocked still reports true.
            _calibrationLocked = isConnected ? !Convert.ToBoolean(_client.ReadRegister<byte>((UInt16)Register.CALIBRATION_LOCK)[0]) : false;
        }

         /// <summary>
         /// Locks or unlocks the calibration registers.
         /// </summary>
         /// <param name="on"></param>
         public void SetCalibrationLock(bool on)
         {
             // Locking writes four zero bytes and unlocking writes 0x42 as the first byte; the
             // cache is set without reading the register back.
             _client.WriteRegister((UInt16)Register.CALIBRATION_LOCK, on ? new byte[] { 0x00, 0x00, 0x00, 0x00 } : new byte[] { 0x42, 0x00, 0x00, 0x00 });
             _calibrationLocked = on;
         }

        public double getSupplyVoltage()
        {
            try
            {
                // Any failure, including an empty reply, gives -1.
                return _client.ReadRegister<float>((ushort)Register.SUPPLY_VOLTAGE)[0];
            }
            catch
            {
            }

            return -1;
        }

        /// <summary>
        /// Get the PCB Temperature.
        /// </summary>
        public double getPCBTemperature()
        {
            try
            {
                // Any failure, including an empty reply, gives -1.
                return _client.ReadRegister<float>((ushort)Register.PCB_TEMPERATURE)[0];
            }
            catch
            {
            }

            return -1;
        }

        /// <summary>
        /// Get the RTD mode.
        /// </summary>
        /// <returns></returns>
        public RDE.RTDMode getRTDMode()
        {
            if (_client.IsConnected())
            {
                // The cache is refreshed only while connected; the byte is cast to the enum
                // without checking that it is one of the two modes.
                _rtdConfig = (RDE.RTDMode)_client.ReadRegister<byte>((ushort)Register.RTD_CONFIG)[0];
            }

            return _rtdConfig;
        }

        /// <summary>
        /// Set the RTD Mode.
        /// </summary>
        /// <param name="mode"></param>
        public void setRTDMode(RTDMode mode)
        {
            if (_client.IsConnected())
            {
                // The cache changes only after the write returns, and nothing changes while
                // disconnected.
                _client.WriteRegister((ushort)RDE.Register.RTD_CONFIG, new byte[] { (byte)mode, 0, 0, 0 });
                _rtdConfig = mode;
            }
        }

        /// <summary>
        /// Updates the RDE's LED Status.
        /// </summary>
        /// <param name="mode">0-Both LEDs Off, 1-OperationLED Flashing 2 and two Signal LEDs on</param>
        public void setLEDMode(byte mode)
        {
            if (_client.IsConnected())
            {
                // The LED mode is written to the FAULT_STATUS address as the first of four bytes;
                // nothing is written while disconnected.
                _client.WriteRegister((UInt16)Register.FAULT_STATUS,new byte[]{mode,0,0,0});
            }
        }

         /// <summary>
         /// Attempts to read Fault status from the RDE.  A value of
         /// -1 is returned on exception.
         /// </summary>
        public double readFaultStatus(){
            try
            {
                // The value is cached only on success; on failure -1 is returned and the cache
                // keeps its earlier value.
                _faultStatus = _client.ReadRegister<float>((ushort)Register.FAULT_STATUS)[0];
                return _faultStatus;
            }
            catch
            {
            }

            return -1;
        }
        #endregion

        #region "Reading Data"

        public void initiateMeasurement()
        {
            // Writing 1 in the first byte of register 7 is what starts a measurement; results are
            // read with the Read* methods afterwards.
            _client.WriteRegister((UInt16)Register.INITIATE_MEASUREMENT, new byte[]{1,0,0,0});
        }

        //for RDE that is not plugged to a PV cell, generates a egative Isc I-V curve
        public void generateDemoIV()
        {
            // Writes 1 as the first byte of IV_READ_WRITE.
            _client.WriteRegister((UInt16)Register.IV_READ_WRITE, new byte[] { 1 ,0,0,0});
        }


        public void getIVData(int numberOfPoints)
        {
            // I-V points sit at consecutive addresses starting at 10000, one point per register.
            ushort DataStartRegister = 10000;

            //There's a limit of 800 points
            if (numberOfPoints > 800)
                numberOfPoints = 800;

            // Turns the count into an exclusive end address. For example 800 points gives end
            // 10800 and reads registers 10000 through 10799.
            numberOfPoints = DataStartRegister + numberOfPoints;

            // The previous curve is discarded before reading, so a count of zero or less leaves
            // the list empty, and a client exception partway through leaves a partial curve.
            _currentIVData.Clear();

            // The end address is at most 10800, which fits the UInt16 loop counter.
            for (UInt16 i = DataStartRegister; i < numberOfPoints; ++i)
            {
                List<byte[]> ivData = _client.ReadRegister<byte[]>(i);

                // A reply whose element count is not exactly one is skipped, so the curve can hold
                // fewer points than requested.
                if (ivData.Count == 1)
                {
                    RDE_IV_MeasurementPoint ivPoint = new RDE_IV_MeasurementPoint(ivData[0]);

                    _currentIVData.Add(ivPoint);
                }
            }
        }

        /// <summary>
        /// Gets the IV Data from the last read I-V curve.
        /// </summary>
        public List<RDE_IV_MeasurementPoint> GetIVDataList()
        {
            // Returns a copy, so callers cannot change the stored curve list.
            return _currentIVData.ToList();
        }

        #endregion

        #region "Other Misc. functions"

        public void updateStatusMode(byte mode)
        {
            // The mode byte goes first in a four-byte payload, the same layout as the other
            // single-byte settings.
            _client.WriteRegister((UInt16)Register.SYSTEM_MODE, new byte[]{mode,0,0,0});
        }

        public void updateIVResistor(byte resistor)
        {
            // The resistor byte goes first in a four-byte payload.
            _client.WriteRegister((UInt16)Register.IV_RESISTOR, new byte[] { resistor, 0, 0, 0});
        }

        public byte readStatusMode()
        {
            List<byte[]> statusModeResult = _client.ReadRegister<byte[]>((ushort)Register.SYSTEM_MODE);
            if (statusModeResult.Count > 0)
            {
                // Returns the first byte of the first reply, or 0xFF when the reply is empty.
                return statusModeResult[0][0];
            }

            return 0xFF;
        }

        /// <summary>
        /// This function indicates that the RDE has performed update.
        /// </summary>
        /// <returns>If the value displayed is different from the previous value, then 
        /// the RDE has performed an update.</returns>
        public float? getRDEUpdate()
        {
            List<float> readValue = _client.ReadRegister<float>((ushort)Register.RDE_UPTIME);

            // Returns null unless exactly one value comes back; a caller compares two results to
            // tell whether the device has updated.
            return readValue.Count == 1 ? readValue[0] : (float?)null;
        }

        #endregion

    }
}
