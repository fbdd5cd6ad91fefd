/*
 * Plain data holders with public fields and no behavior: one recipe step with its temperature
 * range and ramp timing, one intensity sensor's latest readings, and per-ballast arrays of power,
 * status, error and on/enabled flags.
 */
using System;

namespace Fenmelin.PLC
{
	public class RecipeTask
	{
		public int postRampDuration;
		public int rampDuration;
		public short order;
		public short taskId;
		public string taskName;
		public string lightprofile;
		public short startTemp;
		public short endTemp;
		public bool isRamp;
		public short setpointTolerance;
		public float? UvAccumulation;  //UV accumulation per hour
	}

	public class IntensitySensor
	{
		public int Id;
		public float IntensityReading;
		public float RawTemperatureReading;
		public DateTime? LastChange;
	}

	public class BallastState
	{
		public short[] Power;
		public float[] CalibratedPower;
		public byte[] Status;
		public byte[] Error;
		public bool[] Enabled;
		public bool[] On;
	}
}
