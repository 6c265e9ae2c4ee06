/*
 * Supplies byte parsing and formatting to BaseNumberConverter, parsing by culture, by
 * NumberFormatInfo with integer style, or in a given radix, and formatting with the general "G"
 * format.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	/// <summary>
	/// Converter handling byte values.
	/// </summary>
	internal class ByteConverter : BaseNumberConverter
	{
		internal override object FromString(string value, CultureInfo culture)
		{
			return Byte.Parse(value, culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo)
		{
			return Byte.Parse(value, NumberStyles.Integer, formatInfo);
		}

		internal override object FromString(string value, int radix)
		{
			// Convert.ToByte accepts radix 2, 8, 10 or 16; "FF" in base 16 gives 255, while "100"
			// in base 16 is 256 and throws OverflowException.
			return Convert.ToByte(value, radix);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo)
		{
			return ((Byte)value).ToString("G", formatInfo);
		}

		internal override Type TargetType
		{
			get { return typeof(byte); }
		}
	}
}
