using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace A
{
	/// <summary>
	/// The base of the renderers of a text element's runs (IEE hands each run to one): I gives it
	/// the drawing context (E) and the pass (G) before the runs, J takes them back; K draws a run
	/// that stands alone, L one of several. F is the text element, D the font family it asks for.
	/// The static helpers read a text element: U the text of one of its nodes with its white space
	/// collapsed, V the text a tref refers to, W where the element places its text, X its font size;
	/// the protected ones its font and layout.
	/// </summary>
	internal abstract class XZD
	{
		private static readonly Regex Space = new Regex(@"\s+");

		protected string D;

		protected DrawingContext E;

		protected CAE F;

		protected UCE G;

		protected bool R;

		private IEE renderer;

		protected XZD(CAE element, IEE renderer)
		{
			this.F = element;
			this.renderer = renderer;
			this.D = element.DQ("font-family").Split(',')[0].Trim().Trim('\'', '"');
		}

		public void I(DrawingContext context, UCE pass)
		{
			this.E = context;
			this.G = pass;
		}

		public void J()
		{
			this.E = null;
			this.G = null;
		}

		public abstract void K(YZD element, ref Point position, string text, double size, ELE layout);

		public abstract void L(YZD element, ref Point position, string text, double size, ELE layout);

		public static string U(YZD element, XmlNode node)
		{
			return Space.Replace(node.Value ?? string.Empty, " ");
		}

		public static string V(YZD element)
		{
			GLE reference = element as GLE;
			XmlElement target = reference == null ? null : reference.TR;
			return target == null ? string.Empty : Space.Replace(target.InnerText, " ").Trim();
		}

		public static ELE W(YZD element, Point position)
		{
			double[] xs = Numbers(element.GetAttribute(YOE.B(1232)));
			double[] ys = Numbers(element.GetAttribute(YOE.B(1242)));
			double[] dxs = Numbers(element.GetAttribute("dx"));
			double[] dys = Numbers(element.GetAttribute("dy"));
			Point start = new Point(xs.Length > 0 ? xs[0] : position.X, ys.Length > 0 ? ys[0] : position.Y);
			if (dxs.Length > 0)
			{
				start.X += dxs[0];
			}
			return new ELE(start, dys.Length > 0 ? dys[0] : 0.0, xs, ys);
		}

		public static double X(YZD element)
		{
			if (element == null)
			{
				return 16.0;
			}
			string text = element.DQ("font-size").Trim();
			try
			{
				return text.Length == 0 ? 16.0 : new BBE(new ABE(text, true), "font-size", element).UB(VIE.F);
			}
			catch (SharpVectors.Dom.DomException)
			{
				return 16.0;
			}
		}

		private static double[] Numbers(string text)
		{
			List<double> numbers = new List<double>();
			foreach (string part in (text ?? string.Empty).Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				numbers.Add(new ABE(part, true).UserUnits);
			}
			return numbers.ToArray();
		}

		protected FontFamily JB(YZD element, double fontSize)
		{
			string family = element.DQ("font-family").Split(',')[0].Trim().Trim('\'', '"');
			return new FontFamily(family.Length == 0 ? "Arial" : family);
		}

		protected FontStyle GB(YZD element)
		{
			string style = element.DQ("font-style");
			return style == "italic" ? FontStyles.Italic : (style == "oblique" ? FontStyles.Oblique : FontStyles.Normal);
		}

		protected FontWeight DB(YZD element)
		{
			string weight = element.DQ("font-weight");
			int number;
			if (int.TryParse(weight, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number >= 1 && number <= 999)
			{
				return FontWeight.FromOpenTypeWeight(number);
			}
			return weight == "bold" || weight == "bolder" ? FontWeights.Bold : FontWeights.Normal;
		}

		protected FontStretch HB(YZD element)
		{
			string stretch = element.DQ("font-stretch");
			return stretch == "condensed" ? FontStretches.Condensed : (stretch == "expanded" ? FontStretches.Expanded : FontStretches.Normal);
		}

		protected DLE KB(YZD element)
		{
			string anchor = element.DQ("text-anchor");
			return new DLE(anchor == "middle" ? TextAlignment.Center : (anchor == "end" ? TextAlignment.Right : TextAlignment.Left));
		}

		protected TextDecorationCollection IB(YZD element)
		{
			string decoration = element.DQ("text-decoration");
			if (decoration.Contains("underline"))
			{
				return TextDecorations.Underline;
			}
			if (decoration.Contains("line-through"))
			{
				return TextDecorations.Strikethrough;
			}
			return decoration.Contains("overline") ? TextDecorations.OverLine : null;
		}

		/// <summary>
		/// The text of a run laid out in the element's font, with its fill.
		/// </summary>
		protected FormattedText Format(YZD element, string text, double fontSize)
		{
			Typeface typeface = new Typeface(this.JB(element, fontSize), this.GB(element), this.DB(element), this.HB(element));
			Brush fill = new DrawingPaint(this.G, element, YOE.B(866)).GetBrush() ?? Brushes.Black;
			FormattedText formatted = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, fontSize, fill, 1.0);
			TextDecorationCollection decorations = this.IB(element);
			if (decorations != null)
			{
				formatted.SetTextDecorations(decorations);
			}
			return formatted;
		}
	}
}
