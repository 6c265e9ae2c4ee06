/*
 * Defines an OQC geometry for a closed seven-point outline with its apex at centerX on the top
 * edge. S registers two formulas, and R registers nineteen more, reads six x and three y
 * positions, sets the text rectangle T, and returns one path to GF. Only the top edge is read
 * directly; all other corners come from the formulas.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;

    internal class PSC : OQC
    {
        public PSC(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD lineStyle)
            : base(shape, transform, adjustValues, lineStyle)
        {
        }

        protected override void S()
        {
            // These registrations run through Formula.D and take their names and expressions from
            // WLD.B.
            Formula.D(WLD.B(10121), WLD.B(10126));
            Formula.D(WLD.B(4821), WLD.B(10147));
        }

        /// <summary>
        /// Nineteen registrations come before any V, W or Formula.E read that uses them.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> elements)
        {
            Formula.D(WLD.B(10168), WLD.B(10177));
            Formula.D(WLD.B(4847), WLD.B(4856));
            Formula.D(WLD.B(10210), WLD.B(10217));
            Formula.D(WLD.B(3993), WLD.B(10248));
            Formula.D(WLD.B(4061), WLD.B(10289));
            Formula.D(WLD.B(10330), WLD.B(10337));
            Formula.D(WLD.B(4027), WLD.B(10378));
            Formula.D(WLD.B(4095), WLD.B(10419));
            Formula.D(WLD.B(10460), WLD.B(10467));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4180));
            Formula.D(WLD.B(4931), WLD.B(10508));
            Formula.D(WLD.B(4936), WLD.B(10531));
            Formula.D(WLD.B(3528), WLD.B(4272));
            Formula.D(WLD.B(10554), WLD.B(4226));
            Formula.D(WLD.B(3408), WLD.B(10559));
            Formula.D(WLD.B(3418), WLD.B(10584));
            Formula.D(WLD.B(4987), WLD.B(10609));
            Formula.D(WLD.B(4682), WLD.B(10634));
            var centerX = V(WLD.B(4129));
            var x1 = V(WLD.B(3403));
            var x2 = V(WLD.B(3413));
            var x3 = V(WLD.B(4931));
            var x4 = V(WLD.B(4936));
            var x5 = V(WLD.B(3528));
            var x6 = V(WLD.B(10554));
            var top = W(WLD.B(3553));
            var y1 = W(WLD.B(3408));
            var y2 = W(WLD.B(3418));
            var y3 = W(WLD.B(4987));
            // The text rectangle reuses the same formula names as x2, y1 and x5, so its left, top
            // and right edges line up with those corners.
            T.Left = Formula.E(WLD.B(3413));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(3528));
            T.Bottom = Height - Formula.E(WLD.B(4682));
            var path = YUC.AG(Shape.BindingElement, WLD.B(10653));
            path.IsClosed = true;
            path.IH();
            // Going clockwise from (x1, y2), the path rises through (x2, y1) to the apex and
            // descends through (x5, y1) and (x6, y2). It then closes along y3 from x4 back to x3.
            path.CE(x1, y2, true);
            path.LH(x2, y1, true);
            path.LH(centerX, top, true);
            path.LH(x5, y1, true);
            path.LH(x6, y2, true);
            path.LH(x4, y3, true);
            path.LH(x3, y3, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            VKD item = new VKD(path, true, PathFillModeValues.Norm);
            List<VKD> result=new List<VKD>(1); result.Add(item);
            return result;
        }
    }
}
