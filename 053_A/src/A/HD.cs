using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The converter of the marks placed in device coordinates: they are drawn where they are, at
    /// the surface's own size; a font size in points is drawn at the dots per inch asked for.
    /// </summary>
    internal class HD : QC
    {
        public HD(IP surface)
        {
        }

        public override ImGearOrientationModes P
        {
            get { return ImGearOrientationModes.TOP_LEFT; }
        }

        public override IImGearPoint K(IImGearPoint point) { return point; }

        public override IImGearDoublePoint K(IImGearDoublePoint point) { return point; }

        public override IImGearRectangle K(IImGearRectangle rectangle) { return rectangle; }

        public override int K(int length) { return length; }

        public override double K(double length) { return length; }

        public override IImGearPoint L(IImGearPoint point) { return point; }

        public override IImGearDoublePoint L(IImGearDoublePoint point) { return point; }

        public override IImGearRectangle L(IImGearRectangle rectangle) { return rectangle; }

        public override int L(int length) { return length; }

        public override double L(double length) { return length; }

        public override float M(float fontSize, float dotsPerInch)
        {
            return fontSize * dotsPerInch / B;
        }
    }
}
