/*
 * Builds one closed, filled nine-point outline. It runs (l, y1), (x2, y1), (x2, x7), (x, x7), (x4,
 * t), (r, x7), (x6, x7), (x6, b) and (l, b). The only point on row t is (x4, t), and the only
 * point at r is (r, x7). S adds three Formula.D calls, and R adds sixteen more before any value is
 * read. The text rectangle T is set from entries shared with the path.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class FramedWave : ZQC
    {
        public FramedWave (OED effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD containerEffect) 
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override void S()
        {
            // Adjustment Value List
            Formula.D(WLD.B(3607), WLD.B(5012));
            Formula.D(WLD.B(3637), WLD.B(5012));
            Formula.D(WLD.B(5050), WLD.B(5012));

        }

        protected override System.Collections.Generic.ICollection<OHD> R(System.Collections.Generic.ICollection<KRC> textLines)
        {
            // Adjustment Value List
            Formula.D(WLD.B(5143), WLD.B(9448));
            Formula.D(WLD.B(5101), WLD.B(9481));
            Formula.D(WLD.B(5500), WLD.B(29772));
            Formula.D(WLD.B(3408), WLD.B(5547));
            Formula.D(WLD.B(3993), WLD.B(14322));
            Formula.D(WLD.B(3403), WLD.B(12246));
            Formula.D(WLD.B(10330), WLD.B(5216));
            Formula.D(WLD.B(4931), WLD.B(29805));
            Formula.D(WLD.B(4061), WLD.B(14442));
            Formula.D(WLD.B(3413), WLD.B(29826));
            Formula.D(WLD.B(4936), WLD.B(29849));
            Formula.D(WLD.B(4095), WLD.B(5180));
            Formula.D(WLD.B(3418), WLD.B(14857));
            Formula.D(WLD.B(29872), WLD.B(17295));
            Formula.D(WLD.B(4987), WLD.B(29877));
            Formula.D(WLD.B(29896), WLD.B(17257));

            double l = V(WLD.B(3550));
            double r = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double x = V(WLD.B(3403));
            double x2 = V(WLD.B(3413));
            double x4 = V(WLD.B(4931));
            double x6 = V(WLD.B(4936));
            // x7 is read with W, like the other row values, and each use below places it as a y
            // coordinate.
            double x7 = W(WLD.B(3408));
            double y1 = W(WLD.B(3418));

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            T.Left = Formula.E(WLD.B(3550));
            // Top and right read the same entries as y1 and x6, and left and bottom the same as l
            // and b. This ties the text box to the rectangle bounded by l, y1, x6 and b in the
            // path.
            T.Top = Formula.E(WLD.B(3418));
            T.Right = Width - Formula.E(WLD.B(4936));
            T.Bottom = Height - Formula.E(WLD.B(3556));
            WED path = WED.GE(Shape.BindingElement, WLD.B(29903));
            path.IsClosed = true;
            path.UE();
            path.XC(l, y1, true);
            path.XE(x2, y1, true);
            path.XE(x2, x7, true);
            path.XE(x, x7, true);
            path.XE(x4, t, true);
            path.XE(r, x7, true);
            path.XE(x6, x7, true);
            path.XE(x6, b, true);
            path.XE(l, b, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();
            // Flag true and PathFillModeValues.Norm; the list holds just this one effect.
            OHD pathEffect = new OHD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<OHD> effects = new System.Collections.Generic.List<OHD>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
