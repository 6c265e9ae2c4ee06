using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Forms;
using ImageGear.WPF.BitmapSourceConversion;

using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace ImageGear.WPF
{
    /// <summary>
    /// A control which provides functionality to display an image which is 
    /// zoomed from the orginal image. The zoomed view can be displayed in a pop-up 
    /// window or in-place, on a larger control.
    /// </summary>
    public partial class ImGearMagnifierCtl : Control
    {
        /// <summary>
        /// Holds the <see cref="BitmapSource"/> that represents the magnified image
        /// </summary>
        /// <remarks>WPF applications will bind their <see cref="ImGearMagnifierCtl.MagnifiedImage"/> 
        /// instance to an ImGearImage</remarks>
        private static readonly DependencyProperty MagnifiedImageProperty =
            DependencyProperty.Register(
                "MagnifiedImage",
                typeof(BitmapSource),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(null));

        private ImGearPageView m_zoomView;
        private System.Windows.Forms.Cursor m_previousCursor;

        /// <summary>
        /// The degree of magnification
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(ZoomPropertyName,
            typeof(double),
            typeof(ImGearMagnifierCtl),
            new FrameworkPropertyMetadata(
                2.0,
                new PropertyChangedCallback(OnSizeChanged)),
                new ValidateValueCallback(ValidateZoom));

        /// <summary>
        /// The width of the border around the magnified image
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register(BorderWidthPropertyName,
                typeof(double),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(10.0, new PropertyChangedCallback(OnSizeChanged)));

        /// <summary>
        /// Whether the magnified image should be displayed in a pop-up window
        /// </summary>
        public static readonly DependencyProperty IsPopUpProperty =
            DependencyProperty.Register(IsPopUpPropertyName,
                typeof(bool),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnSizeChanged)));

        /// <summary>
        /// A reference to the <see cref="ImGearPageView"/> that is being magnified
        /// </summary>
        public static readonly DependencyProperty SourceViewProperty =
            DependencyProperty.Register(SourceViewPropertyName,
                typeof(ImGearPageView),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// A reference to the control which is hosting the magnified image, when IsPopUp property is false
        /// </summary>
        public static readonly DependencyProperty SourceViewHostProperty =
            DependencyProperty.Register(SourceViewHostPropertyName,
                typeof(UIElement),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// A reference to the <see cref="ImGearPageView"/> holding the magnified image, when IsPopUp property is false
        /// </summary>
        public static readonly DependencyProperty DestinationViewProperty =
            DependencyProperty.Register(DestinationViewPropertyName,
                typeof(ImGearPageView),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSizeChanged)));

        /// <summary>
        /// The shape of the area which is being magnified
        /// </summary>
        public static readonly DependencyProperty ShapeTypeProperty =
            DependencyProperty.Register(ShapeTypePropertyName,
                typeof(ImGearMagnifierShapeType),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(ImGearMagnifierShapeType.Rectangle, new PropertyChangedCallback(OnSizeChanged)));

        /// <summary>
        /// The width of the pop-up window, if IsPopUp property is true
        /// </summary>
        public static readonly DependencyProperty PopupWidthProperty =
            DependencyProperty.Register(PopupWidthPropertyName,
                typeof(int),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(100, new PropertyChangedCallback(OnSizeChanged)));

        /// <summary>
        /// The height of the pop-up window, if IsPopUp property is true
        /// </summary>
        public static readonly DependencyProperty PopupHeightProperty =
            DependencyProperty.Register(PopupHeightPropertyName,
                typeof(int),
                typeof(ImGearMagnifierCtl),
                new FrameworkPropertyMetadata(100, new PropertyChangedCallback(OnSizeChanged)));

        private Point m_point = new Point(-1, -1);
        private global::A.MagnifierPopup m_popupForm;
        private Rect m_popupPos;

        // Needed to get a ImageGear Bitmap to a WPF BitmapSource
        private ImGearBitmapSourceConverter m_conv = new ImGearBitmapSourceConverter();

        /// <summary>
        /// Creates a new instance of the <see cref="ImGearMagnifierCtl"/>
        /// </summary>
        public ImGearMagnifierCtl()
        {
            // The magnifier's datacontext is itself by default, so that 
            // this class' properties can be accessed from XAML using
            // binding expressions.
            this.DataContext = this;
        }

        static ImGearMagnifierCtl()
        {
            FrameworkElement.DefaultStyleKeyProperty
                        .OverrideMetadata(typeof(ImGearMagnifierCtl), new FrameworkPropertyMetadata(typeof(ImGearMagnifierCtl)));
        }

        private static bool ValidateZoom(object zoomDP)
        {
            double zoom = (double)zoomDP;
            return zoom >= ImGearMagnifierZoomRange.Minimum &&
                    zoom <= ImGearMagnifierZoomRange.Maximum;
        }

        private static void OnSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImGearMagnifierCtl magnifier = (ImGearMagnifierCtl)d;
            magnifier.UpdatePopupSize();
            magnifier.IndicateNewPosition();
        }

        /// <summary>
        /// Holds the <see cref="BitmapSource"/> that represents the magnified image
        /// </summary>
        /// <remarks>WPF applications will bind their <see cref="ImGearMagnifierCtl.MagnifiedImage"/> 
        /// instance to an ImGearImage</remarks>
        public BitmapSource MagnifiedImage
        {
            get { return (BitmapSource)this.GetValue(MagnifiedImageProperty); }
            set { this.SetValue(MagnifiedImageProperty, value); }
        }

        /// <summary>
        /// A reference to the <see cref="ImGearPageView"/> that is being magnified
        /// </summary>
        [ReadOnly(true)]
        public ImGearPageView SourceView
        {
            get { return (ImGearPageView)this.GetValue(SourceViewProperty); }
            set
            {
                if (this.SourceView != null)
                {
                    this.SourceView.MouseMove -= new System.Windows.Forms.MouseEventHandler(sourceView_MouseMove);
                    this.SourceView.MouseDown -= new System.Windows.Forms.MouseEventHandler(sourceView_MouseDown);
                    this.SourceView.MouseUp -= new System.Windows.Forms.MouseEventHandler(sourceView_MouseUp);
                    this.SourceView.SizeChanged -= sourceView_SizeChanged;
                }
                if (value != null)
                {
                    value.MouseMove += new System.Windows.Forms.MouseEventHandler(sourceView_MouseMove);
                    value.MouseDown += new System.Windows.Forms.MouseEventHandler(sourceView_MouseDown);
                    value.MouseUp += new System.Windows.Forms.MouseEventHandler(sourceView_MouseUp);
                    value.SizeChanged += sourceView_SizeChanged;
                }
                this.SetValue(SourceViewProperty, value);

                // Update the zooming if we already have a dest set
                if (value != null)
                    IndicateNewPosition();
            }
        }

        private void sourceView_SizeChanged(object sender, EventArgs e)
        {
            // Update magnifier to reflect new popup size if we are not using popup.
            if (!IsPopUp)
            {
                UpdatePopupSize();
                IndicateNewPosition();
            }
        }

        /// <summary>
        /// A reference to the control which is hosting the magnified image, when IsPopUp property is false
        /// </summary>
        [ReadOnly(true)]
        public UIElement SourceViewHost
        {
            get { return (UIElement)this.GetValue(SourceViewHostProperty); }
            set
            {
                this.SetValue(SourceViewHostProperty, value);
            }
        }

        /// <summary>
        /// A reference to the <see cref="ImGearPageView"/> holding the magnified image, when IsPopUp property is false
        /// </summary>
        [ReadOnly(true)]
        public ImGearPageView DestinationView
        {
            get { return (ImGearPageView)this.GetValue(DestinationViewProperty); }
            set
            {
                if (value != null)
                {
                    value.SizeChanged += destinationView_SizeChanged;
                }
                else if (this.DestinationView != null)
                {
                    this.DestinationView.SizeChanged -= destinationView_SizeChanged;
                }
                this.SetValue(DestinationViewProperty, value);

                // Update the zooming if we already have a source set
                IndicateNewPosition();
            }
        }

        #region DependencyProperty Wrappers

        /// <summary>
        /// The degree of magnification
        /// </summary>
        [ImGearFilter("Default")]
        public double Zoom
        {
            get { return (double)this.GetValue(ZoomProperty); }
            set { this.SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// The shape of the area which is being magnified
        /// </summary>
        [ImGearFilter("Default")]
        public ImGearMagnifierShapeType ShapeType
        {
            get { return (ImGearMagnifierShapeType)this.GetValue(ShapeTypeProperty); }
            set { this.SetValue(ShapeTypeProperty, value); }
        }

        /// <summary>
        /// Whether the magnified image should be displayed in a pop-up window
        /// </summary>
        [ImGearFilter("Default")]
        public bool IsPopUp
        {
            get { return (bool)this.GetValue(IsPopUpProperty); }
            set { this.SetValue(IsPopUpProperty, value); }
        }

        /// <summary>
        /// The width of the pop-up window, if IsPopUp property is true
        /// </summary>
        [ImGearFilter("Default")]
        public int PopupWidth
        {
            get { return (int)this.GetValue(ImGearMagnifierCtl.PopupWidthProperty); }
            set { this.SetValue(PopupWidthProperty, value); }
        }

        /// <summary>
        /// The height of the pop-up window, if IsPopUp property is true
        /// </summary>
        [ImGearFilter("Default")]
        public int PopupHeight
        {
            get { return (int)this.GetValue(ImGearMagnifierCtl.PopupHeightProperty); }
            set
            {
                this.SetValue(PopupHeightProperty, value);
                UpdatePopupSize();
            }
        }

        /// <summary>
        /// The width of the border around the magnified image
        /// </summary>
        [ImGearFilter("Default")]
        public double BorderWidth
        {
            get { return (double)this.GetValue(BorderWidthProperty); }
            set { this.SetValue(BorderWidthProperty, value); }
        }
        #endregion

        // Normalizes a screen rectangle.  The Windows Forms control
        // forces the Width and Height values to be positive, but also returns 
        // points that go either north-east or south-east.  This method moves 
        // the Left->Right and Bottom->Top to make sure that they are correctly
        // oriented physically, so all 4 corners are oriented as (top-left, 
        // top-right,bottom-left,bottom-right)
        private ImGearRectangle NormalizeRectangle(ImGearRectangle input)
        {
            if (input.Width < 0)
            {
                int left = input.Left;
                input.Left = input.Right;
                input.Right = left;
            }
            if (input.Height < 0)
            {
                int top = input.Top;
                input.Top = input.Bottom;
                input.Bottom = top;
            }
            return input;
        }

        // Copies zoom and transform information from one PageView to another.
        private void CopyViewSettings(ImGearPageView input, ImGearPageView output)
        {
            output.Display.Orientation.Value = input.Display.Orientation.Value;
            output.Display.Layout.Alignment.Horizontal = ImGearAlignmentHModes.LEFT;
            output.Display.Layout.Alignment.Vertical = ImGearAlignmentVModes.TOP;

            ImGearScrollInfo scrollInfo = output.Display.GetScrollInfo(output);
            scrollInfo.Horizontal.Mode = ImGearScrollBarModes.HIDE;
            scrollInfo.Vertical.Mode = ImGearScrollBarModes.HIDE;
            output.Display.UpdateScrollFrom(output, scrollInfo);

            output.Display.AntiAliasing.Method = input.Display.AntiAliasing.Method;
            output.Display.AntiAliasing.Threshold = input.Display.AntiAliasing.Threshold;
            output.Display.ColorAntiAliasing.Method = input.Display.ColorAntiAliasing.Method;
        }

        // Shows the magnified image, when the mouse moves in the imageGear PageView control.
        private void sourceView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Rect newPos = new Rect(e.X, e.Y, this.m_popupPos.Width, this.m_popupPos.Height);

            if (newPos.IsEmpty)
                return;

            if (SourceView.Display == null)
                return;

            if (m_popupForm == null)
                return;

            System.Drawing.Point p = SourceView.PointToScreen(new System.Drawing.Point(e.X, e.Y));
            newPos.Offset(
                p.X - (newPos.Right + newPos.Left) / 2,
                p.Y - (newPos.Bottom + newPos.Top) / 2);

            m_popupPos = newPos;

            if ((e.Button & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left)
            {
                if (SourceView.ClientRectangle.Contains(new System.Drawing.Point(e.X, e.Y)))
                {
                    if (IsPopUp)
                    {
                        SetPopupView(e.X, e.Y);
                    }
                    else
                    {
                        // Clear out the magnified image so that new changes will force the 
                        // magnified image to be refreshed.
                        this.MagnifiedImage = null;
                        SetInPlaceView(e.X, e.Y);
                    }

                    m_popupForm.PlacementRectangle = m_popupPos;
                    if (!m_popupForm.IsOpen && IsPopUp)
                    {
                        m_popupForm.IsOpen = true;
                    }
                }
            }
        }

        private void SetPopupView(int x, int y)
        {
            SourceView.Refresh();

            System.Drawing.Size newSize = new System.Drawing.Size((int)(PopupWidth / Zoom),
                                (int)(PopupHeight / Zoom));
            ImGearPoint[] points = new ImGearPoint[] { new ImGearPoint(x - newSize.Width / 2 - 1,
                                          y - newSize.Height / 2 - 1) };
            Graphics g = SourceView.CreateGraphics();
            SourceView.Display.ConvertCoordinates(SourceView,
                    g,
                    ImGearCoordConvModes.DEVICE_TO_IMAGE,
                    points);
            Bitmap bitmap = null;
            if ((SourceView.Page.DIB.Width != 0) && (SourceView.Page.DIB.Height != 0))
            {
                if (m_zoomView == null)
                {
                    m_zoomView = new ImGearPageView();
                }
                if (m_zoomView.Page != SourceView.Page || m_zoomView.Width != PopupWidth || m_zoomView.Height != PopupHeight)
                {
                    m_zoomView.Page = SourceView.Page;
                    m_zoomView.Width = PopupWidth;
                    m_zoomView.Height = PopupHeight;
                    CopyViewSettings(SourceView, m_zoomView);
                }
                ImGearZoomInfo zi = SourceView.Display.GetZoomInfo(SourceView);
                double zoomH = zi.Horizontal.Value * Zoom;
                double zoomV = zi.Vertical.Value * Zoom;
                m_zoomView.Display.UpdateZoomFrom(new ImGearZoomInfo(zoomH, zoomV, true, true));
                m_zoomView.Display.ScrollTo(m_zoomView, 0, 0);
                m_zoomView.Display.ConvertCoordinates(m_zoomView, g, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);
                ImGearScrollInfo ScrollInfo = m_zoomView.Display.ScrollTo(m_zoomView, points[0].X, points[0].Y);
                bitmap = new Bitmap(PopupWidth, PopupHeight, g);
                Graphics g1 = Graphics.FromImage(bitmap);
                m_zoomView.Display.Draw(m_zoomView, g1);
                g1.Dispose();
            }
            g.Dispose();
            if (bitmap != null)
            {
                MagnifiedImage = m_conv.BitmapSourceFromBitmap(bitmap);
                bitmap.Dispose();
            }
        }

        private void IndicateNewPosition()
        {
            if (SourceView != null)
            {
                if (m_point.X < 0 ||
                    (m_point.X > SourceView.Width ||
                     m_point.Y < 0 || m_point.Y > SourceView.Height))
                {
                    // PageView popup is unaware of a current location.  Move it to the 
                    // center.
                    m_point = new Point(SourceView.Width / 2, (double)(SourceView.Height / 2));
                }
                SetInPlaceView((int)m_point.X, (int)m_point.Y);
            }
        }

        // Shows the magnified image in the destination PageView control.
        private void SetInPlaceView(int x, int y)
        {
            if (DestinationView != null && SourceView != null)
            {
                if (SourceView.Page != null)
                {
                    if (DestinationView.Page == null)
                    {
                        DestinationView.Page = SourceView.Page;
                        CopyViewSettings(SourceView, DestinationView);
                        DestinationView.Display.UpdateZoomFrom(
                            new ImGearZoomInfo(this.Zoom, this.Zoom, true, true));
                    }

                    if (SourceView.Display == null)
                        return;

                    Size size = this.m_popupPos.Size;
                    ImGearPoint[] points = new ImGearPoint[]{
                        new ImGearPoint(x - (int)size.Width /2 - 1, y - (int)size.Height /2 -1),
                        new ImGearPoint(0, 0)};

                    System.Drawing.Graphics g = SourceView.CreateGraphics();

                    SourceView.Display.ConvertCoordinates(SourceView,
                        g,
                        ImGearCoordConvModes.DEVICE_TO_IMAGE,
                        points);

                    ImGearScrollInfo ScrollInfo = DestinationView.Display.ScrollTo(
                        DestinationView,
                        0,
                        0);

                    DestinationView.Display.ConvertCoordinates(DestinationView,
                        g,
                        ImGearCoordConvModes.IMAGE_TO_DEVICE,
                        points);

                    ScrollInfo = DestinationView.Display.ScrollTo(DestinationView, points[0].X, points[0].Y);

                    g.Dispose();
                    DestinationView.Refresh();

                    m_point = new Point(x, y);
                }
            }
        }

        // begins the showing of the magnified image, when the mouse down in the pageView control.
        private void sourceView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left)
            {
                if (SourceView.Page != null)
                {
                    this.m_popupForm = new global::A.MagnifierPopup(this);
                    this.m_previousCursor = this.SourceView.Cursor;

                    if (IsPopUp || DestinationView != null)
                    {
                        this.m_popupForm.PlacementTarget = SourceViewHost;
                        this.m_popupForm.Placement = PlacementMode.Absolute;
                        this.m_popupForm.IsOpen = true;
                        bool mouseSuccessfullyCapturedToPopUp = this.m_popupForm.CaptureMouse();

                        this.m_popupForm.MouseLeave += new MouseEventHandler(popupForm_MouseLeave);
                        this.m_popupForm.MouseUp += new MouseButtonEventHandler(popupForm_MouseUp);
                    }

                    if (!IsPopUp && this.DestinationView != null)
                    {
                        this.DestinationView.Page = null;
                    }

                    this.SourceView.Cursor = System.Windows.Forms.Cursors.Cross;
                    sourceView_MouseMove(sender, e);
                }
            }
        }


        private void popupForm_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_popupForm != null)
            {
                this.m_popupForm.IsOpen = false;
                this.m_popupForm = null;
                if (SourceView != null)
                {
                    this.SourceView.Cursor = m_previousCursor;
                }
            }
        }

        private void popupForm_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_popupForm != null)
            {
                this.m_popupForm.IsOpen = false;
                this.m_popupForm = null;
                if (SourceView != null)
                {
                    this.SourceView.Cursor = m_previousCursor;
                }
            }
        }

        // end the magnified image showing on the PageView control.
        private void sourceView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ((e.Button & System.Windows.Forms.MouseButtons.Left) ==
                System.Windows.Forms.MouseButtons.Left)
            {
                if (m_popupForm != null)
                {
                    this.m_popupForm.IsOpen = false;
                    this.m_popupForm = null;
                    if (SourceView != null)
                    {
                        this.SourceView.Cursor = this.m_previousCursor;
                    }
                }
            }
        }

        // resize the popup window.  Sets the popup window size to the PageView control size, in in-pane mode.
        private void UpdatePopupSize()
        {
            System.Windows.Size currentSize = new System.Windows.Size();
            Rect newPopupPos = new Rect();

            if (IsPopUp)
            {
                // The new popu size will be equal to the default value.
                currentSize.Width = PopupWidth;
                currentSize.Height = PopupHeight;
            }
            else
            {
                if (DestinationView != null)
                {
                    DestinationView.Page = null;
                }

                // The new popup size will be that of the destination viewer,
                // adjusted by the zoom property
                if (DestinationView != null && SourceView != null)
                {
                    if (SourceView.Display != null)
                    {
                        ImGearZoomInfo zoominfo = SourceView.Display.GetZoomInfo(SourceView);

                        currentSize.Width = (int)((DestinationView.Bounds.Width / Zoom) * zoominfo.Horizontal.Value);
                        currentSize.Height = (int)((DestinationView.Bounds.Height / Zoom) * zoominfo.Vertical.Value);

                        if (currentSize.Width == 0)
                            currentSize.Width = 1; // Event draw with zero width. Exception thrown.
                        if (currentSize.Height == 0)
                            currentSize.Height = 1;

                        // Update the Popup size properties.
                        SetValue(PopupWidthProperty, (int)currentSize.Width);
                        SetValue(PopupHeightProperty, (int)currentSize.Height);
                    }
                    else
                    {
                        currentSize.Width = 0;
                        currentSize.Height = 0;
                    }
                }
                else
                {
                    currentSize.Width = 0;
                    currentSize.Height = 0;
                }
            }

            newPopupPos.X = 0;
            newPopupPos.Width = currentSize.Width;
            newPopupPos.Y = 0;
            newPopupPos.Height = currentSize.Height;

            m_popupPos = newPopupPos;
        }

        // Indicates new dest sizes and shows the new image in the popupWindow/In pane.
        private void destinationView_SizeChanged(object sender, EventArgs e)
        {
            // Update magnifier to reflect new popup size if we are not using popup.
            if (!IsPopUp)
            {
                UpdatePopupSize();
                IndicateNewPosition();
            }
        }
    }
}
