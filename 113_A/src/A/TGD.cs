namespace A
{
    using DocumentFormat.OpenXml.Drawing.Charts;
    using DocumentFormat.OpenXml.Packaging;
        using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Draws one series' point markers on a slide chart; each marker is centred on the given
    /// point. Written from its callers (GTC, MED and the line and scatter groups) as the slide
    /// map's twin of YKD, the sheet chart's markers: the same markers on DRC, KRC and MLD.
    /// </summary>
    internal class TGD : DRC
    {
        /// <summary>
        /// Used in order by series index when the series gives no marker or asks for Auto: series 0
        /// gets Diamond, series 9 wraps back to Diamond.
        /// </summary>
        private static readonly DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues[] defaultMarkers = new DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues[]
        {
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Diamond,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Square,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Triangle,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.X,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Star,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Circle,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Plus,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Dot,
            DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Dash
        };

        private readonly LLD chart;
        private readonly uint seriesIndex;
        private readonly DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues markerStyle;
        private readonly bool fixedSize;
        private double markerSize;

        public TGD(MLD series) : this(series, false)
        {
        }

        /// <summary>
        /// FillStyle is cleared before ApplyMarker so only a fill set by the marker's own shape
        /// properties counts; UpdateBounds must run after the size is known.
        /// </summary>
        public TGD(MLD series, bool fixedSize) : base(series.XI.OwnerDocument, series.XI.Document)
        {
            this.chart = series.XI;
            this.seriesIndex = series.Index;
            this.fixedSize = fixedSize;
            this.markerStyle = TH(series);
            base.FillStyle = null;
            this.ApplyMarker(series.Marker);
            this.UpdateBounds();
        }

        public override ImagePart OE(string A)
        {
            return this.chart.OE(A);
        }

        /// <summary>
        /// Builds the styled path that every marker uses. With no line style, the outline takes the
        /// series colour; with no fill style, so does the fill.
        /// </summary>
        public WED YG(JSD A)
        {
            WED yuc = WED.GE(A, WLD.B(8736));
            yuc.GD = 0.75;
            if (base.LineStyle != null)
            {
                if (base.LineStyle.Width > 0.0)
                {
                    // A zero or negative line width keeps the 0.75 default.
                    yuc.GD = base.LineStyle.Width * TSC.LeftRightRatio;
                }
                yuc.ID = base.LineStyle.T();
                Color? lineColor = base.LineStyle.L(this.chart.Style);
                // A no-fill line gets no colour at all rather than the series colour.
                yuc.HD = lineColor.HasValue ? lineColor.GetValueOrDefault() : (!base.LineStyle.IsNoFill ? new Color?(this.SeriesColor()) : null);
            }
            else
            {
                yuc.HD = new Color?(this.SeriesColor());
            }
            yuc.JD = null;
            if (base.FillStyle != null)
            {
                if (base.FillStyle.P)
                {
                    this.BF(yuc);
                }
                else
                {
                    yuc.KD = base.FillStyle.M(this.chart.Style, new Rect(0.0, 0.0, this.VE.H, this.VE.I), 0.0);
                }
            }
            else
            {
                yuc.JD = new Color?(this.SeriesColor());
            }
            return yuc;
        }

        /// <summary>
        /// Picks the drawer for the chosen style; any style not listed returns null.
        /// </summary>
        public ICollection<KRC> TE(KJE A, JSD B)
        {
            switch (this.markerStyle)
            {
                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Diamond:
                    return this.DrawDiamond(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Square:
                    return this.DrawSquare(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Triangle:
                    return this.DrawTriangle(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.X:
                    return this.DrawCross(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Star:
                    return this.DrawStar(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Circle:
                    return this.DrawCircle(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Plus:
                    return this.DrawPlus(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Dot:
                    return this.DrawDot(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Dash:
                    return this.DrawDash(A, B);

                case DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Picture:
                    return this.DrawPicture(A, B);
            }
            return null;
        }

        /// <summary>
        /// A missing marker, symbol or value, or Auto, all fall back to the default cycle.
        /// </summary>
        public static MarkerStyleValues TH(MLD A)
        {
            if (A.Marker == null)
            {
                return DefaultMarker(A.Index);
            }
            if (A.Marker.Symbol == null)
            {
                return DefaultMarker(A.Index);
            }
            if (A.Marker.Symbol.Val == null)
            {
                return DefaultMarker(A.Index);
            }
            if (A.Marker.Symbol.Val.Value == MarkerStyleValues.Auto)
            {
                return DefaultMarker(A.Index);
            }
            return A.Marker.Symbol.Val.Value;
        }

        private static DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues DefaultMarker(uint index)
        {
            // Done in long so that a uint index above int.MaxValue still gives a valid position.
            int position = ((int) (((long) index) % ((long) defaultMarkers.Length)));
            return defaultMarkers[position];
        }

        private void ApplyMarker(DocumentFormat.OpenXml.Drawing.Charts.Marker marker)
        {
            // Default size is 7 before scaling; with fixedSize the marker's own size is ignored.
            this.markerSize = 7.0 * TSC.LeftRightRatio;
            if (marker != null)
            {
                base.PE(marker.ChartShapeProperties);
                if (!this.fixedSize && ((marker.Size != null) && (marker.Size.Val != null)))
                {
                    this.markerSize = marker.Size.Val.Value * TSC.LeftRightRatio;
                }
            }
        }

        private void UpdateBounds()
        {
            // A picture marker takes the image's size; with fixedSize its longer side is scaled to
            // 7, so a 14 by 7 image becomes 7 by 3.5.
            if (this.markerStyle == DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Picture && base.FillStyle != null && base.FillStyle.P)
            {
                BitmapFrame picture = BitmapFrame.Create(base.FillStyle.Image.GetStream(), BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad);
                double scale = 1.0;
                if (this.fixedSize)
                {
                    scale = 7.0 / Math.Max(picture.Width, picture.Height);
                }
                this.VE.H = picture.Width * scale;
                this.VE.I = picture.Height * scale;
                return;
            }
            this.VE.H = this.markerSize;
            this.VE.I = this.markerSize;
        }

        private Color SeriesColor()
        {
            return MLD.BH(this.seriesIndex, this.chart.Style);
        }

        private ICollection<KRC> DrawDiamond(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C, A.D - num, true);
            item.XE(A.C + num, A.D, true);
            item.XE(A.C, A.D + num, true);
            item.XE(A.C - num, A.D, true);
            item.VE();
            item.UC();
            List<KRC> list = new List<KRC>();
            list.Add(item);
            return list;
        }

        private ICollection<KRC> DrawSquare(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C - num, A.D - num, true);
            item.XE(A.C + num, A.D - num, true);
            item.XE(A.C + num, A.D + num, true);
            item.XE(A.C - num, A.D + num, true);
            item.VE();
            item.UC();
            List<KRC> list = new List<KRC>();
            list.Add(item);
            return list;
        }

        private ICollection<KRC> DrawTriangle(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C, A.D - num, true);
            item.XE(A.C + num, A.D + num, true);
            item.XE(A.C - num, A.D + num, true);
            item.VE();
            item.UC();
            List<KRC> list = new List<KRC>();
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Cross, star and plus are open strokes. When MF set a fill, a filled square is drawn
        /// under them first, then the stroke path's fill is cleared.
        /// </summary>
        private ICollection<KRC> DrawCross(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            Point lineStart = new Point(A.C + num, A.D + num);
            Point lineEnd = new Point(A.C - num, A.D - num);
            Point point3 = new Point(A.C - num, A.D + num);
            Point point4 = new Point(A.C + num, A.D - num);
            List<KRC> collection = new List<KRC>();
            WED item = this.YG(B);
            if (item.KD != null)
            {
                WED background = this.DrawBackground(A, B);
                collection.Add(background);
            }
            item.KD = null;
            item.IsClosed = false;
            item.UE();
            item.XC(lineStart.X, lineStart.Y, true);
            item.XE(lineEnd.X, lineEnd.Y, true);
            item.XC(point3.X, point3.Y, true);
            item.XE(point4.X, point4.Y, true);
            item.VE();
            item.UC();
            collection.Add(item);
            // Line-end decorations are added for each stroke, in the stroke colour.
            this.AddLineEnds(lineStart, lineEnd, item.GD, item.HD, B, collection);
            this.AddLineEnds(point3, point4, item.GD, item.HD, B, collection);
            return collection;
        }

        private ICollection<KRC> DrawStar(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            Point lineStart = new Point(A.C + num, A.D + num);
            Point lineEnd = new Point(A.C - num, A.D - num);
            Point point3 = new Point(A.C - num, A.D + num);
            Point point4 = new Point(A.C + num, A.D - num);
            Point point5 = new Point(A.C, A.D - num);
            Point point6 = new Point(A.C, A.D + num);
            List<KRC> collection = new List<KRC>();
            WED item = this.YG(B);
            if (item.KD != null)
            {
                WED background = this.DrawBackground(A, B);
                collection.Add(background);
            }
            item.KD = null;
            item.IsClosed = false;
            item.UE();
            item.XC(lineStart.X, lineStart.Y, true);
            item.XE(lineEnd.X, lineEnd.Y, true);
            item.XC(point3.X, point3.Y, true);
            item.XE(point4.X, point4.Y, true);
            item.XC(point5.X, point5.Y, true);
            item.XE(point6.X, point6.Y, true);
            item.VE();
            item.UC();
            collection.Add(item);
            this.AddLineEnds(lineStart, lineEnd, item.GD, item.HD, B, collection);
            this.AddLineEnds(point3, point4, item.GD, item.HD, B, collection);
            this.AddLineEnds(point5, point6, item.GD, item.HD, B, collection);
            return collection;
        }

        private ICollection<KRC> DrawCircle(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C - num, A.D, true);
            item.AF(num, num, 0.0, false, false, A.C + num, A.D, true);
            item.AF(num, num, 0.0, false, false, A.C - num, A.D, true);
            item.VE();
            item.UC();
            List<KRC> list = new List<KRC>();
            list.Add(item);
            return list;
        }

        private ICollection<KRC> DrawPlus(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            Point lineStart = new Point(A.C - num, A.D);
            Point lineEnd = new Point(A.C + num, A.D);
            Point point3 = new Point(A.C, A.D - num);
            Point point4 = new Point(A.C, A.D + num);
            List<KRC> collection = new List<KRC>();
            WED item = this.YG(B);
            if (item.KD != null)
            {
                WED background = this.DrawBackground(A, B);
                collection.Add(background);
            }
            item.KD = null;
            item.IsClosed = false;
            item.UE();
            item.XC(lineStart.X, lineStart.Y, true);
            item.XE(lineEnd.X, lineEnd.Y, true);
            item.XC(point3.X, point3.Y, true);
            item.XE(point4.X, point4.Y, true);
            item.VE();
            item.UC();
            collection.Add(item);
            this.AddLineEnds(lineStart, lineEnd, item.GD, item.HD, B, collection);
            this.AddLineEnds(point3, point4, item.GD, item.HD, B, collection);
            return collection;
        }

        /// <summary>
        /// A bar a tenth of the marker size high, drawn right of the centre only; at size 10: 5
        /// wide and 1 high. This changes the shared bounding box as it draws.
        /// </summary>
        private ICollection<KRC> DrawDot(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            double num2 = num / 5.0;
            this.VE.H = num;
            this.VE.I = num2 * 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C, A.D - num2, true);
            item.XE(A.C + num, A.D - num2, true);
            item.XE(A.C + num, A.D + num2, true);
            item.XE(A.C, A.D + num2, true);
            item.VE();
            item.UC();
            List<KRC> list = new List<KRC>();
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Full marker width and a tenth of its height; only the height of the shared bounding box
        /// is changed.
        /// </summary>
        private ICollection<KRC> DrawDash(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            double num2 = num / 5.0;
            this.VE.I = num2 * 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C - num, A.D - num2, true);
            item.XE(A.C + num, A.D - num2, true);
            item.XE(A.C + num, A.D + num2, true);
            item.XE(A.C - num, A.D + num2, true);
            item.VE();
            item.UC();
            List<KRC> list = new List<KRC>();
            list.Add(item);
            return list;
        }

        private void AddLineEnds(Point start, Point end, double width, Color? color, JSD parent, List<KRC> target)
        {
            if (base.LineStyle != null)
            {
                this.AddLineEnd(base.LineStyle.V(start, end, width, parent, null), color, target);
                this.AddLineEnd(base.LineStyle.W(start, end, width, parent, null), color, target);
            }
        }

        /// <summary>
        /// Uses the size from PE rather than markerSize, so an image keeps its own proportions.
        /// </summary>
        private ICollection<KRC> DrawPicture(KJE A, JSD B)
        {
            double num = this.VE.H / 2.0;
            double num2 = this.VE.I / 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C - num, A.D - num2, true);
            item.XE(A.C + num, A.D - num2, true);
            item.XE(A.C + num, A.D + num2, true);
            item.XE(A.C - num, A.D + num2, true);
            item.VE();
            item.UC();
            List<KRC> list = new List<KRC>();
            list.Add(item);
            return list;
        }

        private void AddLineEnd(KRC lineEnd, Color? color, List<KRC> target)
        {
            if (lineEnd != null)
            {
                lineEnd.HD = color;
                // Only closed path ends are filled, in the line colour; open ones get no fill.
                lineEnd.JD = (!(lineEnd is WED) || !((WED) lineEnd).IsClosed) ? null : lineEnd.HD;
                target.Add(lineEnd);
            }
        }

        private WED DrawBackground(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            WED item = this.YG(B);
            item.IsClosed = true;
            item.UE();
            item.XC(A.C - num, A.D - num, true);
            item.XE(A.C + num, A.D - num, true);
            item.XE(A.C + num, A.D + num, true);
            item.XE(A.C - num, A.D + num, true);
            item.VE();
            item.UC();
            return item;
        }
    }
}
