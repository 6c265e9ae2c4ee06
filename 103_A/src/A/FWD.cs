using System.Windows;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// A font asked for or found (KZD.B): G its family, H weight, I style, J stretch; F tells that
	/// no font was found.
	/// </summary>
	internal sealed class FWD
	{
		public FWD(FontFamily family, FontWeight weight, FontStyle style, FontStretch stretch)
		{
			this.G = family;
			this.H = weight;
			this.I = style;
			this.J = stretch;
			this.F = family == null;
		}

		public bool F { get; private set; }

		public FontFamily G { get; private set; }

		public FontWeight H { get; private set; }

		public FontStyle I { get; private set; }

		public FontStretch J { get; private set; }
	}
}
