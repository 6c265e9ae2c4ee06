/*
 * Supplies sbyte parsing and formatting for BaseNumberConverter. Text is parsed by culture, by
 * number format with integer style, or in a radix through Convert.ToSByte, which accepts only 2,
 * 8, 10 or 16. Values are written with the general G format.
 */
using System;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	internal class SByteConverter : BaseNumberConverter
	{
		#region Internal Methods

		internal override object FromString(string value, CultureInfo culture)
		{
			return sbyte.Parse(value, culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo)
		{
			return sbyte.Parse(value, NumberStyles.Integer, formatInfo);
		}

		internal override object FromString(string value, int radix)
		{
			return Convert.ToSByte(value, radix);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo)
		{
			return ((sbyte)value).ToString("G", formatInfo);
		}

		#endregion

		#region Internal Properties

		internal override Type TargetType
		{
			get
			{
				return typeof(sbyte);
			}
		}

		#endregion
	}
}
