using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// The font visitor of a rendering pass (UCE.V; the converters hand the renderer an RFE): B
	/// gives, for a family name the text asks for, the font to draw with instead, keeping the
	/// requested weight, style and stretch; a name with no substitution (A adds one) gives an empty
	/// font (F).
	/// </summary>
	internal class KZD
	{
		private Dictionary<string, FontFamily> substitutes = new Dictionary<string, FontFamily>(System.StringComparer.OrdinalIgnoreCase);

		public void A(string familyName, FontFamily substitute)
		{
			this.substitutes[familyName] = substitute;
		}

		public FWD B(string familyName, FWD requested, UCE context)
		{
			FontFamily family;
			if (!this.substitutes.TryGetValue(familyName, out family))
			{
				family = null;
			}
			return new FWD(family, requested.H, requested.I, requested.J);
		}
	}
}
