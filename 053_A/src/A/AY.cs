using ImageGear.Core;

namespace A
{
    /// <summary>
    /// What a page is drawn with: the surface, the area of it drawn into and the orientation the
    /// page is shown with.
    /// </summary>
    internal class AY
    {
        public AY(IP surface, ImGearRectangle bounds, ImGearOrientationModes orientation)
        {
            Surface = surface;
            Bounds = bounds;
            Orientation = orientation;
        }

        public IP Surface { get; private set; }

        public ImGearRectangle Bounds { get; private set; }

        public ImGearOrientationModes Orientation { get; private set; }
    }
}
