namespace Fenmelin.SolreNix_System
{
  ///<summary>
  ///  This adc is 16 bit wide voltage measurements from a UDP Test Station.  Note that this part is bi-polar and returns signed values.
  ///</summary>
  public class Adc7856
  {
    private float _vref = 5.03f;

    public float GetVoltage(ushort vCode)
    {
      // Full scale is 65536 codes, as in GetCode.
      return (((_vref * (short)vCode) / 65536));
    }

    public void SetVref(float vIn)
      {
        _vref = vIn;
      }

    public ushort GetCode(float vIn)
      {
        return (ushort)((vIn * 65536) / _vref);
      }
  }
}
