using System;
using System.Globalization;
using System.ComponentModel;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
   /// <summary>
   /// Creates a <see cref="TypeConverter"/> for type <see cref="Guid"/>.
   /// </summary>
   internal class GuidConverter : TypeConverter
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="GuidConverter"/> class.
      /// </summary>
      public GuidConverter()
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
         // Strings are always accepted as a source; every other type defers to the base
         // TypeConverter.
         if (sourceType != typeof(string))
            return base.CanConvertFrom(context, sourceType);
         else
            return true;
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
         // Surrounding whitespace is trimmed before parsing, so padded input is accepted. Text in
         // no GUID format makes the Guid constructor throw FormatException. Non-string values,
         // including null, go to the base converter.
         if (value is string)
            return new Guid(((string)value).Trim());

         return base.ConvertFrom(context, culture, value);
      }
   }
}
