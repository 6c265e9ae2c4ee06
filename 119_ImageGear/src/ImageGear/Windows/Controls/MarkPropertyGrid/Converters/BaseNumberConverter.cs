using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
	/// <summary>
	/// Base of the number converters: text is read in hexadecimal when it starts with "0x" or "#"
	/// and the type allows it, else with the culture's number format.
	/// </summary>
	internal abstract class BaseNumberConverter : TypeConverter
	{
		internal virtual bool AllowHex
		{
			get { return true; }
		}

		internal abstract Type TargetType { get; }

		internal abstract object FromString(string value, int radix);

		internal abstract object FromString(string value, NumberFormatInfo formatInfo);

		internal abstract object FromString(string value, CultureInfo culture);

		internal abstract string ToString(object value, NumberFormatInfo formatInfo);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			text = text.Trim();
			if (AllowHex && text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				return FromString(text.Substring(2), 16);
			}
			if (AllowHex && text.StartsWith("#"))
			{
				return FromString(text.Substring(1), 16);
			}
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			return FromString(text, (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo)));
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && TargetType.IsInstanceOfType(value))
			{
				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}
				return ToString(value, (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo)));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
