/*
 * Configures a six-field colon-separated entry control of two uppercase hex digits each with
 * leading zeros, and returns the fields as bytes through IByteArraryControl.
 */
using System;
using System.Windows.Forms;

namespace TestFlexFieldControl
{
    class MACAddressControl : FlexFieldControlLib.FlexFieldControl, IByteArraryControl
    {       
 
        public MACAddressControl()
            : base()
        {
            FieldCount = 6;

            SetMaxLength(2);
            SetSeparatorText(":");
            SetSeparatorText(0, String.Empty);
            SetSeparatorText(FieldCount, String.Empty);
            SetValueFormat(FlexFieldControlLib.ValueFormat.FIXED_WIDTH_HEX);
            SetLeadingZeros(true);
            SetCasing(CharacterCasing.Upper);

            KeyEventArgs k = new KeyEventArgs(Keys.OemSemicolon);
            AddCedeFocusKey(k);
            Size = MinimumSize;
        }

        public byte[] GetAddressBytes()
        {
            byte[] a = new byte[FieldCount];
            try
            {
                for (int i = 0; i < FieldCount; i++)
                {
                    // Parses in base 16, so "1A" becomes 26 and "FF" becomes 255. Any field that
                    // Convert.ToByte rejects makes the method return null.
                    a[i] = Convert.ToByte(GetFieldText(i), 16);
                }
            }
            catch
            {
                return null;
            }
            return a;
        }

        /// <summary>
        /// Forwards the interface's Visible to the control's own Visible property.
        /// </summary>
        bool IByteArraryControl.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
