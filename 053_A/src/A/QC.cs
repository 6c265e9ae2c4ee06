using AnnotationConversion;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Converts between the coordinates of an annotation page (K: image to device) and of the
    /// device it is drawn on (L: device to image), for points, rectangles and lengths. P (or Q) is
    /// the orientation the page is shown with. A and B are the screen's dots and the points per inch
    /// a font size is measured in.
    /// </summary>
    internal abstract class QC : UnitConverter
    {
        protected QC()
            : base(null)
        {
        }

        // The ART part's marks convert through the same mapping (UnitConverter's names).
        public override IImGearPoint ToDevice(IImGearPoint value) { return K(value); }

        public override IImGearPoint ToLogical(IImGearPoint value) { return L(value); }

        public override IImGearDoublePoint ToDevice(IImGearDoublePoint value) { return K(value); }

        public override IImGearDoublePoint ToLogical(IImGearDoublePoint value) { return L(value); }

        public override IImGearRectangle ToDevice(IImGearRectangle value) { return K(value); }

        public override IImGearRectangle ToLogical(IImGearRectangle value) { return L(value); }

        public override double ToDevice(double value) { return K(value); }

        public override double ToLogical(double value) { return L(value); }

        public const float A = 96f;

        public const float B = 72f;

        public abstract ImGearOrientationModes P { get; }

        public ImGearOrientationModes Q
        {
            get { return P; }
        }

        public abstract IImGearPoint K(IImGearPoint point);

        public abstract IImGearDoublePoint K(IImGearDoublePoint point);

        public abstract IImGearRectangle K(IImGearRectangle rectangle);

        public abstract int K(int length);

        public abstract double K(double length);

        public abstract IImGearPoint L(IImGearPoint point);

        public abstract IImGearDoublePoint L(IImGearDoublePoint point);

        public abstract IImGearRectangle L(IImGearRectangle rectangle);

        public abstract int L(int length);

        public abstract double L(double length);

        /// <summary>
        /// A font size given in points, in device units at the given dots per inch.
        /// </summary>
        public abstract float M(float fontSize, float dotsPerInch);

        /// <summary>
        /// Converts points in place, image to device.
        /// </summary>
        public void K(ImGearPoint[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                IImGearPoint point = K((IImGearPoint)points[i]);
                points[i] = new ImGearPoint(point.X, point.Y);
            }
        }

        public void K(ImGearDoublePoint[] points)
        {
            for (int i = 0; i < points.Length; i++)
                points[i] = new ImGearDoublePoint(K((IImGearDoublePoint)points[i]));
        }
    }
}
