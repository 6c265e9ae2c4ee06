/*
 * Tests whether a point lies on a rectangle mark: the point is passed through camera.L, its
 * coordinates are truncated to integers and the rectangle's bounds are checked for containment,
 * giving MarkContent on a hit and None otherwise.
 */
using System;
using System.Linq;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
    internal class CRE
    {
        private ImGearDoublePoint point;
        private ImGearARTRectangle rectangle;
        private ZC image;
        private QC camera;

        public CRE(ImGearDoublePoint point, ImGearARTRectangle rectangle, ZC image, QC camera)
        {
            this.point = point;
            this.rectangle = rectangle;
            this.image = image;
            this.camera = camera;
        }

        public ImGearARTMarkHitTest HitTest()
        {
            IImGearDoublePoint pt = camera.L(point);
            // Casting truncates toward zero, e.g. 3.9 becomes 3.
            ImGearPoint pointToCheck = new ImGearPoint((int)pt.X, (int)pt.Y);
            if (rectangle.Bounds.Contains(pointToCheck))
                return ImGearARTMarkHitTest.MarkContent;
            // fail
            return ImGearARTMarkHitTest.None;
        }
    }
}
