/*
 * Shows one channel's internal readings and lets the user toggle its PV connection. The Refresh
 * handler reads the board's part number and the channel's readings, then formats each value
 * through printInternalReading, which uses the part's range, format and units for the four scaled
 * I/V values. The two toggle buttons invert the PvConnect register's parity, briefly switching the
 * device out of Automatic mode, then re-read it through readConnectionState. Every device access
 * runs inside HandleRdeAction and goes through ft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenmelin;
using Fenmelin.Modbus;
using System.Threading;
    
namespace Fenmelin.RDE_Client
{
public partial class InternalReadingsControl : Rde300Control
    {
        #region Constructors

        public InternalReadingsControl(Rde300Client client, int channel)
            :base(client, channel)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Internal Readings Read Event Handler.
        /// </summary>
        private void Internal_Readings_Read_Button_Click(object sender, EventArgs e)
        {
            HandleRdeAction(() => {
                // The part number is read from channel 0, not Channel, and only its first 9
                // characters are kept, e.g. a 12-character string becomes its 9-character prefix;
                // a null result stays null and leads to plain formatting.
                var rdePartNumber = ft.ReadRegister<string>(0,Rde300Registers.RegisterAddress.PcbaPn);
                if(rdePartNumber != null){
                    rdePartNumber = rdePartNumber.Substring(0, rdePartNumber.Length > 9 ? 9 : rdePartNumber.Length);
                }
                    #region Read
                RdeInternalReadings data = ft.ReadInternalReadings(Channel);
                // Only the four scaled I/V boxes carry a channel key; raw boxes and the RTD scaled
                // box get null, so printInternalReading shows them as plain "0.000" numbers.
                var values = new Dictionary<TextBox, Tuple<float, string>>
                {
                    { TB_I0_Scaled, new Tuple<float,string>(data.I0.PhysicalValue,"I0") },
                    { TB_I0_Raw, new Tuple<float,string>(data.I0.RawVoltage,null) },
                    { TB_I1_Scaled, new Tuple<float,string>(data.I1.PhysicalValue, "I1") },
                    { TB_I1_Raw, new Tuple<float,string>(data.I1.RawVoltage,null) },
                    { TB_V0_Scaled, new Tuple<float,string>(data.V0.PhysicalValue, "V0") },
                    { TB_V0_Raw, new Tuple<float,string>(data.V0.RawVoltage,null) },
                    { TB_V1_Scaled, new Tuple<float,string>(data.V1.PhysicalValue, "V1") },
                    { TB_V1_Raw, new Tuple<float,string>(data.V1.RawVoltage,null) },
                    { TB_RTD_Scaled, new Tuple<float,string>(data.RTD.PhysicalValue,null) },
                    { TB_RTD_Raw, new Tuple<float,string>(data.RTD.RawVoltage,null) },
                };
                values.Keys.ToList().ForEach(s => {
                    s.Text = printInternalReading(rdePartNumber,values[s]);
                });
                    #endregion
            });
            // Runs after the read block so the connection label is refreshed on every click, even
            // if the readings block did not finish.
            readConnectionState();
        }

        #endregion

        private string printInternalReading(string partNumber, Tuple<float,string> value){
            var formatString = "0.000";
            Label scaleLabel = null;
            switch(value.Item2){
                case "V0":
                    scaleLabel = labelScaleV0;
                    break;
                case "V1":
                    scaleLabel = labelScaleV1;
                    break;
                case "I0":
                    scaleLabel = label_ScaledI0;
                    break;
                case "I1":
                    scaleLabel = label_ScaledI1;
                    break;
            }
            // Unknown parts and unkeyed values skip range checks, units and multiplier.
            if(!Rde300PartTypes.IsKnown(partNumber)||value.Item2 == null){
                return value.Item1.ToString(formatString);
            }
            
            var maxValue = Rde300PartTypes.GetRange(partNumber, Channel, value.Item2);
            if(double.IsNaN(maxValue)){
                return "N/A";
            }
            // Allows 1% headroom: with a range of 10, readings up to just under 10.1 are shown
            // scaled, and 10.1 or more prints "Out of Range".
            var overChannelTolerance = maxValue * 1.01f;
            var printingInfo = Rde300PartTypes.GetFormatAndUnits(partNumber,Channel,value.Item2);
            // The units label is updated before the range check, so it changes even when the value
            // prints "Out of Range".
            if(scaleLabel!=null&&!string.IsNullOrWhiteSpace(printingInfo.Units)){
                scaleLabel.Text = printingInfo.Units;
            }
            return !(value.Item1 >= overChannelTolerance) ? (value.Item1*printingInfo.Multiplier).ToString(printingInfo.Format) : "Out of Range";
        }

        private void buttonToggleFast_Click(object sender, EventArgs e)
        {
            HandleRdeAction(()=>{
                var mode = ft.ReadSystemMode();
                // PvConnect is written only outside Automatic mode, so the mode is switched to
                // Engineering here and restored in the finally block, even when the write throws.
                if(mode == RDE.RDEMode.Automatic){
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                }
                try{
                    var connectionState = readConnectionState();
                
                    // Writing 1 when the register is even (shown as short) makes it odd (open),
                    // and 0 does the reverse; the slow toggle does the same with 3 and 2.
                    ft.WriteRegister(Channel,Rde300Registers.RegisterAddress.PvConnect,(connectionState)?(ushort)1:(ushort)0);
                    Thread.Sleep(100);
                    readConnectionState();
                }finally{
                    if(mode == RDE.RDEMode.Automatic){
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                }
            });
        }

        private void buttonToggleSlow_Click(object sender, EventArgs e)
        {
            HandleRdeAction(()=>{
                var mode = ft.ReadSystemMode();
                if(mode == RDE.RDEMode.Automatic){
                    ft.SetSystemMode(RDE.RDEMode.Engineering);
                }
                try{
                    var connectionState = readConnectionState();
                    ft.WriteRegister(Channel,Rde300Registers.RegisterAddress.PvConnect,(connectionState)?(ushort)3:(ushort)2);
                    // The slow toggle waits 1000 ms instead of 100 ms before re-reading the state.
                    Thread.Sleep(1000);
                    readConnectionState();
                }finally{
                    if(mode == RDE.RDEMode.Automatic){
                        ft.SetSystemMode(RDE.RDEMode.Automatic);
                    }
                }
            });
        }

        private bool readConnectionState(){
            var connected = false;
            HandleRdeAction(()=>{
                // An even register value counts as connected (Short Circuit), an odd value as Open
                // Circuit; connected stays false unless this assignment runs.
                connected = ((ushort)ft.ReadRegister(Channel,Rde300Registers.RegisterAddress.PvConnect))%2==0; 
                labelPvConnectionState.Text = (connected)?"Short Circuit":"Open Circuit";

            });
            return connected;
        }
    }
}
