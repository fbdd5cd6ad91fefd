namespace SolreNix.SystemB
{
    /// <summary>
    /// Makes every channel load its calibrations from non-volatile memory again.
    /// </summary>
    public class ReloadCalibrationCommand : UdpCommand
    {
        public ReloadCalibrationCommand()
            : base(255, SystemCommand.NVMCAL_RELOAD)
        {
        }
    }
}
