/*
 * Builds one closed, filled four-sided path with corners (l, y1), (r, t), (r, b) and (l, b). Its
 * top edge runs from height y1 on the left to t on the right, so it slopes whenever y1 and t
 * differ. It also sets the text rectangle T and returns the path as the only effect, with
 * PathFillModeValues.Norm.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class FramedTunedSquare : OQC
    {
        public FramedTunedSquare (ESC effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD containerEffect) 
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> textLines)
        {
            // Formula List
            Formula.D(WLD.B(3408), WLD.B(18790));

            double y1 = W(WLD.B(3408));
            double l = V(WLD.B(3550));
            double t = W(WLD.B(3553));
            double r = V(WLD.B(3487));
            double b = W(WLD.B(3556));

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            T.Left = Formula.E(WLD.B(3550));
            // T.Top reads a different Formula.E entry from the one read for t, and T.Right and
            // T.Bottom are measured inward from Width and Height.
            T.Top = Formula.E(WLD.B(21178));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(3556));
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(29364));
            path.IsClosed = true;
            path.IH();
            path.CE(l, y1, true);
            path.LH(r, t, true);
            path.LH(r, b, true);
            path.LH(l, b, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            VKD pathEffect = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> effects = new System.Collections.Generic.List<VKD>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
