/*
 * Builds a single closed ten-point path whose top run drops from top to y1 between x1 and x2. Its
 * bottom run likewise leaves bottom for y2 over the same span, and the left and right bounds are
 * touched only at centerY. S passes two values to Formula.D and R passes eleven more before it
 * reads bounds and offsets through V and W. R then sets T's four sides, feeds the points to a WED
 * in order, and returns it as the only entry of a list, in an OHD with fill mode Norm.
 */
namespace A {
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows;
    using DSGE = DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing;


    internal class FZC : ZQC {
        public FZC(OED A, System.Windows.Media.Transform B, AdjustValueList C, SCD D) : base(A, B, C, D) {
        }

        /// <summary>
        /// Both calls pass the same second argument, WLD.B(5031).
        /// </summary>
        protected override void S() {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        protected override  ICollection<OHD> R(ICollection<KRC> A) {
            Formula.D(WLD.B(5059), WLD.B(9869));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(3413), WLD.B(5216));
            Formula.D(WLD.B(4931), WLD.B(9931));
            Formula.D(WLD.B(5693), WLD.B(9950));
            Formula.D(WLD.B(3408), WLD.B(9979));
            Formula.D(WLD.B(3418), WLD.B(10000));
            Formula.D(WLD.B(3993), WLD.B(10021));
            Formula.D(WLD.B(3403), WLD.B(10046));
            Formula.D(WLD.B(4936), WLD.B(10069));
            // x1, x2, y1 and y2 read values that were passed to Formula.D above. centerY reads
            // WLD.B(4787), which is not passed to Formula.D in this class.
            double left = this.V(WLD.B(3550));
            double right = this.V(WLD.B(3487));
            double top = this.W(WLD.B(3553));
            double bottom = this.W(WLD.B(3556));
            double x1 = this.V(WLD.B(3413));
            double x2 = this.V(WLD.B(4931));
            double y1 = this.W(WLD.B(3408));
            double y2 = this.W(WLD.B(3418));
            double centerY = this.W(WLD.B(4787));

            // All four sides reuse values passed to Formula.D above. Right and Bottom count back
            // from Width and Height, so a Height of 60 and an offset of 10 give a Bottom of 50.
            this.T.Left = Formula.E(WLD.B(3403));
            this.T.Top = Formula.E(WLD.B(3408));
            this.T.Right = this.Width - Formula.E(WLD.B(4936));
            this.T.Bottom = this.Height - Formula.E(WLD.B(3418));
           WED ToREMOVE = WED.GE(Shape.BindingElement, WLD.B(10092));
            ToREMOVE.IsClosed = true;
            ToREMOVE.UE();
            // The path goes from the left bound at centerY to x1 on top, down to y1, across to x2
            // and back up to top. It then goes out to the right bound at centerY and mirrors the
            // same steps along the bottom through y2.
            ToREMOVE.XC(left, centerY, true);
            ToREMOVE.XE(x1, top, true);
            ToREMOVE.XE(x1, y1, true);
            ToREMOVE.XE(x2, y1, true);
            ToREMOVE.XE(x2, top, true);
            ToREMOVE.XE(right, centerY, true);
            ToREMOVE.XE(x2, bottom, true);
            ToREMOVE.XE(x2, y2, true);
            ToREMOVE.XE(x1, y2, true);
            ToREMOVE.XE(x1, bottom, true);
            
             ToREMOVE.WE(ShapeTransform);
            ToREMOVE.VE();
            ToREMOVE.UC();
OHD ToREMOVE2 = new OHD(ToREMOVE, true, PathFillModeValues.Norm);



            IList<OHD> ADConvert = new List<OHD>(1);
            ADConvert.Add(ToREMOVE2);
            return ADConvert;
        }
    }
}
