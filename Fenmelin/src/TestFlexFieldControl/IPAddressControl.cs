/*
 * Provides a four-field dotted entry control, each field up to three characters and limited to
 * 0-255, that can return its contents as bytes through IByteArraryControl.
 */
using System;
using System.Windows.Forms;

namespace TestFlexFieldControl
{
    public class IPAddressControl : FlexFieldControlLib.FlexFieldControl, IByteArraryControl
    {
        public IPAddressControl()
            : base()
        {
            FieldCount = 4;

            SetMaxLength(3);
            SetSeparatorText(".");
            SetSeparatorText(0, String.Empty);
            SetSeparatorText(FieldCount, String.Empty);
            SetRange(0, 255);

            KeyEventArgs k = new KeyEventArgs(Keys.OemPeriod);
            AddCedeFocusKey(k);
            k = new KeyEventArgs(Keys.Decimal);
            AddCedeFocusKey(k);
            Size = MinimumSize;
        }

        /// <summary>
        /// Parses each field as a decimal byte. If any field fails because it is not a number or is
        /// above 255, the whole result is null rather than a partial array.
        /// </summary>
        public byte[] GetAddressBytes()
        {
            byte[] a = new byte[FieldCount];
            try
            {
                for (int i = 0; i < FieldCount; i++)
                {
                    a[i] = Convert.ToByte(GetFieldText(i));
                }
            }
            catch
            {
                return null;
            }
            return a;
        }

        /// <summary>
        /// Runs the same parse as GetAddressBytes and discards the values, so true here means
        /// GetAddressBytes returns a full array for the same field text.
        /// </summary>
        public bool isValid()
        {
            try
            {
                for (int i = 0; i < FieldCount; i++)
                {
                    Convert.ToByte(GetFieldText(i));
                }
            }catch{
                return false;
            }
            return true;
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
