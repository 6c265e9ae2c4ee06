/*
 * Resizes rectangle-shaped annotation marks and picks the resize handle and mouse cursor for a
 * mouse position. ManageCursor hit-tests the mouse against eight handle points on the mark's
 * bounds. It stores the matching ResizeType and a cursor, chosen per display orientation, in the
 * shared ImGearAnnotatorMarkControllerData. Resize reads that same object (ResizeType, Ctrl and
 * Shift flags, InitialMarkRectangle, InitialOppositePoint), so those fields must be filled before
 * it runs. It then computes new bounds with GenerateRectangle and passes them to the UpdateBounds
 * hook that derived controllers override. CanCreateMark allows creation only once two points
 * exist.
 */
using System;
using System.Collections.Generic;
using ImageGear.ART;
using ImageGear.Core;
using System.Windows.Input;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Controls bounding box mark.
    /// </summary>
    public abstract class ImGearAnnotatorRectangleController : ImGearAnnotatorMarkController
    {
        /// <summary>
        /// Constructs a new instance of the ImGearAnnotatorRectangleController class.
        /// </summary>
        protected ImGearAnnotatorRectangleController() : base()
        {

        }

        /// <summary>
        /// Allows a mark controller to update the bounds when they differ from regular Left, Top, Right and Bottom. 
        /// The ImGearAnnotator utilizes this method to give the mark controller a chance to update the bounds manually.
        /// </summary>
        /// <param name="rect">The potential new witdth and height based on resizing manipulation.</param>
        /// <param name="mark">The current mark to resize.</param>
        public virtual void UpdateBounds(ImGearARTMark mark, IImGearRectangle rect)
        {

        }

        /// <summary>
        /// Resizes a rectangle mark.
        /// </summary>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
            // The mark's current bounds are the starting rectangle; GenerateRectangle overwrites
            // only the edges the active ResizeType moves and keeps the others.
            ImGearRectangle initialMarkRect = mark.Bounds;
            ImGearRectangle newMarkRect = ImGearAnnotatorRectangleController.GenerateRectangle(point, initialMarkRect, markControllerData);

            // An ImGearARTAccessDeniedException thrown while applying the bounds is caught here,
            // so Resize returns normally instead of passing the exception to its caller.
            try
            {
                // The base UpdateBounds does nothing, so bounds change only in derived controllers
                // that override it, such as ImageMarkController, which writes X, Y, Width and
                // Height onto an ImGearARTImage.
                UpdateBounds(mark, newMarkRect);
            }
            catch (ImGearARTAccessDeniedException)
            {
            }
        }

        /// <summary>
        /// Computes the bounds for one drag step of a handle. convertedPoint is the cursor position
        /// and controllerData supplies the direction, modifier keys, the rectangle at drag start
        /// and the fixed opposite point. Ctrl resizes about the initial centre, Shift on a corner
        /// keeps the initial width-to-height ratio, and a ResizeType not listed below (for example
        /// Point) returns the input rectangle unchanged.
        /// </summary>
        internal static ImGearRectangle GenerateRectangle(ImGearPoint convertedPoint, ImGearRectangle initialMarkRect, ImGearAnnotatorMarkControllerData controllerData)
        {
            // Works on a new point, so the caller's point is not changed by the steps below.
            ImGearPoint p = new ImGearPoint(convertedPoint.X, convertedPoint.Y);

            switch (controllerData.ResizeType)
            {
                // West and East handles move only the horizontal edges; Top and Bottom keep their
                // values.
                case ImGearResizeType.West:
                case ImGearResizeType.East:
                    if (controllerData.IsHoldingCtrl)
                    {
                        // xmid is the centre of the rectangle at drag start, not of the current
                        // bounds, so repeated drag steps stay centred on the same line. Example:
                        // Left 10 and Width 40 give xmid 30.
                        int xmid = (int) Math.Round(controllerData.InitialMarkRectangle.Left + (controllerData.InitialMarkRectangle.Width / 2.0));
                        // Right is first set to Left plus twice the cursor's distance from xmid.
                        // With xmid 30 and cursor X 45 the distance is 15, so Right becomes Left +
                        // 30.
                        initialMarkRect.Right = ((Math.Abs(p.X - xmid) * 2) + initialMarkRect.Left);
                        // Left is then placed half of the resulting Width before xmid, which keeps
                        // the edges on either side of the initial centre.
                        initialMarkRect.Left = xmid - (int) Math.Round(initialMarkRect.Width / 2.0);
                    }
                    else
                    {
                        // Without Ctrl the span runs from the cursor to the fixed opposite edge.
                        // Min and Max keep Left at or below Right even when the cursor crosses
                        // that edge: with opposite X 50, cursor X 20 gives 20..50 and cursor X 70
                        // gives 50..70.
                        initialMarkRect.Left = Math.Min(p.X, controllerData.InitialOppositePoint.X);
                        initialMarkRect.Right = Math.Max(p.X, controllerData.InitialOppositePoint.X);
                    }
                    break;

                // North and South handles mirror the West/East logic on the vertical axis and
                // leave Left and Right untouched.
                case ImGearResizeType.North:
                case ImGearResizeType.South:
                    if (controllerData.IsHoldingCtrl)
                    {
                        // ymid is the vertical centre of the drag-start rectangle, computed the
                        // same way as xmid.
                        int ymid = (int) Math.Round(controllerData.InitialMarkRectangle.Top + (controllerData.InitialMarkRectangle.Height / 2.0));
                        initialMarkRect.Bottom = (Math.Abs(p.Y - ymid) * 2) + initialMarkRect.Top;
                        initialMarkRect.Top = ymid - (int) Math.Round(initialMarkRect.Height / 2.0);
                    }
                    else
                    {
                        // Min and Max keep Top at or below Bottom when the cursor passes the
                        // opposite edge.
                        initialMarkRect.Top = Math.Min(p.Y, controllerData.InitialOppositePoint.Y);
                        initialMarkRect.Bottom = Math.Max(p.Y, controllerData.InitialOppositePoint.Y);
                    }
                    break;

                // For corner handles the cursor sets one corner and an anchor sets the diagonally
                // opposite one.
                case ImGearResizeType.NorthWest:
                case ImGearResizeType.SouthWest:
                case ImGearResizeType.NorthEast:
                case ImGearResizeType.SouthEast:
                    ImGearPoint cursor = new ImGearPoint(p.X, p.Y);
                    // The anchor starts as InitialOppositePoint, which AnnotatorMarkStateResize
                    // fills in once when the resize begins.
                    ImGearPoint anchor = new ImGearPoint(controllerData.InitialOppositePoint.X, controllerData.InitialOppositePoint.Y);
                    if (controllerData.IsHoldingCtrl)
                    {
                        // With Ctrl the anchor becomes the initial centre; it is mirrored past the
                        // cursor later so the rectangle grows about that centre.
                        anchor.X = (int) Math.Round(controllerData.InitialMarkRectangle.Left + (controllerData.InitialMarkRectangle.Width / 2.0));
                        anchor.Y = (int) Math.Round(controllerData.InitialMarkRectangle.Top + (controllerData.InitialMarkRectangle.Height / 2.0));
                    }
                    // Shift keeps the drag-start aspect ratio. Comparing width_diff*Height with
                    // height_diff*Width tests which axis the drag stretched more, without
                    // dividing.
                    if (controllerData.IsHoldingShift)
                    {
                        int height_diff = Math.Abs(cursor.Y - anchor.Y);
                        int width_diff = Math.Abs(cursor.X - anchor.X);

                        // Example: initial 40x20 and drag distances of 10 across and 15 down give
                        // 10*20 = 200 < 15*40 = 600, so the width is derived from the height.
                        if ((width_diff * controllerData.InitialMarkRectangle.Height) < (height_diff * controllerData.InitialMarkRectangle.Width))
                        {
                            // A zero initial height (or zero width at the else branch) skips the
                            // scaling, so the raw drag distance on that axis is kept.
                            if (controllerData.InitialMarkRectangle.Height > double.Epsilon)  // Since division is here, have to check if it's not 0.0
                            {
                                // Integer division truncates. For the example, width_diff becomes
                                // 15*40/20 = 30, giving 30x15, which keeps the 2:1 ratio.
                                width_diff = height_diff * controllerData.InitialMarkRectangle.Width / controllerData.InitialMarkRectangle.Height;
                            }
                        }
                        else
                        {
                            if (controllerData.InitialMarkRectangle.Width > double.Epsilon)
                            {
                                height_diff = width_diff * controllerData.InitialMarkRectangle.Height / controllerData.InitialMarkRectangle.Width;
                            }
                        }

                        // The distances were taken as absolute values, so the signs are restored
                        // to keep the cursor on the side of the anchor it was dragged to.
                        if (cursor.X < anchor.X)
                        {
                            width_diff = -width_diff;
                        }

                        if (cursor.Y < anchor.Y)
                        {
                            height_diff = -height_diff;
                        }
                        // The cursor is moved to the ratio-corrected corner before the rectangle
                        // is built from it.
                        cursor.X = anchor.X + width_diff;
                        cursor.Y = anchor.Y + height_diff;
                    }

                    if (controllerData.IsHoldingCtrl)
                    {
                        // With Ctrl the anchor is reflected through the centre to the opposite
                        // side of the cursor. Example: centre (30,30) and cursor (45,40) give
                        // anchor (15,20), a rectangle symmetric about the centre.
                        anchor = new ImGearPoint(anchor.X * 2 - cursor.X, anchor.Y * 2 - cursor.Y);
                    }
                    // Min and Max normalise the two corners so the result has Left at or below
                    // Right and Top at or below Bottom, whichever corner was dragged and whether
                    // it crossed the anchor.
                    initialMarkRect.Left = Math.Min(anchor.X, cursor.X);
                    initialMarkRect.Right = Math.Max(anchor.X, cursor.X);
                    initialMarkRect.Top = Math.Min(anchor.Y, cursor.Y);
                    initialMarkRect.Bottom = Math.Max(anchor.Y, cursor.Y);
                    break;
                default:
                    break;
            }
            
            return initialMarkRect;
        }

        /// <summary>
        /// Changes the cursor to show to the user when the mouse is over the mark.
        /// </summary>
        public override void ManageCursor(ImGearARTMark mark, ImGearDoublePoint mousePoint, ImGearAnnotatorMarkControllerData markControllerData)
        {
            // SizeAll stays as the cursor when the mouse is not over a handle; a handle hit below
            // overwrites it.
            markControllerData.Cursor = Cursors.SizeAll;
            // The boolean result is ignored. When no handle is hit, ResizeType keeps whatever
            // value it already had.
            GenerateResizeTypePositions(mark.Bounds, mousePoint, markControllerData);
            // PointId is reset to -1 so no single point index stays selected; rectangle resizing
            // goes by ResizeType instead.
            markControllerData.PointId = -1;
        }

        /// <summary>
        /// Combines the ART page orientation with the display orientation, then with the display
        /// page's orientation, and returns the resulting mode used to choose the cursor.
        /// </summary>
        private static ImGearOrientationModes GetOrientation(ImGearARTPage page, ImGearAnnotatorMarkControllerData controllerData)
        {
            ImGearOrientation pageOrientation = ImGearOrientation.Combine(page.Orientation, controllerData.Display.Orientation);
            // TOP_LEFT is the fallback when the display has no page, so only the first two
            // orientations are combined in that case.
            IImGearOrientation displayOrientation = new ImGearOrientation(ImGearOrientationModes.TOP_LEFT);
            if (controllerData.Display.Page != null)
            {
                displayOrientation = controllerData.Display.Page.Orientation;
            }
            ImGearOrientation totalOrientation = ImGearOrientation.Combine(pageOrientation, displayOrientation);
            return totalOrientation.Value;
        }

        /// <summary>
        /// Tests eight handles: the four corners and the four edge midpoints. The order is NW, N,
        /// NE, E, SE, S, SW, W, and the first point for which UpdateCursor returns true wins. When
        /// handles overlap on a small mark, the earlier one in this order takes precedence. Returns
        /// whether any handle was hit.
        /// </summary>
        private static bool GenerateResizeTypePositions(ImGearRectangle bounds, ImGearDoublePoint mousePoint, ImGearAnnotatorMarkControllerData controllerData)
        {
            ImGearARTPage page = (ImGearARTPage) controllerData.Display.ARTPage;

            // verticalCenter is the x of the vertical centre line and horizontalCenter the y of
            // the horizontal one. Math.Round rounds halves to even, so Left 10 with Width 41 gives
            // 10 + 20, while Width 43 gives 10 + 22.
            int verticalCenter = bounds.Left + (int) Math.Round(bounds.Width / 2.0);
            int horizontalCenter = bounds.Top + (int) Math.Round(bounds.Height / 2.0);

            // p1-p3 lie on the top edge (left, middle, right), p4 and p5 are the left and right
            // midpoints, and p6-p8 lie on the bottom edge.
            ImGearPoint p1 = new ImGearPoint(bounds.Left, bounds.Top);
            ImGearPoint p2 = new ImGearPoint(verticalCenter, bounds.Top);
            ImGearPoint p3 = new ImGearPoint(bounds.Right, bounds.Top);
            ImGearPoint p4 = new ImGearPoint(bounds.Left, horizontalCenter);
            ImGearPoint p5 = new ImGearPoint(bounds.Right, horizontalCenter);
            ImGearPoint p6 = new ImGearPoint(bounds.Left, bounds.Bottom);
            ImGearPoint p7 = new ImGearPoint(verticalCenter, bounds.Bottom);
            ImGearPoint p8 = new ImGearPoint(bounds.Right, bounds.Bottom);
            if (UpdateCursor(p1, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);

                // ResizeType is NorthWest in every branch; only the cursor changes. The four modes
                // listed get the NESW diagonal instead of the default NWSE.
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.NorthWest;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.NorthWest;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        controllerData.ResizeType = ImGearResizeType.NorthWest;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        controllerData.ResizeType = ImGearResizeType.NorthWest;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.NorthWest;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                }
                return true;
            }
            else if (UpdateCursor(p2, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);
                // Edge handles use a different set of swapping modes than corners: RIGHT_TOP,
                // LEFT_BOTTOM, LEFT_TOP and RIGHT_BOTTOM turn the vertical SizeNS arrow into
                // SizeWE.
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.North;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.North;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        controllerData.ResizeType = ImGearResizeType.North;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.North;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.North;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                }
                return true;
            }
            else if (UpdateCursor(p3, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.NorthEast;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.NorthEast;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        controllerData.ResizeType = ImGearResizeType.NorthEast;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        controllerData.ResizeType = ImGearResizeType.NorthEast;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.NorthEast;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                }
                return true;
            }
            else if (UpdateCursor(p5, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);
                // As with the North edge, the same four modes swap the East handle's SizeWE cursor
                // to SizeNS.
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.East;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.East;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        controllerData.ResizeType = ImGearResizeType.East;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.East;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.East;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                }
                return true;
            }
            else if (UpdateCursor(p8, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.SouthEast;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.SouthEast;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        controllerData.ResizeType = ImGearResizeType.SouthEast;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        controllerData.ResizeType = ImGearResizeType.SouthEast;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.SouthEast;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                }
                return true;
            }
            else if (UpdateCursor(p7, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.South;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.South;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        controllerData.ResizeType = ImGearResizeType.South;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.South;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.South;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                }
                return true;
            }
            else if (UpdateCursor(p6, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.SouthWest;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.SouthWest;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    case ImGearOrientationModes.TOP_RIGHT:
                        controllerData.ResizeType = ImGearResizeType.SouthWest;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    case ImGearOrientationModes.BOTTOM_LEFT:
                        controllerData.ResizeType = ImGearResizeType.SouthWest;
                        controllerData.Cursor = Cursors.SizeNWSE;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.SouthWest;
                        controllerData.Cursor = Cursors.SizeNESW;
                        break;
                }
                return true;
            }
            else if (UpdateCursor(p4, mousePoint, controllerData))
            {
                ImGearOrientationModes orientation = GetOrientation(page, controllerData);
                switch (orientation)
                {
                    case ImGearOrientationModes.RIGHT_TOP:
                        controllerData.ResizeType = ImGearResizeType.West;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.West;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    case ImGearOrientationModes.LEFT_TOP:
                        controllerData.ResizeType = ImGearResizeType.West;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        controllerData.ResizeType = ImGearResizeType.West;
                        controllerData.Cursor = Cursors.SizeNS;
                        break;
                    default:
                        controllerData.ResizeType = ImGearResizeType.West;
                        controllerData.Cursor = Cursors.SizeWE;
                        break;
                }
                return true;
            }
            // No handle is under the mouse, so ResizeType and the cursor set by ManageCursor are
            // left as they were.
            return false;
        }

        /// <summary>
        /// Checks which points currently exist if the new mark creation can proceed.
        /// </summary>
        /// <param name="points">Points that already exist and were just added.</param>
        /// <param name="createMarkData">State and other potentially useful info about the drag.</param>
        /// <returns>True, if mark creation can continue, otherwise false.</returns>
        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
        {
            ImGearPoint[] imGearPoints = CreatePointsArray(points);
            // A rectangle needs two points, which drawing code such as
            // ImageMarkController.DrawInProgressMark reads as opposite corners; with fewer,
            // creation cannot go on.
            if (imGearPoints.Length < 2)
            {
                return false;
            }
            return true;
        }

    }
}
