/*
 * Builds a single closed four-point path that touches each bound once: the left and right bounds
 * at centerY, and the top and bottom bounds at centerX. Because GZC does not override S, the base
 * class version applies. R passes only two values to Formula.D, reads the bounds and centers, sets
 * T's four sides, and returns the path as the only entry of a list, in an OHD with fill mode Norm.
 */
namespace A {
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows;
    using DSGE = DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing;


    internal class GZC : ZQC {
        public GZC(OED A, System.Windows.Media.Transform B, AdjustValueList C, SCD D) : base(A, B, C, D) {
        }

        protected override  ICollection<OHD> R(ICollection<KRC> A) {
            Formula.D(WLD.B(4626), WLD.B(4753));
            Formula.D(WLD.B(4682), WLD.B(4770));
            double left = this.V(WLD.B(3550));
            double right = this.V(WLD.B(3487));
            double top = this.W(WLD.B(3553));
            double bottom = this.W(WLD.B(3556));
            double centerX = this.V(WLD.B(4710));
            double centerY = this.W(WLD.B(4717));

            // Left and Top read values that R never passes to Formula.D. Right and Bottom reuse
            // the two values passed above and count back from Width and Height.
            this.T.Left = Formula.E(WLD.B(4792));
            this.T.Top = Formula.E(WLD.B(4799));
            this.T.Right = this.Width - Formula.E(WLD.B(4626));
            this.T.Bottom = this.Height - Formula.E(WLD.B(4682));
           WED ToREMOVE = WED.GE(Shape.BindingElement, WLD.B(15149));
            ToREMOVE.IsClosed = true;
            ToREMOVE.UE();
            ToREMOVE.XC(left, centerY, true);
            ToREMOVE.XE(centerX, top, true);
            ToREMOVE.XE(right, centerY, true);
            ToREMOVE.XE(centerX, bottom, true);
            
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
