using System;
using System.Drawing;
using AnnotationConversion;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;

namespace A
{
    /// <summary>
    /// Converts between the coordinates of an annotation page and of the view it is shown in,
    /// through the ART part's page converter (PageCoordinateConverter): the page display's layout,
    /// zoom, scroll and orientation, and the offset of the page on the surface. Lengths scale by
    /// the display's zoom, and font sizes by the page's resolution.
    /// </summary>
    internal class RC : QC
    {
        private readonly PageCoordinateConverter page;

        // The device the page converter measures text against, one for every converter: a
        // converter is made for each draw and hit test.
        private static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));

        public RC(IImGearScrollableView view, ImGearPageDisplay pageDisplay, ImGearARTPage artPage, IP surface, int scrollX, int scrollY, double scale)
        {
            // With no view (an export), the marks are placed in the surface's drawing area.
            if (view == null && surface is ImGearRenderDevice)
                view = new ImGearPageDisplay.FixedView(((ImGearRenderDevice)surface).BitmapRectangle);
            page = new PageCoordinateConverter(view, pageDisplay, artPage, measure, scrollX, scrollY);
        }

        public override ImGearOrientationModes P
        {
            get { return page.Orientation; }
        }

        public override IImGearPoint K(IImGearPoint point)
        {
            Point device = page.ToScreenPoint(point);
            return new ImGearPoint(device.X, device.Y);
        }

        public override IImGearDoublePoint K(IImGearDoublePoint point)
        {
            Point device = page.ToScreenPoint(new ImGearPoint((int)Math.Round(point.X), (int)Math.Round(point.Y)));
            return new ImGearDoublePoint(device.X, device.Y);
        }

        public override IImGearRectangle K(IImGearRectangle rectangle)
        {
            Rectangle device = page.ToScreenRectangle(rectangle);
            return new ImGearRectangle(device.Left, device.Top, device.Width, device.Height);
        }

        public override int K(int length)
        {
            return page.ToPixelLength(length);
        }

        public override double K(double length)
        {
            // The zoom the page is shown at: a length of 1000 image pixels in device pixels.
            return length * page.ToPixelLength(1000) / 1000.0;
        }

        public override IImGearPoint L(IImGearPoint point)
        {
            return page.ToPagePoint(point);
        }

        public override IImGearDoublePoint L(IImGearDoublePoint point)
        {
            ImGearPoint image = page.ToPagePoint(new ImGearPoint((int)Math.Round(point.X), (int)Math.Round(point.Y)));
            return new ImGearDoublePoint(image.X, image.Y);
        }

        public override IImGearRectangle L(IImGearRectangle rectangle)
        {
            Rectangle image = page.ToPageRectangle(new ImGearRectangle(rectangle));
            return new ImGearRectangle(image.Left, image.Top, image.Width, image.Height);
        }

        public override int L(int length)
        {
            return (int)Math.Round(L((double)length));
        }

        public override double L(double length)
        {
            return length * 1000.0 / page.ToPixelLength(1000);
        }

        public override float M(float fontSize, float dotsPerInch)
        {
            return page.ScaleLength(fontSize, dotsPerInch);
        }
    }
}
