using System.Windows;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// The base of the paint servers (gradients and patterns): D gives the brush that paints an
	/// area. E finds the server a paint's URI names in a document; the paint server elements have
	/// no classes in any file (the pattern brush XME waits for one), so it finds none.
	/// </summary>
	internal abstract class YRD
	{
		public abstract Brush D(Rect bounds, UCE context);

		public static YRD E(YEE document, string uri)
		{
			return null;
		}
	}
}
