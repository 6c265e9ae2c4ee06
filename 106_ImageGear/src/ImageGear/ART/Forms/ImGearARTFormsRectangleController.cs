/*
 * Base for controllers of annotation marks bounded by a rectangle; a resize is split across three
 * calls. First, ManageCursor runs UpdateBoundsCursor, which tests the mouse against strips around
 * the mark's four edges in control coordinates. It then records in markControllerData which corner
 * or edge was grabbed, corrected for page and display orientation, plus a matching cursor. Resize
 * then moves that side of the mark's bounds to the drag point through NormalizeResizedBounds, and
 * EndResizeBounds swaps any edges the drag pushed past each other. Both hand their rectangle to
 * UpdateBounds, which does nothing here and is for subclasses to apply.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using ImageGear.Core;
using ImageGear.ART;
using ImageGear.Display;
using ImageGear.Windows.Forms;
using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
    /// <summary>
    /// Base class for R/O and R/W rectangular annotation controllers
    /// </summary>
	public abstract class ImGearARTFormsRectangleController : ImGearARTFormsMarkController
	{
        /// <summary>
        /// Default constructor
        /// </summary>
		protected ImGearARTFormsRectangleController()
		{
		}


        /// <summary>
        /// Manage cursor shape for rectangular annotation resizing
        /// </summary>
        /// <param name="mark">Mark to manage cursor for</param>
        /// <param name="mousePoint">Current mouse position</param>
        /// <param name="markControllerData">ARTFormsMarkControllerData object</param>
        public override void ManageCursor(ImGearARTMark mark, ImGearPoint mousePoint, ImGearARTFormsMarkControllerData markControllerData)
        {

            // The hit result is discarded, so when no handle is hit, ResizeType and Cursor keep
            // whatever values they held before.
            UpdateBoundsCursor(mark.Bounds, mousePoint, markControllerData);
        }

        /// <summary>
        /// Update rectangular annotation bounds
        /// </summary>
        /// <param name="mark">Annotation to update bounds for</param>
        /// <param name="newBounds">New bounds</param>
        public virtual void UpdateBounds(ImGearARTMark mark, IImGearRectangle newBounds)
        {
        }

        /// <summary>
        /// Resize rectangular annotation
        /// </summary>
        /// <param name="mark">Annotation to resize</param>
        /// <param name="point">New rectangular annotation size</param>
        /// <param name="markControllerData">ARTFormsMarkControllerData object</param>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
        {
            // Starts from the mark's current bounds. ResizeType must already hold the handle
            // chosen through ManageCursor; any type other than the four edges and four corners
            // leaves the values as they are.
            ImGearRectangle newBounds = mark.Bounds;

            NormalizeResizedBounds(ref newBounds, point, markControllerData);

            // The resulting rectangle goes to UpdateBounds, which a subclass overrides to apply it
            // to the mark.
            UpdateBounds(mark, newBounds);
        }

        /// <summary>
        /// Draw preview for rectangular annotation
        /// </summary>
        /// <param name="points">Array of points for preview</param>
        /// <param name="previewData">ARTFormsPreviewData object</param>
        public override void DrawPreview(IEnumerable<ImGearPoint> points, ImGearARTFormsPreviewData previewData)
        {
            // Unlike ImGearARTFormsRoController, this preview is filled: this class's own
            // FillRectanglePreview paints the area with the half-transparent gray.
            FillRectanglePreview(previewData.Graphics, NormalizePoints(points));
        }

        /// <summary>
        /// Check if rectangular annotation can be created
        /// </summary>
        /// <param name="points">Array of points for convenient annotation creation</param>
        /// <param name="createData">ARTFormsCreateMarkData object</param>
        /// <returns>False if rectangle annotation cannot be created</returns>
        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
        {
            // Only the count matters: any two or more points pass, even two equal ones.
            ImGearPoint[] normalizedPoints = NormalizePoints(points);

            return (normalizedPoints.GetLength(0) >= 2);
        }


        /// <summary>
        /// Draw rectangle annotation preview 
        /// </summary>
        /// <param name="gr">Graphics context</param>
        /// <param name="points">Points for annotation. At least two needed</param>

        internal static void DrawRectanglePreview(Graphics gr, IEnumerable<ImGearPoint> points)
        {
            // Outlines the rectangle spanned by the first two points, including both. For example,
            // (4,5) and (10,20) give a 7 by 16 outline at (4,5). Fewer than two points throws
            // IndexOutOfRangeException.
            ImGearPoint[] normalizedPoints = NormalizePoints(points);

            Pen pen = new Pen(ImGearARTFormsMarkController.DefaultPreviewColor);

            gr.DrawRectangle(pen,
                Math.Min(normalizedPoints[0].X, normalizedPoints[1].X),
                Math.Min(normalizedPoints[0].Y, normalizedPoints[1].Y),
                Math.Abs(normalizedPoints[1].X - normalizedPoints[0].X) + 1,
                Math.Abs(normalizedPoints[1].Y - normalizedPoints[0].Y) + 1);

            pen.Dispose();
        }

        /// <summary>
        /// Uses the same inclusive span as DrawRectanglePreview but fills it. The first two points
        /// are opposite corners in either order, and any further points are ignored.
        /// </summary>
        internal static void FillRectanglePreview(Graphics gr, ImGearPoint[] points)
        {
            ImGearPoint[] normalizedPoints = NormalizePoints(points);

            // This brush is disposed here, as in the RoController drawing helpers.
            SolidBrush brush = new SolidBrush(ImGearARTFormsMarkController.DefaultPreviewColor);

            gr.FillRectangle(brush,
                Math.Min(normalizedPoints[0].X, normalizedPoints[1].X),
                Math.Min(normalizedPoints[0].Y, normalizedPoints[1].Y),
                Math.Abs(normalizedPoints[1].X - normalizedPoints[0].X) + 1,
                Math.Abs(normalizedPoints[1].Y - normalizedPoints[0].Y) + 1);

            brush.Dispose();
        }


        /// <summary>
        /// Hit-tests the mouse against eight handle zones: four corners, then four edges. On a hit
        /// it sets ResizeType and Cursor and returns true. On a miss it returns false and leaves
        /// markControllerData unchanged.
        /// </summary>
        internal static bool UpdateBoundsCursor(ImGearRectangle boundsRectangle, ImGearPoint mousePoint, ImGearARTFormsMarkControllerData markControllerData)
        {
            int x = mousePoint.X;
            int y = mousePoint.Y;

            // Sixteen points: for Left and for Right, the X values edge−p and edge+p, each paired
            // with Top−p, Top+p, Bottom−p and Bottom+p, where p is ClickPrecision in page units.
            // Together they are the corners of four strips, 2p wide, that lie across the mark's
            // edges.
            ImGearPoint[] translatedPoints = new ImGearPoint[16];

            translatedPoints[0].X = boundsRectangle.Left - markControllerData.ClickPrecision;
            translatedPoints[0].Y = boundsRectangle.Top - markControllerData.ClickPrecision;
            translatedPoints[1].X = boundsRectangle.Left - markControllerData.ClickPrecision;
            translatedPoints[1].Y = boundsRectangle.Top + markControllerData.ClickPrecision;
            translatedPoints[2].X = boundsRectangle.Left - markControllerData.ClickPrecision;
            translatedPoints[2].Y = boundsRectangle.Bottom - markControllerData.ClickPrecision;
            translatedPoints[3].X = boundsRectangle.Left - markControllerData.ClickPrecision;
            translatedPoints[3].Y = boundsRectangle.Bottom + markControllerData.ClickPrecision;
            translatedPoints[4].X = boundsRectangle.Left + markControllerData.ClickPrecision;
            translatedPoints[4].Y = boundsRectangle.Top - markControllerData.ClickPrecision;
            translatedPoints[5].X = boundsRectangle.Left + markControllerData.ClickPrecision;
            translatedPoints[5].Y = boundsRectangle.Top + markControllerData.ClickPrecision;
            translatedPoints[6].X = boundsRectangle.Left + markControllerData.ClickPrecision;
            translatedPoints[6].Y = boundsRectangle.Bottom - markControllerData.ClickPrecision;
            translatedPoints[7].X = boundsRectangle.Left + markControllerData.ClickPrecision;
            translatedPoints[7].Y = boundsRectangle.Bottom + markControllerData.ClickPrecision;

            translatedPoints[8].X = boundsRectangle.Right - markControllerData.ClickPrecision;
            translatedPoints[8].Y = boundsRectangle.Top - markControllerData.ClickPrecision;
            translatedPoints[9].X = boundsRectangle.Right - markControllerData.ClickPrecision;
            translatedPoints[9].Y = boundsRectangle.Top + markControllerData.ClickPrecision;
            translatedPoints[10].X = boundsRectangle.Right - markControllerData.ClickPrecision;
            translatedPoints[10].Y = boundsRectangle.Bottom - markControllerData.ClickPrecision;
            translatedPoints[11].X = boundsRectangle.Right - markControllerData.ClickPrecision;
            translatedPoints[11].Y = boundsRectangle.Bottom + markControllerData.ClickPrecision;
            translatedPoints[12].X = boundsRectangle.Right + markControllerData.ClickPrecision;
            translatedPoints[12].Y = boundsRectangle.Top - markControllerData.ClickPrecision;
            translatedPoints[13].X = boundsRectangle.Right + markControllerData.ClickPrecision;
            translatedPoints[13].Y = boundsRectangle.Top + markControllerData.ClickPrecision;
            translatedPoints[14].X = boundsRectangle.Right + markControllerData.ClickPrecision;
            translatedPoints[14].Y = boundsRectangle.Bottom - markControllerData.ClickPrecision;
            translatedPoints[15].X = boundsRectangle.Right + markControllerData.ClickPrecision;
            translatedPoints[15].Y = boundsRectangle.Bottom + markControllerData.ClickPrecision;

            // The points are in page coordinates and the mouse is in control coordinates, so the
            // points are converted in place before any test. The view's Graphics is created only
            // for this call and disposed right after it.
            using (Graphics viewGraphics = markControllerData.Annotator.PageView.CreateGraphics())
            {
                markControllerData.Annotator.Page.ConvertCoordinates(
                    markControllerData.Annotator.PageView,
                    markControllerData.Annotator.PageView.Display,
                    viewGraphics,
                    ImGearCoordConvModes.PageToControl, translatedPoints);
            }

            // Sorting puts the converted points back into a known order even when rotation or
            // flipping swapped left with right or top with bottom. The tests below read the result
            // as four columns of four, by X and then Y. In that order, [0]..[7] span the left
            // strip, [8]..[15] the right strip, [0]..[13] the top strip and [2]..[15] the bottom
            // strip.
            var comparer = new A.ImGearARTFormsPointComparer();
            Array.Sort(translatedPoints, comparer);

            // Corners come first, because each corner zone lies in two edge strips and would
            // otherwise be taken for an edge. This test is left plus top on screen. Take bounds
            // Left 10, Top 20, Right 110, Bottom 70, with p 4 and control coordinates equal to
            // page ones. The left strip is X 6..14, Y 16..74 and the top strip is X 6..114, Y
            // 16..24, so a mouse at (8,18) hits here.
            if (((x >= translatedPoints[0].X) && (x <= translatedPoints[7].X)) &&
                ((y >= translatedPoints[0].Y) && (y <= translatedPoints[7].Y)))
            {
                if (((x >= translatedPoints[0].X) && (x <= translatedPoints[13].X)) &&
                    ((y >= translatedPoints[0].Y) && (y <= translatedPoints[13].Y)))
                {
                    // The zone is found on screen, but ResizeType names the side of the mark's own
                    // bounds to move, so it is remapped for the combined orientation. With
                    // TOP_LEFT this corner moves NorthWest; with BOTTOM_LEFT it moves SouthWest.
                    // An orientation outside these eight cases leaves ResizeType as it was.
                    ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);

                    switch (orien)
                    {
                        case ImGearOrientationModes.TOP_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                        case ImGearOrientationModes.BOTTOM_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                        case ImGearOrientationModes.BOTTOM_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                        case ImGearOrientationModes.TOP_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                        case ImGearOrientationModes.LEFT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                        case ImGearOrientationModes.LEFT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                        case ImGearOrientationModes.RIGHT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                        case ImGearOrientationModes.RIGHT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                    }

                    // The cursor follows the diagonal on screen and is not remapped by
                    // orientation.
                    markControllerData.Cursor = Cursors.SizeNWSE;
                    return true;
                }
            }

            // Right plus bottom on screen, the other end of the same diagonal, so it also gets
            // SizeNWSE.
            if (((x >= translatedPoints[8].X) && (x <= translatedPoints[15].X)) &&
                ((y >= translatedPoints[8].Y) && (y <= translatedPoints[15].Y)))
            {
                if (((x >= translatedPoints[2].X) && (x <= translatedPoints[15].X)) &&
                    ((y >= translatedPoints[2].Y) && (y <= translatedPoints[15].Y)))
                {
                    ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);

                    switch (orien)
                    {
                        case ImGearOrientationModes.TOP_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                        case ImGearOrientationModes.BOTTOM_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                        case ImGearOrientationModes.BOTTOM_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                        case ImGearOrientationModes.TOP_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                        case ImGearOrientationModes.LEFT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                        case ImGearOrientationModes.LEFT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                        case ImGearOrientationModes.RIGHT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                        case ImGearOrientationModes.RIGHT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                    }

                    markControllerData.Cursor = Cursors.SizeNWSE;
                    return true;
                }
            }


            // Left plus bottom, one end of the other diagonal, hence SizeNESW.
            if (((x >= translatedPoints[0].X) && (x <= translatedPoints[7].X)) &&
                ((y >= translatedPoints[0].Y) && (y <= translatedPoints[7].Y)))
            {
                if (((x >= translatedPoints[2].X) && (x <= translatedPoints[15].X)) &&
                    ((y >= translatedPoints[2].Y) && (y <= translatedPoints[15].Y)))
                {
                    ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);

                    switch (orien)
                    {
                        case ImGearOrientationModes.TOP_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                        case ImGearOrientationModes.BOTTOM_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                        case ImGearOrientationModes.BOTTOM_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                        case ImGearOrientationModes.TOP_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                        case ImGearOrientationModes.LEFT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                        case ImGearOrientationModes.LEFT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                        case ImGearOrientationModes.RIGHT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                        case ImGearOrientationModes.RIGHT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                    }
                    markControllerData.Cursor = Cursors.SizeNESW;
                    return true;
                }
            }
            // Right plus top, the last corner.
            if (((x >= translatedPoints[8].X) && (x <= translatedPoints[15].X)) &&
                ((y >= translatedPoints[8].Y) && (y <= translatedPoints[15].Y)))
            {
                if (((x >= translatedPoints[0].X) && (x <= translatedPoints[13].X)) &&
                    ((y >= translatedPoints[0].Y) && (y <= translatedPoints[13].Y)))
                {
                    ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);

                    switch (orien)
                    {
                        case ImGearOrientationModes.TOP_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                        case ImGearOrientationModes.BOTTOM_LEFT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                        case ImGearOrientationModes.BOTTOM_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                        case ImGearOrientationModes.TOP_RIGHT:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                        case ImGearOrientationModes.LEFT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthWest;
                            break;
                        case ImGearOrientationModes.LEFT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthEast;
                            break;
                        case ImGearOrientationModes.RIGHT_TOP:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.NorthWest;
                            break;
                        case ImGearOrientationModes.RIGHT_BOTTOM:
                            markControllerData.ResizeType = ImGearARTFormsResizeType.SouthEast;
                            break;
                    }
                    markControllerData.Cursor = Cursors.SizeNESW;
                    return true;
                }
            }
            // Edge strips are tested only after all four corners have missed. This is the left
            // strip, X 6..14 and Y 16..74 in the example.
            if (((x >= translatedPoints[0].X) && (x <= translatedPoints[7].X)) &&
                ((y >= translatedPoints[0].Y) && (y <= translatedPoints[7].Y)))
            {

                // Under TOP_LEFT the left strip moves West. Under other orientations the same
                // screen edge maps to another side of the bounds, for example North under
                // TOP_RIGHT.
                ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);

                switch (orien)
                {
                    case ImGearOrientationModes.TOP_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                    case ImGearOrientationModes.BOTTOM_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                    case ImGearOrientationModes.RIGHT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                }
                // SizeWE because the strip is a vertical edge on screen, whichever side of the
                // bounds it moves.
                markControllerData.Cursor = Cursors.SizeWE;
                return true;
            }
            // Right strip, X 106..114 and Y 16..74 in the example.
            if (((x >= translatedPoints[8].X) && (x <= translatedPoints[15].X)) &&
                ((y >= translatedPoints[8].Y) && (y <= translatedPoints[15].Y)))
            {
                ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);
                switch (orien)
                {
                    case ImGearOrientationModes.TOP_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                    case ImGearOrientationModes.BOTTOM_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                    case ImGearOrientationModes.RIGHT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                }
                markControllerData.Cursor = Cursors.SizeWE;
                return true;

            }
            // Top strip: a mouse at (60,22) in the example lands here and sets North under
            // TOP_LEFT.
            if (((x >= translatedPoints[0].X) && (x <= translatedPoints[13].X)) &&
                ((y >= translatedPoints[0].Y) && (y <= translatedPoints[13].Y)))
            {
                ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);
                switch (orien)
                {
                    case ImGearOrientationModes.TOP_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                    case ImGearOrientationModes.BOTTOM_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                    case ImGearOrientationModes.RIGHT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                }
                // SizeNS because the strip is a horizontal edge on screen.
                markControllerData.Cursor = Cursors.SizeNS;
                return true;

            }
            // Bottom strip, Y 66..74 in the example: (60,72) sets South under TOP_LEFT.
            if (((x >= translatedPoints[2].X) && (x <= translatedPoints[15].X)) &&
                ((y >= translatedPoints[2].Y) && (y <= translatedPoints[15].Y)))
            {
                ImGearOrientationModes orien = ImGearARTFormsMarkController.GetCumulativeOrientation(markControllerData);
                switch (orien)
                {
                    case ImGearOrientationModes.TOP_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                    case ImGearOrientationModes.BOTTOM_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.East;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.West;
                        break;
                    case ImGearOrientationModes.RIGHT_TOP:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.South;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        markControllerData.ResizeType = ImGearARTFormsResizeType.North;
                        break;
                }
                markControllerData.Cursor = Cursors.SizeNS;
                return true;
            }
            // Outside every strip, for example at (60,45) inside the example rectangle; nothing in
            // markControllerData is changed.
            return false;
        }

        /// <summary>
        /// Swaps TOP_RIGHT and BOTTOM_LEFT and maps the other six listed modes to themselves; any
        /// other value gives TOP_LEFT.
        /// </summary>
        internal static ImGearOrientationModes GetTransposeOrientation(ImGearOrientationModes orien)
        {
            ImGearOrientationModes transOrien = ImGearOrientationModes.TOP_LEFT;

           switch (orien)
            {
              case ImGearOrientationModes.TOP_LEFT:
                  transOrien = ImGearOrientationModes.TOP_LEFT;
                  break;
              case ImGearOrientationModes.RIGHT_BOTTOM:
                  transOrien = ImGearOrientationModes.RIGHT_BOTTOM;
                  break;
              case ImGearOrientationModes.TOP_RIGHT:
                  transOrien = ImGearOrientationModes.BOTTOM_LEFT;
                  break;
              case ImGearOrientationModes.RIGHT_TOP:
                  transOrien = ImGearOrientationModes.RIGHT_TOP;
                  break;
              case ImGearOrientationModes.BOTTOM_LEFT:
                  transOrien = ImGearOrientationModes.TOP_RIGHT;
                  break;
              case ImGearOrientationModes.LEFT_TOP:
                  transOrien = ImGearOrientationModes.LEFT_TOP;
                  break;
              case ImGearOrientationModes.BOTTOM_RIGHT:
                  transOrien = ImGearOrientationModes.BOTTOM_RIGHT;
                  break;
              case ImGearOrientationModes.LEFT_BOTTOM:
                  transOrien = ImGearOrientationModes.LEFT_BOTTOM;
                  break;
           }
           return transOrien;
        }


        /// <summary>
        /// Runs after a drag ends. Resize can push an edge past its opposite: dragging East to X 5
        /// on a rectangle with Left 10 gives Right 5. A negative Width or Height here swaps that
        /// pair, giving Left 5 and Right 10, so the rectangle covers the same span with its edges
        /// in order.
        /// </summary>
        internal override void EndResizeBounds(ImGearARTMark mark)
        {
            ImGearRectangle bounds = mark.Bounds;

            if (bounds.Width < 0)
            {
                int temp = bounds.Right;
                bounds.Right = bounds.Left;
                bounds.Left = temp;
            }

            if (bounds.Height < 0)
            {
                int temp = bounds.Top;
                bounds.Top = bounds.Bottom;
                bounds.Bottom = temp;
            }

            UpdateBounds(mark, bounds);
        }

        /// <summary>
        /// Moves only the sides named by ResizeType to point and keeps the opposite sides fixed. It
        /// works in left, top, width and height, then rebuilds Right and Bottom as left+width−1 and
        /// top+height−1. Point and any other type leave the four values as read.
        /// </summary>
        private static void NormalizeResizedBounds(ref ImGearRectangle bounds, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
        {
            int left = bounds.Left;
            int top = bounds.Top;
            int width = bounds.Width;
            int height = bounds.Height;


            switch (markControllerData.ResizeType)
            {
                case ImGearARTFormsResizeType.West:
                    // West: the right side stays put. Left 10, width 101 (Right 110) and point X
                    // 30 give width 81 and left 30, so Right is still 110.
                    width -= (point.X - left);
                    left = point.X;
                    break;
                case ImGearARTFormsResizeType.East:
                    // East: this reduces to width = point.X − left + 1, so Right lands on point.X.
                    // With left 10 and point X 150, width becomes 141 and Right 150. A point left
                    // of Left gives a width of zero or less, which EndResizeBounds later turns
                    // around.
                    width += (point.X - left - width + 1);
                    break;
                case ImGearARTFormsResizeType.North:
                    // North mirrors West on the Y axis: top moves to point.Y while Bottom stays
                    // fixed.
                    height -= (point.Y - top);
                    top = point.Y;
                    break;
                case ImGearARTFormsResizeType.South:
                    // South mirrors East: height becomes point.Y − top + 1, so Bottom lands on
                    // point.Y.
                    height += (point.Y - top - height + 1);
                    break;
                // Each corner case combines one vertical rule and one horizontal rule. Each axis
                // uses only its own values, so the order of the two steps does not matter.
                case ImGearARTFormsResizeType.NorthWest:
                    height -= (point.Y - top);
                    top = point.Y;

                    width -= (point.X - left);
                    left = point.X;
                    break;
                case ImGearARTFormsResizeType.NorthEast:
                    height -= (point.Y - top);
                    top = point.Y;

                    width += (point.X - left - width + 1);
                    break;
                case ImGearARTFormsResizeType.SouthWest:
                    height += (point.Y - top - height + 1);

                    width -= (point.X - left);
                    left = point.X;
                    break;
                case ImGearARTFormsResizeType.SouthEast:
                    height += (point.Y - top - height + 1);

                    width += (point.X - left - width + 1);
                    break;

            }

            // All four fields are written, so Right and Bottom are recomputed even for sides that
            // did not move.
            bounds.Left = left;
            bounds.Top = top;
            bounds.Right = left + width - 1;
            bounds.Bottom = top + height - 1;


        }
	}
}
