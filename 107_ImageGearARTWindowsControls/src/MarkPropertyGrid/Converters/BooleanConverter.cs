using System;
using System.ComponentModel;
using System.Globalization;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
    /// <summary>
    /// Converts strings into boolean values.
    /// </summary>
    class BooleanConverter : System.ComponentModel.TypeConverter
    {

        #region Public Overrides
        /// <summary>
        /// Determines if the converter can handle the provided types.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">The type to convert.</param>
        /// <returns>True if the conversion can be handled, otherwise false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) 
                || base.CanConvertFrom(context, sourceType);
        }

		/// <summary>
		/// Converts the provided value to the specified type.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="culture">The culture.</param>
		/// <param name="value">The value to be converted.</param>
		/// <returns>The converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
   
            if(value is string)
            {
                // Spaces around the text are trimmed, so " True " parses. bool.Parse ignores case.
                string input = ((string)value).Trim();

                try
                {
                    return bool.Parse(input);
                }
                catch (FormatException ex)
                {
                    // The error names the untrimmed input and keeps the parse error as the inner
                    // exception.
                    throw (new FormatException(string.Format("Unable to convert {0} - {1}", (string)value, "Boolean"), ex));
                }
            }
            // Input that is not a string goes to the base TypeConverter, which throws for types it
            // cannot convert.
            return base.ConvertFrom(context, culture, value);
        }
       
        #endregion
    }
}
