namespace Fenmelin.SolreNix_System
{
  using System;

  ///<summary>
  ///  Reference Object to the Fenmelin DAC5618A for work with Iv Systems
  ///</summary>
  public class Dac5618A
  {
    private const float Vref = 2.5f;

    private const ushort MaxCode = 4095;

    ///<summary>
    ///  Converts from voltage to DAC Code
    ///</summary>
    ///<param name="vOut"> </param>
    ///<returns></returns>
    public ushort GetVoltageCode(float vOut)
    {
      // Scales over a 0–5 V span into 12 bits: 2.5 V gives 2048. Inputs of 8 V or more overflow
      // Int16 and throw; negative inputs wrap to large codes and are clamped to 4095.
      ushort r = (ushort)Convert.ToInt16((float)(4096 * vOut) / 5);
      return r > MaxCode ? MaxCode : r;
    }

    ///<summary>
    ///  Converts from DAC code to voltage
    ///</summary>
    ///<param name="vCode"> </param>
    ///<returns> </returns>
    public double GetVoltage(ushort vCode)
    {
      // Code 0 gives +250, 2048 gives 0 and 4095 gives about -249.9: the output is offset by 2.5
      // V, inverted and multiplied by 100.
      double voltage = ((vCode * (2 * Vref)) / 4096d);
      voltage -= 2.5;
      return -1 * (voltage * 100);
    }
  }
}
