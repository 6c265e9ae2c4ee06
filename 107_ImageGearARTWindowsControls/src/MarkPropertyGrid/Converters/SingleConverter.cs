/*
 * Supplies float parsing and formatting for BaseNumberConverter. AllowHex is false, and the radix
 * overload ignores its radix and parses with the current culture instead. Output uses the
 * round-trip R format, so parsing the text back gives the same float.
 */
using System;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	internal class SingleConverter : BaseNumberConverter
	{
		#region Internal Methods

		internal override object FromString(string value, CultureInfo culture)
		{
			return float.Parse(value, culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo)
		{
			return float.Parse(value, NumberStyles.Float, formatInfo);
		}

		internal override object FromString(string value, int radix)
		{
			return Convert.ToSingle(value, CultureInfo.CurrentCulture);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo)
		{
			return ((float)value).ToString("R", formatInfo);
		}

		#endregion

		#region Internal Properties

		internal override bool AllowHex
		{
			get
			{
				return false;
			}
		}

		internal override Type TargetType
		{
			get
			{
				return typeof(float);
			}
		}

		#endregion
	}
}
