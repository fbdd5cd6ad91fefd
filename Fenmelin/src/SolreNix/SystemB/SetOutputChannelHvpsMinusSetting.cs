/*
 * Builds the command that sets an output channel's negative high-voltage supply option, sent as
 * one argument byte.
 */
namespace SolreNix.SystemB
{
    class SetOutputChannelHvpsMinusSetting : UdpCommand
    {

        /// <summary>
        /// The enum's ordinal is sent, so Negative4 becomes 0 and Negative22 becomes 1.
        /// </summary>
        public SetOutputChannelHvpsMinusSetting(int channel, HvpsMinusValue setting) : this(channel, (int)setting)
        {
        }

        public SetOutputChannelHvpsMinusSetting(int channel, int setting)
            : base(channel, SystemCommand.SET_OUTPUT_CHANNEL_HVPSM)
        {

            CommandArguments = new byte[1];
            CommandArguments[0] = (byte)setting;
        }

        public enum HvpsMinusValue{Negative4,Negative22}

    }
}
