using Fenmelin.Calibration;
using Fenmelin.Database;

namespace Fenmelin.Agilent
{
    public partial class AgilentB2900
    {
        /// <summary>
        /// Sources a scale test point's external supply values: its current on a current scale,
        /// else its voltage, each with the other limit as compliance.
        /// </summary>
        public void SetSupply(BaseDb dl, ScaleTestPoint point)
        {
            SetSupply(OutputChannelScale.GetOutputChannelScaleType(dl, point.ScaleId).Equals("Current") ? "Current" : "Voltage",
                      point.ExternalPowerSupplyVoltageLimit.GetValueOrDefault(), point.ExternalPowerSupplyCurrentLimt.GetValueOrDefault());
        }
    }
}
