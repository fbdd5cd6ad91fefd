// Stand-in for the outside FlexFieldControlLib library: a row of short fields between
// separators (used for IP and MAC address entry), with the members the project calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace FlexFieldControlLib
{
    public enum ValueFormat
    {
        DECIMAL,
        FIXED_WIDTH_HEX
    }

    public class FlexFieldControl : UserControl
    {
        private readonly List<TextBox> _fields = new List<TextBox>();
        private readonly List<Label> _separators = new List<Label>();
        private readonly List<Keys> _cedeFocusKeys = new List<Keys>();
        private int _maxLength = 3, _rangeLow, _rangeHigh = 255;
        private ValueFormat _format;
        private bool _leadingZeros, _readOnly;
        private CharacterCasing _casing = CharacterCasing.Normal;

        /// <summary>
        /// These two properties are stored but never read in this stub, so Tab and the control's
        /// height behave as in a plain UserControl, unlike the library, where AllowInternalTab lets
        /// Tab move between the fields and AutoHeight sizes the height to the font.
        /// </summary>
        public bool AllowInternalTab { get; set; }
        public bool AutoHeight { get; set; }

        public FlexFieldControl()
        {
            BackColor = SystemColors.Window;
            FieldCount = 3;
        }

        public int FieldCount
        {
            get { return _fields.Count; }
            set
            {
                // set again to the count it has (as a designer does after the constructor), it
                // keeps the fields and the separators set since
                if (value == _fields.Count) return;
                Controls.Clear();
                _fields.Clear();
                _separators.Clear();
                for (int i = 0; i <= value; i++)
                {
                    _separators.Add(new Label { Text = i == 0 || i == value ? "" : ".", BackColor = Color.Transparent });
                    if (i == value) break;
                    var field = new TextBox { BorderStyle = BorderStyle.None, TextAlign = HorizontalAlignment.Center, MaxLength = _maxLength, CharacterCasing = _casing, ReadOnly = _readOnly };
                    field.KeyDown += FieldKeyDown;
                    field.Leave += (s, e) => Normalize((TextBox)s);
                    _fields.Add(field);
                }
                LayoutFields();
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; foreach (TextBox f in _fields) f.ReadOnly = value; }
        }

        public override string Text
        {
            get
            {
                var text = new System.Text.StringBuilder();
                for (int i = 0; i < _fields.Count; i++) text.Append(_separators[i].Text).Append(_fields[i].Text);
                return text.Append(_separators.Count > 0 ? _separators[_separators.Count - 1].Text : "").ToString();
            }
            set
            {
                char[] separators = _separators.Skip(1).Take(_fields.Count - 1).SelectMany(s => s.Text).Distinct().ToArray();
                string[] parts = (value ?? "").Split(separators.Length > 0 ? separators : new[] { '.' });
                for (int i = 0; i < _fields.Count; i++) _fields[i].Text = i < parts.Length ? parts[i] : "";
            }
        }

        public void SetMaxLength(int length)
        {
            _maxLength = length;
            foreach (TextBox f in _fields) f.MaxLength = length;
            LayoutFields();
        }

        public void SetSeparatorText(string text)
        {
            foreach (Label s in _separators) s.Text = text;
            LayoutFields();
        }

        public void SetSeparatorText(int index, string text)
        {
            _separators[index].Text = text;
            LayoutFields();
        }

        public void SetRange(int low, int high)
        {
            _rangeLow = low;
            _rangeHigh = high;
        }

        public void SetValueFormat(ValueFormat format)
        {
            _format = format;
        }

        public void SetLeadingZeros(bool leadingZeros)
        {
            _leadingZeros = leadingZeros;
        }

        public void SetCasing(CharacterCasing casing)
        {
            _casing = casing;
            foreach (TextBox f in _fields) f.CharacterCasing = casing;
        }

        /// <summary>A key that, typed in a field, moves on to the next one.</summary>
        public void AddCedeFocusKey(KeyEventArgs key)
        {
            _cedeFocusKeys.Add(key.KeyCode);
        }

        public string GetFieldText(int index)
        {
            return _fields[index].Text;
        }

        private void FieldKeyDown(object sender, KeyEventArgs e)
        {
            if (!_cedeFocusKeys.Contains(e.KeyCode)) return;
            e.SuppressKeyPress = true;
            int next = _fields.IndexOf((TextBox)sender) + 1;
            if (next < _fields.Count) _fields[next].Focus();
        }

        /// <summary>Clamps a decimal field into the range and pads hex fields when asked.</summary>
        private void Normalize(TextBox field)
        {
            if (field.Text.Length == 0) return;
            NumberStyles style = _format == ValueFormat.FIXED_WIDTH_HEX ? NumberStyles.HexNumber : NumberStyles.Integer;
            int value;
            if (!int.TryParse(field.Text, style, CultureInfo.InvariantCulture, out value)) return;
            if (_format == ValueFormat.DECIMAL) value = Math.Max(_rangeLow, Math.Min(_rangeHigh, value));
            string text = _format == ValueFormat.FIXED_WIDTH_HEX ? value.ToString("X") : value.ToString(CultureInfo.InvariantCulture);
            if (_leadingZeros) text = text.PadLeft(_maxLength, '0');
            field.Text = _casing == CharacterCasing.Lower ? text.ToLowerInvariant() : text;
        }

        private int Measure(string text)
        {
            return text.Length == 0 ? 0 : TextRenderer.MeasureText(text, Font, Size.Empty, TextFormatFlags.NoPadding).Width;
        }

        private void LayoutFields()
        {
            SuspendLayout();
            Controls.Clear();
            int x = 2, fieldWidth = Measure(new string('0', _maxLength)) + 4;
            for (int i = 0; i < _separators.Count; i++)
            {
                Label separator = _separators[i];
                separator.Location = new Point(x, 3);
                Controls.Add(separator);
                separator.AutoSize = false;
                separator.Size = new Size(Measure(separator.Text), Font.Height);
                x += separator.Width;
                if (i == _fields.Count) break;
                _fields[i].SetBounds(x, 3, fieldWidth, Font.Height);
                Controls.Add(_fields[i]);
                x += fieldWidth;
            }
            MinimumSize = new Size(x + 4, Font.Height + 8);
            ResumeLayout();
        }
    }
}
