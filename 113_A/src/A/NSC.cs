/*
 * Defines an OQC geometry for a closed three-point path. Its R registers three formulas, sets the
 * text rectangle T from them, and returns one path with corners at the bottom-left, top-left and
 * bottom-right of the shape box. There is no S override, so every formula comes from R.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;

    internal class NSC : OQC
    {
        public NSC(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD lineStyle)
            : base(shape, transform, adjustValues, lineStyle)
        {
        }

        protected override ICollection<VKD> R(ICollection<OPC> elements)
        {
            Formula.D(WLD.B(4654), WLD.B(9774));
            Formula.D(WLD.B(4626), WLD.B(9793));
            Formula.D(WLD.B(4682), WLD.B(9812));
            var left = V(WLD.B(3550));
            var right = V(WLD.B(3487));
            var top = W(WLD.B(3553));
            var bottom = W(WLD.B(3556));
            // Right and Bottom are measured inward from Width and Height; Left and Top are used as
            // computed.
            T.Left = Formula.E(WLD.B(9833));
            T.Top = Formula.E(WLD.B(4654));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));
            var path = YUC.AG(Shape.BindingElement, WLD.B(9842));
            path.IsClosed = true;
            path.IH();
            // Starting at the bottom-left and going up and then diagonally places the square
            // corner at the bottom-left.
            path.CE(left, bottom, true);
            path.LH(left, top, true);
            path.LH(right, bottom, true);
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
