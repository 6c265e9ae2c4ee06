using System.Windows;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// Draws the runs of a horizontal text: each from its start point on the baseline, shifted by
	/// the text's dy and placed by its anchor; the start point moves on by the run's width.
	/// </summary>
	internal sealed class WGE : XZD
	{
		public WGE(CAE element, IEE renderer) : base(element, renderer)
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
			FormattedText formatted = this.Format(element, text, X(element));
			double width = formatted.WidthIncludingTrailingWhitespace;
			TextAlignment alignment = this.KB(element).D;
			double x = alignment == TextAlignment.Center ? position.X - width / 2 : (alignment == TextAlignment.Right ? position.X - width : position.X);
			this.E.DrawText(formatted, new Point(x, position.Y + size - formatted.Baseline));
			position.X = x + width;
		}
	}
}
