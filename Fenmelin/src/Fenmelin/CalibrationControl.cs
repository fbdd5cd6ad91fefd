/*
 * Shows and edits one two-point calibration as four text boxes under a group box titled with the
 * location's name, arranged in an ADC value column and a physical value column. Values come in
 * through SetCalibration, either from the location's default or from an XML calibration node. They
 * go out through GetCalibration, which toXml also uses, so a calibration is written only when all
 * four fields hold numbers. Formatting and parsing always use the invariant culture, so text
 * written on one machine reads back the same on another.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Fenmelin
{
    /// <summary>
    /// Editor for one two-point calibration: the ADC (measured) and physical (true) value of its
    /// low and high point, for the location it is made for.
    /// </summary>
    public class CalibrationControl : UserControl
    {
        /// <summary>
        /// Fixed at construction; it is stamped on every calibration GetCalibration returns and
        /// named in the XML.
        /// </summary>
        public readonly CalibrationLocation CalibrationLocation;
        public readonly Label LabelAdcValue = new Label { Text = "ADC Value", Location = new Point(50, 16), AutoSize = true };
        public readonly Label LabelPhysicalValue = new Label { Text = "Physical Value", Location = new Point(150, 16), AutoSize = true };

        private readonly TextBox _measuredLow = new TextBox(), _truthLow = new TextBox(), _measuredHigh = new TextBox(), _truthHigh = new TextBox();

        public CalibrationControl(CalibrationLocation location)
        {
            CalibrationLocation = location;
            var group = new GroupBox { Text = location.Name, Dock = DockStyle.Fill };
            group.Controls.Add(LabelAdcValue);
            group.Controls.Add(LabelPhysicalValue);
            // The rows sit at y 36 and 62, below the header labels at y 16. The boxes start at x
            // 50 and 150, the same x as the two headers, so each column lines up.
            AddRow(group, "Low", 36, _measuredLow, _truthLow);
            AddRow(group, "High", 62, _measuredHigh, _truthHigh);
            Controls.Add(group);
            Size = new Size(260, 92);
        }

        private static void AddRow(GroupBox group, string name, int y, TextBox measured, TextBox truth)
        {
            group.Controls.Add(new Label { Text = name, Location = new Point(6, y + 3), AutoSize = true });
            measured.SetBounds(50, y, 95, 20);
            truth.SetBounds(150, y, 95, 20);
            group.Controls.Add(measured);
            group.Controls.Add(truth);
        }

        public void ClearFields()
        {
            _measuredLow.Text = _truthLow.Text = _measuredHigh.Text = _truthHigh.Text = "";
        }

        /// <summary>The nominal calibration of the location; locations without one are left alone.</summary>
        public void SetDefaultCalibration()
        {
            TwoPointCalibration calibration = TwoPointCalibration.GetDefaultCalibration(CalibrationLocation);
            if (calibration != null) SetCalibration(calibration);
        }

        public void SetCalibration(TwoPointCalibration calibration)
        {
            _measuredLow.Text = Format(calibration.LowPoint.MeasuredValue);
            _truthLow.Text = Format(calibration.LowPoint.TruthValue);
            _measuredHigh.Text = Format(calibration.HighPoint.MeasuredValue);
            _truthHigh.Text = Format(calibration.HighPoint.TruthValue);
        }

        /// <summary>The calibration in the fields, or null when a field does not hold a number.</summary>
        public TwoPointCalibration GetCalibration()
        {
            double measuredLow, truthLow, measuredHigh, truthHigh;
            // Stops at the first field that does not parse, for example "1,5" or an empty box,
            // because invariant parsing accepts only a dot as the decimal separator.
            if (!Parse(_measuredLow, out measuredLow) || !Parse(_truthLow, out truthLow) || !Parse(_measuredHigh, out measuredHigh) || !Parse(_truthHigh, out truthHigh))
                return null;
            return new TwoPointCalibration(measuredLow, truthLow, measuredHigh, truthHigh) { MemoryLocation = CalibrationLocation };
        }

        /// <summary>Appends a calibration element for this location when the fields hold one.</summary>
        public void toXml(StringBuilder xml)
        {
            TwoPointCalibration c = GetCalibration();
            if (c == null) return;
            // Round-trip formatting keeps every digit, so loadFromXml gets back the same doubles.
            xml.AppendFormat(CultureInfo.InvariantCulture, "\r\n  <calibration location=\"{0}\" measured_low=\"{1}\" truth_low=\"{2}\" measured_high=\"{3}\" truth_high=\"{4}\" />",
                CalibrationLocation.Name, Format(c.LowPoint.MeasuredValue), Format(c.LowPoint.TruthValue), Format(c.HighPoint.MeasuredValue), Format(c.HighPoint.TruthValue));
        }

        public void loadFromXml(XmlNode node)
        {
            // A missing attribute or text that is not an invariant number throws. Because all four
            // values are read before SetCalibration is called, the fields then stay as they were.
            // The location attribute is not read here.
            Func<string, double> value = name => double.Parse(node.Attributes[name].InnerText, CultureInfo.InvariantCulture);
            SetCalibration(new TwoPointCalibration(value("measured_low"), value("truth_low"), value("measured_high"), value("truth_high")));
        }

        private static string Format(double value)
        {
            // "R" gives the shortest text that parses back to the same double, so 0.1 stays "0.1".
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static bool Parse(TextBox box, out double value)
        {
            // NumberStyles.Float allows surrounding spaces, a sign, a decimal point and an
            // exponent, but no thousands separators.
            return double.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
