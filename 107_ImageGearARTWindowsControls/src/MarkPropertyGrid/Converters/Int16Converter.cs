/*
 * Parses and formats 16-bit signed integers for BaseNumberConverter; the culture and
 * NumberFormatInfo overloads throw OverflowException outside -32768 to 32767.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	/// <summary>
	/// Converter handling short values.
	/// </summary>
	internal class Int16Converter : BaseNumberConverter
	{

		internal override object FromString(string value, CultureInfo culture)
		{
			return Int16.Parse(value, culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo)
		{
			return Int16.Parse(value, NumberStyles.Integer, formatInfo);
		}

		internal override object FromString(string value, int radix)
		{
			// In base 16 the digits are read as a two's-complement bit pattern, so "FFFF" gives -1
			// instead of overflowing.
			return Convert.ToInt16(value, radix);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo)
		{
			return ((Int16)value).ToString("G", formatInfo);
		}

		internal override Type TargetType
		{
			get { return typeof(short); }
		}
	}
}
