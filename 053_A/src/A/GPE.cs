using System;
using System.Windows;
using ImageGear.Core;
using ImageGear.Display;

namespace A
{
    /// <summary>
    /// A request to draw a vector page on a WPF surface (ImGearVectorDisplayArguments): the core's
    /// draw request with the scale settings, the page's WPF content when it shows as such, and the
    /// presentation display's names for the request's fields: the part of the page drawn (SrcRect,
    /// P), the background (T, U, V, W), the off-screen canvas (Canvas, X) with its row width, and
    /// the orientation still to be applied to the WPF content.
    /// </summary>
    internal class GPE : ZX
    {
        /// <summary>
        /// A draw on the device, which is the WPF surface (IP) or, for a page rendered off screen,
        /// none.
        /// </summary>
        public GPE(ImGearRenderDevice device, ImGearRectangle area, ImGearOrientationModes orientation)
            : base(device as IP, area, orientation)
        {
            SupportedTransformModes = orientation;
        }

        public ImGearDisplayScaleSettings ScaleSettings { get; set; }

        public UIElement WpfContent { get; set; }

        public ImGearOrientationModes SupportedTransformModes { get; set; }

        public ImGearRectangle SrcRect
        {
            get { return P; }
        }

        public int Depth
        {
            get { return Z; }
            set { Z = value; }
        }

        public byte BackgroundRed
        {
            get { return T; }
            set { T = value; }
        }

        public byte BackgroundGreen
        {
            get { return U; }
            set { U = value; }
        }

        public byte BackgroundBlue
        {
            get { return V; }
            set { V = value; }
        }

        public bool BackgroundMode
        {
            get { return W; }
            set { W = value; }
        }

        public IntPtr Hwnd
        {
            get { return S; }
            set { S = value; }
        }

        /// <summary>
        /// The BMP file (DisplayBitmap.Image) the page is drawn into: its pixels start after the
        /// 54-byte header (Y).
        /// </summary>
        public byte[] Canvas
        {
            get { return X; }
            set { X = value; Y = 54; }
        }

        public int Pitch { get; set; }
    }
}
