/*
 * Builds a single closed path that starts at (startX, startY), runs to (x1, y1), and ends with an
 * AF call whose last point is (x2, y2). A comparison of startX with a threshold picks which of two
 * sets of four expressions goes to Formula.D for the values behind x1, y1, x2 and y2. The reads
 * that follow pick up whichever set ran. S passes two pairs to Formula.D, and R passes the rest
 * before and after that branch. R does not set T, and it returns a one-entry list holding an OHD
 * with fill mode Norm.
 */
namespace A {
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows;
    using DSGE = DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing;


    internal class HZC : ZQC {
        public HZC(OED A, System.Windows.Media.Transform B, AdjustValueList C, SCD D) : base(A, B, C, D) {
        }

        protected override void S() {
            Formula.D(WLD.B(3607), WLD.B(3616));
            Formula.D(WLD.B(3637), WLD.B(3646));
        }

        protected override  ICollection<OHD> R(ICollection<KRC> A) {
            Formula.D(WLD.B(3665), WLD.B(3676));
            Formula.D(WLD.B(3709), WLD.B(3720));
            Formula.D(WLD.B(3753), WLD.B(3762));
            Formula.D(WLD.B(3789), WLD.B(3798));
            Formula.D(WLD.B(3825), WLD.B(3832));
            Formula.D(WLD.B(3857), WLD.B(3864));
            Formula.D(WLD.B(3889), WLD.B(3898));
            Formula.D(WLD.B(3921), WLD.B(3932));
            Formula.D(WLD.B(3957), WLD.B(3968));
            Formula.D(WLD.B(3993), WLD.B(4000));
            Formula.D(WLD.B(4027), WLD.B(4034));
            Formula.D(WLD.B(4061), WLD.B(4068));
            Formula.D(WLD.B(4095), WLD.B(4102));
            // The threshold reads WLD.B(4129), which is not passed to Formula.D in this class.
            // startX and startY read values passed to it just above.
            double threshold = this.V(WLD.B(4129));
            double startX = this.V(WLD.B(3753));
            double startY = this.W(WLD.B(3789));
            // Worked case: with a threshold of 50, a startX of 30 takes the first set and a startX
            // of 50 or more takes the second. Both sets use the same four first arguments, so the
            // reads of x1, y1, x2 and y2 below need no branch of their own.
            if (startX < threshold) {
                Formula.D(WLD.B(3403), WLD.B(4134));
                Formula.D(WLD.B(3408), WLD.B(4157));
                Formula.D(WLD.B(3413), WLD.B(4180));
                Formula.D(WLD.B(3418), WLD.B(4203));
            }
            else {
                Formula.D(WLD.B(3403), WLD.B(4226));
                Formula.D(WLD.B(3408), WLD.B(4249));
                Formula.D(WLD.B(3413), WLD.B(4272));
                Formula.D(WLD.B(3418), WLD.B(4295));
            }
            Formula.D(WLD.B(4318), WLD.B(4331));
            Formula.D(WLD.B(4354), WLD.B(4367));
            Formula.D(WLD.B(4390), WLD.B(4403));
            Formula.D(WLD.B(4440), WLD.B(4453));
            Formula.D(WLD.B(4484), WLD.B(4495));
            Formula.D(WLD.B(4542), WLD.B(4549));
            Formula.D(WLD.B(4570), WLD.B(4577));
            Formula.D(WLD.B(4598), WLD.B(4603));
            Formula.D(WLD.B(4626), WLD.B(4631));
            Formula.D(WLD.B(4654), WLD.B(4659));
            Formula.D(WLD.B(4682), WLD.B(4687));
            // arcWidth and arcHeight come straight from Formula.E rather than through V or W as
            // the point coordinates do, and arcAngle comes from X.
            double arcWidth = Formula.E(WLD.B(4710));
            double arcHeight = Formula.E(WLD.B(4717));
            double arcAngle = this.X();
            double x1 = this.V(WLD.B(3403));
            double y1 = this.W(WLD.B(3408));
            double x2 = this.V(WLD.B(3413));
            double y2 = this.W(WLD.B(3418));
           WED ToREMOVE = WED.GE(Shape.BindingElement, WLD.B(4724));
            ToREMOVE.IsClosed = true;
            ToREMOVE.UE();
            ToREMOVE.XC(startX, startY, true);
            ToREMOVE.XE(x1, y1, true);
            // The fourth argument is always true, while the fifth follows IsCounterClockWise.
            ToREMOVE.AF(arcWidth, arcHeight, arcAngle, true, this.IsCounterClockWise, x2, y2, true);
            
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
