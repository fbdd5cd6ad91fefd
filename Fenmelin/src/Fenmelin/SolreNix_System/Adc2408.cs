namespace Fenmelin.SolreNix_System
{
  ///<summary>
  ///A 24 bit ADC used on IV Systems between 1.2.0 and 1.3.3  
  /// Firmware versions.
  ///</summary>
  public class Adc2408
  {
    private float _vref = 2.5f;

    public float GetVoltage(uint vcode)
    {
      // Bit 29 is the sign flag: a set bit gives a positive value, a clear bit a negative one.
      int neg = (int)((vcode >> 29) & 0x01);
      if (neg == 0)
      {
        neg = -1;
      }
      else
      {
        neg = 1;
      }

      vcode &= 0x0FFFFFF0;
      vcode >>= 4;
      // The product is divided as a float, so the result keeps the fractional part of the voltage.
      return _vref * vcode / 0x01000000u * neg;
    }

    public void SetVref(float vIn)
      {
        _vref = vIn;
      }

    public uint GetCode(float vIn)
      {
        return (uint)((vIn * 0x01000000) / _vref);
      }
  }
}
