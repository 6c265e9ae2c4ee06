/*
 * Parses and formats decimal values for BaseNumberConverter, and reports through AllowHex that
 * hexadecimal input does not apply to this type.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	internal class DecimalConverter : BaseNumberConverter
	{
		internal override object FromString(string value, CultureInfo culture)
		{
			return decimal.Parse(value, culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo)
		{
			// NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding white
			// space, but no thousands separators; with a "." decimal separator, "1.5E2" parses to
			// 150 and "1,000" fails.
			return decimal.Parse(value, NumberStyles.Float, formatInfo);
		}

		internal override object FromString(string value, int radix)
		{
			// The radix argument is not used; the text is read with the current culture's number
			// format.
			return Convert.ToDecimal(value, CultureInfo.CurrentCulture);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo)
		{
			return ((decimal)value).ToString("G", formatInfo);
		}

		internal override bool AllowHex
		{
			get { return false; }
		}

		internal override Type TargetType
		{
			get { return typeof(decimal); }
		}
	}
}
