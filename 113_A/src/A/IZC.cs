/*
 * Builds four paths from one shared set of bounds and offsets and returns them in a fixed order.
 * The first three are closed and take fill modes Norm, DarkenLess and LightenLess. Their corners
 * reuse the same coordinates, so neighbouring paths share edges. The fourth path retraces those
 * points with fill mode None and is the only one given true as the second OHD argument. S passes
 * one pair to Formula.D and R passes eight more before any reads.
 */
namespace A {
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows;
    using DSGE = DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing;

    internal class IZC : ZQC {
        public IZC(OED A, System.Windows.Media.Transform B, AdjustValueList C, SCD D) : base(A, B, C, D) {
        }

        protected override void S() {
            Formula.D(WLD.B(6332), WLD.B(5012));
        }

        protected override  ICollection<OHD> R(ICollection<KRC> A) {
            Formula.D(WLD.B(1993), WLD.B(15241));
            Formula.D(WLD.B(3408), WLD.B(6414));
            Formula.D(WLD.B(4992), WLD.B(10634));
            Formula.D(WLD.B(3418), WLD.B(17238));
            Formula.D(WLD.B(4987), WLD.B(17257));
            Formula.D(WLD.B(4936), WLD.B(17276));
            Formula.D(WLD.B(3413), WLD.B(17295));
            Formula.D(WLD.B(4931), WLD.B(17314));
            double left = this.V(WLD.B(3550));
            double right = this.V(WLD.B(3487));
            double top = this.W(WLD.B(3553));
            double bottom = this.W(WLD.B(3556));
            // x2 and y1 both read WLD.B(3408), one through V and one through W. x1 and y2 read
            // values passed to Formula.D above.
            double x1 = this.V(WLD.B(4936));
            double y1 = this.W(WLD.B(3408));
            double y2 = this.W(WLD.B(4992));
            double x2 = this.V(WLD.B(3408));

            // Left and Bottom read the bound values themselves, and Top reuses the value read for
            // y1. Right is Width minus the value read for x1, so a Width of 120 with 90 there
            // gives 30.
            this.T.Left = Formula.E(WLD.B(3550));
            this.T.Top = Formula.E(WLD.B(3408));
            this.T.Right = this.Width - Formula.E(WLD.B(4936));
            this.T.Bottom = this.Height - Formula.E(WLD.B(3556));
           WED ToREMOVE = WED.GE(Shape.BindingElement, WLD.B(17333));
            ToREMOVE.IsClosed = true;
            ToREMOVE.UE();
            ToREMOVE.XC(left, y1, true);
            ToREMOVE.XE(x1, y1, true);
            ToREMOVE.XE(x1, bottom, true);
            ToREMOVE.XE(left, bottom, true);
            
             ToREMOVE.WE(ShapeTransform);
            ToREMOVE.VE();
            ToREMOVE.UC();
           // This path shares the edge from (x1, y1) to (x1, bottom) with the first path, and the
           // edge from (x1, y1) to (right, top) with the next one.
           WED ToREMOVE3 = WED.GE(Shape.BindingElement, WLD.B(17344));
            ToREMOVE3.IsClosed = true;
            ToREMOVE3.UE();
            ToREMOVE3.XC(x1, y1, true);
            ToREMOVE3.XE(right, top, true);
            ToREMOVE3.XE(right, y2, true);
            ToREMOVE3.XE(x1, bottom, true);
            ToREMOVE3.WE(ShapeTransform);
            ToREMOVE3.VE();
            ToREMOVE3.UC();
           WED ToREMOVE4 = WED.GE(Shape.BindingElement, WLD.B(17355));
            ToREMOVE4.IsClosed = true;
            ToREMOVE4.UE();
            ToREMOVE4.XC(left, y1, true);
            ToREMOVE4.XE(x2, top, true);
            ToREMOVE4.XE(right, top, true);
            ToREMOVE4.XE(x1, y1, true);
            
             ToREMOVE4.WE(ShapeTransform);
            ToREMOVE4.VE();
            ToREMOVE4.UC();
           // IsClosed is not set on this path. It traces the outer points from (left, y1) round to
           // (left, bottom) and back to (left, y1), then goes from (x1, y1) to (right, top). After
           // a second XC call at (x1, y1), it adds the edge down to (x1, bottom).
           WED ToREMOVE5 = WED.GE(Shape.BindingElement, WLD.B(17366));
            ToREMOVE5.UE();
            ToREMOVE5.XC(left, y1, true);
            ToREMOVE5.XE(x2, top, true);
            ToREMOVE5.XE(right, top, true);
            ToREMOVE5.XE(right, y2, true);
            ToREMOVE5.XE(x1, bottom, true);
            ToREMOVE5.XE(left, bottom, true);
            ToREMOVE5.XE(left, y1, true);
            ToREMOVE5.XE(x1, y1, true);
            ToREMOVE5.XE(right, top, true);
            ToREMOVE5.XC(x1, y1, true);
            ToREMOVE5.XE(x1, bottom, true);
            
             ToREMOVE5.WE(ShapeTransform);
            ToREMOVE5.VE();
            ToREMOVE5.UC();
// Only the last entry passes true and fill mode None, and the returned list keeps the order built
// here.
OHD ToREMOVE6 = new OHD(ToREMOVE, false, PathFillModeValues.Norm);

OHD ToREMOVE7 = new OHD(ToREMOVE3, false, PathFillModeValues.DarkenLess);

OHD ToREMOVE8 = new OHD(ToREMOVE4, false, PathFillModeValues.LightenLess);

OHD ToREMOVE9 = new OHD(ToREMOVE5, true, PathFillModeValues.None);


            IList<OHD> ADConvert = new List<OHD>(4);
            ADConvert.Add(ToREMOVE6);
            ADConvert.Add(ToREMOVE7);
            ADConvert.Add(ToREMOVE8);
            ADConvert.Add(ToREMOVE9);
            return ADConvert;
        }
    }
}
