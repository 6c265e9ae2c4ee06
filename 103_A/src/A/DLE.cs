using System.Windows;

namespace A
{
	/// <summary>
	/// The layout of a text element's runs (XZD.KB): D their alignment, from the text-anchor
	/// property (start, middle, end).
	/// </summary>
	internal sealed class DLE
	{
		public DLE(TextAlignment alignment)
		{
			this.D = alignment;
		}

		public TextAlignment D { get; private set; }
	}
}
