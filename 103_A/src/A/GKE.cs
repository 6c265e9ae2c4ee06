using System.Windows;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// Draws the runs of a vertical text: one character under the other, centred on the start
	/// point's x, which moves down by each character's height.
	/// </summary>
	internal sealed class GKE : XZD
	{
		public GKE(CAE element, IEE renderer) : base(element, renderer)
		{
		}

		public override void K(YZD element, ref Point position, string text, double size, ELE layout)
		{
			this.L(element, ref position, text, size, layout);
		}

		public override void L(YZD element, ref Point position, string text, double size, ELE layout)
		{
			if (this.E == null || string.IsNullOrEmpty(text))
			{
				return;
			}
			double fontSize = X(element);
			foreach (char character in text)
			{
				FormattedText formatted = this.Format(element, character.ToString(), fontSize);
				this.E.DrawText(formatted, new Point(position.X + size - formatted.WidthIncludingTrailingWhitespace / 2, position.Y));
				position.Y += formatted.Height;
			}
		}
	}
}
