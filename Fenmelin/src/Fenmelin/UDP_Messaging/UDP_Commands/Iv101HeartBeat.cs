/*
 * Decodes an IV heartbeat payload into the base Heartbeat fields: a mode byte at offset 1, sense
 * voltage and current as floats at offsets 2 and 6, and temperature through a shared parser. It
 * also reads the next update type at offset 16 and an integer countdown at offset 17.
 */
using System;
using SolreNix.SystemB;

namespace Fenmelin.UDP_Messaging.UDP_Commands
{
	public class Iv101HeartBeat : Heartbeat
	{
		protected override void ParseData(Byte[] data, int channel)
		{
			base.Mode = (IvSystemMode)data[1];
			this.SenseVoltage = GetFloat(data, 2);
			this.SenseCurrent = GetFloat(data, 6);
			this.TcReading = SolreNix.SystemB.ReadTemperatureCommand.ParseHeartbeatTemperature(data);
			// Voltage and current should be within a valid range or we ignore it.
			if (this.SenseVoltage < -300 || this.SenseVoltage > 300) this.SenseVoltage = 0;
			if (this.SenseCurrent < -30 || this.SenseCurrent > 30) this.SenseCurrent = 0;
			// These reads come after the range checks and are independent of them.
			this.NextUpdateType = (TrackingMode)data[16];
			this.TimeUntilNextUpdateSeconds = GetInt(data, 17);
		}
	}
}
