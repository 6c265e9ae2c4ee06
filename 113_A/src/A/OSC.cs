/*
 * Defines an OQC geometry for a closed outline with ten corners, pointed at the left and right
 * edges midway down. S registers two formulas, and R registers eleven more, computes two x and two
 * y positions, sets the text rectangle T, and returns one path to GF.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;

    internal class OSC : OQC
    {
        public OSC(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD lineStyle)
            : base(shape, transform, adjustValues, lineStyle)
        {
        }

        /// <summary>
        /// Both names are given the same WLD.B(5031) expression.
        /// </summary>
        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// The formulas must be registered before V, W and Formula.E read them by name.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> elements)
        {
            Formula.D(WLD.B(5059), WLD.B(9869));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(3413), WLD.B(5216));
            Formula.D(WLD.B(4931), WLD.B(9931));
            Formula.D(WLD.B(5693), WLD.B(9950));
            Formula.D(WLD.B(3408), WLD.B(9979));
            Formula.D(WLD.B(3418), WLD.B(10000));
            Formula.D(WLD.B(3993), WLD.B(10021));
            Formula.D(WLD.B(3403), WLD.B(10046));
            Formula.D(WLD.B(4936), WLD.B(10069));
            var left = V(WLD.B(3550));
            var right = V(WLD.B(3487));
            var top = W(WLD.B(3553));
            var bottom = W(WLD.B(3556));
            var x1 = V(WLD.B(3413));
            var x2 = V(WLD.B(4931));
            var y1 = W(WLD.B(3408));
            var y2 = W(WLD.B(3418));
            // The vertical middle used by both tips.
            var centerY = W(WLD.B(4787));
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(4936));
            T.Bottom = Height - Formula.E(WLD.B(3418));
            var path = YUC.AG(Shape.BindingElement, WLD.B(10092));
            path.IsClosed = true;
            path.IH();
            // From the left tip, the path climbs to x1 at the top, steps in to y1, crosses to x2,
            // rises to the top, and reaches the right tip; the lower half mirrors this back to x1
            // at the bottom.
            path.CE(left, centerY, true);
            path.LH(x1, top, true);
            path.LH(x1, y1, true);
            path.LH(x2, y1, true);
            path.LH(x2, top, true);
            path.LH(right, centerY, true);
            path.LH(x2, bottom, true);
            path.LH(x2, y2, true);
            path.LH(x1, y2, true);
            path.LH(x1, bottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            VKD item = new VKD(path, true, PathFillModeValues.Norm);
            List<VKD> result=new List<VKD>(1); result.Add(item);
            return result;
        }
    }
}
