/*
 * Opens the RDE engineering window through RdeEngineeringTests.WithWindow and checks two things it
 * shows of the simulator. The first is the MAC address in the network settings dialog. The second
 * is whether the IV fit label of channel 2 agrees with the points that channel plots.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Fenmelin.RDE_Client;
using Fenmelin.RDE_Client.AddressControls;
using Xunit;
using ZedGraph;
using Label = System.Windows.Forms.Label;
using static Fenmelin.Tests.RdeEngineeringTests;
using static Fenmelin.Tests.WindowDriver;

namespace Fenmelin.Tests
{
    /// <summary>What the RDE engineering window shows of the simulator: its MAC address and a channel's IV curve.</summary>
    public class RdeWindowTests
    {
        [Fact]
        public void NetworkSettingsDialogShowsTheMacAddressOfTheDevice()
        {
            WithWindow("INTERNAL_MODE_KEY_PLACEHOLDER", (window, client) =>
            {
                string current = null, edited = null;
                // The handler is registered before the click that opens the dialog. It copies both
                // address fields and then cancels, so nothing is written to the device.
                Answer<NetworkSettings>(dialog =>
                {
                    current = Find<Control>(dialog, "MACAddressControl_CurrentAddress").Text;
                    edited = Find<Control>(dialog, "MACAddressControl_NewMACAddress").Text;
                    Find<Button>(dialog, "Button_Cancel").PerformClick();
                });
                Click(Page<RdeNetworkSettingsControl>(window), "buttonUpdate");
                Assert.Equal("0A:F4:45:01:15:16", current);
                // The new-address field is expected to start out equal to the current address.
                Assert.Equal(current, edited);
            });
        }

        [Fact]
        public void IvCurveFitOfChannelTwoDescribesThePlottedPoints()
        {
            WithWindow(null, (window, client) =>
            {
                IvSweepControl sweep = Page<IvSweepControl>(All<TabPage>(window).Single(p => p.Text == "Channel 2"));
                IPointList points = All<ZedGraphControl>(sweep).Single().GraphPane.CurveList["Current"].Points;
                // Pulls Isc, Voc and Pmax out of the fit label's text.
                Match fit = Regex.Match(All<Label>(sweep).First(l => l.Text.StartsWith("IV fit")).Text, @"Isc ([\d.]+) A\s+Voc ([\d.]+) V.*Pmax ([\d.]+) W");
                double isc = double.Parse(fit.Groups[1].Value), voc = double.Parse(fit.Groups[2].Value), pmax = double.Parse(fit.Groups[3].Value);
                // Precision 1 compares the values after rounding to one decimal place; Isc should
                // match the current at the first plotted point.
                Assert.Equal(points[0].Y, isc, 1);
                // Pmax should match the largest product of voltage and current over the plotted
                // points.
                Assert.Equal(Enumerable.Range(0, points.Count).Max(i => points[i].X * points[i].Y), pmax, 1);
                // Voc must lie within the voltage range spanned by the plotted points.
                Assert.InRange(voc, points[0].X, points[points.Count - 1].X);
            });
        }
    }
}
