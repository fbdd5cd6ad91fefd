/*
 * Holds a fixed register table and an enum of register addresses for a device with irradiance, Isc
 * and temperature readings, identity strings, serial settings, analog outputs and calibration
 * constants. Each list entry pairs a name with a start address, a second number, a default value
 * and a datalog type. The default value is a float, string or UInt16. Every start address in the
 * list has a matching RegisterAddress member, but the enum also names addresses that have no list
 * entry.
 */
using System;
using System.Collections.Generic;

namespace Fenmelin.Modbus
{
    //This file provides an easy Indexing mechanism for import/export code.
    public class RefCellRegisters
    {
        /// <summary>
        /// Built anew for each instance and publicly mutable. The list is not in address order:
        /// Firmware at 130 comes before Serial Number at 104, so lookups should match on name or
        /// address rather than position. Where the second number is 2, the next entry starts two
        /// addresses on, as with Isc Offset at 520 and Isc Slope at 522. Firmware is the one entry
        /// given default(RegisterDatalogType), the enum's zero value, rather than Data.
        /// </summary>
        public List<ModbusRegister> Registers = new List<ModbusRegister>
        {
            new ModbusRegister("Irradiance",1,2,1000f,RegisterDatalogType.Data),
            new ModbusRegister("Isc",3,2,2.512f,RegisterDatalogType.Data),
            new ModbusRegister("Temperature",5,2,25.012346f,RegisterDatalogType.Data), 
            new ModbusRegister("Firmware",130,6,"1.0.0.XXXX",default(RegisterDatalogType)), 
            new ModbusRegister("Serial Number",104,4,"SN",RegisterDatalogType.Data), 
            new ModbusRegister("Part Number",120,5,"PN",RegisterDatalogType.Data), 
            new ModbusRegister("RTU Address",200,1,(UInt16)18,RegisterDatalogType.Data), 
            new ModbusRegister("Baud Rate",201,1,(UInt16)3,RegisterDatalogType.Data), 
            new ModbusRegister("Data Format",202,1,(UInt16)0,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 Parameter",300,1,(UInt16)1,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 Format",302,1,(UInt16)1,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 Parameter",304,1,(UInt16)1,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 Format",306,1,(UInt16)1,RegisterDatalogType.Data), 
            new ModbusRegister("Calibration Date",500,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Isc Offset",520,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Isc Slope",522,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Temperature Offset",524,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Temperature Slope",526,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Isc Temp Coeff",528,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Isc Ref",530,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 0-10V Offset",540,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 0-10V Slope",542,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 0-1.5V Offset",544,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 0-1.5V Slope",546,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 4-20mA Offset",548,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 1 4-20mA Slope",550,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 0-10V Offset",570,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 0-10V Slope",572,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 0-1.5V Offset",574,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 0-1.5V Slope",576,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 4-20mA Offset",578,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Analog 2 4-20mA Slope",580,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Vref Tempco",582,2,0f,RegisterDatalogType.Data), 
            new ModbusRegister("Adc0 Tempco",584,2,0f,RegisterDatalogType.Data), 
            new ModbusRegister("Adc1 Tempco",586,2,0f,RegisterDatalogType.Data), 
            new ModbusRegister("Read Adc1",1000,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Read Adc2",1002,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Write Dac1",1004,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Write Dac2",1006,2,1000f,RegisterDatalogType.Data), 
            new ModbusRegister("Debug Dac",1010,2,0f,RegisterDatalogType.Data), 
        };
        /// <summary>
        /// Register addresses by name, with the same numbers the list uses as start addresses;
        /// casting a member to int gives the address, so (int)RegisterAddress.TempSlope is 526.
        /// </summary>
        public enum RegisterAddress : int
        {
            Irradiance = 1,
            Isc = 3,
            Temperature = 5,
            /// <summary>
            /// InternalTemperature, HeaterEnable, PingSolrizo, DebugIO, Bootload and the two unlock
            /// addresses have no entry in Registers, so code that walks the list never reaches
            /// them.
            /// </summary>
            InternalTemperature = 50,
            Firmware = 130,
            SerialNumber = 104,
            PartNumber = 120,
            RTUAddress = 200,
            BaudRate = 201,
            DataFormat = 202,
            Analog1Parameter = 300,
            Analog1Format = 302,
            Analog2Parameter = 304,
            Analog2Format = 306,
            HeaterEnable = 400,
            /// <summary>
            /// CalDate is the list's "Calibration Date"; enum names differ from the list's display
            /// names, so pairing the two must go by address.
            /// </summary>
            CalDate = 500,
            IscCalOffset = 520,
            IscCalSlope = 522,
            TempOffset = 524,
            TempSlope = 526,
            IscTempCoeff = 528,
            IscRef = 530,                        
            Analog1_0_10V_Offset = 540,
            Analog1_0_10V_Slope = 542,
            Analog1_0_1_5V_Offset = 544,
            Analog1_0_1_5V_Slope = 546,
            Analog1_4_20mA_Offset = 548,
            Analog1_4_20mA_Slope = 550,
            Analog2_0_10V_Offset = 570,
            Analog2_0_10V_Slope = 572,
            Analog2_0_1_5V_Offset = 574,
            Analog2_0_1_5V_Slope = 576,
            Analog2_4_20mA_Offset = 578,
            Analog2_4_20mA_Slope = 580,
            Vref_Tempco = 582,
            Adc0_Tempco = 584,
            Adc1_Tempco = 586,
            ReadAdc1 = 1000,
            ReadAdc2 = 1002,
            WriteDac1 = 1004,
            WriteDac2 = 1006,
            PingSolrizo = 1008,
            DebugDac = 1010,
            DebugIO = 1200,
            Bootload = 2000,
            UnlockCalTable = 3170,
            UnlockUserTable = 3270
        }
    }
}
