using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using Fenmelin.RDE_Client;

namespace Fenmelin.Modbus
{
    public class Rde300Client : ModbusClient
    {
        private Rde300Registers registers = new Rde300Registers();

        // true if configure iv registers are set otherwise...
        private bool configureIV = true;

        private int transaction;

        private int nextTransaction()
        {
            return transaction++;
        }

        /// <summary>
        /// The six addresses must arrive in the order second, minute, hour, day, month, year,
        /// because r[0] to r[5] are mapped to DateTime fields by index. They are always looked up
        /// on channel 0.
        /// </summary>
        private DateTime ReadDateTime(List<Rde300Registers.RegisterAddress> addresses)
        {
            
            var r = new List<RdeRegister>();
            foreach (var s in addresses)
            {
                r.Add(registers.RegisterMap[0][s]);
            }

            // read all registers at once
            Dictionary<RdeRegister, object> d = ReadRegisters(r);

            // make it
            return new DateTime(
                (int)(ushort)d[r[5]],   // YYYY
                (int)(ushort)d[r[4]],   // MM
                (int)(ushort)d[r[3]],   // DD
                (int)(ushort)d[r[2]],   // HH
                (int)(ushort)d[r[1]],   // MM
                (int)(ushort)d[r[0]]);   // SS
        }

        public void EnterBootloadMode()
        {
            // "BOOT" is 4 ASCII bytes, which is 2 registers. It uses a 10 second timeout instead
            // of the default one.
            WriteRegister(0, Rde300Registers.RegisterAddress.BootloadMode, Encoding.ASCII.GetBytes("BOOT"), TimeSpan.FromSeconds(10));
        }

        public RdeInternalReadings ReadInternalReadings(int channel)
        {
            var internalReadingsRegisters = new[] {
                Rde300Registers.RegisterAddress.I0Uncal, Rde300Registers.RegisterAddress.I1Uncal,
                Rde300Registers.RegisterAddress.V0Uncal, Rde300Registers.RegisterAddress.V1Uncal,
                Rde300Registers.RegisterAddress.RtdUncal
            };

            var result = ReadRegisters(channel, internalReadingsRegisters);
            return new RdeInternalReadings(
                internalReadingsRegisters.Select(s => (Uncal)result[s]).ToArray()
            );

        }

        public DateTime ReadSystemClock()
        {
            return ReadDateTime(new List<Rde300Registers.RegisterAddress> {
                Rde300Registers.RegisterAddress.RtClockSecond,
                Rde300Registers.RegisterAddress.RtClockMinute,
                Rde300Registers.RegisterAddress.RtClockHour,
                Rde300Registers.RegisterAddress.RtClockDay,
                Rde300Registers.RegisterAddress.RtClockMonth,
                Rde300Registers.RegisterAddress.RtClockYear
            });
        }

        public DateTime ReadWasherStartTime()
        {
            return ReadDateTime(new List<Rde300Registers.RegisterAddress> {
                Rde300Registers.RegisterAddress.ScheduledWashingStartSecond, 
                Rde300Registers.RegisterAddress.ScheduledWashingStartMinute, 
                Rde300Registers.RegisterAddress.ScheduledWashingStartHour, 
                Rde300Registers.RegisterAddress.ScheduledWashingStartDay, 
                Rde300Registers.RegisterAddress.ScheduledWashingStartMonth, 
                Rde300Registers.RegisterAddress.ScheduledWashingStartYear 
            });
        }

        public float ReadWashingInterval()
        {
            return ReadRegister<float>(Rde300Registers.RegisterAddress.ScheduledWashingInterval);
        }

        public UInt16 ReadWasherMode()
        {
            return (UInt16)ReadRegister<UInt16>(Rde300Registers.RegisterAddress.WashingMode);
        }

        public float ReadWashingVolume()
        {
            return ReadRegister<float>(Rde300Registers.RegisterAddress.WashingVolume);
        }

        public float ReadWashingTime()
        {
            return ReadRegister<float>(Rde300Registers.RegisterAddress.WashingTime);
        }

        public Int16 ReadMinimumWashingTemperature()
        {
            return (Int16)ReadRegister<Int16>(Rde300Registers.RegisterAddress.MinimumWashingTemperature);
        }

        public void WriteRegister(int channel, Rde300Registers.RegisterAddress address, object value)
        {
            WriteRegister(channel, address, value, null);
        }

        public void WriteRegister(int channel, Rde300Registers.RegisterAddress address, object value, TimeSpan? timeout)
        {
            var r = registers.RegisterMap[channel][address];

            WriteRegister(r, value, timeout);
        }

        // Used to write to unknown registers
        public void WriteRegister(Rde300Registers.RegisterAddress? address, object value)
        {
            SendFrame(new WriteHoldingRegister(nextTransaction(), (int)address, RdeRegister.GetBytes(value)));
        }

        public void WriteRegister(RdeRegister register, object value)
        {
            WriteRegister(register, value, null);
        }

        public void WriteRegister(RdeRegister register, object value, TimeSpan? timeout)
        {
            SendFrame(new WriteHoldingRegister(nextTransaction(), register.StartRegister, RdeRegister.GetBytes(value)), timeout);
        }

        // Splits the registers to read into multiple reads along contiguous sections.
        // The end result is the same, but if a register is requested that has no value 
        // (being empty or not a correct address) it will not be in the read.
        private List<List<RdeRegister>> SplitReads(List<RdeRegister> registersToRead)
        {
            List<List<RdeRegister>> splitReads = new List<List<RdeRegister>>();

            // the maximum number of registers between registers to read to make it a different group.
            int maxGap = 0;
            // This sorts the caller's list in place, so the caller sees its list reordered after
            // the call.
            registersToRead.Sort();

            // For an empty list count is -1, indexOfSplits becomes {0, 0}, and one empty batch is
            // returned.
            int count = registersToRead.Count() - 1;

            List<int> indexOfSplits = new List<int>(new int[] { 0 });
            for (int i = 0; i < count; i++)
            {
                // Create a new batch if the gap between registers is greater than our max gap.
                if (registersToRead[i + 1].StartRegister - registersToRead[i].StartRegister - registersToRead[i].Length > maxGap)
                {
                    indexOfSplits.Add(i + 1);
                }
            }

            // This closing index makes the last group run to the end of the sorted list.
            indexOfSplits.Add(count + 1);

            // go through all the splits
            for (int i = 0; i < indexOfSplits.Count - 1; i++)
            {
                splitReads.Add(registersToRead.Skip(indexOfSplits[i]).Take(indexOfSplits[i + 1] - indexOfSplits[i]).ToList());
            }

            return splitReads;
        }

        private Dictionary<RdeRegister, object> MergeReads(List<Dictionary<RdeRegister, object>> results)
        {
            // ToDictionary throws ArgumentException if the same register shows up in two batches,
            // so every register must be requested only once.
            return results.SelectMany(dict => dict)
                     .ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        /// <summary>
        /// Batches whose frame comes back null are left out. The result can therefore hold fewer
        /// keys than were requested, or none at all, and no exception is raised here.
        /// </summary>
        public Dictionary<RdeRegister, object> ReadRegisters(List<RdeRegister> registersToRead)
        {
            var splitReads = SplitReads(registersToRead);
            List<Dictionary<RdeRegister, object>> results = new List<Dictionary<RdeRegister, object>>();

            foreach (var splitRead in splitReads)
            {
                // This uses the same counter as nextTransaction, so the transaction ids stay
                // strictly increasing across all calls.
                ModbusFrame result = SendFrame(new ReadHoldingRegisters(transaction++, splitRead));

                // Note: result may be null.  This is handled and this is therefore correct behavior.
                if (result != null)
                {
                    results.Add(RdeRegister.GetValues(splitRead, result.Data, 1));
                }
            }

            return MergeReads(results);
        }
 
        /// <summary>
        /// Reads the specified values for the specified channel
        /// </summary>
        /// <param name="channel">The channel to use.  0 = module</param>
        /// <param name="addresses">Addresses to read</param>
        /// <returns>Values read</returns>
        public Dictionary<Rde300Registers.RegisterAddress, object> ReadRegisters(int channel, params Rde300Registers.RegisterAddress[] addresses)
        {
			var valueMap = new Dictionary<Rde300Registers.RegisterAddress, object>();
			var lookUpMap = new Dictionary<RdeRegister, Rde300Registers.RegisterAddress>();
	
			// If an address is given twice it maps to the same RdeRegister. It is then read only
			// once and appears once in the result.
			foreach(Rde300Registers.RegisterAddress address in addresses)
			{
				lookUpMap[registers.RegisterMap[channel][address]] = address;
			}

			foreach(var result in ReadRegisters(lookUpMap.Keys.ToList()))
			{
				// Results are keyed back from RdeRegister to the caller's address, so callers
				// index by address and never by register object.
				valueMap[lookUpMap[result.Key]] = result.Value;
			}

			return valueMap;
        }

        /// <summary>
        /// Reads a value on the specified channel
        /// </summary>
        /// <param name="channel">The channel to use.  0 = module</param>
        /// <param name="address">Address to read</param>
        /// <returns>Value read</returns>
		public object ReadRegister(int channel, Rde300Registers.RegisterAddress address)
		{
			// If the read failed this throws KeyNotFoundException, not the "Failed to read"
			// exception that ReadRegister<T> raises.
			return ReadRegisters(channel, address)[address];
		}

        public T ReadRegister<T>(RdeRegister register)
        {
            var register_values = ReadRegisters(new List<RdeRegister> { register });
            // An empty map means every batch went unanswered. Here that becomes an explicit
            // exception instead of a failure inside First().
            if (register_values == null || register_values.Count == 0)
            {
                throw new Exception("Failed to read register " + register.Name + " from RDE");
            }
            // The cast is unboxing, so T must match the exact type that GetValues produced for
            // this register. Otherwise an InvalidCastException is thrown.
            return (T)register_values.First().Value;
        }

        /// <summary>
        /// Reads the specified register and returns its value
        /// </summary>
        /// <typeparam name="T">Type of the value</typeparam>
        /// <param name="channel">The channel to use.  0 = module</param>
        /// <param name="address">Address to read</param>
        /// <returns>Value read</returns>
        public T ReadRegister<T>(int channel, Rde300Registers.RegisterAddress address)
        {
            return ReadRegister<T>(registers.RegisterMap[channel][address]);
        }

        
        //The convention adopted for the communication of an event inside the modbus message 
        //array is the following:
        //1)First unsigned16 contains the number of events, the total bytes will be: 1 + N * 6
        //2)1+N*6 bytes [n*6 +1] contains the event id
        //3)1+N*6 + 1 bytes [n*6 +2] contains the day
        //4)1+N*6 + 2 bytes [n*6 +3] contains the month
        //5)1+N*6 + 3 bytes [n*6 +4] contains eventual years from 2000 (age 21)
        //6)1+N*6 + 4 bytes [n*6 +5] contains the Hours
        //7)1+N*6 + 5 bytes [n*6 +6] contains the Minutes 

        public List<RdeEvent> ReadRdeEvents(int count)
        {
            
            // The event buffer always sits on channel 0, whatever channel other calls use.
            int currentStart = registers.RegisterMap[0][Rde300Registers.RegisterAddress.RdeError].StartRegister;
            const int maxRegisters = 30;
            const int recordRegisterLength = 3;
            // Each event takes 3 registers, which is 6 bytes. Example: count 50 gives finalStart =
            // start + 150.
            int finalStart = currentStart + (count * recordRegisterLength);
            // first get all the results from the address. Basically it will break up reading 
            // the error buffer in pieces. The error buffer is supposedly 50 errors long, but is currently
            // extended to a maximum of 100 errors long
            SortedDictionary<int, int> recordAddresses = new SortedDictionary<int,int>();

            // Requests are capped at 90 registers, which is 30 events. For count 50 this makes two
            // reads: 90 registers at start, then 60 registers at start + 90. A count of 0 or less
            // sends no request and returns an empty list.
            while (currentStart < finalStart)
            {
                // Start Address is key, number of registers is value.
                recordAddresses[currentStart] = Math.Min(finalStart - currentStart, maxRegisters * recordRegisterLength);
                currentStart += maxRegisters * recordRegisterLength;
            }
            List<RdeEvent> rdeEvents = new List<RdeEvent>();
            foreach (var address in recordAddresses)
            {
                ModbusFrame result = SendFrame(new ReadHoldingRegisters(nextTransaction(), address.Key, address.Value));
                // One missing chunk fails the whole call, and the events already parsed are
                // discarded.
                if (result == null)
                {
                    throw new Exception("Failed to receive complete list of errors from RDE.");
                }

                // Parsing begins at byte 1 of each chunk and steps 6 bytes per event, so every
                // chunk is parsed with the same offset.
                for (int i = 1; i < result.Data.Length; i += 6)
                {
                    rdeEvents.Add(RdeEvent.parseBytes(result.Data, i));
                }
            }

            return rdeEvents;
        }

        public List<RdeIvPoint> ReadIvPoints(int channel, int points)
        {

            int currentStart = registers.RegisterMap[channel][Rde300Registers.RegisterAddress.IvPoint].StartRegister;
            const int maxRegisters = 30;
            const int recordRegisterLength = 4;

            // Each IV point takes 4 registers, which is 8 bytes. Example: 100 points gives 400
            // registers, read as 120, 120, 120 and 40.
            int finalStart = currentStart + (points * recordRegisterLength);
            // first get all the results from the address, broken up in pieces.
            SortedDictionary<int, int> recordAddresses = new SortedDictionary<int, int>();

            while (currentStart < finalStart)
            {
                // Start Address is key, number of registers is value.
                recordAddresses[currentStart] = Math.Min(finalStart - currentStart, maxRegisters * recordRegisterLength);
                // The step is 120 registers, which is 30 points per request, and it matches the
                // cap used on the line above.
                currentStart += maxRegisters * recordRegisterLength;
            }
            List<RdeIvPoint> rdeIvPoints = new List<RdeIvPoint>();
            foreach (var address in recordAddresses)
            {
                ModbusFrame result = SendFrame(new ReadHoldingRegisters(nextTransaction(), address.Key, address.Value));
                // A missing chunk aborts the whole curve rather than returning a truncated one.
                if (result == null)
                {
                    throw new Exception("Failed to receive complete IV Curve from RDE.");
                }

                // Points are parsed from byte 1 in steps of 8 bytes, so each chunk is handled the
                // same way.
                for (int i = 1; i < result.Data.Length; i += 8)
                {
                    rdeIvPoints.Add(RdeIvPoint.parseBytes(result.Data, i));
                }
            }

            return rdeIvPoints;
        }

        /// <summary>
        /// Reads the specified register and returns its value
        /// </summary>
        /// <typeparam name="T">Type of the value</typeparam>
        /// <param name="address">Address to read</param>
        /// <returns>Value read</returns>
        public T ReadRegister<T>(Rde300Registers.RegisterAddress address)
        {
            return ReadRegister<T>(0, address);
        }

        /// <summary>
        /// Returns the firmware version of the RDE
        /// </summary>
        /// <returns>Firmware version string</returns>
        public string ReadFirmwareVersion()
        {
            var firmwareVersion = registers.RegisterMap[0][Rde300Registers.RegisterAddress.FirmwareVersion];

            return ReadRegister<string>(firmwareVersion);
        }

        public UInt16 ReadFaultCode()
        {
            var faultCode = registers.RegisterMap[0][Rde300Registers.RegisterAddress.ErrorCode];
            return ReadRegister<UInt16>(faultCode); 
        }

        /// <summary>
        /// Reads which RTD/PT is currently in use for the reference module.
        /// </summary>
        /// <returns>Current RTD to use on RDE</returns>
        public RDE.RTDMode ReadRtdMode(int channel)
        {
            // Casting through byte drops the high byte of the register, so only the low 8 bits
            // pick the enum value.
            return (RDE.RTDMode)(byte)ReadRegister<UInt16>(registers.RegisterMap[channel][Rde300Registers.RegisterAddress.TempSensorConfig]);
        }

        /// <summary>
        /// Reads the system mode the RDE is currently in.
        /// </summary>
        /// <returns>Current system mode RDE is in</returns>
        public RDE.RDEMode ReadSystemMode()
        {
            // As with the RTD mode, only the low byte of the register is used for the mode.
            return (RDE.RDEMode)(byte)ReadRegister<UInt16>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.SystemMode]);
        }
        /// <summary>
        /// Writes the system mode (calibration, idle, operating) to the RDE300
        /// </summary>
        /// <param name="mode">The mode the RDE will be put in.  Calibration for programming settings to the RDE and operating to take measurements</param>
        public void SetSystemMode(RDE.RDEMode mode)
        {
            // This goes through the unmapped overload, so the register number is the enum value of
            // SystemMode.
            WriteRegister(Rde300Registers.RegisterAddress.SystemMode,mode);
        }

        /// <summary>
        /// Writes which RTD/PT to use for the reference module
        /// </summary>
        /// <param name="mode">Which RTD/PT to use</param>
        public void WriteRtdMode(int channel, RDE.RTDMode mode)
        {
            // The mode is widened to a 16-bit value here so that it fills one whole register.
            WriteRegister(registers.RegisterMap[channel][Rde300Registers.RegisterAddress.TempSensorConfig], (UInt16)(byte)mode);
        }


        /// <summary>
        /// Writes a request to the RDE300 to take a set of measurements and update its internal record
        /// </summary>
        public void InitiateMeasurements()
        {
            WriteRegister(registers.RegisterMap[0][Rde300Registers.RegisterAddress.InitiateMeasurements],(UInt16)1);
        }


	    // The V22 firmware uses a 0x00 to represent unlocked and 0xff to represent anything
		// else which is represented by other numbers.  Therefore these two functions should
		// work for both 0 and 0xff to correctly represent both.
        public bool IsCalibrationLocked()
        {
            return ReadRegister<bool>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.WriteProtect]);
        }


        // V22 Firmware expects a 1 bytes here instead of 2 bytes like other booleans
        public void SetWriteLock(bool doLock)
        {
            WriteRegister(registers.RegisterMap[0][Rde300Registers.RegisterAddress.WriteProtect], doLock);
        }
		

        /// <summary>
        /// Reads the status of the 8 dip switches changing communication settings on RDE
        /// </summary>
        /// <returns>Status of dip switches</returns>
        public UInt16 ReadDipSwitches()
        {
            return (UInt16)ReadRegister<UInt16>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.DipSwitchSettings]); 
        }

        /// <summary>
        /// Reads the module serial number from EEPROM.  This is the same number that appears on the module, however the formatting differs slightly
        /// </summary>
        /// <returns>Serial number of module</returns>
        public string ReadModuleSerialNumber(int channel)
        {
            return ReadRegister<string>(registers.RegisterMap[channel][Rde300Registers.RegisterAddress.RefModuleSn]);
        }

        /// <summary>
        /// Writes the serial number that appears on the reference cell to EEPROM
        /// </summary>
        /// <param name="channel">The channel to use.  0 = module</param>
        /// <param name="value">Serial number.  Example: PS11XY</param>
        public void WriteModuleSerialNumber(int channel, string value)
        {
            WriteRegister(registers.RegisterMap[channel][Rde300Registers.RegisterAddress.RefModuleSn], value);
        }

        /// <summary>
        /// Engages/disengages the reference module PV cell to/from the RDE300s internal electronics.  RDE cannot take measurements when PV is unplugged.
        /// </summary>
        /// <param name="connect">true = plug/engage; false = unplug/disengage</param>
        public void SetPvConnect(int channel, bool connect, bool fast)
        {
            //0000= engage no-wait
            //0001= disengage no-wait
            //0002= engage does-wait
            //other = disengage does-wait
            UInt16 connectRegisterValue;
            // The four encodings are: 0 engage and fast, 1 disengage and fast, 2 engage and slow,
            // 3 disengage and slow.
            if (connect)
            {
                connectRegisterValue = (UInt16)(fast ? 0 : 2);
            }
            else
            {
                connectRegisterValue = (UInt16)(fast ? 1: 3);
            }

            WriteRegister(registers.RegisterMap[channel][Rde300Registers.RegisterAddress.PvConnect], connectRegisterValue);
        }

        public void GenerateDemoIv(int channel)
        {
            throw new NotImplementedException("This doesn't exist anymore");
        }

        /// <summary>
        /// Returns the current temperature of the RDE300s PCB ADC.
        /// </summary>
        /// <returns>Temperature in Celsius</returns>
        public float ReadPcbTemperature()
        {
            return ReadRegister<float>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.PcbTemperature]);
        }

        /// <summary>
        /// Reads the offset to the PcbTemperature.  This allows us to calibrate PcbTemperature and have any user of this API automatically get a calibrated number.
        /// </summary>
        /// <returns>Temperature offset in Celsius</returns>
        public int ReadPcbTemperatureOffset()
        {
            return ReadRegister<Int16>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.PcbTemperatureOffset]); 
        }

        /// <summary>
        /// Disables/enables the RDE300s internal data logging system.  Only one of the following commands should be sent at a time.  Disable before changing any other settings!
        /// </summary>
        /// <param name="enabled">true = enable; false = disable</param>
        public void SetDataLoggingEnable(bool enabled)
        {
            UInt16 enable = (UInt16)(enabled ? 1 : 0);
            WriteRegister(registers.RegisterMap[0][Rde300Registers.RegisterAddress.DataLogEnable], enable);
        }

        /// <summary>
        /// Returns the enabled status of the RDE300's internal datalogging system. 
        /// </summary>
        /// <returns>true = enabled; false = disabled </returns>
        public bool ReadDataloggingEnable()
        {
            // Only the exact value 1 counts as enabled. 0, 2 and any other value read as disabled.
            if (ReadRegister<UInt16>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.DataLogEnable]) == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the charge state of the attached battery.  The RDE, must be powered through Micro-USB.
        /// </summary>
        /// <returns>true = charging; false = not charging </returns>
        public bool ReadChargeStatus()
        {
            // Only the exact value 1 counts as charging.
            if (ReadRegister<UInt16>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.ChargeControllerChargeState]) == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the 2 byte part number of the attached battery.
        /// </summary>
        /// <returns>String representing the battery's unique battery part number</returns>
        public string ReadBatteryPN()
        {
            return ReadRegister<string>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.ChargeControllerPN]);
        }

        /// <summary>
        /// Returns the voltage of the attached battery.  The RDE, must be powered through Micro-USB.
        /// </summary>
        /// <returns>Voltage in Volts</returns>
        public float ReadBatteryVoltage()
        {
            return ReadRegister<float>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.ChargeControllerBatteryVoltage]);
        }

        /// <summary>
        /// Returns the current the battery is being charged at.  The RDE, must be powered through Micro-USB.
        /// </summary>
        /// <returns>Current battery charging in Ampere</returns>
        public float ReadChargingCurrent()
        {
            return ReadRegister<float>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.ChargeControllerChargeCurrent]);
        }

        /// <summary>
        /// Returns the current the charge controller is using to drive the RDE itself.  The RDE, must be powered through Micro-USB.
        /// </summary>
        /// <returns>Current battery charging in Ampere</returns>
        public float ReadLoadCurrent()
        {
            return ReadRegister<float>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.ChargeControllerLoadCurrent]);
        }

        /// <summary>
        /// Clears the existing datalog from memory.  Must be done before any other datalogging action is taken.
        /// </summary>
        public void EraseDataLog()
        {
            WriteRegister(registers.RegisterMap[0][Rde300Registers.RegisterAddress.DataLogErase],(UInt16)1);
        }

        /// <summary>
        /// Returns the size of the datalog contained in memory.  It returns a float with the size MB.
        /// </summary>
        /// <returns>Size of the datalog in MB</returns>
        public float ReadDataLogFileSize()
        {
            return ReadRegister<float>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.DataLogSize]);
        }

        /// <summary>
        /// Returns the free space that remains in the device’s memory. It returns the free space in KB.
        /// </summary>
        /// <returns>Free space remaining in KB</returns>
        public UInt32 ReadDataLogFreespace()
        {
            return ReadRegister<UInt32>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.DataLogFreespace]);
        }

        /// <summary>
        /// Returns the current uptime of the RDE, represented as a float
        /// </summary>
        /// <returns>Uptime in hours</returns>
        public float ReadUptime()
        {
            return ReadRegister<float>(registers.RegisterMap[0][Rde300Registers.RegisterAddress.Uptime]);

        }

        /// <summary>
        /// Sets the resistance of the potentiometer (2070 Ohms max) that is plugged into the attached load module.
        /// </summary>
        /// <param name="value">Resistance number between 0 (4.54 ohms) and 8192 (2079.12 ohms)</param>
        public void UpdateResistor(int channel, int value)
        {
            WriteRegister(registers.RegisterMap[channel][Rde300Registers.RegisterAddress.IvPotentiometer], value);
            
        }

        /// <summary>
        /// Returns the network settings of the RDE as a NetworkSettings
        /// object.  
        /// </summary>
        /// <returns></returns>
        public NetworkSettings ReadNetworkSettings()
        {
            var readings = ReadRegisters(0,
                Rde300Registers.RegisterAddress.IpAddress,
                Rde300Registers.RegisterAddress.SubnetMask,
                Rde300Registers.RegisterAddress.Gateway,
                Rde300Registers.RegisterAddress.MacAddress
            );

            return new NetworkSettings(
                readings[Rde300Registers.RegisterAddress.IpAddress],
                readings[Rde300Registers.RegisterAddress.SubnetMask],
                readings[Rde300Registers.RegisterAddress.Gateway],
                readings[Rde300Registers.RegisterAddress.MacAddress]
            );
        }
        
	    public class NetworkSettings
        {
            public readonly string IpAddress;
            public readonly string SubnetMask;
            public readonly string Gateway;
            public readonly string MacAddress;

            public NetworkSettings(params object[] settings)
            {
                // Each value must be a byte[], or the cast throws. Any length other than 4 gives
                // an empty string rather than an exception. The order of the arguments must match
                // the order of the fields.
                this.IpAddress = ((byte[])settings[0]).Length == 4 ? new IPAddress((byte[])settings[0]).ToString() : "";
                this.SubnetMask = ((byte[])settings[1]).Length == 4 ? new IPAddress((byte[])settings[1]).ToString() : "";
                this.Gateway = ((byte[])settings[2]).Length == 4 ? new IPAddress((byte[])settings[2]).ToString() : "";
                this.MacAddress = ToMacAddressString((byte[])settings[3]);
            }

            private string ToMacAddressString(byte[] input)
            {
                // A MAC address must be exactly 6 bytes. Example: bytes 0A 1B 2C 3D 4E 5F become
                // "0A:1B:2C:3D:4E:5F".
                if (input.Length != 6)
                {
                    return "";
                }

                return string.Join(":", input.Select(s => string.Format("{0:X2}", s)).ToArray());
            }
        }

        public Dictionary<string, RDE_CalibrationItem> ReadCalibrationItems(int channel)
        {
            return ReadCalibrationItems(channel, false);
        }

        // moduleOnly, if true, this will only return the registers for the module instead of the calibration table.
        public Dictionary<string, RDE_CalibrationItem> ReadCalibrationItems(int channel, bool moduleOnly)
        {
            LinkedList<Rde300Registers.RegisterAddress?> moduleOnlyRegisters = new LinkedList<Rde300Registers.RegisterAddress?>(
            new Rde300Registers.RegisterAddress?[] {                
                        Rde300Registers.RegisterAddress.IscRef,
            Rde300Registers.RegisterAddress.PmaxRef,
            Rde300Registers.RegisterAddress.IrradianceRef,
            Rde300Registers.RegisterAddress.TempRef,
            Rde300Registers.RegisterAddress.IscTemperatureCoefficient,
            Rde300Registers.RegisterAddress.PmaxTemperatureCoefficient,
            Rde300Registers.RegisterAddress.VocTemperatureCoefficient,
            Rde300Registers.RegisterAddress.VocRef,
            Rde300Registers.RegisterAddress.Noct,
            Rde300Registers.RegisterAddress.VocNoct,
            Rde300Registers.RegisterAddress.CableResistance});

            RDE_Calibration rde_calibration = new RDE_Calibration();
            var result = rde_calibration.CalibrationTable;

            // if the moduleOnly only flag is set, display only registers from the registerList
            if (moduleOnly)
            {
                // The module list and the table split the calibration items into two disjoint
                // sets, chosen by moduleOnly.
                result = result.Where(s => moduleOnlyRegisters.Contains(s.Value.Address)).ToDictionary(s => s.Key, s => s.Value);
            }
            else
            {
                result = result.Where(s => !moduleOnlyRegisters.Contains(s.Value.Address)).ToDictionary(s => s.Key, s => s.Value);
            }
            
            foreach (var res in result)
            {
                // Items without an address keep whatever Value the table gave them. Each item with
                // an address costs one request of its own.
                if (res.Value.Address.HasValue)
                {
                    // A read failure on any item throws, so no partial table is returned.
                    res.Value.Value = ReadRegister<float>(registers.RegisterMap[channel][res.Value.Address.Value]);
                }
            }

            return result;
        }


        public Tuple<List<int>, List<int>> ReadDataLoggingRegisters()
        {
            var retrievalRegisters = new Dictionary<Rde300Registers.RegisterAddress, RdeRegister>();
            var dummyRegisters = new Rde300Registers();
            // Both blocks are requested together so that SplitReads can merge them when they are
            // adjacent.
            var listOfAddresses = new HashSet<Rde300Registers.RegisterAddress>(new Rde300Registers.RegisterAddress[] { Rde300Registers.RegisterAddress.DataLogHeaderRegisters, Rde300Registers.RegisterAddress.DataLogRegisters });
            foreach (var addr in listOfAddresses)
            {
                retrievalRegisters[addr] = dummyRegisters.RegisterMap[0][addr];
            }

            // read all registers at once
            Dictionary<RdeRegister, object> d = ReadRegisters(retrievalRegisters.Values.ToList());


            // A missing reply makes this lookup throw KeyNotFoundException. The value must be a
            // byte[], because the loop below casts it.
            var headerRegistersRaw = d[retrievalRegisters[Rde300Registers.RegisterAddress.DataLogHeaderRegisters]];
            
            List<int> headerRegisters = new List<int>();
            // The loop takes whole 4-byte words only, so trailing bytes that do not fill a word
            // are ignored.
            for (int i = 0; i + 3 < ((byte[])headerRegistersRaw).Length; i += 4)
            {
                headerRegisters.Add(fixBytes((byte[])headerRegistersRaw, i));
            }


            var dataLoggingRegistersRaw = (byte[])d[retrievalRegisters[Rde300Registers.RegisterAddress.DataLogRegisters]];

            List<int> dataLoggingRegisters = new List<int>();

            
            for (int i = 0; i + 3 < dataLoggingRegistersRaw.Length; i += 4)
            {
                dataLoggingRegisters.Add(fixBytes(dataLoggingRegistersRaw, i));
            }

            return new Tuple<List<int>,List<int>>(headerRegisters, dataLoggingRegisters);
        }

        /// <summary>
        /// This reverses 4 bytes, big-endian on the wire, so that BitConverter on a little-endian
        /// host reads them correctly. Example: bytes 00 00 01 02 give 258.
        /// </summary>
        private int fixBytes(byte[] input, int index)
        {
            byte[] data = new byte[4];
            Buffer.BlockCopy(input, index, data, 0, 4);

            // reordering the bytes
            var tmp = data[0];
            data[0] = data[3];
            data[3] = tmp;
            tmp = data[1];
            data[1] = data[2];
            data[2] = tmp;

            return BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Bit layout: year minus 2000 in 7 bits at bit 20, month in 4 bits at 16, day in 5 bits at
        /// 11, hour in 5 bits at 6, minute in 6 bits at 0. Example: 2021-03-15 10:30 gives 22020096
        /// + 196608 + 30720 + 640 + 30 = 22248094.
        /// </summary>
        private UInt32 makeSolrizoDate(DateTime dateToConvert)
        {
            // AY YYYY Y # MMMM # DDDDD # HHHHH # MMMMMM
            return (UInt32)(
                ((dateToConvert.Year - 2000) & 0x7F) << 20 |
                ((dateToConvert.Month) & 0x0F) << 16 |
                ((dateToConvert.Day) & 0x1F) << 11 |
                ((dateToConvert.Hour) & 0x1F) << 6 |
                ((dateToConvert.Minute) & 0x3F));
        }

        private byte[] makeSolrizoShortDate(DateTime dateToConvert)
        {
            // Bit layout: year minus 2000 in 7 bits at bit 9, month in 4 bits at 5, day in 5 bits
            // at 0. Example: 2021-03-15 gives 10752 + 96 + 15 = 10863, which is 0x2A6F.
            var result = System.BitConverter.GetBytes((UInt16)(((dateToConvert.Year - 2000) & 0x7F) << 9 |
                ((dateToConvert.Month) & 0x0F) << 5 |
                ((dateToConvert.Day) & 0x1F)));

            // swap the bytes
            var temp = result[0];
            // This swaps to big-endian, so 0x2A6F is sent as 2A then 6F.
            result[0] = result[1];
            result[1] = temp;
            return result;
        }


        public RdeSoilingDailyAvgRecord ReadSoilingHistoryDay(int channel, DateTime startDate)
        {
            try
            {
                // This local variable hides the field of the same name. The date write below names
                // the field explicitly through this.registers.
                var registers = new Rde300Registers();

                var retrievalRegisters = new List<RdeRegister> { registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataSR],
                    registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataSRIsc],
                    registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataSRPmax],
                    registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataIrr],
                    registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataNumPts],
                    registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataVersion],
                    registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataTimestamp]
                };

                // The date must be written before the read, because the data registers read next
                // belong to the day selected here.
                WriteRegister(this.registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDate], makeSolrizoShortDate(startDate));

                Dictionary<RdeRegister, object> d = ReadRegisters(retrievalRegisters);

                // The casts unbox, so each register must decode to exactly float, UInt16 or
                // UInt32.
                RdeSoilingDailyAvgRecord result = new RdeSoilingDailyAvgRecord
                {
                    SR = (float) d[registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataSR]],
                    SRIsc = (float)d[registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataSRIsc]],
                    SRPmax = (float)d[registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataSRPmax]],
                    Irr = (float)d[registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataIrr]],
                    NumberOfPoints = (UInt16)d[registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataNumPts]],
                    Version = (UInt16)d[registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataVersion]],
                    Timestamp = FromUnixTime((UInt32)d[registers.RegisterMap[channel][Rde300Registers.RegisterAddress.SoilingHistoryDataTimestamp]])
                };
                return result;
            }
            catch (System.Exception e)
            {
            }
            // On any failure, including a missing register, the caller gets an empty record that
            // carries only the requested date.
            return new RdeSoilingDailyAvgRecord { Timestamp = startDate };
        }

        public List<RdeSoilingDailyAvgRecord> ReadSoilingHistoryYear(int channel)
        {
            // This walks backward one day at a time from today, with one write and one read per
            // day, which is about 365 round trips.
            DateTime readingDate = DateTime.Now;
            DateTime stopDate = readingDate.AddYears(-1).Date;
            List<RdeSoilingDailyAvgRecord> result = new List<RdeSoilingDailyAvgRecord>();
            try
            {
                // The stop date is worked out once from the starting date, so it stays fixed
                // for the whole run.
                while (readingDate.Date != stopDate)
                {
                    // ReadSoilingHistoryDay catches its own errors, so a failed day adds a
                    // placeholder record instead of ending the loop.
                    result.Add(ReadSoilingHistoryDay(channel, readingDate));
                    readingDate = readingDate.AddDays(-1);
                }
            }
            catch (System.Exception e)
            {
            }

            return result;
        }

        public List<RdeSoilingDailyAvgRecord> convertSoilingHistory(byte[] data, int recordSize, int version, DateTime startDate)
        {
            List<RdeSoilingDailyAvgRecord> result = new List<RdeSoilingDailyAvgRecord>();
            int currentDay = 0;
            // Fields use fixed offsets of 0, 4, 8, 12, 16 and 20 bytes. recordSize must be at
            // least 24 bytes, or the last record's conversions throw and that record is marked
            // invalid.
            for (int i = 0; i < data.Length; i += recordSize)
            {
                ++currentDay;
                var newRecord = new RdeSoilingDailyAvgRecord();
                try
                {
                    // Each field is big-endian on the wire and is reversed for BitConverter.
                    newRecord.SR = BitConverter.ToSingle(data.Skip(i).Take(4).Reverse().ToArray(), 0);
                    newRecord.SRIsc = BitConverter.ToSingle(data.Skip(i + 4).Take(4).Reverse().ToArray(), 0);
                    newRecord.SRPmax = BitConverter.ToSingle(data.Skip(i + 8).Take(4).Reverse().ToArray(), 0);
                    newRecord.Irr = BitConverter.ToSingle(data.Skip(i + 12).Take(4).Reverse().ToArray(), 0);
                    // Four bytes are reversed and only the first two are read, so the value comes
                    // from the last two wire bytes of this field, bytes 18 and 19.
                    newRecord.NumberOfPoints = BitConverter.ToUInt16(data.Skip(i + 16).Take(4).Reverse().ToArray(), 0);
                    newRecord.Timestamp = FromUnixTime(BitConverter.ToUInt32(data.Skip(i + 20).Take(4).Reverse().ToArray(), 0));
                    newRecord.Valid = true;
                }
                catch (Exception e)
                {
                    newRecord.SR = float.NaN;
                    newRecord.SRIsc = float.NaN;
                    newRecord.SRPmax = float.NaN;
                    newRecord.Irr = float.NaN;
                    newRecord.NumberOfPoints = 0;
                    // currentDay is already 1 for the first record, so a failed first record is
                    // dated startDate plus one day.
                    newRecord.Timestamp = startDate.AddDays(currentDay);
                    newRecord.Valid = false;
                }

                result.Add(newRecord);
            }
            return result;
        }

        /// <summary>
        /// Timestamps are seconds since 1970 in UTC. The resulting DateTime has Kind Utc.
        /// </summary>
        static private readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static DateTime FromUnixTime(UInt32 unixTime)
        {
            return epoch.AddSeconds(unixTime);
        }


        public RdeResult ReadOutputData(int channel)
        {
            var retrievalRegisters = new Dictionary<Rde300Registers.RegisterAddress, RdeRegister>();
            var dummyRegisters = new Rde300Registers();
            var listOfAddresses = new HashSet<Rde300Registers.RegisterAddress>(new Rde300Registers.RegisterAddress[] 
                    { Rde300Registers.RegisterAddress.Irradiance, 
                      Rde300Registers.RegisterAddress.ShortCircuitCurrent,
                      Rde300Registers.RegisterAddress.PvTemperature,
                      Rde300Registers.RegisterAddress.Pmax,
                      Rde300Registers.RegisterAddress.SoilingRatio,
                      Rde300Registers.RegisterAddress.IscIndex,
                      Rde300Registers.RegisterAddress.PowerIndex
                    });

            foreach (var addr in listOfAddresses)
            {
                retrievalRegisters[addr] = dummyRegisters.RegisterMap[channel][addr];
            }

            // read all registers at once
            Dictionary<RdeRegister, object> d = ReadRegisters(retrievalRegisters.Values.ToList());

            // The cast to double? keeps Pmax nullable on the result while the register holds a
            // float.
            RdeResult result = new RdeResult
            {
                Irradiance = (float)d[retrievalRegisters[Rde300Registers.RegisterAddress.Irradiance]],
                Isc = (float)d[retrievalRegisters[Rde300Registers.RegisterAddress.ShortCircuitCurrent]],
                Temperature = (float)d[retrievalRegisters[Rde300Registers.RegisterAddress.PvTemperature]],
                Pmax = (double?)((float)d[retrievalRegisters[Rde300Registers.RegisterAddress.Pmax]]),
            };

            return result;
        }

        public bool canConfigureIV()
        {
            return configureIV;
        }

        // set false if configure iv said false..
        public void setConfigureIV(bool valid)
        {
            configureIV = valid;
        }
    }

}
