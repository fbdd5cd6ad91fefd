/*
 * Configures an eight-field colon-separated entry control with four lowercase hex digits per field
 * shown with leading zeros, and adds the semicolon key as a cede-focus key. Unlike the other
 * address controls, it offers no byte conversion.
 */
using System;
using FlexFieldControlLib;
using System.Windows.Forms;

namespace TestFlexFieldControl
{
    class IPv6AddressControl : FlexFieldControlLib.FlexFieldControl
    {
        public IPv6AddressControl()
            : base()
        {
            FieldCount = 8;

            SetMaxLength(4);
            SetSeparatorText(":");
            SetSeparatorText(0, String.Empty);
            SetSeparatorText(FieldCount, String.Empty);
            SetValueFormat(FlexFieldControlLib.ValueFormat.FIXED_WIDTH_HEX);
            SetLeadingZeros(true);
            SetCasing(CharacterCasing.Lower);

            KeyEventArgs k = new KeyEventArgs(Keys.OemSemicolon);
            AddCedeFocusKey(k);
            Size = MinimumSize;
        }
    }
}
