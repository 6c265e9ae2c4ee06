using System.Text;

namespace ImageGear.Formats.IPTC
{
	/// <summary>
	/// The character sets of IPTC text datasets that are not Unicode.
	/// </summary>
	internal static class ImGearXAlpha
	{
		/// <summary>The DOS Latin-1 code page (850).</summary>
		internal static readonly Encoding CP850 = Encoding.GetEncoding(850);
	}
}
