using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
   /// <summary>
   /// Creates a <see cref="TypeConverter"/> for type <see cref="Char"/>.
   /// </summary>
   internal class CharConverter : TypeConverter
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="CharConverter"/> class.
      /// </summary>
      public CharConverter()
      {
      }

      /// <summary>
      /// Returns whether this converter can convert an object of one type to the type of this converter, using the specified context.
      /// </summary>
      /// <param name="context">Supplies context.</param>
      /// <param name="sourceType">Supplies source type.</param>
      /// <returns><see langword="true"/> if the converter supports the conversion, otherwise <see langword="false"/>.</returns>
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
         return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
      }

      /// <summary>
      /// Converts the specified value to an object of the type of this converter, using the specified context.
      /// </summary>
      /// <param name="context">Supplies context.</param>
      /// <param name="culture">Supplies culture.</param>
      /// <param name="value">Supplies value.</param>
      /// <returns>Converted value.</returns>
      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         string str;
         if (!(value is string))
         {
            return base.ConvertFrom(context, culture, value);
         }
         str = (string)value;
         // Trimming applies only to strings longer than one character. A lone space therefore
         // converts to ' ' rather than '\0', "  a " becomes 'a', and an all-blank string such as "
         // " becomes '\0'.
         if (str.Length > 1)
         {
            str = str.Trim();
         }
         if ((str != null) && (str.Length > 0))
         {
            // After trimming, more than one character is rejected with FormatException, for
            // example "ab".
            if (str.Length != 1)
            {
               throw new FormatException();
            }
            return str[0];
         }
         // Empty input maps to '\0', and ConvertTo turns that back into an empty string, so the
         // two round-trip.
         return '\0';
      }

      /// <summary>
      /// Converts the specified value object to the specified type.
      /// </summary>
      /// <param name="context">Supplies context.</param>
      /// <param name="culture">Supplies culture.</param>
      /// <param name="value">Supplies value.</param>
      /// <param name="destinationType">Supplies destinated type.</param>
      /// <returns>Converted value.</returns>
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         if (destinationType == typeof(string) && value is char)
         {
            // since we're treating \0 as empty for the BindingControl,
            // we need to do the same here:
            if ((char)value == '\0') return "";
         }

         return base.ConvertTo(context, culture, value, destinationType);
      }
   }
}
