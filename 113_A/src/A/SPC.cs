/*
 * A tab item whose width reaches from its x position to the next tab stop. Stops are found by
 * stepping a static interval shared by all tab items. At the end of a line the width is clamped
 * around the available width. It reports JE as true and GE as 1, and its text run is built once in
 * the constructor.
 */
using System;
using System.Windows.Media.TextFormatting;
using System.Windows;

namespace A
{
	internal class SPC : RPC
	{
		/// <summary>
		/// Must be positive before XF or CE runs, because their stepping loops end only by adding
		/// or subtracting this value.
		/// </summary>
		public static double WF
		{
			get
			{
				return SPC.tabInterval;
			}
			set
			{
				SPC.tabInterval = value;
			}
		}

		public SPC(LPC style, ExcelCore context) : base(null)
		{
			this.Style = style;
			this.textRun = new XID(this, context);
		}

		/// <summary>
		/// Example (left to right): position 50, tabStop 0, interval 48 steps to 48, which is still
		/// at or before 50, then to 96, which is returned. A stop within 1 unit of the position is
		/// also skipped. Right to left steps downward instead.
		/// </summary>
		public static double XF(double position, double tabStop, FlowDirection flowDirection)
		{
			if (flowDirection != FlowDirection.LeftToRight)
			{
				while (tabStop >= position || Math.Abs(tabStop - position) < 1.0)
				{
					tabStop -= SPC.WF;
				}
			}
			else
			{
				while (tabStop <= position || Math.Abs(tabStop - position) < 1.0)
				{
					tabStop += SPC.WF;
				}
			}
			return tabStop;
		}

		public override int GE
		{
			get
			{
				return 1;
			}
		}

		public override bool JE
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns the same instance rather than a copy.
		/// </summary>
		public override OPC XD(OIE document)
		{
			return this;
		}

		public override void BE(double dx, double dy)
		{
		}

		public override TextRun HE(ExcelCore context)
		{
			return this.textRun;
		}

		/// <summary>
		/// Runs the same stepping as XF from x, then takes the distance to the stop as the width.
		/// </summary>
		public override void CE(double x, double y, double lineExtent, double tabStop, double availableWidth, FlowDirection flowDirection, ExcelCore context)
		{
			base.CE(x, y, lineExtent, tabStop, availableWidth, flowDirection, context);
			if (flowDirection != FlowDirection.LeftToRight)
			{
				while (tabStop >= x || Math.Abs(tabStop - x) < 1.0)
				{
					tabStop -= SPC.WF;
				}
			}
			else
			{
				while (tabStop <= x || Math.Abs(tabStop - x) < 1.0)
				{
					tabStop += SPC.WF;
				}
			}
			double width = Math.Abs(tabStop - x);
			// Runs at most once. If another item follows, the width becomes just under the
			// available width (30 gives 29.5). Otherwise it skips back over preceding JE items,
			// and if the nearest text before them ends in a non-whitespace character, it sets flag
			// C. The width then becomes just over the available width (30.5).
			while (width > availableWidth)
			{
				if (base.Next != null)
				{
					width = Math.Max(0.0, availableWidth - 0.5);
					break;
				}
				RPC previous = base.Previous as RPC;
				while (previous != null && previous.JE)
				{
					previous = (previous.Previous as RPC);
				}
				OZC textElement = previous as OZC;
				if (textElement != null && !string.IsNullOrEmpty(textElement.Text) && !char.IsWhiteSpace(textElement.Text[textElement.Text.Length - 1]))
				{
					this.UF(TextElementFlags.C, true);
				}
				width = Math.Max(0.0, availableWidth + 0.5);
				break;
			}
			base.BoundingBox.H = width;
		}

		private static double tabInterval;

		private XID textRun;
	}
}
