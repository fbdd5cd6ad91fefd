/*
 * Decodes a two-battery power board data block into readonly per-battery arrays and flag fields.
 * The byte[] constructor reads 17 values from fixed offsets with Heartbeat.GetInt and
 * Heartbeat.GetFloat and passes them to the value constructor. That constructor stores them in
 * two-element arrays and derives every boolean by masking the battery status words and the single
 * charger status word. ToString turns the result into a one-line summary.
 */
using System.Linq;
using Fenmelin.UDP_Messaging.UDP_Commands;

namespace Fenmelin
{
    public class CalStationPowerBoardData
    {
        /// <summary>
        /// Every per-battery array built here has exactly two entries: index 0 is battery 1 and
        /// index 1 is battery 2.
        /// </summary>
        public readonly int[] BatteryCharge;
        public readonly int[] BatteryStatus;
        public readonly float[] BatteryCurrent;
        public readonly float[] BatteryTemperature;
        public readonly int[] AbsoluteBatteryCharge;
        public readonly int[] SerialNumber;
        public readonly float[] BatteryVoltage;
        public readonly float[] BatteryAverateCurrent;
        
        /// <summary>
        /// True when either battery has any bit set in the high byte (0xFF00) of its status word,
        /// which holds the alarm bits.
        /// </summary>
        public readonly bool HasAlarm;
        /// <summary>
        /// Each flag array has one entry per battery, computed from that battery's status word and
        /// the matching mask below.
        /// </summary>
        public readonly bool[] OverchargedAlarm;
        public readonly bool[] TerminateChargeAlarm;
        public readonly bool[] OverTempAlarm;
        public readonly bool[] TerminateDischargeAlarm;
        public readonly bool[] RemainingCapacityAlarm;
        public readonly bool[] RemainingTimeAlarm;
        public readonly bool[] Initialized;
        public readonly bool[] Discharging;
        public readonly bool[] FullyCharged;
        public readonly bool[] FullyDischarged;

        /// <summary>
        /// The constructor sets this to 1 for every instance.
        /// </summary>
        public readonly int SelectedBattery;
        public readonly bool Shutdown;
        public readonly bool ChargerCurrentLimiting;
        public readonly bool ChargerAcOK;
        public readonly bool ChargerFault;
        public readonly bool ChargerFlag;
        public readonly int ChargerStatus;
        /// <summary>
        /// Masks within each battery status word; alarm bits lie in the high byte and state bits
        /// lie in the low byte.
        /// </summary>
        private const int OVER_CHARGED_ALARM = 0x8000;
        private const int TERMINATE_CHARGE_ALARM = 0x4000;
        private const int OVER_TEMP_ALARM = 0x1000;
        private const int TERMINATE_DISCHARGE_ALARM = 0x0800;
        private const int REMAINING_CAPACITY_ALARM = 0x0200;
        private const int REMAINING_TIME_ALARM = 0x0100;
        private const int INITIALIZED = 0x0080;
        private const int DISCHARGING = 0x0040;
        private const int FULLY_CHARGED = 0x0020;
        private const int FULLY_DISCHARGED = 0x0010;
        /// <summary>
        /// Masks within the charger status word.
        /// </summary>
        private const int SHUTDOWN_PIN = 0x01;
        private const int BATTERY_SELECT_PIN = 0x02;
        private const int ICL_PIN = 0x10;
        private const int ACP_PIN = 0x20;
        private const int FAULT_PIN = 0x40;
        private const int FLAG_PIN = 0x80;
        /// <summary>
        /// Byte offsets into the data block. Each two-battery field takes 8 bytes, with battery 1
        /// at the offset and battery 2 four bytes later. The charger status is one 4-byte value at
        /// 32, which is why the voltage starts at 36 and the later fields sit 8 apart.
        /// </summary>
        private const int BATTERY_CHARGE_BYTE = 0;
        private const int BATTERY_CURRENT_BYTE = 8;
        private const int BATTERY_TEMPERATURE_BYTE = 16;
        private const int BATTERY_STATUS_BYTE = 24;
        private const int CHARGER_STATUS_BYTE = 32;
        private const int BATTERY_VOLTAGE_BYTE = 36;
        private const int SERIAL_NUMBER_BYTE = 44;
        private const int BATTERY_AVEARGE_CURRENT_BYTE = 52;
        private const int BATTERY_ABSOLUTE_STATE_OF_CHARGE_BYTE = 60;

        
        /// <summary>
        /// Reads the fields in the parameter order of the value constructor: charge, status,
        /// current, temperature, charger status, voltage, serial, average current, absolute charge.
        /// The highest offset read is 64, the absolute charge of battery 2.
        /// </summary>
        public CalStationPowerBoardData(byte[] data):this(
            Heartbeat.GetInt(data, BATTERY_CHARGE_BYTE),
            Heartbeat.GetInt(data, BATTERY_CHARGE_BYTE+4),
            Heartbeat.GetInt(data, BATTERY_STATUS_BYTE),
            Heartbeat.GetInt(data, BATTERY_STATUS_BYTE+4),
            Heartbeat.GetFloat(data, BATTERY_CURRENT_BYTE),
            Heartbeat.GetFloat(data, BATTERY_CURRENT_BYTE+4),
            Heartbeat.GetFloat(data, BATTERY_TEMPERATURE_BYTE),
            Heartbeat.GetFloat(data, BATTERY_TEMPERATURE_BYTE + 4),
            Heartbeat.GetInt(data, CHARGER_STATUS_BYTE),
            Heartbeat.GetFloat(data, BATTERY_VOLTAGE_BYTE),
            Heartbeat.GetFloat(data, BATTERY_VOLTAGE_BYTE + 4),
            Heartbeat.GetInt(data, SERIAL_NUMBER_BYTE),
            Heartbeat.GetInt(data, SERIAL_NUMBER_BYTE + 4),
            Heartbeat.GetFloat(data, BATTERY_AVEARGE_CURRENT_BYTE), 
            Heartbeat.GetFloat(data, BATTERY_AVEARGE_CURRENT_BYTE + 4), 
            Heartbeat.GetInt(data, BATTERY_ABSOLUTE_STATE_OF_CHARGE_BYTE),
            Heartbeat.GetInt(data, BATTERY_ABSOLUTE_STATE_OF_CHARGE_BYTE+4)){}


        /// <summary>
        /// Builds the arrays first, because every derived flag below reads this.BatteryStatus and
        /// this.ChargerStatus.
        /// </summary>
        public CalStationPowerBoardData(int batteryCharge1, int batteryCharge2, int batteryStatus1, int batteryStatus2, float batteryCurrent1, float batteryCurrent2, float batteryTemperature1, float batteryTemperature2, int chargerStatus, float batteryVoltage1, float batteryVoltage2, int serialNumber1, int serialNumber2, float averageCurrent1, float averageCurrent2, int  aboluteCharge1, int absoluteCharge2)
        {
            this.BatteryCharge = new[] { batteryCharge1, batteryCharge2 };
            this.BatteryStatus = new[] { batteryStatus1, batteryStatus2 };
            this.BatteryCurrent = new[] { batteryCurrent1, batteryCurrent2 };
            this.BatteryTemperature = new[] {batteryTemperature1, batteryTemperature2};
            this.ChargerStatus = chargerStatus;
            this.BatteryVoltage = new[] {batteryVoltage1, batteryVoltage2};
            this.SerialNumber = new[] {serialNumber1, serialNumber2};
            this.BatteryAverateCurrent = new[] {averageCurrent1, averageCurrent2};
            this.AbsoluteBatteryCharge = new[] {aboluteCharge1, absoluteCharge2};
            

            // Shutdown and ChargerAcOK are true when their bit is set; ChargerCurrentLimiting,
            // ChargerFault and ChargerFlag are true when their bit is clear.
            this.Shutdown = (SHUTDOWN_PIN & this.ChargerStatus) == SHUTDOWN_PIN;
            this.SelectedBattery = 1;
            this.ChargerCurrentLimiting = (ICL_PIN & this.ChargerStatus) == 0;
            this.ChargerAcOK = (ACP_PIN & this.ChargerStatus) > 0;
            this.ChargerFault = (FAULT_PIN & this.ChargerStatus) == 0;
            this.ChargerFlag = ( FLAG_PIN & this.ChargerStatus) == 0;
            // The & operator binds tighter than |, so each status is masked before the two are
            // combined. Example: statuses 0x00C0 and 0x4080 give 0x0000 | 0x4000, which is greater
            // than 0, so HasAlarm is true.
            this.HasAlarm = (this.BatteryStatus[0]&0xFF00 | this.BatteryStatus[1]&0xFF00) > 0;
            this.OverchargedAlarm = new []{((this.BatteryStatus[0] & OVER_CHARGED_ALARM) > 0), 
                ((this.BatteryStatus[1] & OVER_CHARGED_ALARM) > 0)};
            this.TerminateChargeAlarm = new[]{((this.BatteryStatus[0] & TERMINATE_CHARGE_ALARM) > 0), 
                ((this.BatteryStatus[1] & TERMINATE_CHARGE_ALARM) > 0)};
            this.OverTempAlarm = new[]{((this.BatteryStatus[0] & OVER_TEMP_ALARM) > 0), 
                ((this.BatteryStatus[1] & OVER_TEMP_ALARM) > 0)};
            this.TerminateDischargeAlarm = new[]{((this.BatteryStatus[0] & TERMINATE_DISCHARGE_ALARM) > 0), 
                ((this.BatteryStatus[1] & TERMINATE_DISCHARGE_ALARM) > 0)};
            this.RemainingCapacityAlarm = new[]{((this.BatteryStatus[0] & REMAINING_CAPACITY_ALARM) > 0),
                ((this.BatteryStatus[1] & REMAINING_CAPACITY_ALARM) > 0)};
            this.RemainingTimeAlarm = new[]{((this.BatteryStatus[0] & REMAINING_TIME_ALARM) > 0), 
                ((this.BatteryStatus[1] & REMAINING_TIME_ALARM) > 0)};
            this.Initialized = new[]{((this.BatteryStatus[0] & INITIALIZED) > 0), 
                ((this.BatteryStatus[1] & INITIALIZED) > 0)};
            this.Discharging = new[]{((this.BatteryStatus[0] & DISCHARGING) > 0), 
                ((this.BatteryStatus[1] & DISCHARGING) > 0)};
            this.FullyCharged = new[]{((this.BatteryStatus[0] & FULLY_CHARGED) > 0), 
                ((this.BatteryStatus[1] & FULLY_CHARGED) > 0)};
            this.FullyDischarged = new[]{((this.BatteryStatus[0] & FULLY_DISCHARGED) > 0), 
                ((this.BatteryStatus[1] & FULLY_DISCHARGED) > 0)};
        }
        
        /// <summary>
        /// With no alarm, reports "Discharging" if either battery's Discharging flag is set, else
        /// "Charging", followed by the mean charge. Example: charges 81 and 90 with neither battery
        /// discharging give "Charging - 85.5".
        /// </summary>
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
           

            if (!this.HasAlarm)
            {
                builder.Append(
                    string.Format("{0} - {1}",
                        !this.Discharging.Aggregate(false, (prod, next) => prod | next) ? "Charging" : "Discharging",
                        this.BatteryCharge.Average()));
            }else{
                // With any alarm, reports both raw status words in decimal instead of the charge
                // summary.
                builder.AppendFormat("Error - {0}/{1}", this.BatteryStatus[0], this.BatteryStatus[1]);
            }

            return builder.ToString();
        }
    }
}
