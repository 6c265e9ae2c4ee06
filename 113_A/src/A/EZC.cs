/*
 * Builds a single closed eight-point path from four bound values and four offsets, after passing
 * pairs of WLD.B values to Formula.D in S and at the start of R. R reads those values back through
 * V, W and Formula.E and sets T's Left, Top, Right and Bottom. It then passes the points to a WED
 * in a fixed order and returns it as the only entry of a list, wrapped in an OHD with fill mode
 * Norm.
 */
namespace A {
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows;
    using DSGE = DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing;


    internal class EZC : ZQC {
        public EZC(OED A, System.Windows.Media.Transform B, AdjustValueList C, SCD D) : base(A, B, C, D) {
        }

        protected override void S() {
            Formula.D(WLD.B(6332), WLD.B(24300));
        }

        protected override  ICollection<OHD> R(ICollection<KRC> A) {
            // The WLD.B arguments here are the ones later read for x1, x2, y1, y2 and T, and each
            // is passed to Formula.D before it is read. The four bound arguments read next are not
            // passed to Formula.D anywhere in this class.
            Formula.D(WLD.B(1993), WLD.B(14761));
            Formula.D(WLD.B(3403), WLD.B(6414));
            Formula.D(WLD.B(3413), WLD.B(6443));
            Formula.D(WLD.B(3418), WLD.B(21122));
            Formula.D(WLD.B(4598), WLD.B(12286));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4682), WLD.B(9728));
            double left = this.V(WLD.B(3550));
            double right = this.V(WLD.B(3487));
            double x1 = this.V(WLD.B(3403));
            double x2 = this.V(WLD.B(3413));
            double top = this.W(WLD.B(3553));
            double bottom = this.W(WLD.B(3556));
            double y1 = this.W(WLD.B(3403));
            double y2 = this.W(WLD.B(3418));

            // Left and Top both read the same WLD.B(4598) value. Right and Bottom count back from
            // Width and Height, so a Width of 100 and an offset of 15 give a Right of 85.
            this.T.Left = Formula.E(WLD.B(4598));
            this.T.Top = Formula.E(WLD.B(4598));
            this.T.Right = this.Width - Formula.E(WLD.B(4626));
            this.T.Bottom = this.Height - Formula.E(WLD.B(4682));
           WED ToREMOVE = WED.GE(Shape.BindingElement, WLD.B(24319));
            ToREMOVE.IsClosed = true;
            ToREMOVE.UE();
            // The points run from the left bound at y1, across the top at x1 then x2, down the
            // right at y1 then y2, back along the bottom at x2 then x1, and up to the left at y2.
            ToREMOVE.XC(left, y1, true);
            ToREMOVE.XE(x1, top, true);
            ToREMOVE.XE(x2, top, true);
            ToREMOVE.XE(right, y1, true);
            ToREMOVE.XE(right, y2, true);
            ToREMOVE.XE(x2, bottom, true);
            ToREMOVE.XE(x1, bottom, true);
            ToREMOVE.XE(left, y2, true);
            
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
