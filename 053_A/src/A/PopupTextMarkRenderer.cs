/*
 * Renders a popup text mark. Its marker is drawn either through an attached ImageGear page
 * display, placed and clipped around the mark's anchor on the parameters canvas, or as a bitmap
 * icon centered on the anchor. When the mark is both open and visible, its text is built with
 * CreateTextMark, rendered through XOE and written back as the mark's bounds. The page display
 * path runs even for hidden marks and then collapses its canvas, while the icon is skipped for
 * hidden marks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ImageGear.Core;
using ImageGear.ART;

namespace A
{
    internal class PopupTextMarkRenderer : VOE<ImGearARTPopupText, object>
    {
        /// <summary>
        /// When set, this is drawn in place of the icon; it may be null.
        /// </summary>
        private ImageGear.Display.ImGearPresentationPageDisplay pageDisplay;

        public PopupTextMarkRenderer(ImGearARTPopupText mark, KPE parameters, QC converter, ImageGear.Display.ImGearPresentationPageDisplay pageDisplay)
            : base(mark, parameters, converter)
        {
            this.pageDisplay = pageDisplay;
        }

        protected override object I(IList<UIElement> elements)
        {
            if (pageDisplay != null)
            {
                DrawPageDisplay();
            }
            else if (Mark.Visible)
            {
                DrawIcon(elements);
            }
            if (Mark.IsOpen && Mark.Visible)
            {
                ImGearARTText text = Mark.CreateTextMark();
                if (text != null)
                {
                    new XOE(text, Parameters, Converter).O(elements);
                    // The bounds follow the drawn text's position and size, so hit tests on the
                    // open mark cover the text area.
                    Mark.SetBoundsFromText(text.X, text.Y, text.Width, text.Height);
                }
            }
            return null;
        }

        private void DrawIcon(IList<UIElement> elements)
        {
            // The icon comes from a stream looked up by EPE.J; when it is null nothing is drawn.
            using (System.IO.Stream stream = EPE.J(KRE.B(524)))
            {
                if (stream != null)
                {
                    System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad reads the whole image at EndInit, which lets the using block close
                    // the stream while the image stays usable.
                    bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                    Image image = new Image();
                    image.Source = bitmapImage;
                    image.Tag = (typeof(ImGearARTPopupText)).Name;
                    // Here the anchor is Bounds.Left and Bounds.Top plus the anchor offsets; the
                    // icon's top-left moves back by half its pixel size, so a 24 by 24 icon at
                    // anchor (100, 60) starts at (88, 48).
                    IImGearPoint anchor = Converter.K(new ImGearPoint(Mark.Bounds.Left + Mark.AnchorX, Mark.Bounds.Top + Mark.AnchorY));
                    int pixelWidth = bitmapImage.PixelWidth;
                    int pixelHeight = bitmapImage.PixelHeight;
                    Canvas.SetLeft(image, anchor.X - pixelWidth / 2);
                    Canvas.SetTop(image, anchor.Y - pixelHeight / 2);
                    image.Width = pixelWidth;
                    image.Height = pixelHeight;
                    elements.Add(image);
                }
            }
        }

        private void DrawPageDisplay()
        {
            // Device and clip rectangles are the page's DIB size centered on the anchor with
            // integer halves: a 33 by 21 page at anchor (200, 150) spans 184 to 216 across and 140
            // to 160 down.
            IImGearPoint anchor = Converter.K(new ImGearPoint(Mark.Bounds.Left + Mark.AnchorX, Mark.Bounds.Top + Mark.AnchorY));
            int width = pageDisplay.Page.DIB.Width;
            int height = pageDisplay.Page.DIB.Height;
            pageDisplay.Layout.DeviceRect.Left = anchor.X - width / 2;
            pageDisplay.Layout.DeviceRect.Top = anchor.Y - height / 2;
            pageDisplay.Layout.DeviceRect.Right = anchor.X + width / 2;
            pageDisplay.Layout.DeviceRect.Bottom = anchor.Y + height / 2;
            pageDisplay.Layout.ClipRect.Left = anchor.X - width / 2;
            pageDisplay.Layout.ClipRect.Top = anchor.Y - height / 2;
            pageDisplay.Layout.ClipRect.Right = anchor.X + width / 2;
            pageDisplay.Layout.ClipRect.Bottom = anchor.Y + height / 2;
            pageDisplay.Layout.FitMode = ImageGear.Display.ImGearFitModes.igfmFitToViewIfSmaller;
            pageDisplay.Background.Mode = ImageGear.Display.ImGearBackgroundModes.igbmSingleColor;
            ImageGear.Display.ImGearRenderSettings renderSettings = new ImageGear.Display.ImGearRenderSettings();
            // Non-raster pages use native display scaling; raster pages use the scale settings in
            // Parameters.L.
            if (!(pageDisplay.Page is ImageGear.Core.ImGearRasterPage))
            {
                renderSettings.ImageScaleSettings = new ImageGear.Display.ImGearNativeDisplayScaleSettings();
            }
            else
            {
                renderSettings.ImageScaleSettings = Parameters.L;
            }
            renderSettings.DrawImage = true;
            // Before drawing, canvas K is sized to the scroll view's client area or, without one,
            // to a parent Canvas; otherwise its size is left unchanged.
            if (Parameters.ScrollableView != null)
            {
                Parameters.K.Width = Parameters.ScrollableView.ClientRectangle.Width;
                Parameters.K.Height = Parameters.ScrollableView.ClientRectangle.Height;
            }
            else if (Parameters.K.Parent is Canvas)
            {
                Canvas parent = Parameters.K.Parent as Canvas;
                Parameters.K.Width = parent.Width;
                Parameters.K.Height = parent.Height;
            }
            pageDisplay.DrawToCanvas(Parameters.K, renderSettings);
            Canvas targetCanvas = Parameters.K;
            // The page display's own child canvas is found inside K by the display's name; without
            // it, neither background removal nor the visibility change happens.
            Canvas displayCanvas = EPE.O(targetCanvas, ((ImageGear.Display.ImGearPageDisplay)pageDisplay.InternalUseOnly()).Name);
            if (displayCanvas != null)
            {
                ImageGear.Display.ImGearWpfDisplayScaleSettings wpfScaleSettings = renderSettings.ImageScaleSettings as ImageGear.Display.ImGearWpfDisplayScaleSettings;
                // The background color is removed only when the page has transparency, the display
                // canvas's first child is an Image, and the scale settings are not
                // ImGearWpfDisplayScaleSettings with UpdateLayoutOnly set.
                if ((wpfScaleSettings == null || !wpfScaleSettings.UpdateLayoutOnly) && pageDisplay.Page.Transparency != null && displayCanvas.Children.Count > 0 && displayCanvas.Children[0] is Image)
                {
                    Image image = displayCanvas.Children[0] as Image;
                    System.Windows.Media.Color color = new System.Windows.Media.Color
                    {
                        R = pageDisplay.Page.Transparency.DisplayColor.Red,
                        G = pageDisplay.Page.Transparency.DisplayColor.Green,
                        B = pageDisplay.Page.Transparency.DisplayColor.Blue
                    };
                    new ARE(image, color).RemoveBackground();
                }
                displayCanvas.Visibility = Mark.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
