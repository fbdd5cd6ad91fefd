/*
 * Builds the voltage sweep command for a channel and parses its replies into 9-byte measurement
 * points. The timeout is chosen from the number of steps and the integration option. ParseResponse
 * reads the reassembled reply from CommandResponse and drops points whose voltage is too high,
 * while ParseIvDataFromDataGram reads one datagram as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolreNix.SystemB
{
    class VoltageRampCommand : UdpCommand
    {
        private const int IvDataPointLength = 9;
        private const int CommandOverheadInMilliseconds = 5000;
        public VoltageRampCommand(int channel, float start, float stop, float step, float currentCompliance,
            IntegrationOption integrationOption, byte isLightIvCurve=1)
            : base(channel, SystemCommand.SET_V_RAMP)
        {
            // Layout: 0-3 start, 4-7 stop, 8-11 step, 12 integration option, 13-16 current
            // compliance and 17 the light flag. The floats are big-endian on a little-endian host.
            CommandArguments = new byte[18];

            for (int i = 0; i < 4; i++)
            {
                CommandArguments[0 + i] = BitConverter.GetBytes(start)[3 - i];
                CommandArguments[4 + i] = BitConverter.GetBytes(stop)[3 - i];
                CommandArguments[8 + i] = BitConverter.GetBytes(step)[3 - i];
                CommandArguments[13 + i] = BitConverter.GetBytes(currentCompliance)[3 - i];
            }
            CommandArguments[12] = (byte)integrationOption;
            CommandArguments[17] = isLightIvCurve;


            int integOptionTime = 100;

            switch (integrationOption)
            {
                case IntegrationOption.ThirteenMillisec:
                    integOptionTime = 130;
                    break;
                case IntegrationOption.SixPointFiveMillisec:
                    integOptionTime = 65;
                    break;
                case IntegrationOption.SeventeenPlusMillisecs:
                    integOptionTime = 170;
                    break;
                case IntegrationOption.OneHundredSixtyMillisec:
                    integOptionTime = 1600;
                    break;
            }

            TimeoutInMilliseconds = (int)Math.Abs((stop - start) / step * integOptionTime) + CommandOverheadInMilliseconds;

            // The timeout in effect is 30000 ms. It rises to 60000 when the sweep has more than
            // 100 steps and to 120000 for the 160 ms option. For example, 0 to 1 V in 0.005 V
            // steps is 200 steps, giving 60000. A step of 0 gives an infinite count and so 60000.
            TimeoutInMilliseconds = 30000;

            if (Math.Abs((stop - start) / step) > 100) 
            {
                // for now we are just hard coding and ignoring the calculated timeout value
                TimeoutInMilliseconds = 60000;
            }

            if (integrationOption == IntegrationOption.OneHundredSixtyMillisec)
            {
                TimeoutInMilliseconds = 120000;
            }

            NumberOfAttmempts = 1;
        }

        /// <summary>
        /// Converts the one-based channel to zero-based and uses SinkingLimit as the current
        /// compliance. The light flag is 1 when lights are on, otherwise 0.
        /// </summary>
        public VoltageRampCommand(Fenmelin.UI.IvChannelExecuteSweepEventArgs args):
            this(args.OneBasedChannel-1, args.ParameterSet.StartVoltage,args.ParameterSet.StopVoltage,args.ParameterSet.StepSize,
            args.ParameterSet.SinkingLimit,(IntegrationOption)args.ParameterSet.MeasurementTime, (byte)(args.ParameterSet.AreLightsOn? 1:0 ) )
        {
        }

        /// <summary>
        /// Splits the reassembled reply into 9-byte points and ignores a trailing partial point: 40
        /// bytes give 4 points and 4 leftover bytes. A response that is not Normal yields an empty
        /// list, and points whose Voltage is 50E3 or more are dropped.
        /// </summary>
        public static List<SolreNix.SystemB.Communication.Data.MeasurementPoint> ParseResponse(CommandResponse commandResponse)
        {

            var points = new List<SolreNix.SystemB.Communication.Data.MeasurementPoint>();
            byte[] responseData = commandResponse.GetResponseData();

            for (int i = 0; i < responseData.Length / IvDataPointLength; i++)
            {
                byte[] tempArray = new byte[IvDataPointLength];
                for (int j = 0; j < IvDataPointLength; j++)
                {
                    tempArray[j] = responseData[j+(IvDataPointLength*i)];
                }

                var point = new SolreNix.SystemB.Communication.Data.MeasurementPoint(tempArray);
				//prevent garbage data from being tracked
				if (point.Voltage < 50E3)
				{
					points.Add(point);
				}
                
            }
            return points;
        }

        /// <summary>
        /// Applies the same split to a single datagram's payload, without the voltage filter.
        /// </summary>
        public static List<SolreNix.SystemB.Communication.Data.MeasurementPoint> ParseIvDataFromDataGram(SolreNix.SystemB.Communication.Data.CommandDatagram datagram)
        {
            var points = new List<SolreNix.SystemB.Communication.Data.MeasurementPoint>();
            byte[] responseData = datagram.GetData();

            for (int i = 0; i < responseData.Length / IvDataPointLength; i++)
            {
                byte[] tempArray = new byte[IvDataPointLength];
                for (int j = 0; j < IvDataPointLength; j++)
                {
                    tempArray[j] = responseData[j + (IvDataPointLength * i)];
                }

                var point = new SolreNix.SystemB.Communication.Data.MeasurementPoint(tempArray);
                
                points.Add(point);
                
            }
            return points;
        }
    }
}
