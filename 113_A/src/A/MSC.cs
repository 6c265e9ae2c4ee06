/*
 * Defines an OQC geometry for one closed outline with eight corners. S registers two named
 * formulas, and R registers thirteen more, then reads the shape edges and eight derived
 * coordinates through V and W. R sets the text rectangle T and returns the single resulting path
 * to GF, which fills and strokes it.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;

    internal class MSC : OQC
    {
        public MSC(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD lineStyle)
            : base(shape, transform, adjustValues, lineStyle)
        {
        }

        /// <summary>
        /// These registrations run through Formula.D, with both the names and the expressions taken
        /// from WLD.B lookups.
        /// </summary>
        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(9418));
            Formula.D(WLD.B(3637), WLD.B(9429));
        }

        /// <summary>
        /// Every Formula.D call comes before the V, W and Formula.E reads, because those reads look
        /// the formulas up by name.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> elements)
        {
            Formula.D(WLD.B(5143), WLD.B(9448));
            Formula.D(WLD.B(5101), WLD.B(9481));
            Formula.D(WLD.B(9514), WLD.B(5180));
            Formula.D(WLD.B(9521), WLD.B(9528));
            Formula.D(WLD.B(9549), WLD.B(9556));
            Formula.D(WLD.B(9577), WLD.B(5216));
            Formula.D(WLD.B(9584), WLD.B(9591));
            Formula.D(WLD.B(9612), WLD.B(9619));
            Formula.D(WLD.B(2413), WLD.B(9640));
            Formula.D(WLD.B(6481), WLD.B(9665));
            Formula.D(WLD.B(4598), WLD.B(9690));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4682), WLD.B(9728));
            // V yields horizontal positions and W yields vertical ones, and the edge names come
            // from the same WLD.B table.
            var left = V(WLD.B(3550));
            var right = V(WLD.B(3487));
            var top = W(WLD.B(3553));
            var bottom = W(WLD.B(3556));
            var x1 = V(WLD.B(9514));
            var x2 = V(WLD.B(9584));
            var y1 = W(WLD.B(9577));
            var y2 = W(WLD.B(9514));
            var y3 = W(WLD.B(9549));
            var x3 = V(WLD.B(9577));
            var y4 = W(WLD.B(9612));
            var x4 = V(WLD.B(9521));
            // Left and Top share one formula value. Right and Bottom are measured inward from
            // Width and Height.
            T.Left = T.Top = Formula.E(WLD.B(4598));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));
            var path = YUC.AG(Shape.BindingElement, WLD.B(9747));
            path.IsClosed = true;
            path.IH();
            // The corners run along the top edge left to right, down the right side, along the
            // bottom right to left, and up the left side; IsClosed joins the last corner back to
            // the first.
            path.CE(x1, top, true);
            path.LH(x2, top, true);
            path.LH(right, y1, true);
            path.LH(right, y3, true);
            path.LH(x4, bottom, true);
            path.LH(x3, bottom, true);
            path.LH(left, y4, true);
            path.LH(left, y2, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            VKD item = new VKD(path, true, PathFillModeValues.Norm);
            List<VKD> result=new List<VKD>(1); result.Add(item);
            return result;
        }
    }
}
