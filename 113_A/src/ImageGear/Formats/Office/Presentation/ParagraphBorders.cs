/*
 * Wraps a WordprocessingML paragraph-borders element together with per-edge values converted by
 * EKD.O, and uses them in three ways. J converts each present edge and registers the result on a
 * style's Setters. K later passes the Left, Top, Right and Bottom edges to EKD.P for an inline and
 * its first child, and M enlarges a box by the edges' K values. L judges equality on the raw
 * OpenXml border attributes rather than on the converted edges. N and Clone build a new instance
 * from the same element and edge values.
 */
using System;
using System.Collections.Generic;
using OfxWord = DocumentFormat.OpenXml.Wordprocessing;
namespace ImageGear.Formats.Office.Presentation
{
	internal class ParagraphBorders : ICloneable
	{
		/// <summary>
		/// Matches the WordprocessingML element name for paragraph borders.
		/// </summary>
		private const string ElementName = "pBdr";

		/// <summary>
		/// Private, so J and N are the only creators shown; each edge may be null when the source
		/// has no such border.
		/// </summary>
		private ParagraphBorders(OfxWord.ParagraphBorders openXmlBorders, EKD left, EKD top, EKD right, EKD bottom, EKD between, EKD bar)
		{
			OpenXmlBorders = openXmlBorders;
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
			Between = between;
			Bar = bar;
		}

		/// <summary>
		/// Kept so that L can compare the source attributes; only the constructor sets it.
		/// </summary>
		public OfxWord.ParagraphBorders OpenXmlBorders { get; private set; }

		public EKD Left { get; set; }

		public EKD Top { get; set; }

		public EKD Right { get; set; }

		public EKD Bottom { get; set; }

		public EKD Between { get; set; }

		public EKD Bar { get; set; }

		public static void J(OfxWord.ParagraphBorders openXmlBorders, YXC style, PowerPointCore brushAccessor)
		{
			// Every edge starts null, so an edge missing from the source stays null, and M and K
			// then treat it as absent.
			var border = new ParagraphBorders(openXmlBorders, null, null, null, null, null, null);
			if (openXmlBorders.LeftBorder != null)
				border.Left = EKD.O(openXmlBorders.LeftBorder, brushAccessor);
			if (openXmlBorders.TopBorder != null)
				border.Top = EKD.O(openXmlBorders.TopBorder, brushAccessor);
			if (openXmlBorders.RightBorder != null)
				border.Right = EKD.O(openXmlBorders.RightBorder, brushAccessor);
			if (openXmlBorders.BottomBorder != null)
				border.Bottom = EKD.O(openXmlBorders.BottomBorder, brushAccessor);
			if (openXmlBorders.BetweenBorder != null)
				border.Between = EKD.O(openXmlBorders.BetweenBorder, brushAccessor);
			if (openXmlBorders.BarBorder != null)
				border.Bar = EKD.O(openXmlBorders.BarBorder, brushAccessor);

			// The new object is handed to the style through a setter keyed by XHD.EC rather than
			// being returned.
			style.Setters.Add(TWC.F(XHD.EC, border));
		}

		public static void K(ParagraphBorders border, XHD inline, OTD boxInfo, List<KRC> textDecorations)
		{
			// If the inline has no children, null is passed for the first child's binding element.
			var firstInline = inline.Inlines.Count > 0 ? inline.Inlines[0].BindingElement : null;
			// A null border still produces a call for each of the four edges, each with a null
			// edge value, so EKD.P runs for every side in both branches.
			if (border == null)
			{
				EKD.P(null, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Left, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, null, null);
				EKD.P(null, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Top, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, null, null);
				EKD.P(null, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Right, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, null, null);
				EKD.P(null, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Bottom, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, null, null);
				return;
			}

			// Only Left, Top, Right and Bottom are passed on; Between and Bar are never handed to
			// EKD.P here. Top and Bottom also receive the Left and Right edges as their last two
			// arguments, while Left and Right receive nulls there.
			EKD.P(border.Left, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Left, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, null, null);
			EKD.P(border.Top, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Top, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, border.Left, border.Right);
			EKD.P(border.Right, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Right, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, null, null);
			EKD.P(border.Bottom, ImageGear.Formats.Office.Presentation.IGBorderEdgeType.Bottom, inline.BindingElement, firstInline, boxInfo, WLD.B(24501), textDecorations, border.Left, border.Right);
		}

		public static bool L(ParagraphBorders left, ParagraphBorders right)
		{
			// Two null arguments also compare as unequal, not equal.
			if (left == null || right == null)
				return false;

			// For each of the six edges, the borders match when both sides lack that border or
			// both have it with equal attributes. A border present on only one side ends the
			// comparison with false.
			if (left.OpenXmlBorders.LeftBorder != null)
			{
				if (right.OpenXmlBorders.LeftBorder == null)
					return false;
				if (!L(left.OpenXmlBorders.LeftBorder, right.OpenXmlBorders.LeftBorder))
					return false;
			}
			else if (right.OpenXmlBorders.LeftBorder != null)
				return false;


			if (left.OpenXmlBorders.TopBorder != null)
			{
				if (right.OpenXmlBorders.TopBorder == null)
					return false;
				if (!L(left.OpenXmlBorders.TopBorder, right.OpenXmlBorders.TopBorder))
					return false;
			}
			else if (right.OpenXmlBorders.TopBorder != null)
				return false;


			if (left.OpenXmlBorders.RightBorder != null)
			{
				if (right.OpenXmlBorders.RightBorder == null)
					return false;
				if (!L(left.OpenXmlBorders.RightBorder, right.OpenXmlBorders.RightBorder))
					return false;
			}
			else if (right.OpenXmlBorders.RightBorder != null)
				return false;

			if (left.OpenXmlBorders.BottomBorder != null)
			{
				if (right.OpenXmlBorders.BottomBorder == null)
					return false;
				if (!L(left.OpenXmlBorders.BottomBorder, right.OpenXmlBorders.BottomBorder))
					return false;
			}
			else if (right.OpenXmlBorders.BottomBorder != null)
				return false;

			if (left.OpenXmlBorders.BetweenBorder != null)
			{
				if (right.OpenXmlBorders.BetweenBorder == null)
					return false;
				if (!L(left.OpenXmlBorders.BetweenBorder, right.OpenXmlBorders.BetweenBorder))
					return false;
			}
			else if (right.OpenXmlBorders.BetweenBorder != null)
				return false;

			if (left.OpenXmlBorders.BarBorder != null)
			{
				if (right.OpenXmlBorders.BarBorder == null)
					return false;
				if (!L(left.OpenXmlBorders.BarBorder, right.OpenXmlBorders.BarBorder))
					return false;
			}
			else if (right.OpenXmlBorders.BarBorder != null)
				return false;

			return true;
		}

		public void M(OTD box)
		{
			// Left and Top move the origin back and grow the extent by the same amount. For
			// example, Left.K = 2 with F = 10 and H = 100 gives F = 8 and H = 102.
			if (Left != null)
			{
				box.F -= Left.K;
				box.H += Left.K;
			}
			if (Top != null)
			{
				box.G -= Top.K;
				box.I += Top.K;
			}
			// Right and Bottom only add to the extent and leave the origin fields unchanged.
			if (Right != null)
			{
				box.H += Right.K;
			}
			if (Bottom != null)
			{
				box.I += Bottom.K;
			}
		}

		#region OTHER

		public ParagraphBorders N()
		{
			// Passes this instance's element and edge values to the constructor, so the new
			// instance holds the same references and L treats it as equal to its source.
			return new ParagraphBorders(OpenXmlBorders, Left, Top, Right, Bottom, Between, Bar);
		}

		object ICloneable.Clone()
		{
			return N();
		}

		#endregion
		#region PRIVATE

		/// <summary>
		/// Compares seven attributes in turn and returns false at the first mismatch.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		private static bool L(OfxWord.BorderType left, OfxWord.BorderType right)
		{
			// When the left attribute is absent or has no value, the right one must be a null
			// reference. A right attribute object that exists without a value still counts as a
			// mismatch.
			if (left.Val != null && left.Val.HasValue)
			{
				if (right.Val == null || !right.Val.HasValue || left.Val.Value != right.Val.Value)
					return false;
			}
			else if (right.Val != null)
				return false;

			if (left.Size != null && left.Size.HasValue)
			{
				if (right.Size == null || !right.Size.HasValue || left.Size.Value != right.Size.Value)
					return false;
			}
			else if (right.Size != null)
				return false;

			if (left.Space != null && left.Space.HasValue)
			{
				if (right.Space == null || !right.Space.HasValue || left.Space.Value != right.Space.Value)
					return false;
			}
			else if (right.Space != null)
				return false;

			if (left.ThemeColor != null && left.ThemeColor.HasValue)
			{
				if (right.ThemeColor == null || !right.ThemeColor.HasValue || left.ThemeColor.Value != right.ThemeColor.Value)
					return false;
			}
			else if (right.ThemeColor != null)
				return false;

			if (left.ThemeShade != null && left.ThemeShade.HasValue)
			{
				if (right.ThemeShade == null || !right.ThemeShade.HasValue || left.ThemeShade.Value != right.ThemeShade.Value)
					return false;
			}
			else if (right.ThemeShade != null)
				return false;

			if (left.ThemeTint != null && left.ThemeTint.HasValue)
			{
				if (right.ThemeTint == null || !right.ThemeTint.HasValue || left.ThemeTint.Value != right.ThemeTint.Value)
					return false;
			}
			else if (right.ThemeTint != null)
				return false;

			if (left.Color != null && left.Color.HasValue)
			{
				if (right.Color == null || !right.Color.HasValue || left.Color.Value != right.Color.Value)
					return false;
			}
			else if (right.Color != null)
				return false;
			// Reached only when all seven attributes agree.
			return true;
		}

		#endregion
	}
}
