/*
 * Handles mouse, wheel and focus input for PageView, routing each press, move and release by the
 * current MouseTool. The tools are hand panning, a magnifier, rectangle zoom, rubber-band
 * selection, click zoom in and out, and a branch that hands positions to the mark handlers for all
 * other tools. A gesture starts in PageView_MouseDown, which stores state in shared fields: BE, CE
 * and DE in the HandPan branches, P and Q in the rectangle branches, and R and S in the magnifier
 * branches. It continues in PageView_MouseMove and ends in PageView_MouseUp or
 * PageView_MouseLeave, which clear that state and take temporary elements off ElementCanvas. Two
 * internal properties map MouseTool to and from mark types and annotator names, and the wheel
 * handler scrolls vertically or, with Shift, horizontally.
 */
#pragma warning disable 1591

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;

using ImageGear.Display;
using ImageGear.ART;
using ImageGear.Formats;
using ImageGear.Core;


namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// A UserControl to display the contents of an ImGearPage.
    /// </summary>
    public partial class PageView : System.Windows.Controls.Control, IImGearScrollableView, IImGearCommandManager
    {
        #region Private methods
        /// <summary>
        /// Maps the element's canvas rectangle to image pixels by converting its top-left and
        /// bottom-right corners. With no page or DIB it returns an empty rectangle. The origin is
        /// the smaller coordinate of the two converted corners on each axis, and the sizes are
        /// distances between the two converted corners. For example, corners that convert to
        /// (100,40) and (60,90) give origin (60,40), width 40 and height 50.
        /// </summary>
        private ImGearRectangle CalculateImageCoordsOfImageRectangle(FrameworkElement element)
        {
            if ((Display == null) || (Display.Page == null) || (Display.Page.DIB == null))
            {
                return new ImGearRectangle();
            }
            // The corners are read in canvas coordinates, so the element must already have been
            // placed with Canvas.SetLeft and Canvas.SetTop and given an explicit Width and Height,
            // as the mouse handlers do; an unset Canvas.Left or Width reads as NaN.
            double x1 = Canvas.GetLeft(element);
            double y1 = Canvas.GetTop(element);
            double x2 = x1 + element.Width;
            double y2 = y1 + element.Height;

            ImGearDoublePoint[] CornerPointCoords = 
            {
                new ImGearDoublePoint(x1, y1),
                new ImGearDoublePoint(x2, y2)
            };

            // ConvertCoordinates is given the array and its entries are read back afterwards, so
            // after this call both entries hold image-pixel positions rather than display
            // positions.
            Display.ConvertCoordinates(this, ImGearCoordConvModes.DisplayToImage, CornerPointCoords);

            int imageX1 = (int)Math.Round(Math.Min(CornerPointCoords[0].X, CornerPointCoords[1].X));
            int imageY1 = (int)Math.Round(Math.Min(CornerPointCoords[0].Y, CornerPointCoords[1].Y));
            // Each end is rounded on its own before subtracting, so converted X values of 10.4 and
            // 20.6 give 21 - 10 = 11, not the rounded difference of 10.
            int width = (int)Math.Abs((int)Math.Round(CornerPointCoords[0].X) - (int)Math.Round(CornerPointCoords[1].X));
            int height = (int)Math.Abs((int)Math.Round(CornerPointCoords[0].Y) - (int)Math.Round(CornerPointCoords[1].Y));

            return new ImGearRectangle(imageX1, imageY1, width, height);
        }

        /// <summary>
        /// Starts a gesture for the current MouseTool on a left-button press. Returning before P,
        /// BE or S is touched is what keeps the move handler from acting on a rejected press.
        /// </summary>
        private void PageView_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With no Display there is no page to convert, zoom or scroll, so every tool ignores
            // the press.
            if (null == Display)
                return;

            // Right and middle presses stop here, and PageView_MouseUp applies the same test, so
            // tools respond only to the left button.
            if (e.ChangedButton != MouseButton.Left)
                return;

            // Reset selection rectangle
            if (MouseToolSettings != null)
            {
                // This runs on every left press whatever the current tool is, so any new press
                // discards a rubber band left by an earlier Select drag.
                if (MouseToolSettings.Select != null)
                {
                    ElementCanvas.Children.Remove(MouseToolSettings.Select.RectangleElement);
                    MouseToolSettings.Select.SelectionRectangle = new ImGearRectangle();
                }
            }

            switch (MouseTool)
            {
                case ImGearMouseTool.HandPan:
                    {
                        // A second press while a pan is still active, or a press while
                        // IsHandPanEnabled is not true, is ignored.
                        if ((BE == true) || (IsHandPanEnabled != true))
                            return;

                        if (MouseToolSettings.HandPan.InteractionArea == ImGearInteractionArea.Image)
                        {
                            // With InteractionArea set to Image, presses outside the image pixels
                            // do not start a pan.
                            if (!IsPointWithinImage(new System.Windows.Point(e.GetPosition(this).X, e.GetPosition(this).Y)))
                            {
                                return;
                            }
                        }

                        // CE and DE take the scroll position and pointer position at the press;
                        // the move handler measures each drag from these fixed values rather than
                        // from the previous move, so truncation does not add up over many moves.
                        CE = Display.GetScrollInfo(this);
                        DE = e.GetPosition(this);
                        // BE is set only when capture succeeds, so after a failed capture the move
                        // and release handlers ignore the drag; while captured, moves keep
                        // arriving even when the pointer is outside the control.
                        if (CaptureMouse())
                            BE = true;

                        break;
                    }
                case ImGearMouseTool.Magnifier:
                    {
                        // A zero or negative magnifier size stops here, before S is created or
                        // shown.
                        if ((MouseToolSettings.Magnifier.Width <= 0) || (MouseToolSettings.Magnifier.Height <= 0))
                        {
                            return;
                        }

                        // S is created once and then reused, and the Loaded handler is attached
                        // only at creation, so it is never subscribed twice.
                        if (null == S)
                        {
                            S = new PageView();

                            S.Loaded += new RoutedEventHandler(pageView_Loaded);
                            S.ElementHorizontalScrollBar = new System.Windows.Controls.Primitives.ScrollBar { };
                            S.ElementVerticalScrollBar = new System.Windows.Controls.Primitives.ScrollBar { };
                        }
                        else
                        {
                            // A reused S is taken off the canvas first because a panel throws when
                            // an element that already has a parent is added again below.
                            if (ElementCanvas.Children.Contains(S))
                            {
                                ElementCanvas.Children.Remove(S);
                            }
                        }

                        // A new presentation display over the current page is built on each press,
                        // so the settings copied by updateMagnifierDisplay match the main display
                        // at the moment of the press.
                        S.Display = new ImGearPresentationPageDisplay(Display.Page);
                        S.Width = (double)MouseToolSettings.Magnifier.Width;
                        S.Height = (double)MouseToolSettings.Magnifier.Height;


                        // The system cursor is hidden while the magnifier follows the pointer;
                        // PageView_MouseUp and PageView_MouseEnter restore the tool's cursor.
                        this.Cursor = System.Windows.Input.Cursors.None;
                        // This needs S already assigned, because updateMagnifierDisplay passes S
                        // to UpdateScrollFrom.
                        updateMagnifierDisplay(Display, S.Display);

                        // R keeps the pointer position in control coordinates, and
                        // UpdateMagnifierPosition centres S on it.
                        R.X = e.GetPosition(this).X;
                        R.Y = e.GetPosition(this).Y;

                        // Adding S to the canvas lets its Loaded event run pageView_Loaded, which
                        // sets the zoom, position and final z-order; S starts at z-index 0 here.
                        ElementCanvas.Children.Add(S);

                        Panel.SetZIndex(S, 0);

                        break;
                    }
                case ImGearMouseTool.RectangleZoom:
                    {
                        // Q is written before the area test, so a rejected press still overwrites
                        // it, but P is not set and the move and release handlers then ignore the
                        // drag.
                        Q = new System.Windows.Point(e.GetPosition(this).X, e.GetPosition(this).Y);
                        if ((MouseToolSettings.RectangleZoom.InteractionArea == ImGearInteractionArea.Image) &&
                            (!IsPointWithinImage(Q)))
                        {
                            return;
                        }

                        P = true;

                        // The rubber band starts as a zero-size rectangle at the press point and
                        // is not added to ElementCanvas until the first move gives it a size.
                        Canvas.SetLeft(MouseToolSettings.RectangleZoom.RectangleElement, Q.X);
                        Canvas.SetTop(MouseToolSettings.RectangleZoom.RectangleElement, Q.Y);
                        MouseToolSettings.RectangleZoom.RectangleElement.Width = 0;
                        MouseToolSettings.RectangleZoom.RectangleElement.Height = 0;
                        break;
                    }
                case ImGearMouseTool.Select:
                    {
                        // Same start as the RectangleZoom branch but with the Select settings and
                        // element; the element removed at the top of this handler is placed again
                        // here.
                        Q = new System.Windows.Point(e.GetPosition(this).X, e.GetPosition(this).Y);
                        if ((MouseToolSettings.Select.InteractionArea == ImGearInteractionArea.Image) &&
                            (!IsPointWithinImage(Q)))
                        {
                            return;
                        }

                        P = true;

                        Canvas.SetLeft(MouseToolSettings.Select.RectangleElement, Q.X);
                        Canvas.SetTop(MouseToolSettings.Select.RectangleElement, Q.Y);
                        MouseToolSettings.Select.RectangleElement.Width = 0;
                        MouseToolSettings.Select.RectangleElement.Height = 0;

                        break;
                    }
                case ImGearMouseTool.ZoomIn:
                    {
                        // Each press multiplies both axis zoom values by ZoomFactor and marks both
                        // axes Fixed; from 1.0 with a factor of 2 the zoom becomes 2.0, then 4.0
                        // on the next press.
                        if ((MouseToolSettings == null) || (MouseToolSettings.ZoomIn == null))
                        {
                            return;
                        }
                        if (MouseToolSettings.ZoomIn.InteractionArea == ImGearInteractionArea.Image)
                        {
                            if (!IsPointWithinImage(new System.Windows.Point(e.GetPosition(this).X, e.GetPosition(this).Y)))
                            {
                                return;
                            }
                        }

                        ImGearZoomInfo zoomInfo = Display.GetZoomInfo(this);
                        zoomInfo.Horizontal.Fixed = true;
                        zoomInfo.Vertical.Fixed = true;
                        zoomInfo.Horizontal.Value *= MouseToolSettings.ZoomIn.ZoomFactor;
                        zoomInfo.Vertical.Value *= MouseToolSettings.ZoomIn.ZoomFactor;
                        Display.UpdateZoomFrom(zoomInfo);
                        this.Update();
                    }
                    break;
                case ImGearMouseTool.ZoomOut:
                    {
                        if ((MouseToolSettings == null) || (MouseToolSettings.ZoomOut == null))
                        {
                            return;
                        }
                        if (MouseToolSettings.ZoomOut.InteractionArea == ImGearInteractionArea.Image)
                        {
                            if (!IsPointWithinImage(new System.Windows.Point(e.GetPosition(this).X, e.GetPosition(this).Y)))
                            {
                                return;
                            }
                        }

                        ImGearZoomInfo zoomInfo = Display.GetZoomInfo(this);
                        zoomInfo.Horizontal.Fixed = true;
                        zoomInfo.Vertical.Fixed = true;
                        double newValueHorizontal = zoomInfo.Horizontal.Value * MouseToolSettings.ZoomOut.ZoomFactor;
                        double newValueVertical = zoomInfo.Vertical.Value * MouseToolSettings.ZoomOut.ZoomFactor;
                        // The new zoom is applied only when both axes stay above 0.005. From 0.01
                        // with a factor of 0.5 both become exactly 0.005, which fails the test, so
                        // the display keeps 0.01 and is not redrawn.
                        if ((newValueHorizontal > 0.005) &&
                            (newValueVertical > 0.005))
                        {
                            zoomInfo.Horizontal.Value = newValueHorizontal;
                            zoomInfo.Vertical.Value = newValueVertical;
                            Display.UpdateZoomFrom(zoomInfo);
                            this.Update();
                        }
                    }
                    break;
                case ImGearMouseTool.None:
                    break;
                default:
                    // Tools with no case above, such as the mark creation tools and SelectMark,
                    // reach this branch, and the press position in control coordinates goes to
                    // TraceMarks only when AnnotationsAreAvailable returns true.
                    if (AnnotationsAreAvailable())
                    {
                        // ImGearARTAccessDeniedException is caught and dropped, so a denied
                        // annotation action ends the press quietly instead of leaving the event
                        // handler as an exception.
                        try
                        {
                            System.Windows.Point coordMouseDownPos = e.GetPosition(this);
                            TraceMarks(coordMouseDownPos.X, coordMouseDownPos.Y);
                        }
                        catch (ImGearARTAccessDeniedException)
                        { }
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Runs when S raises Loaded, with this being the main view, so capture and the zoom lookup
        /// use the main control while S receives the new zoom. The magnifier zoom on each axis is
        /// the main zoom times Magnifier.Zoom: a main zoom of 0.5 with Magnifier.Zoom 4 gives 2.0,
        /// four times the scale of the main view.
        /// </summary>
        void pageView_Loaded(object sender, RoutedEventArgs e)
        {
            // Mouse capture is taken by the main view, and PageView_MouseUp releases it before any
            // other test.
            this.CaptureMouse();

            ImGearZoomInfo displayZoom = this.Display.GetZoomInfo(this);

            double zoomFactorHorizontalMagnifierPV = MouseToolSettings.Magnifier.Zoom * displayZoom.Horizontal.Value;
            double zoomFactorVerticalMagnifierPV = MouseToolSettings.Magnifier.Zoom * displayZoom.Vertical.Value;

            S.Display.UpdateZoomFrom(
                new ImGearZoomInfo(
                zoomFactorHorizontalMagnifierPV,
                zoomFactorVerticalMagnifierPV,
                fixedHorizontal: true,
                fixedVertical: true)
                );

            // S is redrawn at the new zoom before UpdateMagnifierPosition scrolls it and redraws
            // it again at the pointer.
            S.Update(true);

            UpdateMagnifierPosition();

            // The z-index goes up to 1 only after S has its zoom and scroll position, so it moves
            // above the other canvas children once it has content to show.
            Panel.SetZIndex(S, 1);
        }

        /// <summary>
        /// Passes the press position unchanged to M.K; PageView_MouseDown wraps the call in the
        /// access-denied catch.
        /// </summary>
        private void TraceMarks(double x, double y)
        {
            M.K(x, y);
        }

        /// <summary>
        /// Continues a gesture started in PageView_MouseDown. No button is tested here, so the tool
        /// branches rely on state set at the press: BE for HandPan, S being on the canvas for
        /// Magnifier, and P for RectangleZoom and Select.
        /// </summary>
        private void PageView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (null == Display)
                return;

            switch (MouseTool)
            {
                case ImGearMouseTool.HandPan:
                    {
                        if (BE == false)
                            return;

                        System.Windows.Point coordMouseDownPos = e.GetPosition(this);

                        // The target is the scroll position at press plus how far the pointer has
                        // moved back from the press point. Pressing at x=200 with scroll position
                        // 500 and dragging to x=150 scrolls to 500 + (200 - 150) = 550, so the
                        // page follows the pointer; the (int) cast truncates fractional distances
                        // toward zero.
                        Display.ScrollTo(this,
                            CE.Horizontal.Pos + (int)(DE.X - coordMouseDownPos.X),
                            CE.Vertical.Pos + (int)(DE.Y - coordMouseDownPos.Y));
                        Update(true);

                        break;
                    }
                case ImGearMouseTool.Magnifier:
                    {
                        // The magnifier follows the pointer only while S is on the canvas, which
                        // lasts from the press until PageView_MouseUp or PageView_MouseLeave.
                        if ((S == null) || (S.Display == null)
                            || (!ElementCanvas.Children.Contains(S)))
                        {
                            return;
                        }

                        // The cursor is hidden again on each move because PageView_MouseEnter sets
                        // the tool cursor when the pointer comes back in.
                        this.Cursor = System.Windows.Input.Cursors.None;
                        R.X = e.GetPosition(this).X;
                        R.Y = e.GetPosition(this).Y;

                        UpdateMagnifierPosition();
                        break;
                    }
                case ImGearMouseTool.RectangleZoom:
                    {
                        if ((false == P) || (MouseToolSettings == null) || 
                            (MouseToolSettings.RectangleZoom == null))
                        {
                            return;
                        }

                        // With InteractionArea set to Image, moves outside the image are dropped,
                        // so the rubber band keeps the size it had at the last move inside the
                        // image.
                        if (MouseToolSettings.RectangleZoom.InteractionArea == ImGearInteractionArea.Image)
                        {
                            if (!IsPointWithinImage(new System.Windows.Point(e.GetPosition(this).X, e.GetPosition(this).Y)))
                            {
                                return;
                            }
                        }

                        // Left and top take the smaller of the press and current positions, and
                        // the sizes are absolute differences, so dragging up or left still gives a
                        // positive size. A press at (100,100) and a move to (60,130) give left 60,
                        // top 100, width 40 and height 30.
                        Canvas.SetLeft(MouseToolSettings.RectangleZoom.RectangleElement, Math.Min(e.GetPosition(this).X, Q.X));
                        Canvas.SetTop(MouseToolSettings.RectangleZoom.RectangleElement, Math.Min(e.GetPosition(this).Y, Q.Y));
                        MouseToolSettings.RectangleZoom.RectangleElement.Width = Math.Abs(e.GetPosition(this).X - Q.X);
                        MouseToolSettings.RectangleZoom.RectangleElement.Height = Math.Abs(e.GetPosition(this).Y - Q.Y);

                        // The element is added on the first move only; the Contains test keeps
                        // later moves from adding it a second time, which the panel would reject.
                        if (!ElementCanvas.Children.Contains(MouseToolSettings.RectangleZoom.RectangleElement))
                        {
                            ElementCanvas.Children.Add(MouseToolSettings.RectangleZoom.RectangleElement);
                        }
                    }
                    break;
                case ImGearMouseTool.Select:
                    {
                        if ((false == P) || (MouseToolSettings == null) || (MouseToolSettings.Select == null))
                        {
                            return;
                        }

                        if (MouseToolSettings.Select.InteractionArea == ImGearInteractionArea.Image)
                        {
                            if (!IsPointWithinImage(new System.Windows.Point(e.GetPosition(this).X, e.GetPosition(this).Y)))
                            {
                                return;
                            }
                        }

                        Canvas.SetLeft(MouseToolSettings.Select.RectangleElement, Math.Min(e.GetPosition(this).X, Q.X));
                        Canvas.SetTop(MouseToolSettings.Select.RectangleElement, Math.Min(e.GetPosition(this).Y, Q.Y));
                        MouseToolSettings.Select.RectangleElement.Width = Math.Abs(e.GetPosition(this).X - Q.X);
                        MouseToolSettings.Select.RectangleElement.Height = Math.Abs(e.GetPosition(this).Y - Q.Y);

                        // The image-pixel selection is recomputed on each accepted move, so
                        // SelectionRectangle follows the drawn rubber band and keeps its last
                        // value after release.
                        MouseToolSettings.Select.SelectionRectangle = this.CalculateImageCoordsOfImageRectangle(MouseToolSettings.Select.RectangleElement);

                        if (!ElementCanvas.Children.Contains(MouseToolSettings.Select.RectangleElement))
                        {
                            ElementCanvas.Children.Add(MouseToolSettings.Select.RectangleElement);
                        }

                    }
                    break;
                case ImGearMouseTool.None:
                case ImGearMouseTool.ZoomIn:
                case ImGearMouseTool.ZoomOut:
                    break;
                // Mark tools get every move forwarded to MoveMarks, whether or not a button is
                // held, when AnnotationsAreAvailable returns true.
                default:
                    {
                        System.Windows.Point coordMouseDownPos = e.GetPosition(this);

                        if (AnnotationsAreAvailable())
                        {
                            try
                            {
                                MoveMarks(coordMouseDownPos.X, coordMouseDownPos.Y);
                            }
                            catch (ImGearARTAccessDeniedException)
                            { }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Places S centred on R, kept inside the control, and scrolls its display so that the
        /// image point under R sits in its middle. The left edge is R.X minus half the magnifier
        /// width, clamped into the control. With ActualWidth 800, width 200 and R.X 780 it is 680,
        /// then 600 because 680 + 200 exceeds 800. The right-edge check runs after the left-edge
        /// one, so it decides the position when both apply. The vertical position follows the same
        /// rule with heights.
        /// </summary>
        private void UpdateMagnifierPosition()
        {
            if ((S == null) || (S.Display == null))
            {
                return;
            }

            double newLeft = R.X - MouseToolSettings.Magnifier.Width / 2;
            if (newLeft < 0)
            {
                newLeft = 0;
            }
            if (newLeft + MouseToolSettings.Magnifier.Width > ActualWidth)
            {
                newLeft = ActualWidth - MouseToolSettings.Magnifier.Width;
            }

            double newTop = R.Y - MouseToolSettings.Magnifier.Height / 2;
            if (newTop < 0)
            {
                newTop = 0;
            }
            if (newTop + MouseToolSettings.Magnifier.Height > ActualHeight)
            {
                newTop = ActualHeight - MouseToolSettings.Magnifier.Height;
            }

            Canvas.SetLeft(S, newLeft);
            Canvas.SetTop(S, newTop);

            // Compute the position of the mouse inside the image
            ImGearPoint[] mousePosition = new ImGearPoint[1];

            // Convert.ToInt32 rounds a double to the nearest integer and sends halves to the even
            // neighbour, so 10.5 becomes 10 and 11.5 becomes 12.
            mousePosition[0].X = System.Convert.ToInt32(R.X);
            mousePosition[0].Y = System.Convert.ToInt32(R.Y);
            // After this call mousePosition holds the image pixel under the pointer as seen in the
            // main display.
            Display.ConvertCoordinates(this, ImGearCoordConvModes.DisplayToImage, mousePosition);

            // Center the mouse position
            S.Display.ScrollTo(S, 0, 0);
            // S is scrolled to the origin just before this ImageToDisplay conversion, so the
            // result is the point's offset from the top-left of the whole magnified page rather
            // than from the view S showed before.
            S.Display.ConvertCoordinates(S, ImGearCoordConvModes.ImageToDisplay, mousePosition);

            // Subtracting half the magnifier size turns that offset into the scroll position that
            // puts the point in the middle: a point at (900, 600) in a 200 by 150 magnifier
            // scrolls to (800, 525). Negative results become 0, so near the top or left of the
            // page the point sits off-centre toward that edge.
            int newPositionX = System.Convert.ToInt32(mousePosition[0].X - MouseToolSettings.Magnifier.Width / 2);
            if (newPositionX < 0)
            {
                newPositionX = 0;
            }

            int newPositionY = System.Convert.ToInt32(mousePosition[0].Y - MouseToolSettings.Magnifier.Height / 2);
            if (newPositionY < 0)
            {
                newPositionY = 0;
            }

            ImGearScrollInfo sinfo;
            sinfo = S.Display.ScrollTo(S, newPositionX, newPositionY);

            S.Update(true);
        }

        /// <summary>
        /// Passes the pointer position unchanged to M.O; PageView_MouseMove wraps the call in the
        /// access-denied catch.
        /// </summary>
        private void MoveMarks(double x, double y)
        {
            M.O(x, y);
        }

        /// <summary>
        /// Ends the gesture started by PageView_MouseDown for the current tool and removes or keeps
        /// its temporary canvas elements.
        /// </summary>
        private void PageView_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Capture is released before any test, so it is dropped even with no Display or for a
            // non-left button; this covers the capture taken for a pan and the one taken in
            // pageView_Loaded.
            ReleaseMouseCapture();

            if (null == Display)
                return;

            if (e.ChangedButton != MouseButton.Left)
                return;

            switch (MouseTool)
            {
                case ImGearMouseTool.HandPan:
                    {
                        // A release with no pan running, such as after a failed capture, does
                        // nothing more.
                        if (BE == false)
                            return;
                        HandlePanFinish();
                        break;
                    }
                case ImGearMouseTool.Magnifier:
                    // The cursor hidden during the drag is restored and S comes off the canvas,
                    // while S itself is kept for the next press.
                    this.Cursor = MouseToolSettings.Magnifier.Cursor;
                    FinishMagnifer();
                    break;
                case ImGearMouseTool.RectangleZoom:
                    {
                        if ((MouseToolSettings == null) || (MouseToolSettings.RectangleZoom == null))
                        {
                            return;
                        }

                        // P is false when the press was rejected or when PageView_MouseLeave
                        // already cancelled the drag.
                        if (false == P)
                        {
                            return;
                        }

                        P = false;

                        if (MouseToolSettings.RectangleZoom.MinimumArea > 0)
                        {
                            ImGearRectangle imageRect = CalculateImageCoordsOfImageRectangle(MouseToolSettings.RectangleZoom.RectangleElement);

                            // The area is measured in image pixels, not screen pixels. A 3 by 4
                            // image rectangle has area 12 and is dropped without zooming when
                            // MinimumArea is 20.
                            if ((int)(imageRect.Width * imageRect.Height) < MouseToolSettings.RectangleZoom.MinimumArea)
                            {
                                ElementCanvas.Children.Remove(MouseToolSettings.RectangleZoom.RectangleElement);
                                return;
                            }
                        }

                        // A band with zero width or height, such as a click with no drag, skips
                        // the zoom, and the element is taken off the canvas in every case.
                        if (MouseToolSettings.RectangleZoom.RectangleElement.Width > 0)
                        {
                            if (MouseToolSettings.RectangleZoom.RectangleElement.Height > 0)
                            {
                                // The zoom rectangle stays in control coordinates, with each value
                                // rounded by adding 0.5 and truncating, so a left of 10.6 and a
                                // width of 99.5 become 11 and 100.
                                ImGearRectangle rectZoom = new ImGearRectangle(
                                    (int)(Canvas.GetLeft(MouseToolSettings.RectangleZoom.RectangleElement) + 0.5),
                                    (int)(Canvas.GetTop(MouseToolSettings.RectangleZoom.RectangleElement) + 0.5),
                                    (int)(MouseToolSettings.RectangleZoom.RectangleElement.Width + 0.5),
                                    (int)(MouseToolSettings.RectangleZoom.RectangleElement.Height + 0.5)
                                    );

                                Display.ZoomToRectangle(this, rectZoom);
                                Update();
                            }
                        }
                        ElementCanvas.Children.Remove(MouseToolSettings.RectangleZoom.RectangleElement);
                    }
                    break;
                case ImGearMouseTool.Select:
                    // Unlike RectangleZoom, a Select band that passes the area test stays on the
                    // canvas and its SelectionRectangle is kept until the next left press clears
                    // both.
                    P = false;

                    if (MouseToolSettings.Select.MinimumArea > 0)
                    {
                        ImGearRectangle imageRect = CalculateImageCoordsOfImageRectangle(MouseToolSettings.Select.RectangleElement);

                        // The same image-pixel area rule as for RectangleZoom applies here; a band
                        // that fails it is both removed from the canvas and reset to an empty
                        // SelectionRectangle.
                        if ((int)(imageRect.Width * imageRect.Height) < MouseToolSettings.Select.MinimumArea)
                        {
                            ElementCanvas.Children.Remove(MouseToolSettings.Select.RectangleElement);
                            MouseToolSettings.Select.SelectionRectangle = new ImGearRectangle();
                            break;
                        }
                    }
                    break;
                case ImGearMouseTool.None:
                case ImGearMouseTool.ZoomIn:
                case ImGearMouseTool.ZoomOut:
                    break;
                default:
                    // Mark tools receive the release position through ReleaseMarks, with the same
                    // availability test and exception handling as the press.
                    if (AnnotationsAreAvailable())
                    {
                        try
                        {
                            System.Windows.Point coordMouseDownPos = e.GetPosition(this);
                            ReleaseMarks(coordMouseDownPos.X, coordMouseDownPos.Y);
                        }
                        catch (ImGearARTAccessDeniedException)
                        { }
                    }
                    break;
            }
        }

        /// <summary>
        /// Passes the release position unchanged to M.N; PageView_MouseUp wraps the call in the
        /// access-denied catch.
        /// </summary>
        private void ReleaseMarks(double x, double y)
        {
            M.N(x, y);
        }

        /// <summary>
        /// Ends a pan by clearing BE and releasing capture. PageView_MouseUp and
        /// PageView_MouseLeave both call it, and calling it when no pan is running only clears BE,
        /// since releasing a capture that is not held does nothing.
        /// </summary>
        private void HandlePanFinish()
        {
            BE = false;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// Takes S off ElementCanvas if it is there and keeps S and its Display for reuse; before
        /// the first magnifier press S is null and the call returns at once.
        /// </summary>
        private void FinishMagnifer()
        {
            if (S == null)
            {
                return;
            }

            if (ElementCanvas.Children.Contains(S))
            {
                ElementCanvas.Children.Remove(S);
            }
        }

        /// <summary>
        /// Cancels gestures when the pointer leaves the control. A pan ends, the magnifier is
        /// removed and a rectangle zoom is dropped without zooming. A Select drag stops growing,
        /// but its last rectangle and SelectionRectangle stay. The mark tools and the click zoom
        /// tools have no branch here.
        /// </summary>
        private void PageView_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (null == Display)
                return;

            switch (MouseTool)
            {
                case ImGearMouseTool.HandPan:
                    {
                        HandlePanFinish();
                        break;
                    }
                case ImGearMouseTool.Magnifier:
                    FinishMagnifer();
                    break;
                case ImGearMouseTool.RectangleZoom:
                    // Clearing P makes the later PageView_MouseUp return early, so no zoom is
                    // applied.
                    P = false;
                    if ((MouseToolSettings != null) && (MouseToolSettings.RectangleZoom != null))
                    {
                        ElementCanvas.Children.Remove(MouseToolSettings.RectangleZoom.RectangleElement);
                    }
                    break;
                case ImGearMouseTool.Select:
                    // Only P is cleared here, so the Select rectangle already drawn stays on the
                    // canvas.
                    P = false;
                    break;
            }
        }

        /// <summary>
        /// Restores the cursor set up for the current tool, which undoes the hidden cursor left by
        /// the magnifier; the mark tools and None leave the cursor as it is.
        /// </summary>
        private void PageView_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (MouseToolSettings == null)
            {
                return;
            }

            switch (MouseTool)
            {
                case ImGearMouseTool.Magnifier:
                    this.Cursor = MouseToolSettings.Magnifier.Cursor;
                    break;
                case ImGearMouseTool.HandPan:
                    this.Cursor = MouseToolSettings.HandPan.Cursor;
                    break;
                case ImGearMouseTool.RectangleZoom:
                    this.Cursor = MouseToolSettings.RectangleZoom.Cursor;
                    break;
                case ImGearMouseTool.ZoomIn:
                    this.Cursor = MouseToolSettings.ZoomIn.Cursor;
                    break;
                case ImGearMouseTool.ZoomOut:
                    this.Cursor = MouseToolSettings.ZoomOut.Cursor;
                    break;
                case ImGearMouseTool.Select:
                    this.Cursor = MouseToolSettings.Select.Cursor;
                    break;
            }
        }

        /// <summary>
        /// Copies the main display's orientation, LUT, resampling, anti-aliasing and background
        /// onto the magnifier display, so the enlarged view is drawn with the same settings as the
        /// main one.
        /// </summary>
        private void updateMagnifierDisplay(IImGearPageDisplay mainDisplay, IImGearPageDisplay magDisplay)
        {
            magDisplay.Orientation.Value = mainDisplay.Orientation.Value;
            magDisplay.LUT = mainDisplay.LUT;
            magDisplay.Resampling.Method = mainDisplay.Resampling.Method;
            // Fit mode and alignment are set here rather than copied from the main display, and
            // the zoom and scroll of S are set explicitly in pageView_Loaded and
            // UpdateMagnifierPosition.
            magDisplay.Layout.FitMode = ImGearFitModes.NoFit;
            magDisplay.Layout.Alignment.Horizontal = ImGearAlignmentHModes.Left;
            magDisplay.Layout.Alignment.Vertical = ImGearAlignmentVModes.Top;

            ImGearScrollInfo si;
            si = new ImGearScrollInfo();
            // Both scroll bars are hidden on the magnifier, and the settings are applied with S as
            // the view, so S must be assigned before this method runs.
            si.Horizontal.Mode = ImGearScrollBarModes.Hidden;
            si.Vertical.Mode = ImGearScrollBarModes.Hidden;
            magDisplay.UpdateScrollFrom(S, si);

            magDisplay.AntiAliasing.Method = mainDisplay.AntiAliasing.Method;
            magDisplay.AntiAliasing.Threshold = mainDisplay.AntiAliasing.Threshold;
            magDisplay.ColorAntiAliasing.Method = mainDisplay.ColorAntiAliasing.Method;

            // The colour is a value: it is copied whole.
            magDisplay.Background.Color = mainDisplay.Background.Color;
            magDisplay.Background.Mode = mainDisplay.Background.Mode;
        }

        /// <summary>
        /// Maps each mark creation MouseTool to an annotator name string. CreateCustomMark returns
        /// CustomMarkController when it is set, and a null CustomMarkController or any tool with no
        /// case gives an empty string.
        /// </summary>
        internal string SelectedMarkAnnotator
        {
            get
            {
                switch (MouseTool)
                {
                    case ImGearMouseTool.CreateCurveMark:
                        return "ImGearCurveMarkAnnotatorCB";
                    case ImGearMouseTool.CreateEllipseMark:
                        return "ImGearEllipseMarkAnnotatorCB";
                    case ImGearMouseTool.CreateFreehandMark:
                        return "ImGearFreehandMarkAnnotatorCB";
                    case ImGearMouseTool.CreateImageMark:
                        return "ImGearImageMarkAnnotatorCB";
                    case ImGearMouseTool.CreateLineMark:
                        return "ImGearLineMarkAnnotatorCB";
                    case ImGearMouseTool.CreatePointMark:
                        return "ImGearPointMarkAnnotatorCB";
                    case ImGearMouseTool.CreatePolygonMark:
                        return "ImGearPolygonMarkAnnotatorCB";
                    case ImGearMouseTool.CreatePolylineMark:
                        return "ImGearPolylineMarkAnnotatorCB";
                    case ImGearMouseTool.CreateRectangleMark:
                        return "ImGearRectangleMarkAnnotatorCB";
                    case ImGearMouseTool.CreateRulerMark:
                        return "ImGearRulerMarkAnnotatorCB";
                    case ImGearMouseTool.CreatePolyRulerMark:
                        return "ImGearPolyRulerMarkAnnotatorCB";
                    case ImGearMouseTool.CreateTextMark:
                        return "ImGearTextMarkAnnotatorCB";
                    case ImGearMouseTool.CreateProtractorMark:
                        return "ImGearProtractorMarkAnnotatorCB";
                    case ImGearMouseTool.CreateCustomMark:
                        if (CustomMarkController != null)
                        {
                            return CustomMarkController;
                        }
                        return "";
                    case ImGearMouseTool.CreatePopupTextMark:
                        return "ImGearPopupTextMarkAnnotatorCB";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Reads and writes the current tool as a mark type, covering the same creation tools as
        /// SelectedMarkAnnotator. The getter returns Undefined for any other tool, and the setter
        /// turns Undefined or any type with no case into SelectMark, so reading Undefined while a
        /// zoom tool is active and writing it back switches the tool to SelectMark.
        /// </summary>
        internal ImGearARTMarkType SelectedMarkType
        {
            get
            {
                switch (MouseTool)
                {
                    case ImGearMouseTool.CreateCurveMark:
                        return ImGearARTMarkType.Curve;
                    case ImGearMouseTool.CreateEllipseMark:
                        return ImGearARTMarkType.Ellipse;
                    case ImGearMouseTool.CreateFreehandMark:
                        return ImGearARTMarkType.Freehand;
                    case ImGearMouseTool.CreateImageMark:
                        return ImGearARTMarkType.Image;
                    case ImGearMouseTool.CreateLineMark:
                        return ImGearARTMarkType.Line;
                    case ImGearMouseTool.CreatePointMark:
                        return ImGearARTMarkType.Point;
                    case ImGearMouseTool.CreatePolygonMark:
                        return ImGearARTMarkType.Polygon;
                    case ImGearMouseTool.CreatePolylineMark:
                        return ImGearARTMarkType.Polyline;
                    case ImGearMouseTool.CreateRectangleMark:
                        return ImGearARTMarkType.Rectangle;
                    case ImGearMouseTool.CreateRulerMark:
                        return ImGearARTMarkType.Ruler;
                    case ImGearMouseTool.CreatePolyRulerMark:
                        return ImGearARTMarkType.PolyRuler;
                    case ImGearMouseTool.CreateTextMark:
                        return ImGearARTMarkType.Text;
                    case ImGearMouseTool.CreateProtractorMark:
                        return ImGearARTMarkType.Protractor;
                    case ImGearMouseTool.CreateCustomMark:
                        return ImGearARTMarkType.Custom;
                    case ImGearMouseTool.CreatePopupTextMark:
                        return ImGearARTMarkType.PopupText;
                    default:
                        return ImGearARTMarkType.Undefined;
                }
            }
            set
            {
                switch (value)
                {
                    case ImGearARTMarkType.Curve:
                        MouseTool = ImGearMouseTool.CreateCurveMark;
                        break;
                    case ImGearARTMarkType.Ellipse:
                        MouseTool = ImGearMouseTool.CreateEllipseMark;
                        break;
                    case ImGearARTMarkType.Freehand:
                        MouseTool = ImGearMouseTool.CreateFreehandMark;
                        break;
                    case ImGearARTMarkType.Image:
                        MouseTool = ImGearMouseTool.CreateImageMark;
                        break;
                    case ImGearARTMarkType.Line:
                        MouseTool = ImGearMouseTool.CreateLineMark;
                        break;
                    case ImGearARTMarkType.Point:
                        MouseTool = ImGearMouseTool.CreatePointMark;
                        break;
                    case ImGearARTMarkType.Polygon:
                        MouseTool = ImGearMouseTool.CreatePolygonMark;
                        break;
                    case ImGearARTMarkType.Polyline:
                        MouseTool = ImGearMouseTool.CreatePolylineMark;
                        break;
                    case ImGearARTMarkType.Rectangle:
                        MouseTool = ImGearMouseTool.CreateRectangleMark;
                        break;
                    case ImGearARTMarkType.Ruler:
                        MouseTool = ImGearMouseTool.CreateRulerMark;
                        break;
                    case ImGearARTMarkType.PolyRuler:
                        MouseTool = ImGearMouseTool.CreatePolyRulerMark;
                        break;
                    case ImGearARTMarkType.Text:
                        MouseTool = ImGearMouseTool.CreateTextMark;
                        break;
                    case ImGearARTMarkType.Protractor:
                        MouseTool = ImGearMouseTool.CreateProtractorMark;
                        break;
                    case ImGearARTMarkType.Custom:
                        MouseTool = ImGearMouseTool.CreateCustomMark;
                        break;
                    case ImGearARTMarkType.PopupText:
                        MouseTool = ImGearMouseTool.CreatePopupTextMark;
                        break;
                    default:
                        MouseTool = ImGearMouseTool.SelectMark;
                        break;
                }
            }
        }

        /// <summary>
        /// Property determining if the mouse wheel scrolls the page.
        /// </summary>
        public Boolean IsMouseWheelScrollEnabled
        {
            get
            {
                // PageView_MouseWheel reads this value on each wheel event, so a change takes
                // effect from the next event.
                return (Boolean)GetValue(IsMouseWheelScrollEnabledProperty);
            }
            set
            {
                SetValue(IsMouseWheelScrollEnabledProperty, value);
            }
        }

        /// <summary>
        /// Scrolls the page with the wheel when a Display is present and IsMouseWheelScrollEnabled
        /// is true.
        /// </summary>
        private void PageView_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (null == Display)
                return;

            if (!IsMouseWheelScrollEnabled)
                return;

            // Scrolling happens only with no modifiers at all or with Shift alone; Ctrl, Alt or
            // any combination leaves the wheel event doing nothing here.
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                // Delta is subtracted, so turning the wheel away from the user gives a positive
                // delta, 120 per notch on a standard wheel, and moves the bar from 500 to 380,
                // toward the top. The scroll bar is set first, and the same position then goes to
                // Display.HandleScroll.
                int newVerticalPosition = (int)ElementVerticalScrollBar.Value - e.Delta;
                ElementVerticalScrollBar.Value = newVerticalPosition;
                Display.HandleScroll(this, ImGearScrollBarType.Vertical, newVerticalPosition);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                // Shift sends the same subtraction to the horizontal bar, so turning the wheel
                // away moves toward the left.
                int newHorizontalPosition = (int)ElementHorizontalScrollBar.Value - e.Delta;
                ElementHorizontalScrollBar.Value = newHorizontalPosition;
                Display.HandleScroll(this, ImGearScrollBarType.Horizontal, newHorizontalPosition);
            }
        }

        private void SetControlKeyPressed(Boolean pressed)
        {
            M.L = pressed;
        }

        private void SetShiftKeyPressed(Boolean pressed)
        {
            M.M = pressed;
        }

        /// <summary>
        /// When focus leaves while SelectMark is active and annotations are available, both
        /// modifier states are passed as false through SetControlKeyPressed and SetShiftKeyPressed.
        /// Key releases that happen after focus has gone reach another element, not this control.
        /// </summary>
        private void PageView_LostFocus(object sender, RoutedEventArgs e)
        {
            if ((MouseTool == ImGearMouseTool.SelectMark) && AnnotationsAreAvailable())
            {
                try
                {
                    // These calls sit inside the same access-denied catch as the mouse handlers,
                    // so a denied annotation action does not stop the focus change.
                    SetControlKeyPressed(false);
                    SetShiftKeyPressed(false);
                }
                catch (ImGearARTAccessDeniedException)
                { }
            }
        }
        #endregion
    }
}
