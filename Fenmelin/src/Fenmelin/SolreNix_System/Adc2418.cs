namespace Fenmelin.SolreNix_System
{
  using System;

  ///<summary>
  ///  A 24 bit ADC used on IV Systems starting at Firmware version 1.3.4
  ///</summary>
  public class Adc2418
  {
    private float _vref = 2.5f;

    public float GetVoltage(uint vCode)
      {
        // Discard the top two and bottom six bits
        vCode &= 0x3FFFFFC0;
        vCode >>= 6;

        // the formula goes like this ((2*Vref*Code)/2^24) - Vref
        double voltage = ((uint)((_vref*2)*vCode))/(Math.Pow(2, 24));
        voltage -= _vref;

        // Calibrate reference cell board measurement...
        if (voltage > 1.25)
        {
          voltage -= 1.25;
        }

        return (float)voltage;
      }

    public void SetVref(float vIn)
      {
        _vref = vIn;
      }

    public uint GetCode(float vIn)
      {
        // Offsets by Vref, scales with 2^23 and aligns to the bit position used by GetVoltage.
        return (uint)(((vIn + _vref) * 8388608f) / _vref) << 6;
      }
  }
}
