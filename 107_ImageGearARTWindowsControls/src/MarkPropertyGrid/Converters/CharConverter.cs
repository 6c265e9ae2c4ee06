/*
 * Type converter for a char property in the mark property grid. It turns grid text into a single
 * character, with empty text meaning '\0', and shows '\0' as empty text.
 */
namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	using System;
	using System.ComponentModel;
	using System.Globalization;

	internal class CharConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
		}
		
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is String))
			{
				return base.ConvertFrom(context, culture, value);
			}

			string str = (string)value;
			// Trimming only happens for strings longer than one character, so a lone space stays
			// as ' ' while "  a " becomes 'a'.
			if (str.Length > 1)
			{
				str = str.Trim();
			}
            // Empty text, or text that trims to nothing such as "   ", becomes '\0'.
            if ((str == null) || (str.Length <= 0))
            {
                return '\0';
            }
            // Anything still longer than one character after trimming, such as "ab", is rejected.
            if (str.Length != 1)
            {
                throw new FormatException();
            }
            return str[0];
		}

		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// This is the reverse of the '\0' rule above, so a cleared value shows as an empty
			// cell.
			if (destinationType == typeof(string) && value is char && ((char)value) == '\0')
			{
				return "";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
