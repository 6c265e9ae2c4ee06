/*
 * Models one chart axis: it reads its scaling and axis-element settings from OpenXML chart markup,
 * works out where it lies, maps data values to positions, and draws its line, tick marks, tick
 * labels and gridlines. The constructor reads the Scaling element and derives orientation, swap
 * state and a first bounding strip. ME then turns that box into a zero-thickness axis line, and EG
 * fills the major and minor tick point lists along it. BG converts values into offsets, and YF,
 * HG, IG, NE and ZF draw from those results. Calls must follow that order, because the drawing
 * steps read the axis rectangle and tick lists that ME and EG produce. YF, NE and ZF also need
 * CrossingAxis to be set first, since they read its state without a null check.
 */
#define CODE_ANALYSIS

namespace A
{
    using System;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing.Charts;
    using System.Windows.Media;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Subclasses supply the label text for a value (OE), the parameterless JE and KE. The base
    /// class does the layout that is shared by every axis type.
    /// </summary>
    internal abstract class VVC : JSC
    {
        #region Private Members
#pragma warning disable 169

        /// <summary>
        /// Chart groups registered through DG. UF flattens their series, and RF checks whether any
        /// of them is percent-stacked.
        /// </summary>
        readonly List<ChartGroup> axisLines = new List<ChartGroup>(2);

        /// <summary>
        /// Scaling element as passed to the constructor. It is read once there and not used again
        /// in this class.
        /// </summary>
        readonly Scaling scaling;
        /// <summary>
        /// Duplicated from SF.ParagraphStyle in the constructor. FG sets its alignment, and YF
        /// passes it to every label it creates.
        /// </summary>
        readonly UWC paragraphStyle;

        /// <summary>
        /// Set in ME with the same geometry as axisRect, moved together with it by AG(point, rect),
        /// and drawn by NE.
        /// </summary>
        ESC axisShape;
        OTD axisRect;
        /// <summary>
        /// Absolute points filled by EG, one per major tick. They stay null until EG runs, and ZF,
        /// HG and CG read them.
        /// </summary>
        List<KJE> majorTickPoints;
        /// <summary>
        /// Stays unset on a logarithmic axis, because EG returns before building it. IG and
        /// DrawMinorGridlines skip drawing when it is null.
        /// </summary>
        List<KJE> minorTickPoints;
        /// <summary>
        /// Set by GG only when a MajorGridlines or MinorGridlines child exists. While a style is
        /// null, that kind of gridline is not drawn.
        /// </summary>
        SCD majorGridlineStyle;
        SCD minorGridlineStyle;

        TVC type;
        uint id;
        AxisPositionValues position;
        TickLabelPositionValues tickLabelPosition;
        AxisPositionValues tickLabelOrientation;
        OrientationValues orientation;
        CrossBetweenValues crossType;
        VVC crossingAxis;
        uint crossingAxisId;
        /// <summary>
        /// Null means "automatic". GG stores double.MinValue or double.MaxValue here to mark the
        /// Crosses minimum and maximum values, and YF tests for double.MaxValue.
        /// </summary>
        double? crossesAt;

        /// <summary>
        /// Value range that BG maps onto the rectangle; values outside it are clamped. MinAxisValue
        /// and MaxAxisValue below hold the limits given in the Scaling element and start out
        /// infinite.
        /// </summary>
        double minValue;
        double maxValue;
        double step;
        double labelStep;
        double minAxisValue;
        double maxAxisValue;

        double labelWidth;
        double labelHeight;
        /// <summary>
        /// Added to a value after clamping, but only when BG maps into the plot area.
        /// </summary>
        double valueOffset;

        Paragraph paragraph;
        YYC axisTitle;

        bool isVertical;
        /// <summary>
        /// True when increasing values run toward the start of the rectangle (see the constructor).
        /// BG and GetTickPoint then measure positions from the far end.
        /// </summary>
        bool isSwapped;

        /// <summary>
        /// Zero means a linear axis. Any positive value switches BG, YF and EG to logarithmic
        /// behaviour.
        /// </summary>
        double logBase;

        double shiftLeft;
        double shiftRight;
        double shiftTop;
        double shiftBottom;
        /// <summary>
        /// Length of the axis along its own direction: the height for Left and Right axes, the
        /// width otherwise.
        /// </summary>
        protected double TF => Position == AxisPositionValues.Left || Position == AxisPositionValues.Right ? axisRect.I : axisRect.H;
        /// <summary>
        /// EG places tick i at offset i * MajorTickStep from the axis start, for i =
        /// 0..MajorTickCount. That gives MajorTickCount + 1 major ticks.
        /// </summary>
        int majorTickCount;
        double majorTickStep;
        /// <summary>
        /// Yields the series of every registered chart group, in the order DG added the groups.
        /// </summary>
        protected IEnumerable<SVC> UF
        {
            get
            {
                foreach (var axisLine in axisLines)
                {
                    foreach (var axisElement in axisLine.Series)
                    {
                        yield return axisElement;
                    }
                }
            }
        }
        CED plotArea;
        AZC chartArea;
        /// <summary>
        /// The next three values are parsed from the axis element by GG and are not otherwise used
        /// in this class.
        /// </summary>
        ushort labelOffset;
        int labelSkip;
        double majorUnit;
        #endregion

        /// <summary>
        /// Builds the axis from its type, id, owning plot and chart areas, side, scaling and tick
        /// label position. Defaults are applied first and then overridden by any Scaling values
        /// that are present.
        /// </summary>
        protected VVC(
            TVC type,
            uint id,
            CED plotArea,
            AZC chartArea,
            AxisPositionValues position,
            Scaling scale,
            TickLabelPositionValues tickLabelPosition)
            : base(plotArea.SF.OwnerDocument, plotArea.SF.Document)
        {
            Type = type;
            Id = id;

            PlotArea = plotArea;
            ChartArea = chartArea;

            Position = position;
            TickLabelPosition = tickLabelPosition;

            scaling = scale;

            // Left and Right axes are vertical; Top and Bottom are horizontal.
            IsVertical = Position == AxisPositionValues.Left || Position == AxisPositionValues.Right;

            paragraphStyle = SF.ParagraphStyle.Duplicate();

            CrossType = CrossBetweenValues.Between;
            Orientation = OrientationValues.MinMax;

            // Defaults are a linear scale with no limits. Each Scaling value below replaces a
            // default only when both the element and its Val are present.
            LogBase = 0;
            MinAxisValue = double.NegativeInfinity;
            MaxAxisValue = double.PositiveInfinity;

            if (scaling != null)
            {
                if (scale.Orientation != null)
                {
                    if (scaling.Orientation.Val != null)
                    {
                        Orientation = scaling.Orientation.Val.Value;
                    }
                }

                if (scale.LogBase != null)
                {
                    if (scaling.LogBase.Val != null)
                    {
                        this.LogBase = scaling.LogBase.Val.Value;
                    }
                }

                if (scaling.MinAxisValue != null && scaling.MinAxisValue.Val != null)
                {
                    MinAxisValue = scaling.MinAxisValue.Val.Value;
                }

                if (scaling.MaxAxisValue != null)
                {
                    if (scaling.MaxAxisValue.Val != null)
                    {
                        MaxAxisValue = scaling.MaxAxisValue.Val.Value;
                    }
                }
            }

            // Example: a vertical MinMax axis is swapped, so BG puts MinValue at the far end of
            // the height (offset I). A horizontal MaxMin axis is swapped, so MaxValue is at offset
            // 0.
            IsSwapped = IsVertical && Orientation == OrientationValues.MinMax || !IsVertical && Orientation == OrientationValues.MaxMin;

            // считаем границы чарткласса, в котором лежит ось
            var x = CED.WG;
            var y = CED.WG;
            double w = 0, h = 0;

            // Gives a strip inset by CED.WG on each side. Example with SF.PE.H = 400 and WG = 10:
            // a Right axis gets x = 390 and width 0, with a height of SF.PE.I - 20. Any other
            // Position keeps (WG, WG) with zero size.
            switch (Position)
            {
                case AxisPositionValues.Left:
                    h = SF.PE.I - 2.0d * CED.WG;
                    break;
                case AxisPositionValues.Top:
                    w = SF.PE.H - 2.0d * CED.WG;
                    break;
                case AxisPositionValues.Right:
                    x = SF.PE.H - CED.WG;
                    h = SF.PE.I - 2.0d * CED.WG;
                    break;
                case AxisPositionValues.Bottom:
                    y = SF.PE.I - CED.WG;
                    w = SF.PE.H - 2.0d * CED.WG;
                    break;
            }

            SE(x, y, w, h);

            // Default axis line: gray, 0.75 wide. JE(ChartShapeProperties) runs later against it.
            LineStyle = new SCD(null);
            LineStyle.K.H(Colors.Gray);
            LineStyle.Width = 0.75;
        }

        /// <summary>
        /// Gap between a tick label and the axis or plot edge; YF adds it to the label size.
        /// Example: LabelHeight 12 gives VF = 2.496 and LE = 7.488. With no label height it is 18.
        /// </summary>
        public virtual double LE => VF * 3;

        public TVC Type 
        { 
            get 
            {
                return type;
            } 
            private set 
            {
                type = value;
            } 
        }
        public uint Id
        {
            get
            {
                return id;
            }
            private set
            {
                id = value;
            }
        }

        /// <summary>
        /// Returns true as soon as one registered group is percent-stacked. With no groups it
        /// returns false.
        /// </summary>
        public bool RF
        {
            get
            {
                foreach (var element in axisLines)
                {
                    if (element.IsPercentStacked)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public UXC SF { get { return PlotArea.SF; } }

        public AxisPositionValues Position 
        {
            get
            {
                return position;
            }
            private set
            {
                position = value;
            }
        }
        public TickLabelPositionValues TickLabelPosition 
        {
            get
            {
                return tickLabelPosition;
            }
            private set
            {
                tickLabelPosition = value;
            }
        }
        public AxisPositionValues TickLabelOrientation 
        { 
            get 
            {
                return tickLabelOrientation;
            }
            set
            {
                tickLabelOrientation = value;
            }
        }
        public OrientationValues Orientation 
        { 
            get 
            {
                return orientation;
            }
            private set 
            {
                orientation = value;
            } 
        }
        public CrossBetweenValues CrossType
        {
            get
            {
                return crossType;
            }
            private set
            {
                crossType = value;
            }
        }
        public VVC CrossingAxis
        {
            get
            {
                return crossingAxis;
            }
            set
            {
                crossingAxis = value;
            }
        }
        public uint CrossingAxisId
        {
            get
            {
                return crossingAxisId;
            }
            private set
            {
                crossingAxisId = value;
            }
        }
        /// <summary>
        /// Set only by GG. Holds a numeric crossing value, a min/max marker, or null.
        /// </summary>
        public double? CrossesAt
        {
            get
            {
                return crossesAt;
            }
            protected set
            {
                crossesAt = value;
            }
        }
        public double MinValue
        {
            get
            {
                return minValue;
            }
            protected set
            {
                minValue = value;
            }
        }
        public double MaxValue
        {
            get
            {
                return maxValue;
            }
            protected set
            {
                maxValue = value;
            }
        }
        public double Step
        {
            get
            {
                return step;
            }
            protected set
            {
                step = value;
            }
        }
        public double LabelStep
        {
            get
            {
                return labelStep;
            }
            protected set
            {
                labelStep = value;
            }
        }
        public double MinAxisValue
        {
            get
            {
                return minAxisValue;
            }
            protected set
            {
                minAxisValue = value;
            }
        }
        public double MaxAxisValue
        {
            get
            {
                return maxAxisValue;
            }
            protected set
            {
                maxAxisValue = value;
            }
        }
        public double LabelWidth
        {
            get
            {
                return labelWidth;
            }
            protected set
            {
                labelWidth = value;
            }
        }
        public double LabelHeight
        {
            get
            {
                return labelHeight;
            }
            protected set
            {
                labelHeight = value;
            }
        }
        public double ValueOffset
        {
            get
            {
                return valueOffset;
            }
            protected set
            {
                valueOffset = value;
            }
        }
        public Paragraph Paragraph
        {
            get
            {
                return paragraph;
            }
            private set
            {
                paragraph = value;
            }
        }
        public YYC Title
        {
            get
            {
                return axisTitle;
            }
            private set
            {
                axisTitle = value;
            }
        }

        public bool IsVertical
        {
            get
            {
                return isVertical;
            }
            private set
            {
                isVertical = value;
            }
        }
        public bool IsSwapped
        {
            get
            {
                return isSwapped;
            }
            private set
            {
                isSwapped = value;
            }
        }
        public double LogBase
        {
            get
            {
                return logBase;
            }
            set
            {
                logBase = value;
            }
        }

        // Сдвиги краев меток оси, связанно с их поворотом
        public double ShiftLeft
        {
            get
            {
                return shiftLeft;
            }
            set
            {
                shiftLeft = value;
            }
        }
        public double ShiftRight
        {
            get
            {
                return shiftRight;
            }
            set
            {
                shiftRight = value;
            }
        }
        public double ShiftTop
        {
            get
            {
                return shiftTop;
            }
            set
            {
                shiftTop = value;
            }
        }
        public double ShiftBottom
        {
            get
            {
                return shiftBottom;
            }
            set
            {
                shiftBottom = value;
            }
        }

        #region Protected ITE

        protected int MajorTickCount
        {
            get
            {
                return majorTickCount;
            }
            set
            {
                majorTickCount = value;
            }
        }
        protected double MajorTickStep
        {
            get
            {
                return majorTickStep;
            }
            set
            {
                majorTickStep = value;
            }
        }

        // Позиция и размер рамки, внутри которой происходит отображение номинальных значений
        protected CED PlotArea
        {
            get
            {
                return plotArea;
            }
            private set
            {
                plotArea = value;
            }
        }
        // Класс для рисования на поверхности чарта
        protected AZC ChartArea
        {
            get
            {
                return chartArea;
            }
            private set
            {
                chartArea = value;
            }
        }

        protected ushort LabelOffset
        {
            get
            {
                return labelOffset;
            }
            private set
            {
                labelOffset = value;
            }
        }
        protected int LabelSkip
        {
            get
            {
                return labelSkip;
            }
            private set
            {
                labelSkip = value;
            }
        }
        protected double MajorUnit
        {
            get
            {
                return majorUnit;
            }
            private set
            {
                majorUnit = value;
            }
        }
        /// <summary>
        /// Major tick length: 0.208 of the label height, or 6 when LabelHeight is not positive. WF,
        /// the minor tick length, is two-thirds of it; for LabelHeight 12 that is 2.496 and 1.664.
        /// </summary>
        protected double VF => LabelHeight > 0 ? LabelHeight * 0.208 : 6.0;
        protected double WF => VF * 2 / 3;

        #endregion

        /// <summary>
        /// Treats coordinates closer than 0.005 as equal. Example: 100.003 and 100 match, while
        /// 100.01 and 100 do not. Used to skip gridlines that fall on the crossing axis line.
        /// </summary>
        public static bool XF(double first, double second)
        {
            return Math.Abs(first - second) < 0.005;
        }

        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "The method does not have parameters.")]
        public virtual void ME()
        {
            axisRect = new OTD(
                QE.BoundingBox.F,
                QE.BoundingBox.G,
                QE.BoundingBox.H,
                QE.BoundingBox.I);

            switch (Position)
            {
                case AxisPositionValues.Left:
                    axisRect.F += axisRect.H;
                    axisRect.H = 0;
                    break;
                case AxisPositionValues.Top:
                    axisRect.G += axisRect.I;
                    axisRect.I = 0;
                    break;
                case AxisPositionValues.Right:
                    axisRect.H = 0;
                    break;
                case AxisPositionValues.Bottom:
                    axisRect.I = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("SKE.OWE");
            }

            // axisShape receives exactly the same box, so NE draws the line where axisRect says it
            // is.
            axisShape = SF.RG();
            axisShape.BoundingBox.F = axisRect.F;
            axisShape.BoundingBox.G = axisRect.G;
            axisShape.BoundingBox.H = axisRect.H;
            axisShape.BoundingBox.I = axisRect.I;
        }

        /// <summary>
        /// Adds one label per step, starting at MinValue. A linear axis advances by LabelStep; a
        /// logarithmic axis multiplies by LogBase. Each label box comes from BG (relative to the
        /// plot area), shifted to the side chosen by the tick label position and the crossing axis
        /// swap. Nothing is drawn when TickLabelPosition is None.
        /// </summary>
        public void YF()
        {
            if (TickLabelPosition == TickLabelPositionValues.None)
            {
                return;
            }

            // Full sizes include the LE gap, so a label placed before the axis ends LE short of
            // it.
            var labelWidthFull = LabelWidth + LE;
            var labelHeightFull = LabelHeight + LE;

            // The loop limit is raised a little above MaxValue (by 0.05, or half a label step on a
            // linear axis with a smaller step), so a value that reaches MaxValue by repeated
            // addition is still labelled despite rounding drift. For example, 0.1 added ten times
            // is slightly off 1.0, and the limit becomes 1.05.
            var maxValue = LogBase > 0 || LabelStep >= 0.1 ? Math.Round(MaxValue + 0.05, 2) : MaxValue + LabelStep / 2;

            for (var value = MinValue; value <= maxValue; )
            {
                // NextTo on an axis crossed at the maximum is handled as High, which places the
                // labels on the far side of the plot.
                var tickLabelPosition = TickLabelPosition;
                if (tickLabelPosition == TickLabelPositionValues.NextTo
                    && CrossesAt == double.MaxValue)
                {
                    tickLabelPosition = TickLabelPositionValues.High;
                }

                // BG returns an offset from PlotArea.InitialRect. It is turned into absolute
                // coordinates only when the label box is set below.
                var point = BG(value, true);

                switch (Position)
                {
                    case AxisPositionValues.Left:
                    case AxisPositionValues.Right:
                        switch (tickLabelPosition)
                        {
                            // Example, with the crossing axis not swapped, LabelWidth 30 and LE
                            // 7.5: a Low label starts at x offset -37.5, left of the plot. If the
                            // crossing axis is swapped, the label starts LE past the plot's right
                            // edge instead.
                            case TickLabelPositionValues.Low:
                                point.C += CrossingAxis.IsSwapped
                                    ? PlotArea.InitialRect.H + LE
                                    : -labelWidthFull;
                                break;
                            case TickLabelPositionValues.High:
                                point.C += CrossingAxis.IsSwapped
                                    ? -labelWidthFull
                                    : PlotArea.InitialRect.H + LE;
                                break;
                            case TickLabelPositionValues.NextTo:
                                // NextTo ignores BG's x and starts from the axis line's own x
                                // relative to the plot. The label is then moved before it by its
                                // full width, or after it by LE when the crossing axis is swapped.
                                point.C = axisRect.F - PlotArea.InitialRect.F;
                                if (!CrossingAxis.IsSwapped)
                                {
                                    point.C -= labelWidthFull;
                                }
                                else
                                {
                                    point.C += LE;
                                }
                                break;
                        }

                        // Centers the label vertically on the tick.
                        point.D -= LabelHeight / 2;
                        break;
                    case AxisPositionValues.Bottom:
                    case AxisPositionValues.Top:
                        switch (tickLabelPosition)
                        {
                            case TickLabelPositionValues.Low:
                                point.D += CrossingAxis.IsSwapped
                                    ? PlotArea.InitialRect.I + LE
                                    : -labelHeightFull;
                                break;
                            case TickLabelPositionValues.High:
                                point.D += CrossingAxis.IsSwapped
                                    ? -labelHeightFull
                                    : PlotArea.InitialRect.I + LE;
                                break;
                            case TickLabelPositionValues.NextTo:
                                point.D = axisRect.G - PlotArea.InitialRect.G;
                                if (!CrossingAxis.IsSwapped)
                                {
                                    point.D -= labelHeightFull;
                                }
                                else
                                {
                                    point.D += LE;
                                }
                                break;
                        }

                        // Centers the label horizontally on the tick.
                        point.C -= LabelWidth / 2;
                        break;
                }

                // Applies only the one shift that matches TickLabelOrientation; the other three
                // are ignored for this label.
                switch (TickLabelOrientation)
                {
                    case AxisPositionValues.Left:
                        point.C -= ShiftLeft;
                        break;
                    case AxisPositionValues.Right:
                        point.C += ShiftRight;
                        break;
                    case AxisPositionValues.Top:
                        point.D -= ShiftTop;
                        break;
                    case AxisPositionValues.Bottom:
                        point.D += ShiftBottom;
                        break;
                }


                // When OE returns null or empty, no label is created for this value, but the loop
                // still advances.
                var labelText = OE(value);

                if (!string.IsNullOrEmpty(labelText))
                {
                    var label = new XYC(SF);

                    label.QE.BoundingBox.F = PlotArea.InitialRect.F + point.C;
                    label.QE.BoundingBox.G = PlotArea.InitialRect.G + point.D;
                    label.QE.BoundingBox.H = LabelWidth + 0.5; // грузим дополнительно 0.5 поинта в ширину, чтобы компенсировать погрешности в рассчете ширины текста
                    label.QE.BoundingBox.I = LabelHeight;

                    if (FillStyle != null)
                    {
                        label.FillStyle = FillStyle.Clone();
                    }

                    // Uses the paragraph captured by JE(TextProperties) when there is one, and
                    // falls back to SF.Paragraph otherwise.
                    label.JE(labelText, Paragraph ?? SF.Paragraph, paragraphStyle);
                    SF.QE.QG(label.QE);
                }

                // Example: with LogBase 10 and MinValue 1, labels go 1, 10, 100, 1000. For
                // MaxValue 1000 the limit is Math.Round(1000.05, 2), so 1000 is still labelled.
                if (LogBase > 0)
                {
                    value *= LogBase;
                }
                else
                {
                    value += LabelStep;
                }
            }
        }

        /// <summary>
        /// Draws the axis line with LineStyle, then the minor gridlines. Major gridlines are drawn
        /// separately by ZF.
        /// </summary>
        public virtual void NE()
        {
            SF.SG(axisShape, LineStyle, true);
            QE.QG(axisShape);

            DrawMinorGridlines();
        }

        /// <summary>
        /// Draws one major gridline per major tick into the plot area's QE, using
        /// majorGridlineStyle. EG must have run first whenever a major gridline style exists.
        /// </summary>
        public void ZF()
        {
            // When the crossing axis's line style has a colour, a gridline lying
            // exactly on that axis line is skipped, so the two are not drawn on top of each other.
            var isCrossingOver = CrossingAxis.LineStyle != null && CrossingAxis.LineStyle.L(Document) != null;

            if (majorGridlineStyle != null)
            {
                foreach (var value in majorTickPoints)
                {
                    var tempValue = value;

                    if (isCrossingOver)
                    {
                        // A vertical axis has horizontal gridlines, so a tick's y is compared with
                        // the crossing axis line's y (G). For a horizontal axis, x is compared
                        // with the crossing axis line's F.
                        if (IsVertical && XF(tempValue.D, CrossingAxis.axisRect.G))
                        {
                            continue;
                        }
                        if (!IsVertical && XF(tempValue.C, CrossingAxis.axisRect.F))
                        {
                            continue;
                        }
                    }

                    var tickRow = CreateGridline(tempValue);
                    SF.SG(tickRow, majorGridlineStyle, true);

                    PlotArea.QE.QG(tickRow);
                }
            }
        }

        /// <summary>
        /// Aligns the axis box along its length with rect. Vertical axes take rect's G and I;
        /// horizontal axes take F and H. The other dimension is left as it was. The title, if any,
        /// receives the same rect.
        /// </summary>
        public void AG(OTD rect)
        {
            switch (Position)
            {
                case AxisPositionValues.Left:
                case AxisPositionValues.Right:
                    QE.BoundingBox.G = rect.G;
                    QE.BoundingBox.I = rect.I;

                    if (Title != null)
                    {
                        Title.AG(rect);
                    }
                    break;

                case AxisPositionValues.Bottom:
                case AxisPositionValues.Top:

                    QE.BoundingBox.F = rect.F;
                    QE.BoundingBox.H = rect.H;

                    if (Title != null)
                    {
                        Title.AG(rect);
                    }

                    break;
            }
        }

        /// <summary>
        /// Moves only the start point of the axis line and axisShape to rect's origin plus point;
        /// lengths are not changed. Example: rect.F = 50 and point.C = 20 give F = 70. A null
        /// point, as BG returns for a negative value on a logarithmic axis, leaves the line where
        /// it is.
        /// </summary>
        public void AG(KJE point, OTD rect)
        {
            if (point == null)
            {
                return;
            }

            axisRect.F = axisShape.BoundingBox.F = rect.F + point.C;
            axisRect.G = axisShape.BoundingBox.G = rect.G + point.D;
        }

        /// <summary>
        /// Delegates to SF.
        /// </summary>
        public override DocumentFormat.OpenXml.Packaging.ImagePart IE(string name)
        {
            return SF.IE(name);
        }

        /// <summary>
        /// Maps a value to an offset along the axis: relative to PlotArea.InitialRect when
        /// inPlotArea is true, and within axisRect otherwise. Only one coordinate is non-zero: y
        /// for Left and Right axes, x otherwise. Linear example: MinValue 0, MaxValue 100, value
        /// 25, height 200 on a swapped vertical axis gives fraction 0.25, y = 50, then 200 - 50 =
        /// 150.
        /// </summary>
        public KJE BG(double? rawValue, bool inPlotArea)
        {
            if (!(rawValue is double))
            {
                // чтобы не было сапа с нулевыми значениями rawValue
                rawValue = LogBase > 0 ? 1 : 0;
            }

            #region Разруливаем случаи выводимого значения
            // A null value becomes 1 on a logarithmic axis and 0 on a linear one.
            var value = rawValue.Value;

            // Negative values cannot be placed on a logarithmic axis, so null is returned. Zero is
            // not rejected here; it is clamped up to MinValue below.
            if (LogBase > 0 && value < 0)
            {
                return null;
            }

            // Clamping happens before ValueOffset is added, so an offset value can still go past
            // MaxValue.
            value = Math.Max(value, MinValue);
            value = Math.Min(value, MaxValue);

            OTD bb;
            if (inPlotArea)
            {
                value += ValueOffset;
                bb = PlotArea.InitialRect;
            }
            else
            {
                bb = axisRect;
            }
            #endregion

            // Logarithmic fraction is log base (Max/Min) of (value/Min). Example: Min 1, Max 1000,
            // value 10 gives 1/3, so a 300-wide axis puts it at x = 100.
            if (LogBase > 0)
            {
                value = Math.Log(value / MinValue, MaxValue / MinValue);
            }
            else
            {
                value = (value - MinValue) / (MaxValue - MinValue);
            }

            double posX = 0;
            double posY = 0;

            if (Position == AxisPositionValues.Left || Position == AxisPositionValues.Right)
            {
                posY = value * bb.I;

                if (IsSwapped)
                {
                    posY = bb.I - posY;
                }
            }
            else
            {
                posX = value * bb.H;

                if (IsSwapped)
                {
                    posX = bb.H - posX;
                }
            }

            return new KJE(posX, posY);
        }
        /// <summary>
        /// Finds the two consecutive major ticks that bracket point along the axis, in tick order;
        /// on a swapped axis that order runs backwards. With relative set, tick coordinates are
        /// made relative to the plot area, and point must be given in those terms. Example: ticks
        /// at y 0, 50 and 100 on a non-swapped vertical axis with point.D 70 give (50, 100). A
        /// point at or past the last tick gives that tick twice. Null is returned for a point
        /// before the first tick, a null point, or before EG has run.
        /// </summary>
        public XXC.VXC<KJE, KJE> CG(KJE point, bool relative)
        {
            if (point == null || majorTickPoints == null)
            {
                return null;
            }

            double x;
            double y;
            double x2;
            double y2;

            for (int i = 0; i < majorTickPoints.Count; i++)
            {
                var value = majorTickPoints[i];

                x = value.C;
                y = value.D;
                if (relative)
                {
                    x -= PlotArea.InitialRect.F;
                    y -= PlotArea.InitialRect.G;
                }

                if ((IsVertical && ((IsSwapped && point.D <= y) || (!IsSwapped && point.D >= y)))
                 || (!IsVertical && ((IsSwapped && point.C <= x) || (!IsSwapped && point.C >= x))))
                {
                    // The index is advanced to look at the next tick. If bracketing fails, --i
                    // restores it so the loop continues from the following tick.
                    if (++i >= majorTickPoints.Count)
                    {
                        return relative ?
                            new XXC.VXC<KJE, KJE>(new KJE(x, y), new KJE(x, y)) :
                            new XXC.VXC<KJE, KJE>(value, value);
                    }
                    else
                    {
                        var value2 = majorTickPoints[i];

                        x2 = value2.C;
                        y2 = value2.D;
                        if (relative)
                        {
                            x2 -= PlotArea.InitialRect.F;
                            y2 -= PlotArea.InitialRect.G;
                        }

                        if ((IsVertical
                            && ((IsSwapped && point.D >= y2)
                             || (!IsSwapped && point.D <= y2)))
                            || (!IsVertical
                            && ((IsSwapped && point.C >= x2)
                             || (!IsSwapped && point.C <= x2))))
                        {
                            return relative ?
                                new XXC.VXC<KJE, KJE>(new KJE(x, y), new KJE(x2, y2)) :
                                new XXC.VXC<KJE, KJE>(majorTickPoints[i - 1], majorTickPoints[i]);
                        }
                        else
                        {
                            --i;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Appends without checking for duplicates, so a group added twice yields its series twice
        /// in UF.
        /// </summary>
        public void DG(ChartGroup axisLine)
        {
            axisLines.Add(axisLine);
        }

        /// <summary>
        /// Builds the absolute tick points along axisRect through GetTickPoint, so ME must have
        /// run. Example: MajorTickCount 2 and step 50 give majors at offsets 0, 50 and 100. A
        /// logarithmic axis gets no minor ticks.
        /// </summary>
        public void EG()
        {
            majorTickPoints = new List<KJE>(MajorTickCount + 1);

            for (int i = 0; i <= MajorTickCount; ++i)
            {
                majorTickPoints.Add(GetTickPoint(i * MajorTickStep));
            }

            if (LogBase > 0)
            {
                return;
            }

            // TVC.B axes get four minor ticks between each pair of majors; every fifth point is
            // skipped because a major already sits there. Example: 10, 20, 30, 40, 60, 70, 80, 90.
            // Other types get one minor tick per interval, at the midpoints 25 and 75.
            if (Type == TVC.B)
            {
                minorTickPoints = new List<KJE>(MajorTickCount * 5 + 1);

                for (var i = 0; i <= MajorTickCount * 5; ++i)
                {
                    if (i % 5 == 0)
                    {
                        continue;
                    }

                    minorTickPoints.Add(GetTickPoint(i * MajorTickStep / 5));
                }
            }
            else
            {
                minorTickPoints = new List<KJE>(MajorTickCount + 1);

                for (var i = 0; i < MajorTickCount; ++i)
                {
                    minorTickPoints.Add(GetTickPoint(MajorTickStep / 2 + i * MajorTickStep));
                }
            }
        }

        /// <summary>
        /// Horizontal axes center their label text. Vertical axes left-align it when
        /// TickLabelOrientation is Right and right-align it otherwise.
        /// </summary>
        public void FG()
        {
            TextAlignmentTypeValues tav;

            if (!IsVertical)
            {
                tav = TextAlignmentTypeValues.Center;
            }
            else if (TickLabelOrientation == AxisPositionValues.Right)
            {
                tav = TextAlignmentTypeValues.Left;
            }
            else
            {
                tav = TextAlignmentTypeValues.Right;
            }

            paragraphStyle.UpdateAttributes(new ParagraphProperties { Alignment = tav });
        }

        /// <summary>
        /// Applies the shape properties through the base class, then calls LineStyle.U on swapped
        /// axes only.
        /// </summary>
        public override void JE(ChartShapeProperties properties)
        {
            base.JE(properties);

            if (LineStyle != null)
            {
                if (IsSwapped)
                {
                    LineStyle.U();
                }
            }
        }

        /// <summary>
        /// Reads the children of the axis element. Each child is matched against the known element
        /// types in order, and the first match handles it. Unknown children are ignored, and a
        /// later child of the same kind overwrites an earlier one. CrossesAt and Crosses share one
        /// property, so whichever of them appears last wins.
        /// </summary>
        protected void GG(OpenXmlCompositeElement axisElement)
        {
            foreach (var element in axisElement.Elements())
            {
                var chartShapeProperties = element as ChartShapeProperties;
                if (chartShapeProperties != null)
                {
                    JE(chartShapeProperties);
                    continue;
                }

                var crossingAxisElement = element as CrossingAxis;
                if (crossingAxisElement != null && crossingAxisElement.Val != null)
                {
                    CrossingAxisId = crossingAxisElement.Val.Value;
                    continue;
                }

                var crossesAtElement = element as CrossesAt;
                if (crossesAtElement != null && crossesAtElement.Val != null)
                {
                    CrossesAt = (double)crossesAtElement.Val.Value;
                    continue;
                }

                var crosses = element as Crosses;
                if (crosses != null && crosses.Val != null)
                {
                    // Minimum and Maximum become double.MinValue and double.MaxValue markers. Any
                    // other value, such as auto-zero, clears CrossesAt to null.
                    switch (crosses.Val.Value)
                    {
                        case CrossesValues.Minimum:
                            CrossesAt = double.MinValue;
                            break;
                        case CrossesValues.Maximum:
                            CrossesAt = double.MaxValue;
                            break;
                        default:
                            CrossesAt = null;
                            break;
                    }
                    continue;
                }

                var crossBetween = element as CrossBetween;
                if (crossBetween != null && crossBetween.Val != null)
                {
                    CrossType = crossBetween.Val;
                    continue;
                }

                var majorGridlines = element as MajorGridlines;
                if (majorGridlines != null)
                {
                    // A gridline element creates a style even without shape properties, using gray
                    // for major gridlines and dark gray for minor ones.
                    majorGridlineStyle = CreateGridlineStyle(majorGridlines, Colors.Gray);
                    continue;
                }

                var minorGridlines = element as MinorGridlines;
                if (minorGridlines != null)
                {
                    minorGridlineStyle = CreateGridlineStyle(minorGridlines, Colors.DarkGray);
                    continue;
                }

                var labelOffsetElement = element as LabelOffset;
                if (labelOffsetElement != null && labelOffsetElement.Val != null)
                {
                    LabelOffset = labelOffsetElement.Val.Value;
                    continue;
                }

                var tickLabelSkip = element as TickLabelSkip;
                if (tickLabelSkip != null && tickLabelSkip.Val != null)
                {
                    LabelSkip = (int)tickLabelSkip.Val.Value;
                    continue;
                }

                var majorUnitElement = element as MajorUnit;
                if (majorUnitElement != null && majorUnitElement.Val != null)
                {
                    MajorUnit = majorUnitElement.Val.Value;
                    continue;
                }
            }
        }

        /// <summary>
        /// Draws major tick marks of length VF at every major tick point. The default is Outside
        /// when the element or its value is missing. EG must have run before this unless the mark
        /// is None.
        /// </summary>
        protected void HG(MajorTickMark tickMark)
        {
            var val = GetTickMark(tickMark, TickMarkValues.Outside);

            if (val == TickMarkValues.None)
            {
                return;
            }

            foreach (var value in majorTickPoints)
            {
                var tickRow = CreateTickMark(value, VF, val);

                SF.SG(tickRow, LineStyle, false);
                QE.QG(tickRow);
            }
        }

        /// <summary>
        /// Minor tick marks default to None when not specified. With useMajorTicks set,
        /// minor-length marks (WF) are drawn at the major tick points instead. A missing minor
        /// list, as on a logarithmic axis, draws nothing.
        /// </summary>
        protected void IG(
            MinorTickMark tickMark,
            bool useMajorTicks)
        {
            var val = GetTickMark(tickMark, TickMarkValues.None);

            if (val == TickMarkValues.None)
            {
                return;
            }

            var values = useMajorTicks ? majorTickPoints : minorTickPoints;

            if (values == null)
            {
                return;
            }

            foreach (var value in values)
            {
                var tickRow = CreateTickMark(value, WF, val);

                SF.SG(tickRow, LineStyle, false);
                QE.QG(tickRow);
            }
        }

        /// <summary>
        /// Does what ZF does for the minor ticks, but returns quietly when either the style or the
        /// point list is missing. It has the same skipping of gridlines that lie on the crossing
        /// axis line.
        /// </summary>
        private void DrawMinorGridlines()
        {
            var isCrossingOver = CrossingAxis.LineStyle != null && CrossingAxis.LineStyle.L(Document) != null;

            if (minorGridlineStyle != null && minorTickPoints != null)
            {
                foreach (var value in minorTickPoints)
                {
                    var tempValue = value;

                    if (isCrossingOver)
                    {
                        if(IsVertical && XF(tempValue.D, CrossingAxis.axisRect.G))
                        { 
                            continue;
                        }
                        if (!IsVertical && XF(tempValue.C, CrossingAxis.axisRect.F))
                        {
                            continue;
                        }
                    }

                    var tickRow = CreateGridline(tempValue);
                    SF.SG(tickRow, minorGridlineStyle, true);

                    PlotArea.QE.QG(tickRow);
                }
            }
        }

        /// <summary>
        /// Keeps only the first Paragraph it finds. Once Paragraph is set, later paragraphs and
        /// later calls do not replace it. Body properties and list styles are passed over, and a
        /// null argument does nothing.
        /// </summary>
        protected void JE(TextProperties textProperties)
        {
            if (textProperties == null)
            {
                return;
            }

            foreach (var axisElement in textProperties.Elements())
            {
                var bodyProperties = axisElement as BodyProperties;

                if (bodyProperties != null)
                {
                    continue;
                }

                var listStyle = axisElement as ListStyle;

                if (listStyle != null)
                {
                    continue;
                }

                if (Paragraph == null)
                {
                    var paragraphElement = axisElement as Paragraph;

                    if (paragraphElement != null)
                    {
                        Paragraph = paragraphElement;
                    }
                }
            }
        }

        /// <summary>
        /// A null title leaves Title unchanged, and AG skips a null Title.
        /// </summary>
        protected void JE(Title title)
        {
            if (title == null)
            {
                return;
            }

            Title = new YYC(title, ChartArea, this);
        }

        /// <summary>
        /// Starts from the given color at width 0.75. Only the first Outline in the gridline's
        /// shape properties is passed to N; later ones are ignored.
        /// </summary>
        static SCD CreateGridlineStyle(ChartLinesType lines, Color color)
        {
            var result = new SCD(null);

            result.K.H(color);
            result.Width = 0.75;

            var axisLineChartShapeProperties = lines.ChartShapeProperties;

            if (axisLineChartShapeProperties != null)
            {
                foreach (var element in axisLineChartShapeProperties.Elements())
                {
                    var outline = element as Outline;

                    if (outline != null)
                    {
                        result.N(outline);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the element's value when both the element and its Val are present, and the
        /// default otherwise.
        /// </summary>
        TickMarkValues GetTickMark(TickMarkType tickMark, TickMarkValues defaultValue)
        {
            if (tickMark != null && tickMark.Val != null)
            {
                return tickMark.Val.Value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Builds a mark perpendicular to the axis at the tick: horizontal for vertical axes,
        /// vertical for horizontal axes. Outside on a Left or Top axis starts at -length, so it
        /// lies before the line; on the far sides it starts at 0. Inside does the opposite. Cross
        /// starts at -length and spans twice the length. Example: Outside on a Left axis at x = 40
        /// with scaled length 3 covers x 37 to 40. Other values give a zero-size mark.
        /// </summary>
        ESC CreateTickMark(KJE point, double length, TickMarkValues tickMark)
        {
            length *= XAD.B;

            var isNearSide = Position == AxisPositionValues.Left || Position == AxisPositionValues.Top;

            double x = 0;
            double y = 0;

            switch (tickMark)
            {
                case TickMarkValues.Outside:
                    x = isNearSide ? -length : 0;
                    y = length;
                    break;
                case TickMarkValues.Inside:
                    x = isNearSide ? 0 : -length;
                    y = length;
                    break;
                case TickMarkValues.Cross:
                    x = -length;
                    y = length * 2;
                    break;
            }

            var result = SF.RG();

            //вычисляем положение метки
            if (IsVertical)
            {
                result.BoundingBox.F = axisRect.F + x;
                result.BoundingBox.G = point.D;
                result.BoundingBox.H = y;
                result.BoundingBox.I = 0;
            }
            else
            {
                result.BoundingBox.F = point.C;
                result.BoundingBox.G = axisRect.G + x;
                result.BoundingBox.H = 0;
                result.BoundingBox.I = y;
            }

            return result;
        }

        /// <summary>
        /// Spans the plot area across the axis, inset by half of DH at each end. Example:
        /// InitialRect F = 50, H = 300 and DH = 4 give x = 52 and width 296.
        /// </summary>
        ESC CreateGridline(KJE point)
        {
            var result = SF.RG();
            var pca = PlotArea;

            var offset = pca.DH;

            if (IsVertical)
            {
                result.BoundingBox.G = point.D;
                result.BoundingBox.I = 0;
                result.BoundingBox.F = pca.InitialRect.F + offset / 2;
                result.BoundingBox.H = pca.InitialRect.H - offset;
            }
            else
            {
                result.BoundingBox.F = point.C;
                result.BoundingBox.H = 0;
                result.BoundingBox.G = pca.InitialRect.G + offset / 2;
                result.BoundingBox.I = pca.InitialRect.I - offset;
            }

            return result;
        }

        /// <summary>
        /// Returns the absolute point at offset along axisRect. On a swapped axis the offset is
        /// counted back from the far end. Example: a vertical axis with G = 20 and I = 200,
        /// swapped, at offset 50 gives y = 170. Because these points are absolute, CG subtracts
        /// InitialRect when asked for relative values.
        /// </summary>
        KJE GetTickPoint(double offset)
        {
            double ox = 0;
            double oy = 0;

            if (IsSwapped)
            {
                offset = -offset;
                ox = axisRect.H;
                oy = axisRect.I;
            }

            if (IsVertical)
            {
                return new KJE(axisRect.F, axisRect.G + oy + offset);
            }

            return new KJE(axisRect.F + ox + offset, axisRect.G);
        }

        /// <summary>
        /// Label text for a tick value. A null or empty result makes YF skip that label.
        /// </summary>
        protected abstract string OE(double value);

        public abstract void JE();
        public abstract bool KE { get; }
    }
}
