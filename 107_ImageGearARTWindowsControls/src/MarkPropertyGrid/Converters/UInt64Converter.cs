/*
 * Parses and formats 64-bit unsigned integers for BaseNumberConverter by culture, by
 * NumberFormatInfo or in a given radix, and formats them with "G".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	internal class UInt64Converter : BaseNumberConverter
	{
		internal override object FromString(string value, CultureInfo culture)
		{
			return UInt64.Parse(value, culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo)
		{
			// NumberStyles.Integer allows a leading sign, but any negative value other than zero,
			// such as "-1", throws OverflowException.
			return UInt64.Parse(value, NumberStyles.Integer, formatInfo);
		}

		internal override object FromString(string value, int radix)
		{
			return Convert.ToUInt64(value, radix);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo)
		{
			return ((UInt64)value).ToString("G", formatInfo);
		}

		internal override Type TargetType
		{
			get { return typeof(ulong); }
		}
	}
}
