/*
 * Defines an OQC geometry for a plain four-corner path along the shape's box edges. It registers
 * no formulas and returns one path.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;

    internal class QSC : OQC
    {
        public QSC(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD lineStyle)
            : base(shape, transform, adjustValues, lineStyle)
        {
        }

        /// <summary>
        /// T is not set here, so GF receives whatever OQC already holds in it.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> elements)
        {
            var left = V(WLD.B(3550));
            var right = V(WLD.B(3487));
            var top = W(WLD.B(3553));
            var bottom = W(WLD.B(3556));
            var path = YUC.AG(Shape.BindingElement, WLD.B(10670));
            path.IsClosed = true;
            path.IH();
            // The corners run top-left, top-right, bottom-right and bottom-left, and IsClosed
            // joins the last back to the first.
            path.CE(left, top, true);
            path.LH(right, top, true);
            path.LH(right, bottom, true);
            path.LH(left, bottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            VKD item = new VKD(path, true, PathFillModeValues.Norm);
            List<VKD> result = new List<VKD>(1);
            result.Add(item);
            return result;
        }
    }
}
