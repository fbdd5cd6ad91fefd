/*
 * Builds an engineering voltage-sweep command. It takes the argument bytes laid out by
 * VoltageRampCommand, extends them to 23 bytes with the sourcing compliance and two scale bytes,
 * and switches the command code to SWEEP_ENG. The second constructor unpacks sweep event arguments
 * into the first.
 */
using System;
using System.Text;
using Fenmelin.UI;

namespace SolreNix.SystemB
{
    /// <summary>
    /// see IV_Lab_System_B_serial_protocol_version_16_20150718.docx for more information
    /// </summary>
    class EngineeringVoltageRampCommand : VoltageRampCommand
    {
        #region constructor
        public EngineeringVoltageRampCommand(Int32 channel, float start, float stop, float step, float sinkingCurrentCompliance, float sourcingCurrentCompliance, IntegrationOption integrationOption, Int32 vScale, Int32 iScale)
            : base(channel, start, stop, step, sinkingCurrentCompliance, integrationOption, (byte)1)
        {
            // Base arguments are copied to the front; bytes 17 to 22 are then set to the appended
            // fields.
            byte[] newArguments = new byte[23];
            // copy old arguments first, then add our new part
            for (int i = 0; i < CommandArguments.Length; i++)
            {
                newArguments[i] = CommandArguments[i];
            }
            
            // copy bytes for I measurement compliance
            for (int i = 0; i < 4; i++)
            {
                // Stores the float with its bytes reversed from BitConverter order, which on a
                // little-endian machine puts it big-endian in bytes 17 to 20.
                newArguments[17 + i] = BitConverter.GetBytes(sourcingCurrentCompliance)[3 - i];
            }

            newArguments[16 + 5] = (byte)vScale;
            newArguments[17 + 5] = (byte)iScale;
            
            CommandArguments = newArguments;
            SysCommand = (Byte)SystemCommand.SWEEP_ENG;
        }

        /// <summary>
        /// Converts the one-based channel to zero-based.
        /// </summary>
        public EngineeringVoltageRampCommand(IvChannelExecuteSweepEventArgs args)
            : this(args.OneBasedChannel - 1, args.ParameterSet.StartVoltage, args.ParameterSet.StopVoltage, args.ParameterSet.StepSize, args.ParameterSet.SinkingLimit, args.ParameterSet.SourcingLimit, (IntegrationOption)args.ParameterSet.MeasurementTime, args.ParameterSet.VoltageScale, args.ParameterSet.CurrentScale)
        {
        }

        #endregion
    }
}
