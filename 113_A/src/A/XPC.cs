using DocumentFormat.OpenXml.Spreadsheet;
using ImageGear.Formats.Office.Spreadsheets;
using System;
using Drarivan.ImageGearOfficeSdk;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using Color = System.Windows.Media.Color;

namespace A
{
    internal class XPC : ICloneable
    {
        // Methods

        private XPC(Brush lineBrush, double lineWidth, double lineSpacing, BorderStyleValues borderStyle, bool gridline)
        {
            this.brush = lineBrush;
            this.width = lineWidth;
            this.spacing = lineSpacing;
            this.style = borderStyle;
            this.isGridline = gridline;
            this.styleRank = GetStyleRank(borderStyle);
        }

        public static bool IsNullOrNone(XPC border)
        {
            return (border == null || border.HasNoStyle);
        }

        /// <summary>
        /// A null properties object or a missing style gives a None border with no brush and zero
        /// width. CreateBrush is therefore only reached with non-null properties.
        /// </summary>
        public static XPC V(BorderPropertiesType properties, ExcelCore context)
        {
            BorderStyleValues g;
            BorderStyleValues a;
            if (properties == null || properties.Style == null)
            {
                g = BorderStyleValues.None;
            }
            else
            {
                g = properties.Style.Value;
            }
            a = g;
            if (a == BorderStyleValues.None)
            {
                return new XPC(null, 0.0, 0.0, a, false);
            }
            double b, c;
            // CreateBrush returns null when the color cannot be resolved. DrawLine then leaves the
            // shape's color untouched.
            Brush d = CreateBrush(properties, context, out b, out c);
            return new XPC(d, b, c, a, false);
        }

        /// <summary>
        /// Gridlines are thin and gray and are flagged, so in Compare any real border beats them.
        /// </summary>
        public static XPC V()
        {
            return new XPC(new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0x80)), GetStyleWidth(BorderStyleValues.Thin), 0.0, BorderStyleValues.Thin, true);
        }

        /// <summary>
        /// Draws or updates one edge of a cell as a named line shape, and removes that shape when
        /// the border has no style. startNeighbor and endNeighbor are the borders that meet this
        /// edge at its two ends. They decide whether the line reaches past the corner or stops
        /// short of it.
        /// </summary>
        public static void W(XPC border, IGBorderEdgeType edge, JSD container, JSD anchor, OTD bounds, string namePrefix, List<OPC> shapes, XPC startNeighbor, XPC endNeighbor, XPC startAlternate, XPC endAlternate)
        {
            // A hidden border is skipped entirely, so its existing shape is neither changed nor
            // removed.
            if (border != null && border.S)
                return;
            // The shape name is the prefix plus the edge name, which lets a later render find and
            // reuse this edge's shape.
            string name = namePrefix + edge.ToString();
            // With an anchor, both lookup and removal happen in the anchor's parent, so a shape
            // created next to the anchor is found again on the next render.
            if (anchor != null)
                container = anchor.ParentNode as JSD;
            YUC shape = OPC.EF<YUC>(container, WLD.B(680), name);
            // A border with no style clears both the edge's main shape and its companion shape,
            // whose name adds a suffix to the main name. The companion is only looked up after a
            // main shape has been found. The shapes list is kept in step with the container.
            if (IsNullOrNone(border))
            {
                if ((object)shape != null)
                {
                    container.RemoveChild(shape.BindingElement);
                    if (shapes != null)
                    {
                        shapes.Remove(shape);
                    }
                    shape = OPC.EF<YUC>(container, WLD.B(680), name + WLD.B(1808));
                    if ((object)shape != null)
                    {
                        container.RemoveChild(shape.BindingElement);
                        if (shapes != null)
                        {
                            shapes.Remove(shape);
                        }
                    }
                }
                return;
            }
            double startX = 0.0;
            double startY = 0.0;
            double endX = 0.0;
            double endY = 0.0;
            double offset = 0.0;
            switch (edge)
            {
                case IGBorderEdgeType.Left:
                    startX = endX = bounds.F - offset;
                    startY = bounds.G;
                    endY = bounds.G + bounds.I;
                    // Corner rule: if the neighbor wins or ties in Compare, this line reaches half
                    // the neighbor's effective width past the corner and covers it. Otherwise it
                    // stops that far short and leaves the corner to the neighbor. Example: a
                    // neighbor with effective width 2 moves the end by 1.
                    if (startNeighbor != null)
                    {
                        if (Compare(startNeighbor, border) >= 0)
                        {
                            startY -= startNeighbor.L / 2.0;
                        }
                        else
                        {
                            startY += startNeighbor.L / 2.0;
                        }
                    }
                    if (endNeighbor != null)
                    {
                        if (Compare(endNeighbor, border) >= 0)
                        {
                            endY += endNeighbor.L / 2.0;
                        }
                        else
                        {
                            endY -= endNeighbor.L / 2.0;
                        }
                    }
                    break;
                case IGBorderEdgeType.Top:
                    startX = bounds.F;
                    startY = endY = bounds.G - offset;
                    endX = bounds.F + bounds.H;
                    if (startNeighbor != null)
                    {
                        if (Compare(startNeighbor, border) >= 0)
                        {
                            startX -= startNeighbor.L / 2.0;
                        }
                        else
                        {
                            startX += startNeighbor.L / 2.0;
                        }
                    }
                    if (endNeighbor != null)
                    {
                        if (Compare(endNeighbor, border) >= 0)
                        {
                            endX += endNeighbor.L / 2.0;
                        }
                        else
                        {
                            endX -= endNeighbor.L / 2.0;
                        }
                    }
                    break;
                case IGBorderEdgeType.Right:
                    startX = endX = bounds.F + bounds.H + offset;
                    startY = bounds.G;
                    endY = bounds.G + bounds.I;
                    if (startNeighbor != null)
                    {
                        if (Compare(startNeighbor, border) >= 0)
                        {
                            startY -= startNeighbor.L / 2.0;
                        }
                        else
                        {
                            startY += startNeighbor.L / 2.0;
                        }
                    }
                    if (endNeighbor != null)
                    {
                        if (Compare(endNeighbor, border) >= 0)
                        {
                            endY += endNeighbor.L / 2.0;
                        }
                        else
                        {
                            endY -= endNeighbor.L / 2.0;
                        }
                    }
                    break;
                case IGBorderEdgeType.Bottom:
                    startX = bounds.F;
                    startY = endY = bounds.G + bounds.I + offset;
                    endX = bounds.F + bounds.H;
                    if (startNeighbor != null)
                    {
                        if (Compare(startNeighbor, border) >= 0)
                        {
                            startX -= startNeighbor.L / 2.0;
                        }
                        else
                        {
                            startX += startNeighbor.L / 2.0;
                        }
                    }
                    if (endNeighbor != null)
                    {
                        if (Compare(endNeighbor, border) >= 0)
                        {
                            endX += endNeighbor.L / 2.0;
                        }
                        else
                        {
                            endX -= endNeighbor.L / 2.0;
                        }
                    }
                    break;
                // Diagonals always run from corner to corner and ignore the neighbors.
                case IGBorderEdgeType.DiagonalDown:
                    startX = bounds.F;
                    startY = bounds.G;
                    endX = bounds.F + bounds.H;
                    endY = bounds.G + bounds.I;
                    break;
                case IGBorderEdgeType.DiagonalUp:
                    startX = bounds.F;
                    startY = bounds.G + bounds.I;
                    endX = bounds.F + bounds.H;
                    endY = bounds.G;
                    break;
            }
            // A shape is created only when none exists under this name. Otherwise the found shape
            // is redrawn in place, so repeated renders do not add duplicates.
            if ((object)shape == null)
            {
                shape = ((anchor != null) ? YUC.AG(anchor, name, true) : YUC.AG(container, name));
                if (shapes != null)
                {
                    shapes.Add(shape);
                }
            }
            shape.IH();
            border.DrawLine(startX, startY, endX, endY, shape, edge);
            shape.JH();
        }

        /// <summary>
        /// Decides which border wins at a shared corner. A positive result means first wins. A
        /// border with a style beats a border with none. A real border beats a gridline. After
        /// that, the larger effective width wins, and at equal width the lower StyleRank wins.
        /// Example: Double at width 1 has effective width 3 and beats Medium at 2.
        /// </summary>
        public static int Compare(XPC first, XPC second)
        {
            // Two style-less borders tie, and so do two gridlines. The later rules are reached
            // only when both borders have a style and neither is a gridline.
            if (first.HasNoStyle || second.HasNoStyle)
            {
                if (!first.HasNoStyle || !second.HasNoStyle)
                {
                    if (!first.HasNoStyle)
                    {
                        return 1;
                    }
                    return -1;
                }
                return 0;
            }
            if (first.IsGridline || second.IsGridline)
            {
                if (!first.IsGridline || !second.IsGridline)
                {
                    if (!first.IsGridline)
                    {
                        return 1;
                    }
                    return -1;
                }
                return 0;
            }
            if (first.L < second.L)
            {
                return -1;
            }
            if (first.L > second.L)
            {
                return 1;
            }
            // A lower rank number means higher priority, so the comparison is inverted here.
            if (first.StyleRank > second.StyleRank)
            {
                return -1;
            }
            if (first.StyleRank < second.StyleRank)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// The copy is built through the constructor, so S starts false again and StyleRank
        /// is recomputed from Style.
        /// </summary>
        public XPC Y()
        {
            return new XPC(LineBrush, N, M, Style, IsGridline);
        }

        object ICloneable.Clone()
        {
            return Y();
        }

        /// <summary>
        /// Every dashed, dotted, hair and double style has the thin width. Double gets its visual
        /// weight from being drawn twice, as shown in L. None and any unlisted style
        /// stay at 0.
        /// </summary>
        private static double GetStyleWidth(BorderStyleValues borderStyle)
        {
            double a = 0.0;
            switch (borderStyle)
            {
                case BorderStyleValues.Thin:
                case BorderStyleValues.Dashed:
                case BorderStyleValues.Dotted:
                case BorderStyleValues.Double:
                case BorderStyleValues.Hair:
                case BorderStyleValues.DashDot:
                case BorderStyleValues.DashDotDot:
                case BorderStyleValues.SlantDashDot:
                    a = 0.25 * XAD.B;
                    break;
                case BorderStyleValues.Medium:
                case BorderStyleValues.MediumDashed:
                case BorderStyleValues.MediumDashDot:
                case BorderStyleValues.MediumDashDotDot:
                    a = 0.5 * XAD.B;
                    break;
                case BorderStyleValues.Thick:
                    a = 0.75 * XAD.B;
                    break;
                case BorderStyleValues.None:
                    break;
            }
            return a;
        }

        private static Brush CreateBrush(BorderPropertiesType properties, ExcelCore context, out double lineWidth, out double lineSpacing)
        {
            lineWidth = 0.0;
            lineSpacing = 0.0;
            Brush a = null;
            if (properties.Style != null)
            {
                if (properties.Style.HasValue)
                {
                    lineWidth = GetStyleWidth(properties.Style.Value);
                }
            }
            bool flag = false;
            Color c;
            c = default(Color);
            c = ColorHelper.GetColor(properties.Color, context, out flag);
            if (flag)
            {
                a = new SolidColorBrush(c);
            }
            return a;
        }

        /// <summary>
        /// Rank order used for ties at equal width: Thick 1 is the strongest and None 14 the
        /// weakest. An unlisted style gets 0.
        /// </summary>
        private static uint GetStyleRank(BorderStyleValues borderStyle)
        {
            uint a = 0U;
            switch (borderStyle)
            {
                case BorderStyleValues.None:
                    a = 14U;
                    break;
                case BorderStyleValues.Hair:
                    a = 13U;
                    break;
                case BorderStyleValues.Dotted:
                    a = 12U;
                    break;
                case BorderStyleValues.DashDot:
                    a = 11U;
                    break;
                case BorderStyleValues.SlantDashDot:
                    a = 10U;
                    break;
                case BorderStyleValues.DashDotDot:
                    a = 9U;
                    break;
                case BorderStyleValues.Dashed:
                    a = 8U;
                    break;
                case BorderStyleValues.Thin:
                    a = 7U;
                    break;
                case BorderStyleValues.MediumDashDot:
                    a = 6U;
                    break;
                case BorderStyleValues.MediumDashDotDot:
                    a = 5U;
                    break;
                case BorderStyleValues.MediumDashed:
                    a = 4U;
                    break;
                case BorderStyleValues.Medium:
                    a = 3U;
                    break;
                case BorderStyleValues.Double:
                    a = 2U;
                    break;
                case BorderStyleValues.Thick:
                    a = 1U;
                    break;
            }
            return a;
        }

        /// <summary>
        /// Moves a horizontal or vertical line outward from the cell by distance, and collapses
        /// both ends onto the same coordinate. A negative distance moves the line inward. Any edge
        /// other than Left, Top or Right is treated as Bottom.
        /// </summary>
        private static void OffsetEdge(ref double x1, ref double y1, ref double x2, ref double y2, double distance, IGBorderEdgeType edge)
        {
            switch (edge)
            {
                case IGBorderEdgeType.Left:
                    x1 -= distance;
                    x2 = x1;
                    break;
                case IGBorderEdgeType.Top:
                    y1 -= distance;
                    y2 = y1;
                    break;
                case IGBorderEdgeType.Right:
                    x1 += distance;
                    x2 = x1;
                    break;
                default:
                    y1 += distance;
                    y2 = y1;
                    break;
            }
        }

        /// <summary>
        /// The color and stroke width are only set when available: a null brush or a width of 0
        /// leaves the shape's values unchanged. Every dash length scales with N, so a thicker
        /// border gets proportionally longer dashes.
        /// </summary>
        private void DrawLine(double x1, double y1, double x2, double y2, YUC shape, IGBorderEdgeType edge)
        {
            SolidColorBrush a;
            if ((object)LineBrush != null)
            {
                a = (LineBrush as SolidColorBrush);
                shape.AF = new Color?(a.Color);
            }
            if (N > 0.0)
            {
                shape.ZE = N;
            }
            shape.CE(x1, y1, true);
            // Styles not listed here, such as None, only record the start point and draw no
            // segment.
            switch (style)
            {
                default:
                    return;
                case BorderStyleValues.Thin:
                case BorderStyleValues.Medium:
                case BorderStyleValues.Thick:
                    shape.LH(x2, y2, true);
                    return;
                case BorderStyleValues.Hair:
                    shape.LH(x2, y2, true);
                    // Example: width 2 gives hair dashes and gaps of 3.
                    double hairDash = N * 1.5;
                    shape.HH = string.Format(CultureInfo.InvariantCulture, WLD.B(1821), hairDash, hairDash);
                    return;
                case BorderStyleValues.DashDot:
                case BorderStyleValues.MediumDashDot:
                    shape.LH(x2, y2, true);
                    // Dash-dot example: width 1 gives 3-unit dots and gaps with a 9-unit dash.
                    double dashDot = N * 3.0;
                    shape.HH = string.Format(CultureInfo.InvariantCulture, WLD.B(1838), dashDot, dashDot, dashDot * 3.0, dashDot);
                    return;
                case BorderStyleValues.DashDotDot:
                case BorderStyleValues.MediumDashDotDot:
                    shape.LH(x2, y2, true);
                    double dashDotDot = N * 3.0;
                    shape.HH = string.Format(CultureInfo.InvariantCulture, WLD.B(1875), dashDotDot, dashDotDot, dashDotDot, dashDotDot, dashDotDot * 3.0, dashDotDot);
                    return;
                case BorderStyleValues.Dashed:
                case BorderStyleValues.MediumDashed:
                    shape.LH(x2, y2, true);
                    // Dashed uses a dash three times its gap. Example: width 1 gives a gap of 3
                    // and a dash of 9.
                    double dash = N * 3.0;
                    shape.HH = string.Format(CultureInfo.InvariantCulture, WLD.B(1821), dash * 3.0, dash);
                    return;
                case BorderStyleValues.Dotted:
                    shape.LH(x2, y2, true);
                    double dot = N * 3.0;
                    shape.HH = string.Format(CultureInfo.InvariantCulture, WLD.B(1821), dot, dot);
                    return;
                // The double style draws two strokes itself instead of one dashed segment.
                case BorderStyleValues.Double:
                    DrawDoubleLine(x1, y1, x2, y2, shape, edge);
                    return;
                case BorderStyleValues.SlantDashDot:
                    shape.LH(x2, y2, true);
                    double slant = N * 3.0;
                    shape.HH = string.Format(CultureInfo.InvariantCulture, WLD.B(1838), slant, slant, slant * 3.0, slant);
                    return;
            }
        }

        /// <summary>
        /// Draws two strokes of N, one N inside the edge and one N outside. Together
        /// they span 3×N, which matches L. Example: a left edge at x=10 with N
        /// 1 gives strokes at 11 and 9. The second OffsetEdge call moves by 2×N because the
        /// first call has already shifted the line inward.
        /// </summary>
        private void DrawDoubleLine(double x1, double y1, double x2, double y2, YUC shape, IGBorderEdgeType edge)
        {
            double inset = 0.0;
            switch (edge)
            {
                case IGBorderEdgeType.Left:
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, -N, edge);
                    shape.CE(x1, y1 + inset, true);
                    shape.LH(x2, y2 - inset, true);
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, N * 2.0, edge);
                    shape.CE(x1, y1 - inset, true);
                    shape.LH(x2, y2 + inset, true);
                    break;
                case IGBorderEdgeType.Top:
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, -N, edge);
                    shape.CE(x1 + inset, y1, true);
                    shape.LH(x2 - inset, y2, true);
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, N * 2.0, edge);
                    shape.CE(x1 - inset, y1, true);
                    shape.LH(x2 + inset, y2, true);
                    break;
                case IGBorderEdgeType.Right:
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, -N, edge);
                    shape.CE(x1, y1 + inset, true);
                    shape.LH(x2, y2 - inset, true);
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, N * 2.0, edge);
                    shape.CE(x1, y1 - inset, true);
                    shape.LH(x2, y2 + inset, true);
                    break;
                default:
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, -N, edge);
                    shape.CE(x1 + inset, y1, true);
                    shape.LH(x2 - inset, y2, true);
                    OffsetEdge(ref x1, ref y1, ref x2, ref y2, N * 2.0, edge);
                    shape.CE(x1 - inset, y1, true);
                    shape.LH(x2 + inset, y2, true);
                    break;
            }
        }

        /// <summary>
        /// Draws the second line of a double border as a separate companion shape, named with the
        /// same suffix that W removes. When lineWidth equals N, the main stroke becomes
        /// N/2 and the companion stroke N/3. Otherwise the companion keeps lineWidth and is
        /// placed farther out.
        /// </summary>
        private void DrawDoubleLineWithSplit(double x1, double y1, double x2, double y2, double lineWidth, YUC shape, IGBorderEdgeType edge)
        {
            YUC a = YUC.AG(shape.OwnerElement, shape.XE + WLD.B(1808), true);
            double num;
            SolidColorBrush b;
            if (lineWidth == N)
            {
                num = N / 2.0;
                double num2 = N / 3.0;
                shape.IH();
                shape.ZE = num;
                switch (edge)
                {
                    case IGBorderEdgeType.Left:
                        x1 += num / 2.0;
                        x2 = x1;
                        shape.CE(x1, y1, true);
                        shape.LH(x2, y2, true);
                        x1 -= num2 + lineWidth - num2 / 2.0 + num / 2.0;
                        x2 = x1;
                        break;
                    case IGBorderEdgeType.Top:
                        y1 += num / 2.0;
                        y2 = y1;
                        shape.CE(x1, y1, true);
                        shape.LH(x2, y2, true);
                        y1 -= num2 + lineWidth - num2 / 2.0 + num / 2.0;
                        y2 = y1;
                        break;
                    case IGBorderEdgeType.Right:
                        x1 -= num / 2.0;
                        x2 = x1;
                        shape.CE(x1, y1, true);
                        shape.LH(x2, y2, true);
                        x1 += num2 + lineWidth - num2 / 2.0 + num / 2.0;
                        x2 = x1;
                        break;
                    default:
                        y1 -= num / 2.0;
                        y2 = y1;
                        shape.CE(x1, y1, true);
                        shape.LH(x2, y2, true);
                        y1 += num2 + lineWidth - num2 / 2.0 + num / 2.0;
                        y2 = y1;
                        break;
                }
                lineWidth = num2;
            }
            else
            {
                shape.LH(x2, y2, true);
                switch (edge)
                {
                    case IGBorderEdgeType.Left:
                        x1 -= lineWidth * 2.0 - lineWidth / 2.0 + N / 2.0;
                        x2 = x1;
                        break;
                    case IGBorderEdgeType.Top:
                        y1 -= lineWidth * 2.0 - lineWidth / 2.0 + N / 2.0;
                        y2 = y1;
                        break;
                    case IGBorderEdgeType.Right:
                        x1 += lineWidth * 2.0 - lineWidth / 2.0 + N / 2.0;
                        x2 = x1;
                        break;
                    default:
                        y1 += lineWidth * 2.0 - lineWidth / 2.0 + N / 2.0;
                        y2 = y1;
                        break;
                }
            }
            a.IH();
            a.CE(x1, y1, true);
            a.LH(x2, y2, true);
            if ((object)LineBrush != null)
            {
                b = (LineBrush as SolidColorBrush);
                a.AF = new Color?(b.Color);
            }
            a.ZE = lineWidth;
            a.JH();
        }

        /// <summary>
        /// Same companion shape scheme as above: the companion is placed on the inner side, and the
        /// main line is moved outward.
        /// </summary>
        private void DrawOffsetDoubleLine(double x1, double y1, double x2, double y2, double lineWidth, YUC shape, IGBorderEdgeType edge)
        {
            YUC a = YUC.AG(shape.OwnerElement, shape.XE + WLD.B(1808), true);
            double innerX1;
            double innerY1;
            double innerX2, innerY2, halfWidth;
            SolidColorBrush b;
            if (lineWidth == N)
            {
                halfWidth = N / 2.0;
                double thirdWidth = N / 3.0;
                switch (edge)
                {
                    case IGBorderEdgeType.Left:
                        innerX1 = (innerX2 = x1 + N / 2.0 - thirdWidth / 2.0);
                        innerY1 = y1;
                        innerY2 = y2;
                        x1 += N / 2.0 - thirdWidth - lineWidth - halfWidth / 2.0;
                        x2 = x1;
                        break;
                    case IGBorderEdgeType.Top:
                        innerX1 = x1;
                        innerX2 = x2;
                        innerY1 = (innerY2 = y1 + N / 2.0 - thirdWidth / 2.0);
                        y1 += N / 2.0 - thirdWidth - lineWidth - halfWidth / 2.0;
                        y2 = y1;
                        break;
                    case IGBorderEdgeType.Right:
                        innerX1 = (innerX2 = x1 - N / 2.0 + thirdWidth / 2.0);
                        innerY1 = y1;
                        innerY2 = y2;
                        x1 += -(N / 2.0) + thirdWidth + lineWidth + halfWidth / 2.0;
                        x2 = x1;
                        break;
                    default:
                        innerX1 = x1;
                        innerX2 = x2;
                        innerY1 = (innerY2 = y1 - N / 2.0 + thirdWidth / 2.0);
                        y1 += -(N / 2.0) + thirdWidth + lineWidth + halfWidth / 2.0;
                        y2 = y1;
                        break;
                }
                shape.ZE = halfWidth;
                lineWidth = thirdWidth;
            }
            else
            {
                switch (edge)
                {
                    case IGBorderEdgeType.Left:
                        innerX1 = (innerX2 = x1 + N / 2.0 - lineWidth / 2.0);
                        innerY1 = y1;
                        innerY2 = y2;
                        x1 -= lineWidth * 2.0;
                        x2 = x1;
                        break;
                    case IGBorderEdgeType.Top:
                        innerX1 = x1;
                        innerX2 = x2;
                        innerY1 = (innerY2 = y1 + N / 2.0 - lineWidth / 2.0);
                        y1 -= lineWidth * 2.0;
                        y2 = y1;
                        break;
                    case IGBorderEdgeType.Right:
                        innerX1 = (innerX2 = x1 - N / 2.0 + lineWidth / 2.0);
                        innerY1 = y1;
                        innerY2 = y2;
                        x1 += lineWidth * 2.0;
                        x2 = x1;
                        break;
                    default:
                        innerX1 = x1;
                        innerX2 = x2;
                        innerY1 = (innerY2 = y1 - N / 2.0 + lineWidth / 2.0);
                        y1 += lineWidth * 2.0;
                        y2 = y1;
                        break;
                }
            }
            a.IH();
            a.CE(innerX1, innerY1, true);
            a.LH(innerX2, innerY2, true);
            if ((object)LineBrush != null)
            {
                b = (LineBrush as SolidColorBrush);
                a.AF = new Color?(b.Color);
            }
            a.ZE = lineWidth;
            a.JH();
            shape.IH();
            shape.CE(x1, y1, true);
            shape.LH(x2, y2, true);
        }

        /// <summary>
        /// Draws a zigzag outside the edge with stroke N/2. Each tooth advances by 2×amplitude
        /// along the edge and swings the same amount across it. The last tooth is shortened so it
        /// ends exactly at the edge end. Nothing is drawn when the first point already lies past
        /// the end.
        /// </summary>
        private void DrawZigzagLine(double x1, double y1, double x2, double y2, double amplitude, YUC shape, IGBorderEdgeType edge)
        {
            double x;
            double y;
            double strokeWidth;
            double step;
            double shift;
            bool alternate;
            bool flag;
            switch (edge)
            {
                case IGBorderEdgeType.Left:
                    x1 -= amplitude;
                    x2 = x1;
                    x = x1 + amplitude;
                    y = y1 + amplitude;
                    if (y > y2)
                    {
                        return;
                    }
                    break;
                case IGBorderEdgeType.Top:
                    y1 -= amplitude;
                    y2 = y1;
                    x = x1 + amplitude;
                    y = y1 + amplitude;
                    if (x > x2)
                    {
                        return;
                    }
                    break;
                case IGBorderEdgeType.Right:
                    x1 += amplitude;
                    x2 = x1;
                    x = x1 - amplitude;
                    y = y1 + amplitude;
                    if (y > y2)
                    {
                        return;
                    }
                    break;
                default:
                    y1 += amplitude;
                    y2 = y1;
                    x = x1 + amplitude;
                    y = y1 - amplitude;
                    if (x > x2)
                    {
                        return;
                    }
                    break;
            }
            strokeWidth = N / 2.0;
            step = amplitude * 2.0;
            // Corrects the corners for half the stroke along a 45° direction. Example: a stroke
            // width of 1 gives a shift of about 0.354.
            shift = strokeWidth / (2.0 * Math.Sqrt(2.0));
            alternate = true;
            flag = true;
            shape.ZE = strokeWidth;
            shape.CF = null;
            shape.CE(x1, y1, true);
            shape.LH(x + shift, y + shift, true);
            while (flag)
            {
                switch (edge)
                {
                    case IGBorderEdgeType.Left:
                        y += step;
                        if (y > y2)
                        {
                            y -= step;
                            step = y2 - y;
                            y = y2;
                            flag = false;
                        }
                        x += ((alternate ? -step : step));
                        break;
                    case IGBorderEdgeType.Top:
                        x += step;
                        if (x > x2)
                        {
                            x -= step;
                            step = x2 - x;
                            x = x2;
                            flag = false;
                        }
                        y += ((alternate ? -step : step));
                        break;
                    case IGBorderEdgeType.Right:
                        y += step;
                        if (y > y2)
                        {
                            y -= step;
                            step = y2 - y;
                            y = y2;
                            flag = false;
                        }
                        x += ((alternate ? step : -step));
                        break;
                    default:
                        x += step;
                        if (x > x2)
                        {
                            x -= step;
                            step = x2 - x;
                            x = x2;
                            flag = false;
                        }
                        y += ((alternate ? step : -step));
                        break;
                }
                shape.LH(x + shift, y + shift, true);
                alternate = !alternate;
            }
        }

        public bool Q
        {
            get
            {
                return this.style == BorderStyleValues.None;
            }
        }

        public bool IsGridline
        {
            get
            {
                return this.isGridline;
            }
        }

        public bool S
        {
            get
            {
                return this.isHidden;
            }
            set
            {
                this.isHidden = value;
            }
        }

        public bool HasNoStyle
        {
            get
            {
                return (this.style == BorderStyleValues.None);
            }
        }

        public Brush LineBrush
        {
            get
            {
                return this.brush;
            }
        }

        public double N
        {
            get
            {
                return this.width;
            }
        }

        /// <summary>
        /// A double border counts as three widths, two strokes and the gap between them, so it
        /// outranks single lines of the same width in Compare.
        /// </summary>
        public double L
        {
            get
            {
                BorderStyleValues a = Style;
                if (a == BorderStyleValues.Double)
                {
                    return (this.width * 3.0);
                }
                return this.width;
            }
        }

        public double M
        {
            get
            {
                return this.spacing;
            }
        }

        public uint StyleRank
        {
            get
            {
                return this.styleRank;
            }
        }

        public BorderStyleValues Style
        {
            get
            {
                return this.style;
            }
        }

        // Fields

        private const string SplitSuffix = "_split";

        /// <summary>
        /// Left, top, right, bottom and the two diagonals.
        /// </summary>
        private const int EdgeCount = 6;

        private Brush brush;

        private double width;

        private double spacing;

        private bool isGridline;

        private bool isHidden;

        private uint styleRank;

        private BorderStyleValues style;
    }
}
