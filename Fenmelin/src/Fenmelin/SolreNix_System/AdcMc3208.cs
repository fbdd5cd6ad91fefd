namespace Fenmelin.SolreNix_System
{
  ///<summary>
  ///  State Object for reading a 12 bit ADC.
  ///</summary>
  public class AdcMc3208
  {
    private float _vref = 5.0f;

    public float GetVoltage(ushort vCode)
    {
      // 12-bit code: 2048 gives half of Vref; the result is capped at Vref.
      float v = ((_vref * vCode) / 4096);
      if (v > _vref)
      {
        v = _vref;
      }

      return v;
    }

    public void SetVref(float vIn)
      {
        _vref = vIn;
      }
  }
}
