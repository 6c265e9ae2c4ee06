using System.Globalization;

namespace A
{
	/// <summary>
	/// Number text of the SVG engine: G tidies a value before it is read, H reads a number the way
	/// SVG writes it (a point as decimal separator, whatever the culture).
	/// </summary>
	internal static class YFE
	{
		public static string G(string text)
		{
			return text == null ? string.Empty : text.Trim();
		}

		public static double H(string text)
		{
			return double.Parse(G(text), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
