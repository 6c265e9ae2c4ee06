// A/YVC.cs
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    internal class YVC : ZQC
    {

        public YVC(OED shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD context) :
            base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Both formulas are defined here with the same second argument.
        /// </summary>
        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// Defines ten guide formulas before any coordinate is read from them, then returns one
        /// closed, normally filled outline traced through seven points.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> guides)
        {
            Formula.D(WLD.B(5059), WLD.B(18698));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(4095), WLD.B(5216));
            Formula.D(WLD.B(3418), WLD.B(18727));
            Formula.D(WLD.B(3993), WLD.B(11123));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4226));
            Formula.D(WLD.B(4027), WLD.B(18748));
            Formula.D(WLD.B(3408), WLD.B(14878));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double shaftLeft = V(WLD.B(3403));
            double shaftRight = V(WLD.B(3413));
            double headBase = W(WLD.B(3418));
            double tipX = V(WLD.B(4129));
            // Right and Bottom are stored as distances back from Width and Height. The left and
            // right values use the shaftLeft and shaftRight keys rather than the outer edges.
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3556));
            WED path = WED.GE(Shape.BindingElement, WLD.B(18775));
            path.IsClosed = true;
            path.UE();
            // The path goes from left at headBase up to tipX at top and down to right at headBase.
            // It then runs back along headBase to shaftRight, down to bottom, across to shaftLeft
            // and up to headBase; IsClosed joins that last point to the start.
            path.XC(left, headBase, true);
            path.XE(tipX, top, true);
            path.XE(right, headBase, true);
            path.XE(shaftRight, headBase, true);
            path.XE(shaftRight, bottom, true);
            path.XE(shaftLeft, bottom, true);
            path.XE(shaftLeft, headBase, true);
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
