/*
 * Parses and formats doubles for the mark property grid, with hex input disabled.
 */
using System;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
    /// <summary>
    /// Converter class to convert Double type values.
    /// </summary>
    internal class DoubleConverter : BaseNumberConverter
    {
        public DoubleConverter()
        {

        }
        #region Overrided methods

        internal override object FromString(string value, CultureInfo culture)
        {
            // The default styles allow thousands separators: under en-US, "1,000.5" gives 1000.5.
            return Double.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            // NumberStyles.Float allows no thousands separator: with invariant info, "1,000"
            // throws FormatException while "1.5e3" gives 1500.
            return Double.Parse(value, NumberStyles.Float, formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            // The radix is ignored and the current culture is used.
            return Convert.ToDouble(value, CultureInfo.CurrentCulture);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // G gives the shortest general form, so 1500.0 prints as 1500.
            return ((double)value).ToString("G", formatInfo);
        }

        #endregion

        #region Overrided properties

        internal override bool AllowHex
        {
            get { return false; }
        }

        internal override Type TargetType
        {
            get { return typeof(double); }
        }
        #endregion
    }

}
