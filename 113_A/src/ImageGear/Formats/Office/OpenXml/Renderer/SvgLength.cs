using System.Globalization;

namespace ImageGear.Formats.Office.OpenXml.Renderer
{
    /// <summary>
    /// A length of the SVG the pages are built in, written from its caller (the transform reader
    /// AAD): the number a length begins with, in user units, a unit after it left aside.
    /// </summary>
    internal static class SvgLength
    {
        /// <summary>
        /// The number that begins the text: "12.5" and "12.5px" both give 12.5, "-3e2" gives -300;
        /// text that begins with no number throws a FormatException.
        /// </summary>
        public static double Parse(string text)
        {
            string value = text.Trim();
            int end = 0;
            while (end < value.Length && (char.IsDigit(value[end]) || value[end] == '.' || value[end] == '-' || value[end] == '+' ||
                ((value[end] == 'e' || value[end] == 'E') && end > 0 && end + 1 < value.Length && (char.IsDigit(value[end + 1]) || value[end + 1] == '-' || value[end + 1] == '+'))))
            {
                end++;
            }

            return double.Parse(value.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
