namespace A
{
    using System.Reflection;
    using System.Windows.Media;
    using DocumentFormat.OpenXml;
    using ImageGear.Formats.Office.OpenXml.Renderer;

    /// <summary>
    /// Helpers for VML attributes. Colours are parsed by the renderer's Extensions, which holds the
    /// same VML parsing under readable names.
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
        /// Parses a VML colour; null when it can't be read.
        /// </summary>
        public static Color? F(string vmlColor)
        {
            return Extensions.GetColor(vmlColor);
        }
    }
}
