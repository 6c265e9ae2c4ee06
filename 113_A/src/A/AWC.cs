// A/AWC.cs
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    internal class AWC : ZQC
    {
        public AWC(OED shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD context) :
            base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Defines four guide formulas, which the V, W and E lookups below then read. It returns
        /// one closed, normally filled outline made of straight top and right edges followed by a
        /// curve from the right edge back to the left side.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> guides)
        {
            Formula.D(WLD.B(3408), WLD.B(18856));

            Formula.D(WLD.B(3418), WLD.B(18889));

            Formula.D(WLD.B(4987), WLD.B(18922));

            Formula.D(WLD.B(3403), WLD.B(18955));

            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double curveStartY = W(WLD.B(3408));
            double curveEndY = W(WLD.B(3418));
            double controlY = W(WLD.B(4987));
            double controlX = V(WLD.B(3403));
            // T keeps Right and Bottom as distances from the far edge: with Width 100 and a
            // formula value of 80, Right becomes 20.
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(3408));
            WED path = WED.GE(Shape.BindingElement, WLD.B(18988));
            path.IsClosed = true;
            path.UE();
            path.XC(left, top, true);
            path.XE(right, top, true);
            path.XE(right, curveStartY, true);
            // The curve starts where the right edge stops, at curveStartY; its first two
            // coordinate pairs share controlX, and it ends at left, curveEndY.
            path.YE(controlX, curveStartY, controlX, controlY, left, curveEndY, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();
            OHD outline = new OHD(path, true, PathFillModeValues.Norm);
            List<OHD> result = new List<OHD>(1);
            result.Add(outline);
            return result;
        }
    }
}
