/*
 * Converts trimmed strings to TimeSpan with TimeSpan.Parse. A FormatException is replaced by a new
 * one with the default message, other parse errors propagate, and non-string values go to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	internal class TimeSpanConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string text = ((string)value).Trim();
				try
				{
					return TimeSpan.Parse(text);
				}
				catch (FormatException)
				{
					throw new FormatException();
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
