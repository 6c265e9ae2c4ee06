/*
 * Parses and formats byte values for the property grid by overriding the base number converter's
 * string conversions with Byte-specific calls.
 */
namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
    using System;
    using System.Windows;

    internal class ByteConverter : BaseNumberConverter
    {
        public ByteConverter() { }

        internal override object FromString(string value, System.Globalization.CultureInfo culture)
        {
            return Byte.Parse(value, culture);
        }

        internal override object FromString(string value, System.Globalization.NumberFormatInfo formatInfo)
        {
            return Byte.Parse(value, System.Globalization.NumberStyles.Integer, formatInfo);
        }

        /// <summary>
        /// Convert.ToByte accepts only radix 2, 8, 10 or 16 and throws when the text overflows a
        /// byte, such as "100" in radix 16.
        /// </summary>
        internal override object FromString(string value, int radix)
        {
            return Convert.ToByte(value, radix);
        }

        internal override string ToString(object value, System.Globalization.NumberFormatInfo formatInfo)
        {
            byte byteVal = (byte)value;
            // "N0" writes no decimals and uses the group separator from formatInfo; value must be
            // a boxed byte or the cast throws.
            return byteVal.ToString("N0", formatInfo);
        }

        internal override Type TargetType
        {
            get { return typeof(Byte); }
        }

        
    }
}
