using System;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
    /// <summary>
    /// Converter for ushort
    /// </summary>
    class UInt16Converter : BaseNumberConverter
    {
        #region Overridden methods
        /// <summary>
        /// Converts a string into a ushort using the specified culture info.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="culture">The culture info used in the conversion.</param>
        /// <returns>The converted value of type <b>ushort</b>.</returns>
        internal override object FromString(string value, CultureInfo culture)
        {
            // An empty string, text that is not a number, or a number outside 0 to 65535 throws,
            // as UInt16.Parse does.
            return UInt16.Parse(value, culture);
        }

        /// <summary>
        /// Converts a string into a ushort is using the specified number format information.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="formatInfo">The number format information used in the conversion.</param>
        /// <returns>The converted value of type <b>ushort</b>.</returns>
        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            // Only integer styles are accepted here, so "1.0" or "1,000" are rejected.
            return UInt16.Parse(value, NumberStyles.Integer, formatInfo);
        }

        /// <summary>
        /// Converts a string into a ushort by interpreting the base as int.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="radix">The number base used for the conversion.</param>
        /// <returns>The converted value of type <b>ushort</b>.</returns>
        internal override object FromString(string value, int radix)
        {
            // The radix must be 2, 8, 10 or 16. A value like "FFFF" in base 16 gives 65535.
            return Convert.ToUInt16(value, radix);
        }

        /// <summary>
        /// Converts a value into a string representation by using the specified number format information.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="formatInfo">The number format information to use.</param>
        /// <returns>A <b>string</b> representation of the value.</returns>
        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // The value must be a boxed ushort, or the cast throws.
            return ((ushort)value).ToString("G", formatInfo);
        }

        /// <summary>
        /// Gets the type of value this converter supports.
        /// </summary>
        internal override Type TargetType
        {
            get { return typeof(ushort); }
        }
        #endregion
    }
}
