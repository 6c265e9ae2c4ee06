// A/ZVC.cs
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;


namespace A
{
    internal class ZVC : ZQC
    {
        public ZVC(OED shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD context) :
            base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Defines two guide formulas, reads the corner coordinates from them, and returns one
        /// closed, normally filled four-sided outline.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> guides)
        {
            Formula.D(WLD.B(4931), WLD.B(3533));

            Formula.D(WLD.B(3408), WLD.B(18790));

            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double bottomLeft = V(WLD.B(3559));
            double bottomRight = V(WLD.B(4931));
            // T's left and right follow the bottom corners' keys, bottomLeft and bottomRight,
            // rather than the top ones. Right and Bottom are distances back from Width and Height.
            T.Left = Formula.E(WLD.B(3559));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(4931));
            T.Bottom = Height - Formula.E(WLD.B(3556));
            WED path = WED.GE(Shape.BindingElement, WLD.B(18807));
            path.IsClosed = true;
            path.UE();
            // The outline runs along the top from left to right, then to bottomRight and
            // bottomLeft at bottom. Closing the path joins bottomLeft back to the start.
            path.XC(left, top, true);
            path.XE(right, top, true);
            path.XE(bottomRight, bottom, true);
            path.XE(bottomLeft, bottom, true);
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
