using System;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
    /// <summary>
    /// Provides methods for converting values.
    /// </summary>
    internal class Int32Converter : BaseNumberConverter
    {
        #region override methods

        internal override object FromString(string value, CultureInfo culture)
        {
            // Uses the culture's number format with default integer styles; invalid or
            // out-of-range text throws.
            return Int32.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            return Int32.Parse(value, NumberStyles.Integer, formatInfo);
        }

        /// <summary>
        /// Provides parsing value in specified radix.
        /// </summary>
        /// <param name="value">Integer value as string.</param>
        /// <param name="radix">Radix.</param>
        /// <returns>The result of parsing.</returns>
        internal override object FromString(string value, int radix)
        {
            // Radix must be 2, 8, 10 or 16, otherwise Convert.ToInt32 throws.
            return System.Convert.ToInt32(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // "G" gives the plain decimal form, e.g. 1234 stays "1234" with no group separators.
            return ((int)value).ToString("G", formatInfo);
        }

        #endregion

        internal override Type TargetType { get { return typeof(int); } }
    }
}
