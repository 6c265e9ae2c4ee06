/*
 * Wraps a BitmapImage supplied at construction and lets the HPE overrides route new content into
 * it. Both V overloads pass the stored image, with either a byte stream or an ImGearPage, to CB
 * and return that same instance. S rasterizes a WPF element at the size a transform gives it,
 * encodes it as BMP and passes that stream to CB. R and U do nothing.
 */
using ImageGear.Core;
using ImageGear.Display;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace A
{
    internal class JPE : HPE
    {
        private BitmapImage image;

        public JPE(ImGearRectangle bounds, BitmapImage bitmap)
            : base(bounds)
        {
            this.image = bitmap;
        }

        public override BitmapImage V(byte[] byteArray, ImGearTransparency colorsTransparency)
        {
            // Without an image from the constructor, CB is skipped and V returns null.
            if (image != null)
            {
                CB(image, new MemoryStream(byteArray), colorsTransparency);
                return image;
            }
            else
                return null;
        }

        public override BitmapImage V(ImGearPage imageGearPage)
        {
            if (image != null)
            {
                CB(image, imageGearPage);
                return image;
            }
            else
                return null;
        }

        public override void R(BitmapSource bitmapSource, Transform transform, ImGearDisplayScaleSettings scaleSettings, ImGearRectangle bounds, string name)
        {
        }

        public override void S(UIElement uie, Transform transform, ImGearDisplayScaleSettings scaleSettings, ImGearRectangle bounds, string name)
        {
            Point point = transform.Transform(new Point(0, 0));
            Point point2 = transform.Transform(new Point(uie.RenderSize.Width, uie.RenderSize.Height));
            double width = Math.Abs(point2.X - point.X);
            double height = Math.Abs(point2.Y - point.Y);
            // A 90 or 270 degree rotation transposes the extent, and comparing aspect ratios to
            // two decimals detects it and swaps back. For example, 200 by 100 rotated 90 gives 100
            // by 200, so the ratio is 0.50 against 2.00 and the result becomes 200 by 100.
            if (Math.Round(uie.RenderSize.Width / uie.RenderSize.Height, 2) != Math.Round(width / height, 2))
            {
                double temp = width;
                width = height;
                height = temp;
            }
            Transform transform2 = new ScaleTransform(width / uie.RenderSize.Width, height / uie.RenderSize.Height);
            uie.RenderTransform = transform2;
            // Measuring and arranging at the element's own size keeps its layout current before
            // spe.F receives it.
            uie.Measure(new Size(uie.RenderSize.Width, uie.RenderSize.Height));
            uie.Arrange(new Rect(0, 0, uie.RenderSize.Width, uie.RenderSize.Height));
            SPE spe = new SPE((int)width, (int)height);
            spe.F(uie, null);
            BmpBitmapEncoder bmpEncoder = new BmpBitmapEncoder();
            MemoryStream bmpMemory = new MemoryStream();
            bmpEncoder.Frames.Add(BitmapFrame.Create(spe.C));
            bmpEncoder.Save(bmpMemory);
            // Save leaves the position at the end of the stream, so seeking to 0 puts it back at
            // the first byte before it is handed to CB.
            long s = bmpMemory.Seek(0, SeekOrigin.Begin);
            CB(image, bmpMemory, null);
        }

        public override void U(Transform transform, ImGearRectangle bounds, string name)
        {
        }
    }
}
