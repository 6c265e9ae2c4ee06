namespace A
{
    using System.Reflection;
    using System.Windows.Media;
    using DocumentFormat.OpenXml;
    using ImageGear.Formats.Office.OpenXml.Renderer;

    /// <summary>
    /// Helpers for VML attributes. Shape types, formulas, dash patterns, fractions and colours are
    /// read by the renderer's Extensions, which holds the same VML parsing under readable names.
    /// </summary>
    internal static class ZZC
    {
        /// <summary>
        /// Returns the value of the attribute with the given XML name (such as "style" or
        /// "coordsize"), read through the element property that the schema maps to that name. Null
        /// when the element is null, has no such attribute, or the value is not a simple type.
        /// </summary>
        public static OpenXmlSimpleType A(OpenXmlElement element, string attributeName)
        {
            if (element == null)
            {
                return null;
            }

            foreach (PropertyInfo property in element.GetType().GetProperties())
            {
                SchemaAttrAttribute schema = property.GetCustomAttribute<SchemaAttrAttribute>();
                if (schema != null && schema.Tag == attributeName && property.CanRead)
                {
                    return property.GetValue(element, null) as OpenXmlSimpleType;
                }
            }

            return null;
        }

        /// <summary>
        /// The shape type the element's type attribute names among its siblings; null when none.
        /// </summary>
        public static DocumentFormat.OpenXml.Vml.Shapetype B(OpenXmlElement element)
        {
            return element.GetShapeType();
        }

        /// <summary>
        /// The formulas of the element's first formulas child, evaluated in the given attributes'
        /// context; null when it has none.
        /// </summary>
        public static PDD C(OpenXmlElement element, EJD context)
        {
            return element.GetFormulas(context);
        }

        /// <summary>
        /// The dash pattern of a VML stroke in stroke widths, from its dashstyle: one of VML's named
        /// styles or a list of numbers. Null for a solid, unset or unreadable style.
        /// </summary>
        public static double[] D(DocumentFormat.OpenXml.Vml.Stroke stroke)
        {
            string style = stroke.DashStyle != null ? stroke.DashStyle.Value : null;
            if (string.IsNullOrEmpty(style))
            {
                return null;
            }

            switch (style.Trim().ToLowerInvariant())
            {
                case "solid": return null;
                case "shortdash": return new double[] { 3, 1 };
                case "shortdot": return new double[] { 1, 1 };
                case "shortdashdot": return new double[] { 3, 1, 1, 1 };
                case "shortdashdotdot": return new double[] { 3, 1, 1, 1, 1, 1 };
                case "dot": return new double[] { 1, 3 };
                case "dash": return new double[] { 4, 3 };
                case "longdash": return new double[] { 8, 3 };
                case "dashdot": return new double[] { 4, 3, 1, 3 };
                case "longdashdot": return new double[] { 8, 3, 1, 3 };
                case "longdashdotdot": return new double[] { 8, 3, 1, 3, 1, 3 };
            }

            string[] parts = style.Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            double[] dashes = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dashes[i]))
                {
                    return null;
                }
            }

            return dashes;
        }

        /// <summary>
        /// Scales a dash pattern by the stroke width, in place.
        /// </summary>
        public static double[] E(double[] dashes, double width)
        {
            return Extensions.ScaleCoordinates(dashes, width);
        }

        /// <summary>
        /// Parses a VML fraction (a percentage, a fixed-point value or a plain number) into [-1, 1].
        /// </summary>
        public static double G(string value, double defaultValue)
        {
            return Extensions.ParseFixed(value, defaultValue);
        }

        /// <summary>
        /// Parses a VML fraction that can't be negative, such as an opacity; 1 when it is unset.
        /// </summary>
        public static double H(string value)
        {
            return Extensions.ParseFixedPositiveOnly(value);
        }

        /// <summary>
        /// Parses a VML colour; null when it can't be read.
        /// </summary>
        public static Color? F(string vmlColor)
        {
            return Extensions.GetColor(vmlColor);
        }
    }
}
