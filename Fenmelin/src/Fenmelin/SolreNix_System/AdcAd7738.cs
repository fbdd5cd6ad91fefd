namespace Fenmelin.SolreNix_System
{
  /// <summary>
  /// Adc object for the AD7738
  /// </summary>
  public class AdcAd7738
  {
    private float _vref = 2.5f;
    private double _enob = 0x01000000; // Default 24 bit enob

    public float GetVoltage(uint vCode)
    {
      // 1. Find out if we are measuring the 
      // top or bottom of the range... 
      byte cmd = (byte) ((vCode >> 24));

      int bottompm = (int) (cmd & 0x02);
      int sign = (int) (cmd & 0x01);

      vCode &= 0x00FFFFFF;

      double vResult;

      if (sign == 0)
      {
        // Bottom of the range
        vResult = ((uint)(_vref*2*vCode)/_enob);
        vResult -= _vref;
      }
      else
      {
        // bottompm is either 0 or 2.
        if (bottompm == 2)
        {
          vResult = ((uint)(_vref*2*(0x01000000 - vCode))/_enob);
          vResult += _vref;
          vResult = -vResult;
        }
        else
        {
          vResult = ((uint)(_vref*2*(vCode + 1))/_enob);
          vResult += _vref;
        }
      }

      return (float) (vResult);
    }

    /// <summary>
    /// Returns a voltage depending on the reading size reguested, negating the need for three different GetVoltages
    /// </summary>
    /// <param name="vCode">The code returned by the ADC.</param>
    /// <param name="readingSize">The size of the reading to be returned (ie 16 bit, 24bit, etc)</param>
    /// <returns></returns>
    public float GetVoltage(uint vCode, int readingSize)
    {
      // Converts over a 16-bit span and then restores the 24-bit default; the reading size
      // argument is ignored.
      _enob = 65535;
      float result = GetVoltage(vCode);
      _enob = 0x01000000;
      return result;
    }

    public void SetVref(float vIn)
      {
        _vref = vIn;
      }

    public uint GetCode(float vIn)
      {
        _enob = 65535;
        // Uses the 16-bit span: 0 V gives (2.5*65535)/5 = 32767.
        uint outValue = (uint)((vIn + _vref)*_enob/(_vref*2));
        _enob = 0x01000000;
        return outValue;
      }
  }
}
