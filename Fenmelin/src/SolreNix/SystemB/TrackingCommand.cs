/*
 * Packs tracking parameters into the 27-byte argument block shared by the voltage and Voc tracking
 * commands. The values come either one by one or from a TrackingCommandParameterSet.
 */
using System;
using System.Linq;
using System.Text;

namespace SolreNix.SystemB
{
	class TrackingCommandParameterSet
	{
        public int Channel;
		public ushort UpdateInterval;
        public ushort SampleInterval;
        public ushort IvInterval;
        public byte IntegOpts;
        public float IvStart;
        public float IvStop;
        public float IvStep;
        public float IvCompSink;
        public float IvCompSource;
        public float GuessValue;
	}
	class TrackingCommand:UdpCommand
	{
		public TrackingCommand(SystemCommand cmd, TrackingCommandParameterSet set)
            :this(set.Channel, cmd,set.UpdateInterval, set.SampleInterval, set.IvInterval, 
                set.IntegOpts, set.IvStart, set.IvStop, set.IvStep, 
                set.IvCompSink, set.IvCompSource, set.GuessValue)
		{
		}
        /// <summary>
        /// Layout, with multi-byte values high byte first: 0-1 IV interval, 2-3 update interval,
        /// 4-5 sample interval, 6 integration options, and 7-10 start, 11-14 stop and 15-18 step as
        /// floats. Then 19-20 sink and 21-22 source compliance as 16-bit values from MakeDiscrete,
        /// and 23-26 the guess as a float.
        /// </summary>
        public TrackingCommand(int channel, SystemCommand cmd,ushort updateInterval, ushort sampleInterval, ushort IVinterval, 
            byte IntegOpts,float IVstart, float IVstop, float IVstep,
            float IVcompSink, float IVcompSource, float guess  ):base(channel, cmd)
		{

            CommandArguments = new byte[27];
            Byte[] bytes = new byte[4];

            UIntToArray(IVinterval, ref CommandArguments, 0);


			UIntToArray(updateInterval, ref CommandArguments, 2);


			UIntToArray(sampleInterval, ref CommandArguments, 4);

            CommandArguments[6] = IntegOpts;

            bytes = BitConverter.GetBytes(IVstart);
            Array.Reverse(bytes);
            for (int j = 0; j < 4; j++)
            {
                CommandArguments[7 + j] = bytes[j];
            }

            bytes = BitConverter.GetBytes(IVstop);
            Array.Reverse(bytes);
            for (int j = 0; j < 4; j++)
            {
                CommandArguments[11 + j] = bytes[j];
            }

            bytes = BitConverter.GetBytes(IVstep);
            Array.Reverse(bytes);
            for (int j = 0; j < 4; j++)
            {
                CommandArguments[15 + j] = bytes[j];
            }

            bytes = BitConverter.GetBytes(IVcompSink);
            Array.Reverse(bytes);
            for (int j = 0; j < 2; j++)
			{
                CommandArguments[19 + j] = bytes[j];

			}
            // Bytes 19 and 20 end up holding the low 16 bits of this value, high byte first.
            uint discreteValue = Fenmelin.RecipeDownloadForm.MakeDiscrete(0, 20, 16, IVcompSink);
            UIntToArray(discreteValue, ref CommandArguments, 19);

            discreteValue = Fenmelin.RecipeDownloadForm.MakeDiscrete(0, 20, 16, IVcompSource);
            UIntToArray(discreteValue, ref CommandArguments, 21);

            bytes = BitConverter.GetBytes(guess);
            Array.Reverse(bytes);
            for (int j = 0; j < 4; j++)
            {
                CommandArguments[j+23] = bytes[j];
            }
		}
	}
}
