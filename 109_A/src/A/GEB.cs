using System.Windows;
using System.Windows.Media;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Where a watermark of a design size goes in a view: scaled by E to fit the view, F its size
    /// there, G its top-left corner in the view and H the transform that turns it with the view's
    /// orientation.
    /// </summary>
    internal sealed class GEB
    {
        public readonly double E;
        public readonly Size F;
        public readonly ImGearPoint G;
        public readonly Transform H;

        public GEB(double designWidth, double designHeight, int left, int top, int width, int height, ImGearOrientationModes orientation)
        {
            bool turned = orientation >= ImGearOrientationModes.LEFT_TOP;
            double viewWidth = turned ? height : width;
            double viewHeight = turned ? width : height;
            E = System.Math.Min(viewWidth / designWidth, viewHeight / designHeight);
            F = new Size(designWidth * E, designHeight * E);
            G = new ImGearPoint(left + (int)((width - F.Width) / 2), top + (int)((height - F.Height) / 2));
            H = new RotateTransform(turned ? 90 : orientation == ImGearOrientationModes.BOTTOM_RIGHT ? 180 : 0, F.Width / 2, F.Height / 2);
        }
    }
}
