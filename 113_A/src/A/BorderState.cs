/*
 * Turns an OpenXML paragraph-borders element into per-edge border objects and uses them during
 * paragraph layout. Convert parses each edge that is present with PKD.Q and stores the result on a
 * style spec through a setter keyed by LXC.VB; N later reads it back from a spec with the same key
 * and sums edge values for one axis. O grows a layout rectangle by the edge values, while K and L
 * hand edges to PKD.R together with the descendants list. M compares two states by their raw
 * OpenXML attributes rather than by the parsed edges.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml.Wordprocessing;
using IGBorderEdgeType = ImageGear.Formats.Office.Wordprocessing.IGBorderEdgeType;

namespace A
{
	/// <summary>
	/// Holds the parsed border edges of one paragraph together with the source border element,
	/// which is kept so equality can be judged on the raw attributes. (BorderState under another
	/// version's names: SetOnSpec is Convert, the two InitializeForEdge K and L, AreBorderEqual M,
	/// GetPBdrmetrics N, ApplySize O; its edges are the Word map's borders PKD, its spec the style
	/// DGD, its layout node the paragraph LXC and its rectangle RZC.)
	/// </summary>
	internal class BorderState : ICloneable
	{
		private const string BorderBindingProp = "pBdr";

		/// <summary>
		/// Kept only so that M can compare the source attributes; the parsed edges are never used
		/// for equality.
		/// </summary>
		private ParagraphBorders openXmlBorders;
		private PKD left;
		private PKD top;
		private PKD right;
		private PKD bottom;
		private PKD between;
		private PKD bar;

		/// <summary>
		/// Private, so instances come only from Convert and Clone; a null edge means that edge was
		/// absent from the source element.
		/// </summary>
		private BorderState(ParagraphBorders borders, PKD left, PKD top, PKD right, PKD bottom, PKD between, PKD bar)
		{
			this.OpenXmlBorders = borders;
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
			this.Between = between;
			this.Bar = bar;
		}

		/// <summary>
		/// OpenXML attributes containing information about borders to draw around paragraph.
		/// </summary>
		public ParagraphBorders OpenXmlBorders
		{
			get { return this.openXmlBorders; }
			private set { this.openXmlBorders = value; }
		}

		/// <summary>
		/// Left paragraph border
		/// </summary>
		public PKD Left
		{
			get { return this.left; }
			set { this.left = value; }
		}

		/// <summary>
		/// Top paragraph border
		/// </summary>
		public PKD Top
		{
			get { return this.top; }
			set { this.top = value; }
		}

		/// <summary>
		/// Right paragraph border
		/// </summary>
		public PKD Right
		{
			get { return this.right; }
			set { this.right = value; }
		}

		/// <summary>
		/// Bottom paragraph border
		/// </summary>
		public PKD Bottom
		{
			get { return this.bottom; }
			set { this.bottom = value; }
		}

		/// <summary>
		/// Between-paragraph border
		/// </summary>
		public PKD Between
		{
			get { return this.between; }
			set { this.between = value; }
		}

		/// <summary>
		/// Bar (vertical line) border
		/// </summary>
		public PKD Bar
		{
			get { return this.bar; }
			set { this.bar = value; }
		}

		/// <summary>
		/// Applies paragraph borders sizes to layout rectangle.
		/// </summary>
		/// <param name="state">Layout rectangle to which the size should be applied.</param>
		/// <param name="inset">Whether border sizes are applied in addition to border spaces.</param>
		public void O(RZC state, bool inset)
		{
			// Each non-null edge always adds its K, and also its J when inset is true. For
			// example, with Left.K = 2, Left.J = 1, inset true, X = 10 and Width = 100, the result
			// is X = 7 and Width = 103.
			if (Left != null)
			{
				// Moving X left by the same amount that Width grows keeps the right side in place,
				// so the rectangle extends outward on the left.
				state.X -= Left.K;
				state.Width += Left.K;

				if (inset)
				{
					state.X -= Left.J;
					state.Width += Left.J;
				}
			}

			if (Top != null)
			{
				state.Y -= Top.K;
				state.Height += Top.K;

				if (inset)
				{
					state.Y -= Top.J;
					state.Height += Top.J;
				}
			}

			if (Right != null)
			{
				// The origin sits at the left and top, so right and bottom edges only enlarge
				// Width or Height and never move X or Y.
				state.Width += Right.K;
				if (inset)
				{
					state.Width += Right.J;
				}
			}

			if (Bottom != null)
			{
				state.Height += Bottom.K;

				if (inset)
				{
					state.Height += Bottom.J;
				}
			}
		}

		/// <summary>
		/// Copies the field values into a new instance, so the ParagraphBorders element is shared
		/// with the original rather than duplicated.
		/// </summary>
		public BorderState Clone()
		{
			return new BorderState(this.OpenXmlBorders, this.Left, this.Top, this.Right, this.Bottom, this.Between, this.Bar);
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// paragraphBorders is dereferenced, so it must not be null. Child borders that are missing
		/// leave the matching edge null.
		/// </summary>
		public static void Convert(ParagraphBorders paragraphBorders, DGD spec, WordCore context)
		{
			BorderState borderState = new BorderState(paragraphBorders, null, null, null, null, null, null);
			if (paragraphBorders.LeftBorder != null)
				borderState.Left = PKD.Q(paragraphBorders.LeftBorder, context);
			if (paragraphBorders.TopBorder != null)
				borderState.Top = PKD.Q(paragraphBorders.TopBorder, context);
			if (paragraphBorders.RightBorder != null)
				borderState.Right = PKD.Q(paragraphBorders.RightBorder, context);
			if (paragraphBorders.BottomBorder != null)
				borderState.Bottom = PKD.Q(paragraphBorders.BottomBorder, context);
			if (paragraphBorders.BetweenBorder != null)
				borderState.Between = PKD.Q(paragraphBorders.BetweenBorder, context);
			if (paragraphBorders.BarBorder != null)
				borderState.Bar = PKD.Q(paragraphBorders.BarBorder, context);

			// Nothing is returned; the state reaches later code only through this setter, and N
			// finds it again with spec.Y(LXC.VB, ...).
			spec.Setters.Add(BHD.F(LXC.VB, borderState));
		}

		public static void K(BorderState borders, LXC layoutNode, RZC layoutRect, List<CQC> descendants)
		{
			// The first inline's binding element is passed along as paragraph properties, or null
			// when the paragraph has no inlines.
			JSD paraProps = layoutNode.Inlines.Count > 0 ? layoutNode.Inlines[0].BindingElement : null;
			// With no border state, all four edges still go through PKD.R, each with a null edge.
			// Between and Bar are never passed to PKD.R on either branch.
			if (borders == null)
			{
				PKD.R(null, IGBorderEdgeType.Left, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
				PKD.R(null, IGBorderEdgeType.Top, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
				PKD.R(null, IGBorderEdgeType.Right, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
				PKD.R(null, IGBorderEdgeType.Bottom, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
			}
			else
			{
				PKD.R(borders.Left, IGBorderEdgeType.Left, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
				// Top and bottom receive the left and right edges as their final two arguments,
				// while left and right receive null there.
				PKD.R(borders.Top, IGBorderEdgeType.Top, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, borders.Left, borders.Right);
				PKD.R(borders.Right, IGBorderEdgeType.Right, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
				PKD.R(borders.Bottom, IGBorderEdgeType.Bottom, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, borders.Left, borders.Right);
			}
		}

		/// <summary>
		/// Handles the same job as K for a single edge, with the same arguments per edge. When
		/// borders is not null, an edge outside the four listed cases reaches no call. When borders
		/// is null, any edge value is passed straight to PKD.R.
		/// </summary>
		public static void L(BorderState borders, IGBorderEdgeType edge, LXC layoutNode, RZC layoutRect, List<CQC> descendants)
		{
			JSD paraProps = layoutNode.Inlines.Count > 0 ? layoutNode.Inlines[0].BindingElement : null;
			if (borders == null)
			{
				PKD.R(null, edge, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
				return;
			}

			switch (edge)
			{
				case IGBorderEdgeType.Left:
					PKD.R(borders.Left, edge, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
					break;
				case IGBorderEdgeType.Top:
					PKD.R(borders.Top, edge, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, borders.Left, borders.Right);
					break;
				case IGBorderEdgeType.Right:
					PKD.R(borders.Right, edge, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, null, null);
					break;
				case IGBorderEdgeType.Bottom:
					PKD.R(borders.Bottom, edge, layoutNode.BindingElement, paraProps, layoutRect, WLD.B(24501), descendants, borders.Left, borders.Right);
					break;
			}
		}

		/// <summary>
		/// Returns false if either state is null, so two null states do not count as equal. Five
		/// edges are checked in order and the first mismatch ends the comparison; Bar is not
		/// compared. OpenXmlBorders is dereferenced on both states.
		/// </summary>
		public static bool M(BorderState b1, BorderState b2)
		{
			if (b1 == null || b2 == null)
				return false;

			// Left
			if (b1.OpenXmlBorders.LeftBorder != null)
			{
				if (b2.OpenXmlBorders.LeftBorder == null)
					return false;

				if (!BorderState.AreBorderEqual(b1.OpenXmlBorders.LeftBorder, b2.OpenXmlBorders.LeftBorder))
					return false;
			}
			else
			{
				if (b2.OpenXmlBorders.LeftBorder != null)
					return false;
			}
			// Top
			if (b1.OpenXmlBorders.TopBorder != null)
			{
				if (b2.OpenXmlBorders.TopBorder == null)
					return false;

				if (!BorderState.AreBorderEqual(b1.OpenXmlBorders.TopBorder, b2.OpenXmlBorders.TopBorder))
					return false;
			}
			else
			{
				if (b2.OpenXmlBorders.TopBorder != null)
					return false;
			}
			// Right
			if (b1.OpenXmlBorders.RightBorder != null)
			{
				if (b2.OpenXmlBorders.RightBorder == null)
					return false;

				if (!BorderState.AreBorderEqual(b1.OpenXmlBorders.RightBorder, b2.OpenXmlBorders.RightBorder))
					return false;
			}
			else
			{
				if (b2.OpenXmlBorders.RightBorder != null)
					return false;
			}
			// Bottom
			if (b1.OpenXmlBorders.BottomBorder != null)
			{
				if (b2.OpenXmlBorders.BottomBorder == null)
					return false;

				if (!BorderState.AreBorderEqual(b1.OpenXmlBorders.BottomBorder, b2.OpenXmlBorders.BottomBorder))
					return false;
			}
			else
			{
				if (b2.OpenXmlBorders.BottomBorder != null)
					return false;
			}
			// Between
			if (b1.OpenXmlBorders.BetweenBorder != null)
			{
				if (b2.OpenXmlBorders.BetweenBorder == null)
					return false;

				if (!BorderState.AreBorderEqual(b1.OpenXmlBorders.BetweenBorder, b2.OpenXmlBorders.BetweenBorder))
					return false;
			}
			else
			{
				if (b2.OpenXmlBorders.BetweenBorder != null)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Calculates accumulated border space and border size.
		/// </summary>
		/// <param name="spec">Spec to read borders from.</param>
		/// <param name="horizontal">Top and bottom borders are summed if <c>true</c>, otherwise left and right borders.</param>
		/// <param name="calculateBordSz">Whether border size should be added as well, if <c>false</c> then only border space would be added.</param>
		/// <returns>Accumulated border space (and size)</returns>
		public static double N(DGD spec, bool horizontal, bool calculateBordSz)
		{
			// Returns 0 when there is no spec, or when the spec holds no border state under
			// LXC.VB. For example, with horizontal true, Top.K = 4, Top.J = 0.5 and the same
			// values for Bottom, the result is 9 when calculateBordSz is true and 8 when it is
			// false.
			if (spec == null)
				return 0;

			BorderState borderState = null;
			// spec.Y fills borderState by reference and returns false when nothing is stored under
			// the key.
			if (!spec.Y(LXC.VB, ref borderState))
				return 0;

			double lastInset = 0;
			if (horizontal)
			{
				// Edges for which PKD.P returns true add nothing to the sum. The null check on the
				// edge is left to PKD.P.
				if (!PKD.P(borderState.Top))
				{
					lastInset += borderState.Top.K;
					if (calculateBordSz)
					{
						lastInset += borderState.Top.J;
					}
				}

				if (!PKD.P(borderState.Bottom))
				{
					lastInset += borderState.Bottom.K;
					if (calculateBordSz)
					{
						lastInset += borderState.Bottom.J;
					}
				}
			}
			else
			{
				if (!PKD.P(borderState.Left))
				{
					lastInset += borderState.Left.K;
					if (calculateBordSz)
					{
						lastInset += borderState.Left.J;
					}
				}

				if (!PKD.P(borderState.Right))
				{
					lastInset += borderState.Right.K;
					if (calculateBordSz)
					{
						lastInset += borderState.Right.J;
					}
				}
			}

			return lastInset;
		}

		/// <summary>
		/// Compares seven attributes in turn (Val, Size, Space, ThemeColor, ThemeShade, ThemeTint,
		/// Color) and returns false at the first difference. An attribute missing from both borders
		/// counts as equal.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		private static bool AreBorderEqual(BorderType b1, BorderType b2)
		{
			// The value counts only when the attribute object exists and HasValue is true. In that
			// case the other border needs a value too, and the two values must match.
			if (b1.Val != null && b1.Val.HasValue)
			{
				if (b2.Val == null || !b2.Val.HasValue)
					return false;
				if (b1.Val.Value != b2.Val.Value)
					return false;
			}
			else
			{
				// When b1 has no usable value, any attribute object on b2 makes the borders
				// differ, even one without a value.
				if (b2.Val != null)
					return false;
			}

			if (b1.Size != null && b1.Size.HasValue)
			{
				if (b2.Size == null || !b2.Size.HasValue)
					return false;
				if (b1.Size.Value != b2.Size.Value)
					return false;
			}
			else
			{
				if (b2.Size != null)
					return false;
			}

			if (b1.Space != null && b1.Space.HasValue)
			{
				if (b2.Space == null || !b2.Space.HasValue)
					return false;
				if (b1.Space.Value != b2.Space.Value)
					return false;
			}
			else
			{
				if (b2.Space != null)
					return false;
			}

			if (b1.ThemeColor != null && b1.ThemeColor.HasValue)
			{
				if (b2.ThemeColor == null || !b2.ThemeColor.HasValue)
					return false;
				if (b1.ThemeColor.Value != b2.ThemeColor.Value)
					return false;
			}
			else
			{
				if (b2.ThemeColor != null)
					return false;
			}

			if (b1.ThemeShade != null && b1.ThemeShade.HasValue)
			{
				if (b2.ThemeShade == null || !b2.ThemeShade.HasValue)
					return false;
				if (b1.ThemeShade.Value != b2.ThemeShade.Value)
					return false;
			}
			else
			{
				if (b2.ThemeShade != null)
					return false;
			}

			if (b1.ThemeTint != null && b1.ThemeTint.HasValue)
			{
				if (b2.ThemeTint == null || !b2.ThemeTint.HasValue)
					return false;
				if (b1.ThemeTint.Value != b2.ThemeTint.Value)
					return false;
			}
			else
			{
				if (b2.ThemeTint != null)
					return false;
			}

			// Colours are compared as strings with ordinary string inequality, so the same hex
			// colour written in different letter case counts as different.
			if (b1.Color != null && b1.Color.HasValue)
			{
				if (b2.Color == null || !b2.Color.HasValue)
					return false;
				if (b1.Color.Value != b2.Color.Value)
					return false;
			}
			else
			{
				if (b2.Color != null)
					return false;
			}

			// Reached only when all seven attributes matched or were absent on both borders.
			return true;
		}
	}
}
