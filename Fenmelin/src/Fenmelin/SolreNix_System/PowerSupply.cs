namespace Fenmelin.SolreNix_System
{
  ///<summary>
  ///  Class to represent the Fenmelin Iv System Power Supplies
  ///</summary>
  public class PowerSupply
  {
    private readonly Dac5618A _dac = new Dac5618A();
    private const float PositiveRail = 100.0f;
    private const float Headroom = 1.0f;
    private const ushort ChannelAOffset = 0xC000;


    public void ConfigureSupplies(float minVoltage, float maxVoltage, bool ramping, IvSystemModelEnum model,
                                  out ushort dacCode, out byte psEnableCode)
    {
      // Bit 0 (negative supply) is always set, whatever minVoltage is.
      psEnableCode = 0x01;
      if (minVoltage > 0)
      {
        psEnableCode = 0x01;
      }

      float voltage = maxVoltage;
      // This bit is NO LONGER DEPRECATED as of firmware version 1.8

      if (ramping)
      {
        // Ramping adds 1 V above the requested maximum.
        voltage += Headroom;
      }

      // Bit 1 enables the positive supply and is always set.
      psEnableCode += 2;

      // Always turn on the negative supply larger than 100V
      if (voltage > PositiveRail)
      {
        // Above 100 V, bit 2 enables the extra supply for Iv100 or when not ramping; the DAC then
        // only covers the part above 100 V.
        if (model == IvSystemModelEnum.Iv100 || !ramping)
        {
          psEnableCode += 4;
        }
        if (ramping)
        {
          dacCode = (ushort)(_dac.GetVoltageCode(0) + ChannelAOffset);
          return;
        }
        else
        {
          voltage -= PositiveRail;
        }
      }

      // Maps 0–100 V onto 0–5 V DAC input; for example, 50 V gives 2.5 V.
      voltage = (5.0f * (voltage / PositiveRail));

      // check the extrema... For some reason, GetVoltageCode is ignoring 
      // 2.5...
      if ((voltage <= 2.5f) && (voltage > 2.3f))
        voltage = 2.3f;

      // 0xC000 sets the top command bits, which select DAC channel A.
      dacCode = (ushort)(_dac.GetVoltageCode(voltage) + ChannelAOffset);
    }
  }
}
