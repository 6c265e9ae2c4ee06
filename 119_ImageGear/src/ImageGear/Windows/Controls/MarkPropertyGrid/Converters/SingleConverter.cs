/*
 * Converts property-grid text to and from float values for the number-converter base, parsing by
 * culture or number format and printing in round-trip form.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Windows;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
    class SingleConverter : BaseNumberConverter
    {
        public SingleConverter()
            : base()
        { }

        internal override object FromString(string value, CultureInfo culture)
        {
            // Parsing follows the culture's number format; text that is not a number throws
            // FormatException.
            return float.Parse(value, culture);
        }
        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            return float.Parse(value, NumberStyles.Float, formatInfo);
        }
        internal override object FromString(string value, int radix)
        {
            // Currently only base 10 (Decimal) is supported.
            return System.Convert.ToSingle(value, CultureInfo.CurrentCulture);

        }
        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // The unboxing cast needs a boxed float; a boxed double or int throws
            // InvalidCastException.
            float val = (float)value;
            // The "R" format gives the shortest string that parses back to the same value. For
            // example, 1.5f gives "1.5".
            return val.ToString("R", formatInfo);
        }
        internal override bool AllowHex
        {
            get { return false; }
        }
        internal override Type TargetType
        {
            get { return typeof(float); }
        }
    }
}
