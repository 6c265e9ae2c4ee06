using System.Windows.Media;

namespace A
{
	/// <summary>
	/// Turns a colour of the SVG engine into a WPF colour; null when a component is not a number.
	/// </summary>
	internal static class LYD
	{
		public static Color? A(XWD color)
		{
			byte red;
			byte green;
			byte blue;
			if (byte.TryParse(color.D.EB, out red) && byte.TryParse(color.E.EB, out green) && byte.TryParse(color.F.EB, out blue))
			{
				return Color.FromRgb(red, green, blue);
			}
			return null;
		}
	}
}
