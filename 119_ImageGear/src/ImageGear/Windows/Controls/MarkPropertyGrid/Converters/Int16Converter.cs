/*
 * Parses and formats 16-bit integers for the property grid's number conversion, reading text by
 * culture, by explicit number format or by radix.
 */
using System;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
    internal class Int16Converter : BaseNumberConverter
    {
        public Int16Converter()
        {
        }

        internal override object FromString(string value, CultureInfo culture)
        {
            return Int16.Parse(value,culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            // NumberStyles.Integer accepts surrounding white space and a leading sign but no group
            // separators; text outside -32768 to 32767, such as "40000", throws OverflowException.
            return Int16.Parse(value, NumberStyles.Integer, formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            // Outside base 10 the text is read as two's complement, so "FFFF" in radix 16 gives
            // -1.
            return Convert.ToInt16(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // "G" writes plain digits with no group separators, e.g. 12345 gives "12345", so the
            // text can be parsed back.
            return ((Int16)value).ToString("G", formatInfo);
        }

        internal override Type TargetType
        {
            get { return typeof(Int16); }
        }

    }
}
