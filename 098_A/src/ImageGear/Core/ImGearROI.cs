using System;

namespace ImageGear.Core
{
    /// <summary>The region of a page that processing works on, bounded by BoundRectangle.</summary>
    [Serializable]
    public abstract class ImGearROI
    {
        public abstract ImGearRectangle BoundRectangle { get; }

        public abstract bool PointInRegion(int x, int y);
    }

    /// <summary>A rectangular region.</summary>
    [Serializable]
    public class ImGearROIRectangle : ImGearROI
    {
        private readonly ImGearRectangle rectangle;

        public ImGearROIRectangle(int left, int top, int width, int height)
        {
            rectangle = new ImGearRectangle(left, top, width, height);
        }

        public override ImGearRectangle BoundRectangle
        {
            get { return (ImGearRectangle)rectangle.Clone(); }
        }

        public override bool PointInRegion(int x, int y)
        {
            return rectangle.Contains(new ImGearPoint(x, y));
        }
    }
}
