/*
 * Models one chart axis and draws it. The constructor reads orientation, log base and axis bounds
 * from the scaling, then fixes whether the axis is vertical and whether its drawing direction runs
 * backward. CI reads the remaining axis settings, such as crossings, gridlines, label offset and
 * skip. SE collapses the axis box to a zero-thickness line, AI lays tick points along it, and XH
 * and YH map data values and points onto it. TE, WH, DI, EI and VH add shapes to this axis, the
 * plot area or GG, and they need SE, AI and a set CrossingAxis first, while subclasses supply the
 * range, steps and label text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using D = DocumentFormat.OpenXml;
using DD = DocumentFormat.OpenXml.Drawing;
using DC = DocumentFormat.OpenXml.Drawing.Charts;
using DP = DocumentFormat.OpenXml.Packaging;

namespace A
{
	internal abstract class SHD : DRC
	{
		/// <summary>
		/// Chart groups attached through ZH, in the order added. PH reports whether any of them has
		/// W set, and RH flattens their U items.
		/// </summary>
		private readonly List<GTC> chartGroups = new List<GTC>(2) { };

		// Chart ChartSpace.Chart.PlotArea.*Axis.Scaling
		private readonly DC.Scaling scaling;
		/// <summary>
		/// Paragraph style shared by every tick label that VH draws. BI sets the alignment of its
		/// first level.
		/// </summary>
		private readonly MJD paraStyle;
		private OED axisLine;    // Axis
		private OTD initialRect;    // Axis.InitialRect
		/// <summary>
		/// Absolute tick positions built by AI. minorTicks stays unset for logarithmic axes, and EI
		/// and DrawMinorGridlines both check for that.
		/// </summary>
		private List<KJE> majorTicks, minorTicks;
		/// <summary>
		/// Null unless CI found the matching gridline element. WH and DrawMinorGridlines draw
		/// nothing while these are null.
		/// </summary>
		private SCD majorGridlines, minorGridlines;  // Gridlines
		private TVC axisType;
		private uint axisId;
		private DC.AxisPositionValues position;
		private DC.TickLabelPositionValues tickLabelPosition;
		private DC.AxisPositionValues tickLabelOrientation;
		private DC.OrientationValues orientation;
		private DC.CrossBetweenValues crossType;
		private SHD crossingAxis;
		private uint crossingAxisId;
		/// <summary>
		/// Null, an explicit crossing value, or double.MinValue or double.MaxValue set by CI for a
		/// minimum or maximum crossing.
		/// </summary>
		private double? crossesAt;
		private double minValue, maxValue, step, labelStep, minAxisValue, maxAxisValue, labelWidth, labelHeight, valueOffset;

		private DD.Paragraph paragraph;
		private KLD title;
		private bool isVertical, isSwapped;
		private double logBase; // Axis.Scaling.LogBase
		private double shiftLeft, shiftRight, shiftTop, shiftBottom;

		/// <summary>
		/// Starts from a linear, min-to-max axis with unbounded axis values and between-category
		/// crossing. Each scaling child that carries a value overrides its default.
		/// </summary>
		protected SHD(TVC type, uint id, NAD plotArea, GRC chartArea, DC.AxisPositionValues position, DC.Scaling scaling, DC.TickLabelPositionValues tickLabelPosition)
			: base(plotArea.GG.OwnerDocument, plotArea.GG.Document)
		{
			this.Type = type;
			this.Id = id;
			this.PlotArea = plotArea;
			this.ChartArea = chartArea;
			this.Position = position;
			this.TickLabelPosition = tickLabelPosition;
			this.scaling = scaling;
			this.IsVertical = (this.Position == DC.AxisPositionValues.Left || this.Position == DC.AxisPositionValues.Right);
			this.paraStyle = this.GG.ParaStyles.D((DD.ListStyle)null);
			this.CrossType = DC.CrossBetweenValues.Between;
			this.Orientation = DC.OrientationValues.MinMax;
			this.LogBase = 0;
			this.MinAxisValue = double.NegativeInfinity;
			this.MaxAxisValue = double.PositiveInfinity;

			if (this.scaling != null)
			{
				if (scaling.Orientation != null)
				{
					if (this.scaling.Orientation.Val != null)
						this.Orientation = this.scaling.Orientation.Val.Value;
				}

				if (scaling.LogBase != null)
				{
					if (this.scaling.LogBase.Val != null)
						this.LogBase = this.scaling.LogBase.Val.Value;
				}

				if (this.scaling.MinAxisValue != null)
				{
					if (this.scaling.MinAxisValue.Val != null)
						this.MinAxisValue = this.scaling.MinAxisValue.Val.Value;
				}

				if (this.scaling.MaxAxisValue != null)
				{
					if (this.scaling.MaxAxisValue.Val != null)
						this.MaxAxisValue = this.scaling.MaxAxisValue.Val.Value;
				}
			}

			// Swapped means drawing runs from the far edge of the box back toward its start:
			// vertical axes in MinMax order and horizontal ones in MaxMin order. Example: a left
			// axis in MinMax order is swapped, so GetTickPoint and XH count back from the box
			// height.
			this.IsSwapped = this.IsVertical && this.Orientation == DC.OrientationValues.MinMax || !this.IsVertical && this.Orientation == DC.OrientationValues.MaxMin;

			// Provisional box passed to YE, EG by EG unless the position widens or offsets it. A
			// position outside the four cases keeps it at the origin.
			double w = NAD.EG, h = NAD.EG, x = 0, y = 0;
			switch (this.Position)
			{
				case DC.AxisPositionValues.Left:
					y = this.GG.VE.I - 2 * NAD.EG;
					break;

				case DC.AxisPositionValues.Top:
					x = this.GG.VE.H - 2 * NAD.EG;
					break;

				case DC.AxisPositionValues.Right:
					w = this.GG.VE.H - NAD.EG;
					y = this.GG.VE.I - 2 * NAD.EG;
					break;

				case DC.AxisPositionValues.Bottom:
					h = this.GG.VE.I - NAD.EG;
					x = this.GG.VE.H - 2 * NAD.EG;
					break;
			}

			this.YE(w, h, x, y);

			this.LineStyle = new SCD(null);
			this.LineStyle.K.H(System.Windows.Media.Colors.Gray);
			this.LineStyle.Width = 0.75;
		}

		public abstract bool QE { get; }

		/// <summary>
		/// Gap that VH leaves between a tick label and the plot area, three major tick lengths.
		/// Example: LabelHeight 20 gives 12.48.
		/// </summary>
		public virtual double RE
		{
			get { return this.SH * 3; }
		}

		public TVC Type
		{
			get { return this.axisType; }
			private set { this.axisType = value; }
		}

		public uint Id
		{
			get { return this.axisId; }
			private set { this.axisId = value; }
		}

		/// <summary>
		/// False when no groups are attached.
		/// </summary>
		public bool PH
		{
			get
			{
				foreach (GTC group in this.chartGroups)
				{
					if (group.W)
						return true;
				}
				return false;
			}
		}

		public LLD GG
		{
			get { return this.PlotArea.GG; }
		}

		public DC.AxisPositionValues Position
		{
			get { return this.position; }
			private set { this.position = value; }
		}

		public DC.TickLabelPositionValues TickLabelPosition
		{
			get { return this.tickLabelPosition; }
			private set { this.tickLabelPosition = value; }
		}

		/// <summary>
		/// Direction in which VH nudges labels by the matching Shift value and by which BI picks
		/// label alignment.
		/// </summary>
		public DC.AxisPositionValues TickLabelOrientation
		{
			get { return this.tickLabelOrientation; }
			set { this.tickLabelOrientation = value; }
		}

		public DC.OrientationValues Orientation
		{
			get { return this.orientation; }
			private set { this.orientation = value; }
		}

		public DC.CrossBetweenValues CrossType
		{
			get { return this.crossType; }
			private set { this.crossType = value; }
		}

		public SHD CrossingAxis
		{
			get { return this.crossingAxis; }
			set { this.crossingAxis = value; }
		}

		public uint CrossingAxisId
		{
			get { return this.crossingAxisId; }
			private set { this.crossingAxisId = value; }
		}

		public double? CrossesAt
		{
			get { return this.crossesAt; }
			protected set { this.crossesAt = value; }
		}

		public double MinValue
		{
			get { return this.minValue; }
			protected set { this.minValue = value; }
		}

		public double MaxValue
		{
			get { return this.maxValue; }
			protected set { this.maxValue = value; }
		}

		public double Step
		{
			get { return this.step; }
			protected set { this.step = value; }
		}

		// Corresponding step for labels. Label may span multiple categories
		public double LabelStep
		{
			get { return this.labelStep; }
			protected set { this.labelStep = value; }
		}

		public double MinAxisValue
		{
			get { return this.minAxisValue; }
			protected set { this.minAxisValue = value; }
		}

		public double MaxAxisValue
		{
			get { return this.maxAxisValue; }
			protected set { this.maxAxisValue = value; }
		}

		public double LabelWidth
		{
			get { return this.labelWidth; }
			protected set { this.labelWidth = value; }
		}

		public double LabelHeight
		{
			get { return this.labelHeight; }
			protected set { this.labelHeight = value; }
		}

		/// <summary>
		/// Added to data values in XH only when mapping into the plot area.
		/// </summary>
		public double ValueOffset
		{
			get { return this.valueOffset; }
			protected set { this.valueOffset = value; }
		}

		public DD.Paragraph Paragraph
		{
			get { return this.paragraph; }
			private set { this.paragraph = value; }
		}

		public KLD Title
		{
			get { return this.title; }
			private set { this.title = value; }
		}

		// This axis is vertical
		public bool IsVertical
		{
			get { return this.isVertical; }
			private set { this.isVertical = value; }
		}

		public bool IsSwapped
		{
			get { return this.isSwapped; }
			private set { this.isSwapped = value; }
		}

		// Axis.Scaling.LogBase
		public double LogBase
		{
			get { return this.logBase; }
			set { this.logBase = value; }
		}

		public double ShiftLeft
		{
			get { return this.shiftLeft; }
			set { this.shiftLeft = value; }
		}

		public double ShiftRight
		{
			get { return this.shiftRight; }
			set { this.shiftRight = value; }
		}

		public double ShiftTop
		{
			get { return this.shiftTop; }
			set { this.shiftTop = value; }
		}

		public double ShiftBottom
		{
			get { return this.shiftBottom; }
			set { this.shiftBottom = value; }
		}

		protected double QH
		{
			// Active dimension (without RE)
			get { return (this.Position == DC.AxisPositionValues.Left || this.Position == DC.AxisPositionValues.Right) ? this.initialRect.I : this.initialRect.H; }
		}

		protected int MajorTickCount
		{
			get { return this.majorTickCount; }
			set { this.majorTickCount = value; }
		}

		protected double MajorTickStep
		{
			get { return this.majorTickStep; }
			set { this.majorTickStep = value; }
		}

		protected IEnumerable<MLD> RH
		{
			get
			{
				foreach (GTC group in this.chartGroups)
				{
					foreach (MLD item in group.U)
						yield return item;
				}
			}
		}

		protected NAD PlotArea
		{
			get { return this.plotArea; }
			private set { this.plotArea = value; }
		}

		protected GRC ChartArea
		{
			get { return this.chartArea; }
			private set { this.chartArea = value; }
		}

		protected ushort LabelOffset
		{
			get { return this.labelOffset; }
			private set { this.labelOffset = value; }
		}

		protected int LabelSkip
		{
			get { return this.labelSkip; }
			private set { this.labelSkip = value; }
		}

		protected double MajorUnit
		{
			get { return this.majorUnit; }
			private set { this.majorUnit = value; }
		}

		private int majorTickCount, labelSkip;
		private double majorTickStep, majorUnit;
		private NAD plotArea;
		private GRC chartArea;
		private ushort labelOffset;

		/// <summary>
		/// Major tick length, about a fifth of the label height, or 6 while the label height is not
		/// positive. Example: LabelHeight 20 gives 4.16.
		/// </summary>
		protected double SH
		{
			get { return (this.LabelHeight > 0) ? (this.LabelHeight * 0.208) : 6; }
		}

		/// <summary>
		/// Minor tick length. Example: 4 when SH falls back to 6.
		/// </summary>
		protected double TH
		{
			get { return (this.SH * 2) / 3; }
		}

        /// <summary>
        /// Treats coordinates within 0.005 of each other as equal, so gridlines can be matched to
        /// the crossing axis position despite rounding.
        /// </summary>
        public static bool UH(double first, double second)
		{
			return Math.Abs(first - second) < 0.005;
		}

		[SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "The method does not have parameters.")]
		public virtual void SE()
		{
			// Copies the current box, then collapses it to a zero-thickness line on one edge: the
			// right edge for Left, the bottom for Top, the left for Right and the top for Bottom.
			// Calling this again discards moves made by IG(offset, rect).
			this.initialRect = new OTD(this.WE.BoundingBox.F, this.WE.BoundingBox.G, this.WE.BoundingBox.H, this.WE.BoundingBox.I);   // Axis.InitialRect
			switch (this.Position)
			{
				case DC.AxisPositionValues.Left:
					this.initialRect.F += this.initialRect.H;
					this.initialRect.H = 0;
					break;

				case DC.AxisPositionValues.Top:
					this.initialRect.G += this.initialRect.I;
					this.initialRect.I = 0;
					break;

				case DC.AxisPositionValues.Right:
					this.initialRect.H = 0;
					break;

				case DC.AxisPositionValues.Bottom:
					this.initialRect.I = 0;
					break;

				default:
					throw new ArgumentOutOfRangeException(WLD.B(18671));
			}

			// axisLine mirrors initialRect here, and IG(offset, rect) keeps both origins in step
			// afterward.
			this.axisLine = this.GG.TI();
			this.axisLine.BoundingBox.F = this.initialRect.F;
			this.axisLine.BoundingBox.G = this.initialRect.G;
			this.axisLine.BoundingBox.H = this.initialRect.H;
			this.axisLine.BoundingBox.I = this.initialRect.I;
		}

		public void VH()
		{
			if (this.TickLabelPosition == DC.TickLabelPositionValues.None)
				return;

			// The upper bound is padded by 0.05 and rounded (by half a label step when a linear
			// step is smaller), so the last label still prints when
			// accumulating LabelStep drifts slightly past MaxValue. Example: MaxValue 10 gives a
			// limit of 10.05.
			double width = this.LabelWidth + this.RE, height = this.LabelHeight + this.RE, maxValue = this.LogBase > 0 || this.LabelStep >= 0.1 ? Math.Round(this.MaxValue + 0.05, 2) : this.MaxValue + this.LabelStep / 2;

			// The loop ends only once value passes the padded limit. A log axis multiplies by
			// LogBase each pass, and a linear one adds LabelStep.
			for (double value = this.MinValue; value <= maxValue; )
			{
				DC.TickLabelPositionValues labelPosition = this.TickLabelPosition;
				// When the crossing sits at the maximum (the double.MaxValue sentinel from CI),
				// next-to labels move to the high side.
				if (labelPosition == DC.TickLabelPositionValues.NextTo)
				{
					if (this.CrossesAt == double.MaxValue)
						labelPosition = DC.TickLabelPositionValues.High;
				}

				// The point is relative to the plot area origin, and only the coordinate along
				// this axis is set. The branches below fill in the other coordinate.
				KJE point = this.XH(value, true);

				// Label position
				switch (this.Position)
				{
					// On vertical axes C becomes the label's horizontal offset. Low and High pick
					// a side of the plot area depending on whether the crossing axis is swapped,
					// and NextTo sits beside the axis line itself. Example: High with an unswapped
					// crossing axis places the label at plot width plus RE. The label is then
					// centred on the tick.
					case DC.AxisPositionValues.Left:
					case DC.AxisPositionValues.Right:
						switch (labelPosition)
						{
							case DC.TickLabelPositionValues.Low:
								point.C += this.CrossingAxis.IsSwapped ? this.PlotArea.InitialRect.H + this.RE : -width;
								break;
							case DC.TickLabelPositionValues.High:
								point.C += this.CrossingAxis.IsSwapped ? -width : this.PlotArea.InitialRect.H + this.RE;
								break;
							case DC.TickLabelPositionValues.NextTo:
								point.C = this.initialRect.F - this.PlotArea.InitialRect.F;
								if (!this.CrossingAxis.IsSwapped)
									point.C -= width;
								else
									point.C += this.RE;
								break;
						}

						point.D -= this.LabelHeight / 2;
						break;

					// Horizontal axes mirror the vertical case using D and label height, then
					// centre the label horizontally on the tick.
					case DC.AxisPositionValues.Top:
					case DC.AxisPositionValues.Bottom:
						switch (labelPosition)
						{
							case DC.TickLabelPositionValues.Low:
								point.D += this.CrossingAxis.IsSwapped ? this.PlotArea.InitialRect.I + this.RE : -height;
								break;
							case DC.TickLabelPositionValues.High:
								point.D += this.CrossingAxis.IsSwapped ? -height : this.PlotArea.InitialRect.I + this.RE;
								break;
							case DC.TickLabelPositionValues.NextTo:
								point.D = this.initialRect.G - this.PlotArea.InitialRect.G;
								if (!this.CrossingAxis.IsSwapped)
									point.D -= height;
								else
									point.D += this.RE;
								break;
						}

						point.C -= this.LabelWidth / 2;
						break;
				}

				// Only the Shift value matching TickLabelOrientation is applied. Any other
				// orientation adds nothing.
				switch (this.TickLabelOrientation)
				{
					case DC.AxisPositionValues.Left:
						point.C -= this.ShiftLeft;
						break;

					case DC.AxisPositionValues.Right:
						point.C += this.ShiftRight;
						break;

					case DC.AxisPositionValues.Top:
						point.D -= this.ShiftTop;
						break;

					case DC.AxisPositionValues.Bottom:
						point.D += this.ShiftBottom;
						break;
				}

				// Empty text skips drawing, but the loop still advances to the next value.
				string text = this.UE(value);
				if (!string.IsNullOrEmpty(text))
				{
					// The label goes back to absolute coordinates and is added to GG's WE, not
					// this axis's WE. It gets 0.5 of extra width.
					ERC label = new ERC(this.GG);
					label.WE.BoundingBox.F = this.PlotArea.InitialRect.F + point.C;
					label.WE.BoundingBox.G = this.PlotArea.InitialRect.G + point.D;
					label.WE.BoundingBox.H = this.LabelWidth + 0.5;
					label.WE.BoundingBox.I = this.LabelHeight;

					if (this.FillStyle != null)
						label.FillStyle = this.FillStyle.Clone();

					// Uses the paragraph captured by PE(TextProperties) when there is one,
					// otherwise GG's paragraph.
					label.PE(text, this.Paragraph ?? this.GG.Paragraph, this.paraStyle);
					this.GG.WE.SE(label.WE);
				}

				if (this.LogBase > 0)
					value *= this.LogBase;
				else
					value += this.LabelStep;
			}
		}

		public virtual void TE()
		{
			// Draws the axis line and then the minor gridlines. WH draws major gridlines
			// separately.
			this.GG.UI(this.axisLine, this.LineStyle, true);
			this.WE.SE(this.axisLine);
			this.DrawMinorGridlines();
		}

		public void WH()
		{
			// When this condition holds, gridlines within UH tolerance of the crossing axis origin
			// are skipped. AI must have built majorTicks first.
			bool isCrossingAxisNone = this.CrossingAxis.LineStyle != null && this.CrossingAxis.LineStyle.L(this.GG.Style).HasValue;

			if (this.majorGridlines != null)
			{
				foreach (KJE tick in this.majorTicks)
				{
					if (isCrossingAxisNone)
					{
						if (this.IsVertical)
						{
							// For vertical Axis when the crossing value is zero then don't draw its major gridline,
							// If the crossing value is zero then the crossing Axis removes its line
							if (UH(tick.D, this.CrossingAxis.initialRect.G))
								continue;
						}
						else
						{
							// For horizontal Axis when the crossing value is zero then don't draw its major gridline,
							// If the crossing value is zero then the crossing Axis removes its line
							if (UH(tick.C, this.CrossingAxis.initialRect.F))
								continue;
						}
					}

					OED line = this.CreateGridline(tick);
					this.GG.UI(line, this.majorGridlines, true);
					this.PlotArea.WE.SE(line);
				}
			}
		}

		public void IG(OTD rect)
		{
			// Copies only the extent across the axis direction: vertical axes take top and height
			// from rect, horizontal ones take left and width. The title receives the whole rect.
			switch (this.Position)
			{
				case DC.AxisPositionValues.Left:
				case DC.AxisPositionValues.Right:
					this.WE.BoundingBox.G = rect.G;
					this.WE.BoundingBox.I = rect.I;
					if (this.Title != null)
						this.Title.IG(rect);
					break;

				case DC.AxisPositionValues.Bottom:
				case DC.AxisPositionValues.Top:
					this.WE.BoundingBox.F = rect.F;
					this.WE.BoundingBox.H = rect.H;
					if (this.Title != null)
						this.Title.IG(rect);
					break;
			}
		}

		public void IG(KJE offset, OTD rect)
		{
			// Moves the line start to the rect origin plus offset and keeps initialRect and
			// axisLine aligned, with sizes unchanged. A null offset does nothing.
			if (offset == null)
				return;

			this.initialRect.F = this.axisLine.BoundingBox.F = rect.F + offset.C;
			this.initialRect.G = this.axisLine.BoundingBox.G = rect.G + offset.D;
		}

		public override DP.ImagePart OE(string name)
		{
			return this.GG.OE(name);
		}

		// Convert data value to point value
		public KJE XH(double? dataValue, bool inPlotArea)
		{
			// A missing value maps to 1 on a log axis and to 0 otherwise.
			if (!dataValue.HasValue)
				dataValue = this.LogBase > 0 ? 1 : 0;

			double value = dataValue.Value;
            if (this.LogBase > 0 && value < 0)
				return null;

			// Clamping keeps the fraction within the range. ValueOffset is added after clamping,
			// so in-plot points can pass the range end.
			value = Math.Max(value, this.MinValue);
			value = Math.Min(value, this.MaxValue);

			OTD rect;

			// For plotting inside the bounding area, otherwise plot in the whole axis area
			if (inPlotArea)
			{
				value += this.ValueOffset;
				rect = this.PlotArea.InitialRect;
			}
			else
			{
				rect = this.initialRect;
			}

			// Both branches turn value into a fraction of the range. Example: linear 0 to 10 with
			// value 2 gives 0.2, and log 1 to 100 with value 10 gives 0.5.
			if (this.LogBase > 0)
            {
                value = Math.Log(value / this.MinValue, this.MaxValue / this.MinValue);
            }
            else
            {
				value = (value - this.MinValue) / (this.MaxValue - this.MinValue);
            }

            // The result is relative to rect's origin. Example: a vertical axis with rect height
            // 200 and fraction 0.2 gives D 40, or 160 when swapped.
            KJE point = new KJE(0, 0);
			if (this.Position == DC.AxisPositionValues.Left || this.Position == DC.AxisPositionValues.Right)
			{
				point.D = value * rect.I;
				if (this.IsSwapped)
					point.D = rect.I - point.D;
			}
			else
			{
				point.C = value * rect.H;
				if (this.IsSwapped)
					point.C = rect.H - point.C;
			}

			return point;
		}

		public XXC.VXC<KJE, KJE> YH(KJE point, bool relative)
		{
			// Null when there is no point or AI has not built the ticks yet.
			if (point == null || this.majorTicks == null)
				return null;

			// Finds the consecutive major ticks that bracket the point along the axis, following
			// the swapped direction. A point past the last tick returns that tick twice, and a
			// point before the first tick returns null. With relative set, tick coordinates are
			// shifted by the plot area origin, so the point must be in that frame.
			int i = 0;
			while (i < this.majorTicks.Count)
			{
				double x, y, nextX, nextY;
				KJE tick = this.majorTicks[i];

				x = tick.C;
				y = tick.D;
				if (relative)
				{
					// Left & Top
					x -= this.PlotArea.InitialRect.F;
					y -= this.PlotArea.InitialRect.G;
				}
				if (this.IsVertical ? (this.IsSwapped ? point.D <= y : point.D >= y) : (this.IsSwapped ? point.C <= x : point.C >= x))
				{	// point lies past tick i, check tick i + 1
					if (++i >= this.majorTicks.Count)
						return relative ? new XXC.VXC<KJE, KJE>(new KJE(x, y), new KJE(x, y)) : new XXC.VXC<KJE, KJE>(tick, tick);

					tick = this.majorTicks[i];
					nextX = tick.C;
					nextY = tick.D;
					if (relative)
					{
						// Left & Top
						nextX -= this.PlotArea.InitialRect.F;
						nextY -= this.PlotArea.InitialRect.G;
					}
					if (this.IsVertical ? (this.IsSwapped ? point.D >= nextY : point.D <= nextY) : (this.IsSwapped ? point.C >= nextX : point.C <= nextX))
					{	// point lies between tick i - 1 and tick i
						return relative ? new XXC.VXC<KJE, KJE>(new KJE(x, y), new KJE(nextX, nextY)) : new XXC.VXC<KJE, KJE>(this.majorTicks[i - 1], this.majorTicks[i]);
					}
					// Undoes the look-ahead so that the ++i below advances by exactly one tick.
					--i;
				}
				++i;
			}
			return null;
		}

		public void ZH(GTC group)
		{
			this.chartGroups.Add(group);
		}

		public void AI()
		{
			// MajorTickCount + 1 ticks spaced MajorTickStep apart from the axis start, including
			// both ends.
			this.majorTicks = new List<KJE>(this.MajorTickCount + 1);
			for (int i = 0; i <= this.MajorTickCount; ++i)
			{
				this.majorTicks.Add(this.GetTickPoint(i * this.MajorTickStep));
			}

			// Log axes get no minor ticks, and minorTicks keeps what it held before, which is null
			// on the first call.
			if (this.LogBase > 0)
				return;

			if (this.Type == TVC.B)
			{
				// Axes of type TVC.B split each major interval into five. Example: 4 majors give
				// 21 slots, minus 5 major positions, which leaves 16 minor ticks.
				this.minorTicks = new List<KJE>(this.MajorTickCount * 5 + 1);
				for (int i = 0; i <= this.MajorTickCount * 5; ++i)
				{
					if ((i % 5) != 0)	// Avoid duplicating major tick
						this.minorTicks.Add(this.GetTickPoint(i * this.MajorTickStep / 5));
				}
			}
			else
			{
				// Half of a major tick
				this.minorTicks = new List<KJE>(this.MajorTickCount + 1);
				// One midpoint per interval. Example: 4 majors 50 apart give minors at 25, 75, 125
				// and 175.
				for (int i = 0; i < this.MajorTickCount; ++i)
				{
					this.minorTicks.Add(this.GetTickPoint((this.MajorTickStep / 2) + i * this.MajorTickStep));
				}
			}
		}

		public void BI()
		{
			DD.TextAlignmentTypeValues text_align;
			// Horizontal axes centre their labels. Vertical ones left-align when
			// TickLabelOrientation is Right and right-align otherwise.
			if (!this.IsVertical)
			{
				text_align = DD.TextAlignmentTypeValues.Center;
			}
			else
			{
				if (this.TickLabelOrientation == DC.AxisPositionValues.Right)
					text_align = DD.TextAlignmentTypeValues.Left;
				else
					text_align = DD.TextAlignmentTypeValues.Right;
			}
			this.paraStyle.E(0).UpdateAttributes(new DD.ParagraphProperties() { Alignment = text_align });
		}

		public override void PE(DC.ChartShapeProperties properties)
		{
			base.PE(properties);
			if (this.LineStyle != null)
			{
				if (this.IsSwapped)
					this.LineStyle.U();
			}
		}

		protected void CI(D.OpenXmlCompositeElement axis)
		{
			// Each element is tested by type in turn, and a matching branch with a value ends its
			// handling. CrossesAt and Crosses both write CrossesAt, so the later element wins.
			foreach (D.OpenXmlElement element in axis.Elements())
			{
				DC.ChartShapeProperties csp = element as DC.ChartShapeProperties;
				if (csp != null)
				{
					this.PE(csp);
					continue;
				}

				DC.CrossingAxis CA = element as DC.CrossingAxis;
				if (CA != null)
				{
					if (CA.Val != null)
					{
						this.CrossingAxisId = CA.Val.Value;
						continue;
					}
				}

				DC.CrossesAt CT = element as DC.CrossesAt;
				if (CT != null)
				{
					// Crossing value
					if (CT.Val != null)
						this.CrossesAt = CT.Val.Value;
					continue;
				}

				DC.Crosses CS = element as DC.Crosses;
				if (CS != null)
				{
					if (CS.Val != null)
					{
						switch (CS.Val.Value)
						{
							// Minimum and Maximum become sentinels that VH checks. Any other
							// crossing value clears CrossesAt.
							case DC.CrossesValues.Minimum:
								this.CrossesAt = double.MinValue;
								break;
							case DC.CrossesValues.Maximum:
								this.CrossesAt = double.MaxValue;
								break;
							default:
								this.CrossesAt = null;
								break;
						}
					}
					continue;
				}

				DC.CrossBetween CB = element as DC.CrossBetween;
				if (CB != null)
				{
					if (CB.Val != null)
					{
						this.CrossType = CB.Val.Value;
						continue;
					}
				}

				DC.MajorGridlines GMJ = element as DC.MajorGridlines;
				if (GMJ != null)
				{
					// Gray for major and dark gray for minor gridlines, unless the element's
					// outline is applied over them.
					this.majorGridlines = CreateGridlineStyle(GMJ, System.Windows.Media.Colors.Gray);
					continue;
				}

				DC.MinorGridlines GMN = element as DC.MinorGridlines;
				if (GMN != null)
				{
					this.minorGridlines = CreateGridlineStyle(GMN, System.Windows.Media.Colors.DarkGray);
					continue;
				}

				DC.LabelOffset LO = element as DC.LabelOffset;
				if (LO != null)
				{
					// Distance between axis and label text
					if (LO.Val != null)
						this.LabelOffset = LO.Val.Value;
					continue;
				}

				DC.TickLabelSkip TLS = element as DC.TickLabelSkip;
				if (TLS != null)
				{
					if (TLS.Val != null)
					{
						this.LabelSkip = TLS.Val.Value;
						continue;
					}
				}

				DC.MajorUnit MU = element as DC.MajorUnit;
				if (MU != null)
				{
					if (MU.Val != null)
						this.MajorUnit = MU.Val.Value;
				}
			}
		}

		protected void DI(DC.MajorTickMark tickMark)
		{
			// An absent or valueless element gives outside marks for major ticks, while EI
			// defaults minor ticks to none.
			DC.TickMarkValues TM = this.GetTickMark(tickMark, DC.TickMarkValues.Outside);
			if (TM == DC.TickMarkValues.None)
				return;

			// AI must have built majorTicks before this runs.
			foreach (KJE point in this.majorTicks)
			{
				OED mark = this.CreateTickMark(point, this.SH, TM);
				this.GG.UI(mark, this.LineStyle, false);
				this.WE.SE(mark);
			}
		}

		protected void EI(DC.MinorTickMark tickMark, bool useMajorTicks)
		{
			DC.TickMarkValues TM = this.GetTickMark(tickMark, DC.TickMarkValues.None);
			if (TM == DC.TickMarkValues.None)
				return;

			// useMajorTicks draws minor-length marks at the major positions. Without a minor list,
			// as on log axes, nothing is drawn.
			IEnumerable<KJE> points = useMajorTicks ? this.majorTicks : this.minorTicks;
			if (points == null)
				return;

			foreach (KJE point in points)
			{
				OED mark = this.CreateTickMark(point, this.TH, TM);
				this.GG.UI(mark, this.LineStyle, false);
				this.WE.SE(mark);
			}
		}

		protected void PE(DC.TextProperties textProperties)
		{
			if (textProperties == null)
				return;

			// Only the first paragraph found is kept, even across calls, since a set Paragraph is
			// never replaced. Body properties and list styles are skipped.
			foreach (D.OpenXmlElement element in textProperties.Elements())
			{
				if (element is DD.BodyProperties)
					continue;
				if (element is DD.ListStyle)
					continue;

				if (this.Paragraph == null)
				{
					DD.Paragraph para = element as DD.Paragraph;
					if (para != null)
						this.Paragraph = para;
				}
			}
		}

		protected void PE(DC.Title title)
		{
			if (title == null)
				return;

			this.Title = new KLD(title, this.ChartArea, this);
		}

		private static SCD CreateGridlineStyle(DC.ChartLinesType lines, System.Windows.Media.Color color)
		{
			// The colour and width 0.75 are defaults. The first Outline found is then applied
			// through N.
			SCD style = new SCD(null);
			style.K.H(color);
			style.Width = 0.75;	// PowerPoint's default

			DC.ChartShapeProperties csp = lines.ChartShapeProperties;
			if (csp != null)
			{
				foreach (D.OpenXmlElement element in csp.Elements())
				{
					DD.Outline ol = element as DD.Outline;
					if (ol != null)
					{
						style.N(ol);
						break;
					}
				}
			}
			return style;
		}

		private void DrawMinorGridlines()
		{
			// Same skipping rule as in WH. CrossingAxis is read before the null checks, so it must
			// be set even when there are no minor gridlines.
			bool isCrossingAxisNone = this.CrossingAxis.LineStyle != null && this.CrossingAxis.LineStyle.L(this.GG.Style).HasValue;

			if (this.minorGridlines == null)
				return;

			if (this.minorTicks == null)
				return;

			foreach (KJE tick in this.minorTicks)
			{
				if (isCrossingAxisNone)
				{
					if (this.IsVertical)
					{
						// For vertical Axis when the crossing value is zero then don't draw its minor gridline,
						// The crossing Axis removes its second half line.
						if (UH(tick.D, this.CrossingAxis.initialRect.G))
							continue;
					}
					else
					{
						// For horizontal Axis when the crossing value is zero then don't draw its minor gridline,
						// The crossing Axis removes its second half line.
						if (UH(tick.C, this.CrossingAxis.initialRect.F))
							continue;
					}
				}

				OED line = this.CreateGridline(tick);
				this.GG.UI(line, this.minorGridlines, true);
				this.PlotArea.WE.SE(line);
			}
		}

		private DC.TickMarkValues GetTickMark(DC.TickMarkType tickMark, DC.TickMarkValues defaultValue)
		{
			if (tickMark != null)
			{
				if (tickMark.Val != null)
					return tickMark.Val.Value;
			}
			return defaultValue;
		}

		private OED CreateTickMark(KJE point, double length, DC.TickMarkValues tickMark)
		{
			// Tick lengths are in points and are converted to drawing units by TSC.LeftRightRatio.
			length *= TSC.LeftRightRatio;

			// w2 is where the mark starts across the axis, relative to the line, and h2 is its
			// length. Outside marks start at -length on left and top axes and at 0 otherwise;
			// inside is the reverse, and cross spans both sides. Example: a left axis at x 100
			// with scaled length 6 and outside marks runs from 94 to 100.
			double w2 = 0, h2 = 0;
			bool left_top = (this.Position == DC.AxisPositionValues.Left || this.Position == DC.AxisPositionValues.Top);
			switch (tickMark)
			{
				case DC.TickMarkValues.Outside:
					w2 = (left_top ? -length : 0);
					h2 = length;
					break;

				case DC.TickMarkValues.Inside:
					w2 = (left_top ? 0 : -length);
					h2 = length;
					break;

				case DC.TickMarkValues.Cross:
					w2 = -length;
					h2 = length * 2;
					break;
			}

			OED inter = this.GG.TI();
			// Vertical axes get a horizontal segment at the tick's y, and horizontal axes get a
			// vertical one at its x.
			if (this.IsVertical)
			{
				inter.BoundingBox.F = this.initialRect.F + w2;
				inter.BoundingBox.G = point.D;
				inter.BoundingBox.H = h2;
				inter.BoundingBox.I = 0;
			}
			else
			{
				inter.BoundingBox.F = point.C;
				inter.BoundingBox.G = this.initialRect.G + w2;
				inter.BoundingBox.H = 0;
				inter.BoundingBox.I = h2;
			}

			return inter;
		}

		private OED CreateGridline(KJE point)
		{
			OED line = this.GG.TI();

			// Align with secondary Y-axis position
			NAD area = this.PlotArea;
			// The line spans the plot area minus FG, inset by half of FG at each end. Example: F
			// 50, H 300 and FG 10 give a line starting at 55 with width 290.
			double FG = area.FG;

			if (this.IsVertical)
			{
				line.BoundingBox.G = point.D;
				line.BoundingBox.I = 0;
				line.BoundingBox.F = area.InitialRect.F + FG / 2;
				line.BoundingBox.H = area.InitialRect.H - FG;
			}
			else
			{
				line.BoundingBox.F = point.C;
				line.BoundingBox.H = 0;
				line.BoundingBox.G = area.InitialRect.G + FG / 2;
				line.BoundingBox.I = area.InitialRect.I - FG;
			}

			return line;
		}

		private KJE GetTickPoint(double offset)
		{
			// Offsets run from the start of initialRect, or backward from its far end when
			// swapped. Example: a swapped vertical axis with G 20 and height 200 places offset 50
			// at y 170.
			double x = 0, y = 0;

			if (this.IsSwapped)
			{
				offset = -offset;
				x = this.initialRect.H;
				y = this.initialRect.I;
			}

			if (this.IsVertical)
				return new KJE(this.initialRect.F, this.initialRect.G + y + offset);

			return new KJE(this.initialRect.F + x + offset, this.initialRect.G);
		}

		public abstract void PE();

		/// <summary>
		/// Label text for a value. VH skips the label when this returns null or empty.
		/// </summary>
		protected abstract string UE(double value);
	}
}
