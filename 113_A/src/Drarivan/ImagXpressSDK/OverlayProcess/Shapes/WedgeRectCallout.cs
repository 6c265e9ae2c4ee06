/*
 * Builds one closed, filled seven-point path. It goes along row y1 from l to x1, up to row t,
 * across to x3, back down to y1, on to r, and then to the only point on row b, (x5, b). IsClosed
 * is set on the path. S makes two Formula.D calls, and R makes ten more before reading any values.
 * The text rectangle T is set from some of the same entries.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class WedgeRectCallout : OQC
    {
        public WedgeRectCallout(ESC effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD containerEffect)
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> textLines)
        {
            // Adjustment Value List
            Formula.D(WLD.B(5059), WLD.B(18698));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(4027), WLD.B(5216));
            Formula.D(WLD.B(3408), WLD.B(28018));
            Formula.D(WLD.B(3993), WLD.B(11123));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4226));
            Formula.D(WLD.B(4095), WLD.B(28039));
            Formula.D(WLD.B(3418), WLD.B(28066));

            double l = V(WLD.B(3550));
            double r = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double y1 = W(WLD.B(3408));
            double x3 = V(WLD.B(3413));
            double x5 = V(WLD.B(4129));

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3418));

            YUC path = YUC.AG(Shape.BindingElement, WLD.B(28089));
            path.IsClosed = true;
            path.IH();
            path.CE(l, y1, true);
            path.LH(x1, y1, true);
            path.LH(x1, t, true);
            path.LH(x3, t, true);
            path.LH(x3, y1, true);
            path.LH(r, y1, true);
            path.LH(x5, b, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            // Flag true with PathFillModeValues.Norm; the list holds just this one effect.
            VKD pathEffect = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> effects = new System.Collections.Generic.List<VKD>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
