/*
 * Decides whether a point hits a popup text mark. A hit is the icon, a rectangle of the mark's
 * display size centered on the converted anchor at mark X, Y plus AnchorX, AnchorY, or, only while
 * the mark is open, the mark's converted Bounds.
 */
using System;
using System.Windows;
using ImageGear.Core;
using ImageGear.ART;

namespace A
{
    internal class PopupTextMarkHitTester
    {
        private ImGearDoublePoint point;

        private ImGearARTPopupText mark;

        private ZC parameters;

        private QC converter;

        public PopupTextMarkHitTester(ImGearDoublePoint point, ImGearARTPopupText mark, ZC parameters, QC converter)
        {
            this.point = point;
            this.mark = mark;
            this.parameters = parameters;
            this.converter = converter;
        }

        public ImGearARTMarkHitTest HitTest()
        {
            IImGearPoint anchor = converter.K(new ImGearPoint(mark.X + mark.AnchorX, mark.Y + mark.AnchorY));
            IImGearSize size = mark.GetDisplaySize();
            // Half sizes use integer division: a 15 by 15 size around anchor (100, 100) gives a
            // rectangle starting at (93, 93).
            ImGearRectangle iconRectangle = new ImGearRectangle(anchor.X - size.cX / 2, anchor.Y - size.cY / 2, size.cX, size.cY);
            IImGearRectangle boundsRectangle = converter.K(((ImGearARTMark)mark).Bounds);
            // The test point is truncated toward zero, so (4.9, 7.2) becomes (4, 7).
            ImGearPoint value = new ImGearPoint((int)point.X, (int)point.Y);
            if (iconRectangle.Contains(value))
            {
                return ImGearARTMarkHitTest.ilhtFound;
            }
            if (mark.IsOpen && boundsRectangle.Contains(value))
            {
                return ImGearARTMarkHitTest.ilhtFound;
            }
            return ImGearARTMarkHitTest.ilhtNotFound;
        }
    }
}
