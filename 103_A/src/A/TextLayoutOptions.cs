/*
 * Bundles flow direction, trimming and a WCE anchor for laying out text. Alignment maps anchor
 * WCE.C to Center, WCE.D to Right, and every other anchor to Left.
 */
using System.Windows;

namespace A
{
	internal struct TextLayoutOptions
	{
		public TextLayoutOptions(FlowDirection direction, TextTrimming trimming, WCE anchor)
		{
			this.Direction = direction;
			this.Trimming = trimming;
			this.Anchor = anchor;
		}

		public TextAlignment Alignment
		{
			get
			{
				if (this.Anchor == WCE.C)
				{
					return TextAlignment.Center;
				}
				if (this.Anchor == WCE.D)
				{
					return TextAlignment.Right;
				}
				return TextAlignment.Left;
			}
		}

		public static TextLayoutOptions Default
		{
			get
			{
				// Left-to-right, untrimmed, anchor WCE.B, which aligns Left.
				return new TextLayoutOptions(FlowDirection.LeftToRight, TextTrimming.None, WCE.B);
			}
		}

		public FlowDirection Direction;

		public TextTrimming Trimming;

		public WCE Anchor;
	}
}
