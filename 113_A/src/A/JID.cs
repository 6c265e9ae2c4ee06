using System.Collections.Generic;

using System.Windows.Media;

// just to avoid confusion, use the name XAttribute for 
// DocumentFormat.OpenXml.Drawing.AdjustValueList type
using XAttribute = DocumentFormat.OpenXml.Drawing.AdjustValueList;


namespace A
{
    /// <summary>
    /// Represents a DrawingML shape whose outline is a closed four-point path computed from formulas.
    /// </summary>
    internal class JID : OQC
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public JID(ESC A, Transform B, XAttribute C, SCD D) : base(A, B, C, D) { }

        /// <inheritdoc />
        protected override ICollection<VKD> R(ICollection<OPC> A)
        {
            //formulas
            Formula.D(WLD.B(4931), WLD.B(3533));
            // Both named values must be defined before the coordinate reads below resolve them.
            Formula.D(WLD.B(3408), WLD.B(18790));

            //other variables
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3559));
            double x2 = V(WLD.B(4931));

            //handle defaults
            T.Left = Formula.E(WLD.B(3559));
            T.Top = Formula.E(WLD.B(3553));
            // Width and Height minus a coordinate turn the right and bottom positions into insets
            // from the far edges.
            T.Right = Width - Formula.E(WLD.B(4931));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            YUC path = YUC.AG(Shape.BindingElement, WLD.B(18807));
            path.IsClosed = true;
            path.IH();
            // The four corners are visited in order: top-left, top-right, then x2 and x1 along the
            // bottom. When x1 and x2 lie inside the width, the bottom edge is shorter than the
            // top.
            path.CE(left, top, true);
            path.LH(right, top, true);
            path.LH(x2, bottom, true);
            path.LH(x1, bottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD shape = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);

            List<VKD> shapes = new List<VKD>(1);
            shapes.Add(shape);

            return shapes;
        }
    }
}
