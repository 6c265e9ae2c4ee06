/*
 * Builds marker outlines for one chart series. The constructor settles the marker style, which is
 * either the explicit symbol or a default chosen by series index. It then applies the marker's
 * size and shape properties and sizes QE.BoundingBox. NE later dispatches on that style to a
 * drawing method centered on the point's C and D values. Each drawing method gets its YUC from MF,
 * which picks width, line color and fill from LineStyle and FillStyle and falls back to the series
 * color. The X, star and plus styles draw unfilled segments, may put a filled square under them,
 * and add any head and tail ends that the line style yields.
 */
namespace A
{
    using DocumentFormat.OpenXml.Drawing.Charts;
    using DocumentFormat.OpenXml.Packaging;
    using ImageGear.Formats.Office;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    internal class YKD : JSC
    {
        /// <summary>
        /// These styles are cycled through when a series gives no explicit symbol. Picture, Auto
        /// and None are not in the list, so a default style never reaches the Picture branch of NE.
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

        private readonly UXC chart;
        private readonly uint seriesIndex;
        private readonly DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues markerStyle;
        /// <summary>
        /// When true, the marker's Size element is ignored and a picture marker is scaled so that
        /// its larger side is 7.
        /// </summary>
        private readonly bool fixedSize;
        private double markerSize;

        public YKD(SVC series) : this(series, false)
        {
        }

        /// <summary>
        /// FillStyle is cleared before ApplyMarker runs. UpdateBounds comes last because it reads
        /// markerSize and FillStyle in the state ApplyMarker leaves them.
        /// </summary>
        public YKD(SVC series, bool fixedSize) : base(series.IF.OwnerDocument, series.IF.Document)
        {
            this.chart = series.IF;
            this.seriesIndex = series.Index;
            this.fixedSize = fixedSize;
            this.markerStyle = TH(series);
            base.FillStyle = null;
            this.ApplyMarker(series.Marker);
            this.UpdateBounds();
        }

        public override ImagePart IE(string A)
        {
            return this.chart.IE(A);
        }

        /// <summary>
        /// Creates a new YUC on each call, so every drawing method and DrawBackground get separate
        /// objects. ZE starts at 0.75 and is replaced by LineStyle.Width times XAD.B only when the
        /// width is positive.
        /// </summary>
        public YUC MF(JSD A)
        {
            YUC yuc = YUC.AG(A, WLD.B(8736));
            yuc.ZE = 0.75;
            if (base.LineStyle != null)
            {
                if (base.LineStyle.Width > 0.0)
                {
                    yuc.ZE = base.LineStyle.Width * XAD.B;
                }
                yuc.BF = base.LineStyle.T();
                Color? lineColor = base.LineStyle.L(this.chart.Document);
                // AF takes the line style's own color if it has one. Otherwise it takes the series
                // color, unless the line is marked no-fill, in which case AF is null.
                yuc.AF = lineColor.HasValue ? lineColor.GetValueOrDefault() : (!base.LineStyle.IsNoFill ? new Color?(this.SeriesColor()) : null);
            }
            else
            {
                yuc.AF = new Color?(this.SeriesColor());
            }
            // CF is cleared first, so when a FillStyle is present CF stays null and the fill goes
            // through VE or DF. Without a FillStyle, the series color goes into CF.
            yuc.CF = null;
            if (base.FillStyle != null)
            {
                if (base.FillStyle.P)
                {
                    this.VE(yuc);
                }
                else
                {
                    // The fill rectangle starts at the origin and takes its size from
                    // QE.BoundingBox H and I, which is why DrawDot and DrawDash change those
                    // values before calling MF.
                    yuc.DF = base.FillStyle.M(this.chart.Document, new Rect(0.0, 0.0, this.QE.BoundingBox.H, this.QE.BoundingBox.I), 0.0);
                }
            }
            else
            {
                yuc.CF = new Color?(this.SeriesColor());
            }
            return yuc;
        }

        /// <summary>
        /// Returns null for any style not listed, such as None. TH never returns Auto.
        /// </summary>
        public ICollection<OPC> NE(KJE A, JSD B)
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
        /// A missing Marker, Symbol or Val, or an Auto value, falls back to the index-based
        /// default. Otherwise the explicit symbol is used as given, including None and Picture.
        /// </summary>
        public static MarkerStyleValues TH(SVC A)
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
            // Index 10 with nine defaults gives 10 % 9 = 1, which is Square. The result is always
            // below nine, so the cast to int cannot overflow.
            int position = ((int) (((long) index) % ((long) defaultMarkers.Length)));
            return defaultMarkers[position];
        }

        private void ApplyMarker(DocumentFormat.OpenXml.Drawing.Charts.Marker marker)
        {
            // The default size is 7 times XAD.B. A Size value of 5 gives 5 times XAD.B instead,
            // unless fixedSize is set.
            this.markerSize = 7.0 * XAD.B;
            if (marker != null)
            {
                base.JE(marker.ChartShapeProperties);
                if (!this.fixedSize && ((marker.Size != null) && (marker.Size.Val != null)))
                {
                    this.markerSize = marker.Size.Val.Value * XAD.B;
                }
            }
        }

        private void UpdateBounds()
        {
            // Picture markers use the picture's own size and are scaled only when fixedSize is
            // set: a 14 by 10 picture gets a scale of 7 / 14 = 0.5 and becomes 7 by 5. Every other
            // style gets markerSize for both H and I.
            if (this.markerStyle == DocumentFormat.OpenXml.Drawing.Charts.MarkerStyleValues.Picture && base.FillStyle != null && base.FillStyle.P)
            {
                // The picture is built from the FillStyle image stream only to read its
                // BoundingBox.
                MsoPicture picture = MsoPicture.Create(this.QE.BindingElement, base.FillStyle.Image.GetStream(), 0, 0, base.FillStyle.BlipFill, base.Document);
                double scale = 1.0;
                if (this.fixedSize)
                {
                    scale = 7.0 / Math.Max(picture.BoundingBox.H, picture.BoundingBox.I);
                }
                this.QE.BoundingBox.H = picture.BoundingBox.H * scale;
                this.QE.BoundingBox.I = picture.BoundingBox.I * scale;
                return;
            }
            this.QE.BoundingBox.H = this.markerSize;
            this.QE.BoundingBox.I = this.markerSize;
        }

        private Color SeriesColor()
        {
            return SVC.LF(this.seriesIndex, this.chart.Document);
        }

        /// <summary>
        /// With markerSize 10 and a center of (50, 50), the four points are (50, 45), (55, 50),
        /// (50, 55) and (45, 50).
        /// </summary>
        private ICollection<OPC> DrawDiamond(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C, A.D - num, true);
            item.LH(A.C + num, A.D, true);
            item.LH(A.C, A.D + num, true);
            item.LH(A.C - num, A.D, true);
            item.JH();
            item.ZD();
            List<OPC> list = new List<OPC>();
            list.Add(item);
            return list;
        }

        private ICollection<OPC> DrawSquare(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C - num, A.D - num, true);
            item.LH(A.C + num, A.D - num, true);
            item.LH(A.C + num, A.D + num, true);
            item.LH(A.C - num, A.D + num, true);
            item.JH();
            item.ZD();
            List<OPC> list = new List<OPC>();
            list.Add(item);
            return list;
        }

        /// <summary>
        /// The apex is at (C, D - half) and the base corners are at (C ± half, D + half). With size
        /// 10 at (50, 50), the points are (50, 45), (55, 55) and (45, 55).
        /// </summary>
        private ICollection<OPC> DrawTriangle(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C, A.D - num, true);
            item.LH(A.C + num, A.D + num, true);
            item.LH(A.C - num, A.D + num, true);
            item.JH();
            item.ZD();
            List<OPC> list = new List<OPC>();
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Two diagonal segments, each opened by its own CE call, run through opposite corners of a
        /// square of side markerSize.
        /// </summary>
        private ICollection<OPC> DrawCross(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            Point lineStart = new Point(A.C + num, A.D + num);
            Point lineEnd = new Point(A.C - num, A.D - num);
            Point point3 = new Point(A.C - num, A.D + num);
            Point point4 = new Point(A.C + num, A.D - num);
            List<OPC> collection = new List<OPC>();
            YUC item = this.MF(B);
            // When MF leaves a DF fill, that fill is drawn as a separate square from
            // DrawBackground, which is added first. DF is then cleared, so the segments themselves
            // carry no fill.
            if (item.DF != null)
            {
                YUC background = this.DrawBackground(A, B);
                collection.Add(background);
            }
            item.DF = null;
            item.IsClosed = false;
            item.IH();
            item.CE(lineStart.X, lineStart.Y, true);
            item.LH(lineEnd.X, lineEnd.Y, true);
            item.CE(point3.X, point3.Y, true);
            item.LH(point4.X, point4.Y, true);
            item.JH();
            item.ZD();
            collection.Add(item);
            // Each segment gets its own head and tail ends, built with the segment's width ZE and
            // color AF.
            this.AddLineEnds(lineStart, lineEnd, item.ZE, item.AF, B, collection);
            this.AddLineEnds(point3, point4, item.ZE, item.AF, B, collection);
            return collection;
        }

        /// <summary>
        /// Works like DrawCross with an added vertical segment through the center, which gives
        /// three segments and up to six line ends.
        /// </summary>
        private ICollection<OPC> DrawStar(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            Point lineStart = new Point(A.C + num, A.D + num);
            Point lineEnd = new Point(A.C - num, A.D - num);
            Point point3 = new Point(A.C - num, A.D + num);
            Point point4 = new Point(A.C + num, A.D - num);
            Point point5 = new Point(A.C, A.D - num);
            Point point6 = new Point(A.C, A.D + num);
            List<OPC> collection = new List<OPC>();
            YUC item = this.MF(B);
            if (item.DF != null)
            {
                YUC background = this.DrawBackground(A, B);
                collection.Add(background);
            }
            item.DF = null;
            item.IsClosed = false;
            item.IH();
            item.CE(lineStart.X, lineStart.Y, true);
            item.LH(lineEnd.X, lineEnd.Y, true);
            item.CE(point3.X, point3.Y, true);
            item.LH(point4.X, point4.Y, true);
            item.CE(point5.X, point5.Y, true);
            item.LH(point6.X, point6.Y, true);
            item.JH();
            item.ZD();
            collection.Add(item);
            this.AddLineEnds(lineStart, lineEnd, item.ZE, item.AF, B, collection);
            this.AddLineEnds(point3, point4, item.ZE, item.AF, B, collection);
            this.AddLineEnds(point5, point6, item.ZE, item.AF, B, collection);
            return collection;
        }

        /// <summary>
        /// Starts at the left point (C - half, D). Two OH calls, both with radii equal to half, end
        /// at the right point and then back at the left point.
        /// </summary>
        private ICollection<OPC> DrawCircle(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C - num, A.D, true);
            item.OH(num, num, 0.0, false, false, A.C + num, A.D, true);
            item.OH(num, num, 0.0, false, false, A.C - num, A.D, true);
            item.JH();
            item.ZD();
            List<OPC> list = new List<OPC>();
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Horizontal and vertical segments through the center, handled the same way as in
        /// DrawCross.
        /// </summary>
        private ICollection<OPC> DrawPlus(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            Point lineStart = new Point(A.C - num, A.D);
            Point lineEnd = new Point(A.C + num, A.D);
            Point point3 = new Point(A.C, A.D - num);
            Point point4 = new Point(A.C, A.D + num);
            List<OPC> collection = new List<OPC>();
            YUC item = this.MF(B);
            if (item.DF != null)
            {
                YUC background = this.DrawBackground(A, B);
                collection.Add(background);
            }
            item.DF = null;
            item.IsClosed = false;
            item.IH();
            item.CE(lineStart.X, lineStart.Y, true);
            item.LH(lineEnd.X, lineEnd.Y, true);
            item.CE(point3.X, point3.Y, true);
            item.LH(point4.X, point4.Y, true);
            item.JH();
            item.ZD();
            collection.Add(item);
            this.AddLineEnds(lineStart, lineEnd, item.ZE, item.AF, B, collection);
            this.AddLineEnds(point3, point4, item.ZE, item.AF, B, collection);
            return collection;
        }

        /// <summary>
        /// With size 10, half is 5 and num2 is 1, so the box becomes 5 by 2. The rectangle runs
        /// from x 50 to 55 and from y 49 to 51 around a center of (50, 50), lying only on the +x
        /// side of the center.
        /// </summary>
        private ICollection<OPC> DrawDot(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            double num2 = num / 5.0;
            // The box is changed before MF so that MF's fill rectangle matches this smaller shape.
            // The change stays in place for later calls.
            this.QE.BoundingBox.H = num;
            this.QE.BoundingBox.I = num2 * 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C, A.D - num2, true);
            item.LH(A.C + num, A.D - num2, true);
            item.LH(A.C + num, A.D + num2, true);
            item.LH(A.C, A.D + num2, true);
            item.JH();
            item.ZD();
            List<OPC> list = new List<OPC>();
            list.Add(item);
            return list;
        }

        private ICollection<OPC> DrawDash(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            double num2 = num / 5.0;
            this.QE.BoundingBox.I = num2 * 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C - num, A.D - num2, true);
            item.LH(A.C + num, A.D - num2, true);
            item.LH(A.C + num, A.D + num2, true);
            item.LH(A.C - num, A.D + num2, true);
            item.JH();
            item.ZD();
            List<OPC> list = new List<OPC>();
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Adds no line ends when there is no LineStyle. HeadEndShape and TailEndShape may return
        /// null, and AddLineEnd skips such results.
        /// </summary>
        private void AddLineEnds(Point start, Point end, double width, Color? color, JSD parent, List<OPC> target)
        {
            if (base.LineStyle != null)
            {
                this.AddLineEnd(base.LineStyle.HeadEndShape(start, end, width, parent, null), color, target);
                this.AddLineEnd(base.LineStyle.TailEndShape(start, end, width, parent, null), color, target);
            }
        }

        /// <summary>
        /// A rectangle centered on the point, with half-sizes taken from PE.H and PE.I rather than
        /// from markerSize.
        /// </summary>
        private ICollection<OPC> DrawPicture(KJE A, JSD B)
        {
            double num = this.PE.H / 2.0;
            double num2 = this.PE.I / 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C - num, A.D - num2, true);
            item.LH(A.C + num, A.D - num2, true);
            item.LH(A.C + num, A.D + num2, true);
            item.LH(A.C - num, A.D + num2, true);
            item.JH();
            item.ZD();
            List<OPC> list = new List<OPC>();
            list.Add(item);
            return list;
        }

        private void AddLineEnd(OPC lineEnd, Color? color, List<OPC> target)
        {
            if (lineEnd != null)
            {
                lineEnd.AF = color;
                // A closed YUC line end is also filled with the stroke color. Open line ends and
                // elements that are not YUC get a null CF.
                lineEnd.CF = (!(lineEnd is YUC) || !((YUC) lineEnd).IsClosed) ? null : lineEnd.AF;
                target.Add(lineEnd);
            }
        }

        /// <summary>
        /// Draws the same square as DrawSquare but through its own MF call. It therefore keeps the
        /// DF fill that the calling method then clears on its segment path.
        /// </summary>
        private YUC DrawBackground(KJE A, JSD B)
        {
            double num = this.markerSize / 2.0;
            YUC item = this.MF(B);
            item.IsClosed = true;
            item.IH();
            item.CE(A.C - num, A.D - num, true);
            item.LH(A.C + num, A.D - num, true);
            item.LH(A.C + num, A.D + num, true);
            item.LH(A.C - num, A.D + num, true);
            item.JH();
            item.ZD();
            return item;
        }
    }
}
