using A;
using ImageGear.Core;

namespace ImageGear.Display.Wpf
{
    /// <summary>
    /// The image-to-device converter (QC) under the names the XAML mark visuals and shape hit
    /// tests call.
    /// </summary>
    internal class RenderShapeConverter
    {
        private readonly QC converter;

        public RenderShapeConverter(QC converter)
        {
            this.converter = converter;
        }

        public QC QC
        {
            get { return converter; }
        }

        /// <summary>
        /// The orientation the page is shown with.
        /// </summary>
        public ImGearOrientationModes Orientation
        {
            get { return converter.P; }
        }

        /// <summary>
        /// Converts points in place, image to device.
        /// </summary>
        public void Points(ImGearPoint[] points)
        {
            converter.K(points);
        }

        public int Int32(int length)
        {
            return converter.K(length);
        }

        public double Distance(double length)
        {
            return converter.K(length);
        }

        public IImGearPoint Point(IImGearPoint point)
        {
            return converter.K(point);
        }

        public IImGearDoublePoint Point(IImGearDoublePoint point)
        {
            return converter.K(point);
        }

        /// <summary>
        /// A point of the image in device coordinates, rounded to whole pixels.
        /// </summary>
        public IImGearPoint IntPoint(IImGearDoublePoint point)
        {
            IImGearDoublePoint device = converter.K(point);
            return new ImGearPoint((int)System.Math.Round(device.X), (int)System.Math.Round(device.Y));
        }

        public IImGearRectangle Rectangle(IImGearRectangle rectangle)
        {
            return converter.K(rectangle);
        }
    }
}
