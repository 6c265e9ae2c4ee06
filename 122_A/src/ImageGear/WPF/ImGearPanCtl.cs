/*
 * Ties two WinForms page views together for panning: a source view that shows part of an image and
 * a destination view that shows the whole page with a frame marking the part the source shows.
 * Clicking or dragging in the destination centres the source on that point, and dragging inside
 * the source scrolls it by the drag offset. Each move ends in DrawPanSourceWindow, which maps the
 * source's client area into destination device coordinates, stores it in drawingArea and repaints
 * the destination, whose AfterDrawEvent then draws the frame. The panData field is set only while
 * a drag inside the source view is in progress, and both views must be set before any frame is
 * drawn.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;

using System.Windows.Input;
using System.Windows.Media;


using ImageGear.Core;
using ImageGear.Windows.Forms;
using ImageGear.Formats;
using ImageGear.Display;
using DrawingColor= System.Drawing.Color;
using System.Windows.Controls;
using A;


namespace ImageGear.WPF
{
    /// <summary>
    /// Allows to set pan operation.
    /// </summary>
    public class ImGearPanCtl : Control
    {
        #region Private Members
        /// <summary>
        /// State for one drag in the source view: the cursor to restore on release, the press point
        /// in source device coordinates and the scroll info read at the press.
        /// </summary>
        internal class PanData
        {
            public System.Windows.Forms.Cursor viewCursor;
            public System.Windows.Point point;
            public ImGearScrollInfo scrollInfo;
        }
        /// <summary>
        /// Last frame rectangle in destination device coordinates; it starts empty and is replaced
        /// only by DrawPanSourceWindow, which invalidates the old area first so it gets erased.
        /// </summary>
        private System.Drawing.Rectangle drawingArea = new System.Drawing.Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Non-null only between a pan-button press and release in the source view;
        /// sourceView_MouseMove scrolls only while it is set.
        /// </summary>
        private PanData panData = null;
        #endregion

        #region Constructors
        public ImGearPanCtl()
            : base()
        {
            // Makes the control its own binding source, so bindings in its template resolve
            // against these properties.
            this.DataContext = this;
        }
        #endregion

        #region DependancyProperties

        /// <summary>
        /// The event wiring lives in the CLR setters below; a value set through SetValue, a binding
        /// or a style skips those setters and leaves the view's events unhandled.
        /// </summary>
        public static readonly DependencyProperty SourceViewProperty = DependencyProperty.Register(VHF.B(4343), typeof(Windows.Forms.ImGearPageView), typeof(ImGearPanCtl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty SourceViewHostProperty = DependencyProperty.Register(VHF.B(4364), typeof(UIElement), typeof(ImGearPanCtl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty DestinationViewProperty = DependencyProperty.Register(VHF.B(4393), typeof(Windows.Forms.ImGearPageView), typeof(ImGearPanCtl), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The pan button defaults to the left mouse button and the drag cursor defaults to the
        /// hand cursor.
        /// </summary>
        public static readonly DependencyProperty PanButtonProperty = DependencyProperty.Register(VHF.B(4858), typeof(System.Windows.Forms.MouseButtons), typeof(ImGearPanCtl), new FrameworkPropertyMetadata(System.Windows.Forms.MouseButtons.Left));
        public static readonly DependencyProperty CursorProperty = DependencyProperty.Register(VHF.B(4877), typeof(System.Windows.Forms.Cursor), typeof(ImGearPanCtl), new FrameworkPropertyMetadata(System.Windows.Forms.Cursors.Hand));

        /// <summary>
        /// Overriding the default style key makes WPF look up a style keyed by this type rather
        /// than by Control.
        /// </summary>
        static ImGearPanCtl()
        {

            // Set the default style of this custom control.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearPanCtl), new FrameworkPropertyMetadata(typeof(ImGearPanCtl)));

        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Allows to set the source view.
        /// </summary>
        [ReadOnly(true)]
        public Windows.Forms.ImGearPageView SourceView
        {
            get { return (Windows.Forms.ImGearPageView)GetValue(SourceViewProperty); }
            set
            {
                // The getter still returns the old view here, so its handlers are detached before
                // the new view gets them, and a view is never subscribed twice.
                if (this.SourceView != null)
                {
                    this.SourceView.MouseMove -= new System.Windows.Forms.MouseEventHandler(sourceView_MouseMove);
                    this.SourceView.MouseDown -= new System.Windows.Forms.MouseEventHandler(sourceView_MouseDown);
                    this.SourceView.MouseUp -= new System.Windows.Forms.MouseEventHandler(sourceView_MouseUp);
                    this.SourceView.Invalidated -= new System.Windows.Forms.InvalidateEventHandler(sourceView_Invalidated);
                }
                if (value != null)
                {
                    value.MouseMove += new System.Windows.Forms.MouseEventHandler(sourceView_MouseMove);
                    value.MouseDown += new System.Windows.Forms.MouseEventHandler(sourceView_MouseDown);
                    value.MouseUp += new System.Windows.Forms.MouseEventHandler(sourceView_MouseUp);
                    value.Invalidated += new System.Windows.Forms.InvalidateEventHandler(sourceView_Invalidated);
                }
               
                  // Stored before drawing, so the frame is computed from the new view.
                  SetValue(SourceViewProperty, value);
                  // Assigning null only detaches the handlers; the old frame is not redrawn.
                  if (value != null)
                      DrawPanSourceWindow();
            }
        }

        /// <summary>
        /// Every repaint of the source view, including those caused by scrolling, recomputes the
        /// frame so it follows the visible area.
        /// </summary>
        void sourceView_Invalidated(object sender, System.Windows.Forms.InvalidateEventArgs e)
        {
            DrawPanSourceWindow();
        }

        /// <summary>
        /// Allows to set source view mouse cursor.
        /// </summary>
        [Description("Mouse cursor for source view.")]
        [Browsable(false)]        
        public System.Windows.Forms.Cursor Cursor
        {
            // This WinForms cursor is shown on the source view only while a drag is active; the
            // view's own cursor is restored on release.
            get { return (System.Windows.Forms.Cursor)GetValue(CursorProperty); }
            set { SetValue(CursorProperty, value); }
        }

        /// <summary>
        /// Allows to set mouse button for which pan operation is to be executed.
        /// </summary>
        [Description("Mouse button on which panning is to be executed.")]
        [ImGearFilter("Default")]
        public System.Windows.Forms.MouseButtons PanButton
        {
            // Handlers test (e.Button & PanButton) == PanButton, so every bit of this value must
            // be held; a value of None would match any button.
            get { return (System.Windows.Forms.MouseButtons)GetValue(PanButtonProperty); }
            set { SetValue(PanButtonProperty, value); }
        }

        /// <summary>
        /// Allows to set the destination view.
        /// </summary>
        [ImGearFilter("Default")]
        [ReadOnly(true)]
        public Windows.Forms.ImGearPageView DestinationView
        {
            get { return (Windows.Forms.ImGearPageView)GetValue(DestinationViewProperty); }

            set
            {
                // The old value is read straight from the dependency property so it can be
                // unhooked before the new one is stored, as the SourceView setter does.
                Windows.Forms.ImGearPageView value1 = (Windows.Forms.ImGearPageView)GetValue(DestinationViewProperty);

                if (value1 != null)
                {
                    value1.MouseMove -= new System.Windows.Forms.MouseEventHandler(destinationView_MouseMove);
                    value1.MouseDown -= new System.Windows.Forms.MouseEventHandler(destinationView_MouseDown);
                    value1.MouseUp -= new System.Windows.Forms.MouseEventHandler(destinationView_MouseUp);
                    value1.SizeChanged -= new EventHandler(destinationView_SizeChanged);
                    // The frame is drawn only from AfterDrawEvent, so without this subscription
                    // DrawPanSourceWindow would invalidate the destination but draw nothing.
                    value1.AfterDrawEvent -= new EventHandler<ImGearAfterDrawEventArgs>(DrawPan);
                }
                if (value != null)
                {
                    value.MouseMove += new System.Windows.Forms.MouseEventHandler(destinationView_MouseMove);
                    value.MouseDown += new System.Windows.Forms.MouseEventHandler(destinationView_MouseDown);
                    value.MouseUp += new System.Windows.Forms.MouseEventHandler(destinationView_MouseUp);
                    value.SizeChanged += new EventHandler(destinationView_SizeChanged);
                    value.AfterDrawEvent += new EventHandler<ImGearAfterDrawEventArgs>(DrawPan);
                }

                // No frame is drawn here; one first appears after the next source invalidation,
                // destination resize or pan.
                SetValue(DestinationViewProperty, value);

            }
        }

        #endregion

        #region EventHandlers

        //pan
        private void destinationView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & PanButton) == PanButton)
            {
                // Capture keeps MouseMove events coming to the destination while the button is
                // held, even when the pointer leaves it.
                DestinationView.Capture = true;
                MovePanSourceWindow(e.X, e.Y);
            }
        }
        private void destinationView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DestinationView.Capture = false;
        }
        private void destinationView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & PanButton) == PanButton)
            {
                MovePanSourceWindow(e.X, e.Y);
            }
        }

        /// <summary>
        /// Swaps edges so width and height are not negative, for example Left 10 and Right 4 become
        /// Left 4 and Right 10; nothing in this class calls it.
        /// </summary>
        private ImGearRectangle CanonicalRect(ImGearRectangle rect)
        {
            //
            // Check area size - negative values mapping to
            // mirrored rectangle.
            //  
            if (rect.Width < 0)
            {
                int temp = rect.Left;
                rect.Left = rect.Right;
                rect.Right = temp;
            }

            if (rect.Height < 0)
            {
                int temp = rect.Top;
                rect.Top = rect.Bottom;
                rect.Bottom = temp;
            }
            return rect;
        }

        /// <summary>
        /// Gives the target view the source's orientation and anti-aliasing, pins its image to the
        /// top-left corner and detaches its scroll bars; UpdateScrollFrom writes the changed scroll
        /// modes back to the view.
        /// </summary>
        private void SyncOptions(Windows.Forms.ImGearPageView from, Windows.Forms.ImGearPageView to2)
        {
            //
            // Make sure Orientation is the same, and both views are rendered
            // in the same alignment.
            //
            to2.Display.Orientation.Value = from.Display.Orientation.Value;

            to2.Display.Layout.Alignment.Horizontal = ImGearAlignmentHModes.Left;
            to2.Display.Layout.Alignment.Vertical = ImGearAlignmentVModes.TOP;

            ImGearScrollInfo scrollInfo = to2.Display.GetScrollInfo(to2);
            scrollInfo.Horizontal.Mode = ImGearScrollBarModes.Detached;
            scrollInfo.Vertical.Mode = ImGearScrollBarModes.Detached;

            to2.Display.UpdateScrollFrom(to2, scrollInfo);


            //
            // Sync anti-aliasing settings
            //

            to2.Display.AntiAliasing.Method = from.Display.AntiAliasing.Method;
            to2.Display.AntiAliasing.Threshold = from.Display.AntiAliasing.Threshold;
            to2.Display.ColorAntiAliasing.Method = from.Display.ColorAntiAliasing.Method;

        }

        //pan operation
        void sourceView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Scrolls to the position held at the press plus the distance moved since then: with a
            // horizontal position of 100, a press at X 50 and a move to X 30 it scrolls to 100 -
            // 30 + 50 = 120, so the image follows the pointer.
            if (panData != null)
            {
                // Move by offset since last movetox
                int panVMovedBY = this.panData.scrollInfo.Vertical.Pos;
                int panHMovedBY = this.panData.scrollInfo.Horizontal.Pos;
                this.SourceView.Display.ScrollTo(this.SourceView, panHMovedBY - e.X + (int)this.panData.point.X, panVMovedBY - e.Y + (int)this.panData.point.Y);
                DrawPanSourceWindow();
                if (this.DestinationView != null)
                    this.DestinationView.Refresh();
                if (this.SourceView != null)
                    this.SourceView.Refresh();
            }
        }

        /// <summary>
        /// Centres the source view on the image point under (x, y) in the destination view, then
        /// redraws the frame and refreshes both views.
        /// </summary>
        private void MovePanSourceWindow(int x, int y)
        {
            if (this.SourceView == null)
                return;

            // 
            // Window clicked - translate from window coordinates to
            // image coordinates
            //
            ImGearPoint[] xypoint = new ImGearPoint[1];
            xypoint[0].X = x;
            xypoint[0].Y = y;
            // The click is in destination device coordinates; DEVICE_TO_IMAGE turns it into an
            // image point that both views share.
            System.Drawing.Graphics graphicsObj = this.DestinationView.CreateGraphics();
            this.DestinationView.Display.ConvertCoordinates(this.DestinationView, graphicsObj, ImGearCoordConvModes.DEVICE_TO_IMAGE, xypoint);
            graphicsObj.Dispose();

            // 2
            // Get window dimensions and translate from window coordinates
            // into image coordinates.
            //
            System.Drawing.Rectangle panTo = this.SourceView.DisplayRectangle;
            ImGearPoint[] rect = new ImGearPoint[2];
            rect[0].X = panTo.Left;
            rect[0].Y = panTo.Top;
            rect[1].X = panTo.Right;
            rect[1].Y = panTo.Bottom;
            graphicsObj = this.SourceView.CreateGraphics();
            this.SourceView.Display.ConvertCoordinates(this.SourceView, graphicsObj, ImGearCoordConvModes.DEVICE_TO_IMAGE, rect);
            graphicsObj.Dispose();
            // Width and height of the source's visible area measured in image units, so the result
            // holds at any zoom of the source.
            System.Windows.Size sz = new System.Windows.Size( (rect[1].X - rect[0].X) , rect[1].Y - rect[0].Y) ;

            // 3
            //
            // Compute upper left corner in image coordinates of new window
            //
            int panHorz = (int)(xypoint[0].X - (sz.Width / 2));
            int panVert = (int)(xypoint[0].Y - (sz.Height / 2));

            ImGearPoint[] orig = new ImGearPoint[1];
            orig[0].X = panHorz;
            orig[0].Y = panVert;

            // 4
            //
            // Moveit in the source window!
            //
            graphicsObj = this.SourceView.CreateGraphics();
            ImGearScrollInfo scrollInfo = this.SourceView.Display.GetScrollInfo(this.SourceView);
            // Device coordinates count from the current visible origin, so the current scroll
            // positions are added to get an offset across the whole scroll range for ScrollTo.
            this.SourceView.Display.ConvertCoordinates(this.SourceView, graphicsObj, ImGearCoordConvModes.IMAGE_TO_DEVICE, orig);
            orig[0].X = orig[0].X + scrollInfo.Horizontal.Pos;
            orig[0].Y = orig[0].Y + scrollInfo.Vertical.Pos;
            graphicsObj.Dispose();
            this.SourceView.Display.ScrollTo(this.SourceView, orig[0].X , orig[0].Y);
            DrawPanSourceWindow();

            // 5
            // Refresh the windows to show the new pan postion.
            //
            if (this.DestinationView != null)
                this.DestinationView.Refresh();
            if (this.SourceView != null)
                this.SourceView.Refresh();
        }

        /// <summary>
        /// AfterDrawEvent handler of the destination view; it outlines the stored drawingArea in
        /// light green on the graphics the view has just painted.
        /// </summary>
        private void DrawPan(object sender, ImGearAfterDrawEventArgs e)
        {
            //
            // Draw rectangle in PanView to identifies the
            // section of image being displayed in the Main view
            //

            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(drawingArea.Location, drawingArea.Size);
            rect.Inflate(-1, -1);
            e.graphics.DrawRectangle(System.Drawing.Pens.LightGreen,drawingArea);
            rect.Inflate(-2, -2);
            rect.Offset(1, 1);
            e.graphics.DrawRectangle(System.Drawing.Pens.LightGreen, drawingArea);
        }

        /// <summary>
        /// Redraw current pan rectangle
        /// </summary>
        private void DrawPanSourceWindow()
        {
            // 
            // Check that pan-view valid
            if (this.DestinationView != null && this.SourceView != null)
            {
                // Drawing needs both views alive and a source with a page and a display, because
                // both coordinate conversions below depend on them.
                if (this.SourceView.Page != null && this.SourceView.Display != null)
                {
                    if (this.SourceView.IsDisposed == false && this.DestinationView.IsDisposed == false)
                    {
                        //
                        // Check that main view has the left hand corner of the pan view
                        // contents aligned with the upper left corner.
                        //
                        if (this.DestinationView.Page == null)
                        {
                            // A destination with no page gets the source's page fitted to the
                            // window, so the whole image is visible in it and the frame can be
                            // placed on it.
                            this.DestinationView.Page = this.SourceView.Page;
                            this.DestinationView.Display.Layout.FitMode = ImGearFitModes.FIT_TO_WINDOW;
                        }

                        //
                        // Compute the rectangle in source window image coordinates
                        //
                        ImGearRectangle srcRect = (this.SourceView as IImGearScrollableView).ClientRectangle;
                        // Client-area corners of the source go device to image in the source, then
                        // image to device in the destination, giving where the visible part sits
                        // in the destination.
                        ImGearPoint[] srcPoints = new ImGearPoint[2];
                        srcPoints[0].X = srcRect.Left;
                        srcPoints[0].Y = srcRect.Top;
                        srcPoints[1].X = srcRect.Right;
                        srcPoints[1].Y = srcRect.Bottom;

                        //
                        // to image coords
                        //
                        System.Drawing.Graphics graphicsObj = this.SourceView.CreateGraphics();
                        this.SourceView.Display.ConvertCoordinates(this.SourceView, graphicsObj, ImGearCoordConvModes.DEVICE_TO_IMAGE, srcPoints);
                        graphicsObj.Dispose();

                        //
                        // 2. Compute where the source rectangle from 1. should be rendered in 
                        // the DestinationView window coordinate system.
                        //
                        System.Drawing.Graphics graphicsObj1 = this.DestinationView.CreateGraphics();
                        this.DestinationView.Display.ConvertCoordinates(this.DestinationView, graphicsObj1, ImGearCoordConvModes.IMAGE_TO_DEVICE, srcPoints);
                        graphicsObj1.Dispose();
                        System.Drawing.Point panup = new System.Drawing.Point(srcPoints[0].X, srcPoints[0].Y);
                        System.Drawing.Point pandown = new System.Drawing.Point(srcPoints[1].X, srcPoints[1].Y);
                        // Clamps the frame inside the destination: a bottom-right X of 350 in a
                        // 300-pixel-wide view becomes 299, and a negative top-left becomes 0.
                        if (panup.X < 0)
                            panup.X = 0;
                        if (panup.Y < 0)
                            panup.Y = 0;
                        if (pandown.X >= this.DestinationView.Bounds.Width)
                        {
                            System.Drawing.Rectangle value = this.DestinationView.Bounds;
                            pandown.X = value.Width - 1;
                        }
                        if (pandown.Y >= this.DestinationView.Bounds.Height)
                            pandown.Y = this.DestinationView.Bounds.Height - 1;
                        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(panup, new System.Drawing.Size(pandown.X - panup.X, pandown.Y - panup.Y));

                        //
                        // 3. Invalidate/paint
                        //
                        DestinationView.Invalidate(this.drawingArea);
                        this.drawingArea = destRect;

                        //Refresh the Destination View  which will innvoke AfterDraw where actual drawing is taking place. 
                        DestinationView.Invalidate(this.drawingArea);
                        // Update paints the invalid area at once, which raises AfterDrawEvent and
                        // runs DrawPan with the new drawingArea.
                        DestinationView.Update();
                    }
                }
            }
        }
    
        //pan
        private void sourceView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & PanButton) == PanButton)
            {
                if (this.SourceView.Page != null)
                {
                    if (this.SourceView.Display != null)
                    {
                        // Only a single click starts a drag; the second press of a double click is
                        // ignored.
                        if (e.Clicks < 2)
                        {
                            panData = new PanData();
                            // The view's cursor is saved so sourceView_MouseUp can put it back.
                            panData.viewCursor = this.SourceView.Cursor;
                            panData.point.X = e.X;
                            panData.point.Y = e.Y;
                            panData.scrollInfo = this.SourceView.Display.GetScrollInfo(SourceView);

                            this.SourceView.Cursor = Cursor;
                            // With the current point equal to the press point the offset is zero,
                            // so this scrolls to the starting position and draws the frame
                            // straight away.
                            sourceView_MouseMove(sender, e);
                            // Capture keeps MouseMove events arriving while the pointer is outside
                            // the source view during the drag.
                            this.SourceView.Capture = true;
                        }
                    }
                }
            }
        }
        
        private void sourceView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & PanButton) == PanButton)
            {
                // The cursor is restored and the drag ends only for the pan button; capture is
                // released on any button.
                if (panData != null)
                {
                    this.SourceView.Cursor = panData.viewCursor;
                    panData = null;
                }
            }
            this.SourceView.Capture = false;
        }

        private void destinationView_SizeChanged(object sender, EventArgs e)
        {
            // A resize changes how image coordinates map into the destination, so the frame has to
            // be computed again.
            DrawPanSourceWindow();
        }
        #endregion
    }
}
