/*
 * Collects the points an annotation's drawing can reach, padding each line head, cap, join, text
 * label or selection mark by its stroke or text size. It then reports the bounding rectangle of
 * all collected points. Every add goes into one shared list, and GetBounds is meant to be called
 * after the adds. The page display supplies the orientation, the resolution used to measure text,
 * and the values ScaleToPageResolution uses. A null display falls back to top-left orientation, a
 * 96 by 96 resolution and unscaled sizes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;

namespace AnnotationConversion
{
    internal class AnnotationGeometry
    {
        readonly IImGearPageDisplay display;
        /// <summary>
        /// The one piece of shared state: every Add method appends here and GetBounds only reads
        /// it. The list is never cleared, so each point added over an instance's life counts in the
        /// bounds.
        /// </summary>
        readonly List<ImGearPoint> extentPoints = new List<ImGearPoint>();

        internal AnnotationGeometry(IImGearPageDisplay display)
        {
            this.display = display;
        }

        internal ImGearRectangle GetBounds()
        {
            // With no points the result is an empty rectangle at the origin rather than one built
            // from the sentinel values below.
            if (this.extentPoints.Count == 0)
            {
                return new ImGearRectangle(0, 0, 0, 0);
            }

            // Sentinels chosen so the first point always replaces them.
            int xMin = int.MaxValue;
            int xMax = int.MinValue;
            int yMin = int.MaxValue;
            int yMax = int.MinValue;

            foreach (var point in this.extentPoints)
            {
                xMin = Math.Min(xMin, point.X);
                yMin = Math.Min(yMin, point.Y);
                xMax = Math.Max(xMax, point.X);
                yMax = Math.Max(yMax, point.Y);
            }

            // Top-left is kept when there is no display, the page is not an ART page or it has no
            // orientation.
            var orientation = ImGearOrientationModes.TOP_LEFT;
            if (this.display != null)
            {
                var artPage = this.display.ARTPage as ImGearARTPage;
                if (artPage != null && artPage.Orientation != null)
                {
                    orientation = artPage.Orientation.Value;
                }
            }

            switch (orientation)
            {
                // Need to flip X and Y extent values for these orientations.
                case ImGearOrientationModes.LEFT_TOP:
                // For the four rotated orientations X and Y swap: points (10,20) and (30,25) give
                // (20,10) with size 6 by 21, while the default gives (10,20) with size 21 by 6.
                // The +1 counts both end pixels.
                case ImGearOrientationModes.RIGHT_TOP:
                case ImGearOrientationModes.RIGHT_BOTTOM:
                case ImGearOrientationModes.LEFT_BOTTOM:
                    return new ImGearRectangle(yMin, xMin, yMax - yMin + 1, xMax - xMin + 1);
                default:
                    return new ImGearRectangle(xMin, yMin, xMax - xMin + 1, yMax - yMin + 1);
            }
        }

        internal void AddTextLabel(
            ImGearPoint topLeftPoint, 
            double fontAngle,
            ImGearARTXMLfont font, 
            int arrowDigits, 
            string arrowDegreeSign)
        {
            // The format is built from string table entries, with one entry 587 appended per
            // digit. The count is capped at 10, and zero or negative counts append none.
            string format = StringTable.GetString(582);
            int numDigits = Math.Min(arrowDigits, 10);
            while (numDigits-- > 0)
            {
                format += StringTable.GetString(587);
            }

            // Use the arrow's angle text for the extent calculation.
            var angleText = fontAngle.ToString(format);

            // Append the degree mark to the end of the angle text.
            angleText = string.Format(StringTable.GetString(1188), angleText, arrowDegreeSign);

            // Create a bitmap and graphics so we can get font extent.
            var bitmap = new Bitmap(1, 1);
            // The bitmap takes the page's values only when GetResolution reports both as positive;
            // otherwise it keeps its own default resolution.
            int horzRes, vertRes;
            if (this.GetResolution(out horzRes, out vertRes))
            {
                bitmap.SetResolution(horzRes, vertRes);
            }

            // The font size below divides by the smallest of the two bitmap resolutions and
            // TargetDpi. So a 300 by 200 bitmap divides by 200 unless TargetDpi is smaller.
            var gfx = Graphics.FromImage(bitmap);

            // Figure out the system font size.
            var fontSize = (float)(font.Size * UnitConverter.SourceDpi / 
                Math.Min(Math.Min(bitmap.HorizontalResolution, bitmap.VerticalResolution), UnitConverter.TargetDpi));

            // Create the actual system font.
            var systemFont = new Font(font.Name, fontSize, (FontStyle)font.Style);

            // MeasureString returns a float size, and the casts below truncate it, so a width of
            // 40.7 moves X by 40.
            var extentSizes = gfx.MeasureString(angleText, systemFont);

            // Clean up.
            systemFont.Dispose();
            // Only the measured size is kept, so all three objects are released before the extent
            // points are added.
            gfx.Dispose();
            bitmap.Dispose();

            // Add the extent points.
            this.extentPoints.Add(topLeftPoint);
            this.extentPoints.Add(new ImGearPoint(
                topLeftPoint.X + (int)extentSizes.Width, 
                topLeftPoint.Y + (int)extentSizes.Height));
        }
        
        /// <summary>
        /// point1 is where the head sits and point2 gives the line's direction. Head angles arrive
        /// in degrees and are converted to radians for GetArrowPoints. Head types not matched below
        /// add no points.
        /// </summary>
        internal void AddLineHead(ImGearPoint point1, ImGearPoint point2, ImGearARTLineHeadType headTypeAtPoint1, 
            int lineHeadSize, int lineHeadAngle, int lineWidth, ImGearARTCapStyle capStyle, ImGearARTJoinStyle joinStyle)
        {
            var points = new[] { point1, point2 };
            
            if (headTypeAtPoint1 == ImGearARTLineHeadType.POINTER_SOLID)
            {
                var headTrianglePoints = new ImGearPoint[3];

                var arrowheadPoints1 = ImGearARTLine.GetArrowPoints(points, lineHeadAngle * Math.PI / 180, 0, lineHeadSize + 1);
                // Passing 360 minus the head angle mirrors the first wing about the line. The +1
                // on the size keeps rounding from clipping the wing.
                var arrowheadPoints2 = ImGearARTLine.GetArrowPoints(points, (360 - lineHeadAngle) * Math.PI / 180, 0, lineHeadSize + 1);
                
                headTrianglePoints[0] = arrowheadPoints1[0];
                headTrianglePoints[1] = point1;
                headTrianglePoints[2] = arrowheadPoints2[0];

                // A point at half the head size along the line. It is the second neighbour for the
                // joins at the two wing tips of the filled pointer.
                var baseOfArrowhead = ImGearARTLine.GetArrowPoints(points, 0, 0, lineHeadSize / 2);

                // The filled pointer is treated as a closed shape: the tip joins both wings, and
                // each wing joins the tip and the base point.
                this.AddLineJoin(headTrianglePoints[1], headTrianglePoints[0], headTrianglePoints[2], lineWidth, joinStyle);
                this.AddLineJoin(headTrianglePoints[0], headTrianglePoints[1], baseOfArrowhead[0], lineWidth, joinStyle);
                this.AddLineJoin(headTrianglePoints[2], headTrianglePoints[1], baseOfArrowhead[0], lineWidth, joinStyle);
            }
            else if (headTypeAtPoint1 == ImGearARTLineHeadType.POINTER)
            {
                var headPoints = new ImGearPoint[3];

                var arrowheadPoints1 = ImGearARTLine.GetArrowPoints(points, lineHeadAngle * Math.PI / 180, 0, lineHeadSize + 1);
                var arrowheadPoints2 = ImGearARTLine.GetArrowPoints(points, (360 - lineHeadAngle) * Math.PI / 180, 0, lineHeadSize + 1);

                headPoints[0] = arrowheadPoints1[0];
                headPoints[1] = point1;
                headPoints[2] = arrowheadPoints2[0];

                // An open pointer's wings end freely, so their tips get caps, and only the tip
                // where the wings meet gets a join.
                this.AddLineCap(headPoints[0], headPoints[1], lineWidth, capStyle);
                this.AddLineCap(headPoints[2], headPoints[1], lineWidth, capStyle);
                this.AddLineJoin(headPoints[1], headPoints[0], headPoints[2], lineWidth, joinStyle);
            }
            else if (headTypeAtPoint1 == ImGearARTLineHeadType.SOLID || 
                     headTypeAtPoint1 == ImGearARTLineHeadType.OPEN)
            {
                var headPoints = new ImGearPoint[3];

                var arrowheadPoints1 = ImGearARTLine.GetArrowPoints(points, lineHeadAngle * Math.PI / 180, 0, lineHeadSize + 1);
                var arrowheadPoints2 = ImGearARTLine.GetArrowPoints(points, (360 - lineHeadAngle) * Math.PI / 180, 0, lineHeadSize + 1);

                headPoints[0] = arrowheadPoints1[0];
                headPoints[1] = point1;
                headPoints[2] = arrowheadPoints2[0];

                // Solid and open heads are closed triangles, so every vertex is a join whose two
                // neighbours are the other vertices.
                this.AddLineJoin(headPoints[1], headPoints[0], headPoints[2], lineWidth, joinStyle);
                this.AddLineJoin(headPoints[0], headPoints[1], headPoints[2], lineWidth, joinStyle);
                this.AddLineJoin(headPoints[2], headPoints[1], headPoints[0], lineWidth, joinStyle);
            }
            else if (headTypeAtPoint1 == ImGearARTLineHeadType.CIRCLE ||
                         headTypeAtPoint1 == ImGearARTLineHeadType.SQUARE)
            {
                var headPoints = new ImGearPoint[2];

                // Half the width and height of the circle/square shape.
                var imgearROIheadSizeHalf = (lineHeadSize / 2) + 1; //+ 1 to make sure rounding and truncation doesn't cause clipping.

                // For example, head size 10 and line width 4 give half 6, so the box runs from
                // point1 minus 8 to point1 plus 8 on both axes.
                headPoints[0] = new ImGearPoint(
                    point1.X - imgearROIheadSizeHalf - lineWidth / 2,
                    point1.Y - imgearROIheadSizeHalf - lineWidth / 2
                    );
                headPoints[1] = new ImGearPoint(
                    point1.X + imgearROIheadSizeHalf + lineWidth / 2,
                    point1.Y + imgearROIheadSizeHalf + lineWidth / 2
                    );
                this.extentPoints.Add(headPoints[0]);
                this.extentPoints.Add(headPoints[1]);
            }
            else if (headTypeAtPoint1 == ImGearARTLineHeadType.DIAMOND)
            {
                var headPoints = new ImGearPoint[2];

                // Half the width and height of the diamond shape: the head size divided by Sqrt(2),
                // plus 1 unit so rounding or truncation doesn't clip it.
                var imgearROIheadSizeHalf = (int)Math.Round((lineHeadSize / Math.Sqrt(2))) + 1;

                // Caps other than round widen the stroke padding by the square root of 2. With
                // head size 10 and width 6 the half size is round(7.07)+1 = 8, and padding is
                // (int)(6*1.414/2) = 4, or 3 for round caps.
                var multiplier2Icap = (capStyle == ImGearARTCapStyle.Round) ? 1 : Math.Sqrt(2);

                headPoints[0] = new ImGearPoint(
                    point1.X - imgearROIheadSizeHalf - (int)(lineWidth * multiplier2Icap / 2),
                    point1.Y - imgearROIheadSizeHalf - (int)(lineWidth * multiplier2Icap / 2)
                    );
                headPoints[1] = new ImGearPoint(
                    point1.X + imgearROIheadSizeHalf + (int)(lineWidth * multiplier2Icap / 2),
                    point1.Y + imgearROIheadSizeHalf + (int)(lineWidth * multiplier2Icap / 2)
                    );

                this.extentPoints.Add(headPoints[0]);
                this.extentPoints.Add(headPoints[1]);
            }
            else if (headTypeAtPoint1 == ImGearARTLineHeadType.SLASH)
            {
                var headPoints = new ImGearPoint[2];
                points = new[] { point1, point2 };

                // The slash uses the head angle and the same angle minus 180 at half the head
                // size. Its two ends are midpoints of the cross-paired results, and each end then
                // gets a cap facing the other.
                var arrowheadPoints1 = ImGearARTLine.GetArrowPoints(points, lineHeadAngle * Math.PI / 180, 0, lineHeadSize / 2 + 1);
                var arrowheadPoints2 = ImGearARTLine.GetArrowPoints(points, (lineHeadAngle - 180) * Math.PI / 180, 0, lineHeadSize / 2 + 1);
                headPoints[0] = new ImGearPoint((arrowheadPoints2[0].X + arrowheadPoints1[1].X) / 2, (arrowheadPoints2[0].Y + arrowheadPoints1[1].Y) / 2);
                headPoints[1] = new ImGearPoint((arrowheadPoints2[1].X + arrowheadPoints1[0].X) / 2, (arrowheadPoints2[1].Y + arrowheadPoints1[0].Y) / 2);

                this.AddLineCap(headPoints[0], headPoints[1], lineWidth, capStyle);
                this.AddLineCap(headPoints[1], headPoints[0], lineWidth, capStyle);
            }
        }

        /// <summary>
        /// Round caps add a square padded by half the line width around the end: end (50,50) with
        /// width 7 adds (53,53) and (47,47). Other caps add two points offset at plus and minus 90
        /// degrees, using half the width plus 1.
        /// </summary>
        internal void AddLineCap(ImGearPoint pointEnd, ImGearPoint pointStart, int lineWidth, ImGearARTCapStyle capStyle)
        {
            var points = new[] { pointEnd, pointStart };
            if (capStyle == ImGearARTCapStyle.Round)
            {
                // Round cap: extend the end point by half the line width.
                this.extentPoints.Add(new ImGearPoint(pointEnd.X + lineWidth / 2, pointEnd.Y + lineWidth / 2));
                this.extentPoints.Add(new ImGearPoint(pointEnd.X - lineWidth / 2, pointEnd.Y - lineWidth / 2));
            }
            else
            {
                var points1 = ImGearARTLine.GetArrowPoints(points, Math.PI / 2, 0, lineWidth / 2 + 1);
                var points2 = ImGearARTLine.GetArrowPoints(points, -Math.PI / 2, 0, lineWidth / 2 + 1);

                // points1 is rotated 90 degrees from the pointEnd through pointStart
                // and points2 is rotated -90 degrees
                this.extentPoints.Add(new ImGearPoint((points2[0].X + points1[1].X) / 2, (points2[0].Y + points1[1].Y) / 2));
                this.extentPoints.Add(new ImGearPoint((points2[1].X + points1[0].X) / 2, (points2[1].Y + points1[0].Y) / 2));
            }
        }

        /// <summary>
        /// A round join pads the vertex by half the line width on both axes; every other join style
        /// goes through the miter calculation.
        /// </summary>
        internal void AddLineJoin(ImGearPoint fillVertex, ImGearPoint p1, ImGearPoint p2, int lineWidth, ImGearARTJoinStyle joinStyle)
        {
            if (joinStyle == ImGearARTJoinStyle.Round)
            {
                this.extentPoints.Add(new ImGearPoint(fillVertex.X + lineWidth / 2, fillVertex.Y + lineWidth / 2));
                this.extentPoints.Add(new ImGearPoint(fillVertex.X - lineWidth / 2, fillVertex.Y - lineWidth / 2));
            }
            else
            {
                this.AddMiterJoin(fillVertex, p1, p2, lineWidth);
            }
        }

        internal void AddMiterJoin(ImGearPoint vertexPoint, ImGearPoint prevPoint, ImGearPoint nextPoint, int lineWidth)
        {
            // The miter length is capped at five line widths, since near-parallel edges give a
            // tiny sine and a very long miter.
            var limit = 5 * lineWidth;
            var verts = new[] { new ImGearPoint((prevPoint.X + nextPoint.X) / 2, (prevPoint.Y + nextPoint.Y) / 2), vertexPoint };
            // Half the difference between the directions from the vertex to each neighbour, which
            // is half the angle between the two edges.
            var ratio = (Math.Atan2(vertexPoint.Y - nextPoint.Y, vertexPoint.X - nextPoint.X)
                           - Math.Atan2(vertexPoint.Y - prevPoint.Y, vertexPoint.X - prevPoint.X)) / 2;

            // A zero angle goes straight to the cap, so it never divides by zero. Width 4 at a
            // right angle gives 4/(2*0.707) = 2.83, rounded to 3, well under the cap of 20. Adding
            // half the width, 5 is then passed to GetArrowPoints.
            var len = ratio == 0 ? limit : Math.Min((int)Math.Round(lineWidth / (2 * Math.Abs(Math.Sin(ratio)))), limit);
            // The line runs from the midpoint of the two neighbours through the vertex, so the
            // point added lies beyond the vertex on the outer side of the corner.
            var tempPoints = ImGearARTLine.GetArrowPoints(verts, 0, 1, len + lineWidth / 2);

            this.extentPoints.Add(tempPoints[0]);
        }

        internal void AddSelectionOutline(ImGearARTSelectionType selectionType, ReadOnlyCollection<ImGearPoint> pointList, 
            int imgearROIselectionHandleHalfSize, ImGearRectangle boundRect, int lineWidth)
        {
            // Selection types other than the two handled here add no points.
            switch (selectionType)
            {
                case ImGearARTSelectionType.PointList:
                    if (pointList == null)
                        return;

                    foreach (var p in pointList)
                    {
                        // Each listed point is padded by half of the passed handle value with
                        // integer division, so 8 pads by 4 and 5 by 2.
                        this.extentPoints.Add(new ImGearPoint(p.X - imgearROIselectionHandleHalfSize / 2, p.Y - imgearROIselectionHandleHalfSize / 2));
                        this.extentPoints.Add(new ImGearPoint(p.X + imgearROIselectionHandleHalfSize / 2, p.Y + imgearROIselectionHandleHalfSize / 2));
                    }
                    break;

                case ImGearARTSelectionType.Rectangle:
                    // Extend the extents by 1/2 the line width.
                    this.extentPoints.Add(new ImGearPoint(boundRect.Left - lineWidth / 2, boundRect.Top - lineWidth / 2));
                    this.extentPoints.Add(new ImGearPoint(boundRect.Right + lineWidth / 2, boundRect.Bottom + lineWidth / 2));
                    break;
            }
        }

        internal void AddPoint(ImGearPoint point)
        {
            // Adds the point as given, with no padding for stroke width.
            this.extentPoints.Add(point);
        }

        /// <summary>
        /// Multiplies the size by the ratio of the larger to the smaller of the DIB's I() and J()
        /// values and rounds half up. Values 300 and 200 with size 7 give 7*1.5 + 0.5 = 11. Equal
        /// or non-positive values, or a missing display or page, return the size unchanged.
        /// </summary>
        internal int ScaleToPageResolution(int imperialSize)
        {
            if (this.display != null)
            {
                if (this.display.Page != null)
                {
                    float width = this.display.Page.DIB.I();
                    float height = this.display.Page.DIB.J();
                    if ((width > 0) && (height > 0) && (width != height))
                    {
                        double diagDPI = (height > width) ? height / width : width / height;
                        return (int)(imperialSize * diagDPI + 0.5);
                    }
                }
            }

            return imperialSize;
        }

        /// <summary>
        /// Returns true only when both values are positive. The out values are always assigned, so
        /// on false the caller still receives 96 for each.
        /// </summary>
        private bool GetResolution(out int horzRes, out int vertRes)
        {
            if (this.display != null)
            {
                if (this.display.Page != null && this.display.Page.DIB != null)
                {
                    horzRes = this.display.Page.DIB.I();
                    vertRes = this.display.Page.DIB.J();

                    if (horzRes > 0 && vertRes > 0)
                    {
                        return true;
                    }
                }
            }

            horzRes = 96;
            vertRes = 96;
            return false;
        }
    }
}
