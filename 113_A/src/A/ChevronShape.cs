/*
 * Builds one closed six-point outline for the OQC base. S registers a single formula; R registers
 * eight more, reads seven coordinates through V and W, sets all four sides of T, and returns the
 * outline as the only path in its list.
 */
using DocumentFormat.OpenXml.Drawing;
using O = DocumentFormat.OpenXml.Drawing;
using Media = System.Windows.Media;

namespace A
{
    internal class ChevronShape : OQC
    {
        public ChevronShape(ESC parent, Media.Transform shapeTransform, O::AdjustValueList avList, SCD autoShapeAdjustments) : base(parent, shapeTransform, avList, autoShapeAdjustments)
        {
        }

        protected override void S()
        {
            Formula.D(WLD.B(6332), WLD.B(5031));
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> readOnlyScalePoints)
        {
            // Several keys set by these calls are read below, such as WLD.B(3403) for ux5,
            // WLD.B(3413) for ux6, and WLD.B(4598) and WLD.B(4626) for T, so these calls stay
            // ahead of the reads.
            Formula.D(WLD.B(6339), WLD.B(6352));
            Formula.D(WLD.B(1993), WLD.B(6381));
            Formula.D(WLD.B(3403), WLD.B(6414));
            Formula.D(WLD.B(3413), WLD.B(6443));
            Formula.D(WLD.B(4931), WLD.B(6462));
            Formula.D(WLD.B(6481), WLD.B(6486));
            Formula.D(WLD.B(4598), WLD.B(6507));
            Formula.D(WLD.B(4626), WLD.B(6528));

            double ux1 = V(WLD.B(3550));
            double ux2 = V(WLD.B(3487));
            double uy2 = W(WLD.B(3553));
            double uy3 = W(WLD.B(3556));
            double ux5 = V(WLD.B(3403));
            double ux6 = V(WLD.B(3413));
            double uy1 = W(WLD.B(4787));

            // Left and Top take the values as they are, while Right and Bottom subtract from Width
            // and Height: Width 100 with a value of 20 gives Right 80.
            T.Left = Formula.E(WLD.B(4598));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            var shape = YUC.AG(Shape.BindingElement, WLD.B(6549));
            shape.IsClosed = true;
            shape.IH();
            // The six points pair up by shared coordinates: uy2 for the first two, uy3 for the
            // fourth and fifth, and uy1 for the third (at ux2) and the last (at ux5).
            shape.CE(ux1, uy2, true);
            shape.LH(ux6, uy2, true);
            shape.LH(ux2, uy1, true);
            shape.LH(ux6, uy3, true);
            shape.LH(ux1, uy3, true);
            shape.LH(ux5, uy1, true);
            shape.KH(ShapeTransform);
            shape.JH();
            shape.ZD();

            var vec = new VKD(shape, true, PathFillModeValues.Norm);
            var paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(vec);
            return paths;
        }
    }
}
