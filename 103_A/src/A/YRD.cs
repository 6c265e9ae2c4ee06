using System.Windows;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// The base of the paint servers: D gives the brush that paints an area. E finds the server a
	/// paint's URI ("#id") names in a document: a pattern (XME); the gradients have no paint
	/// server class in any file.
	/// </summary>
	internal abstract class YRD
	{
		public abstract Brush D(Rect bounds, UCE context);

		public static YRD E(YEE document, string uri)
		{
			int hash = uri == null ? -1 : uri.IndexOf('#');
			VFE pattern = hash < 0 ? null : document.GetElementById(uri.Substring(hash + 1)) as VFE;
			return pattern == null ? null : new XME(pattern);
		}
	}
}
