/*
 * Builds one closed four-point path for the leftRightUpDownArrow shape. R defines x2 and maxAdj2,
 * reads guide values as absolute coordinates through V and W, and sets T's four values from the
 * same guides.
 */
namespace ImageGear21.Formats.Office
{
    using System.Collections.Generic;
    using System.Windows;
    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// A leftRightUpDownArrow shape auto generator.
    /// </summary>
    internal class PQC : OQC
    {
        public PQC(ESC shape, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustList, SCD lineStyle)
            : base(shape, shapeTransform, adjustList, lineStyle)
        {
        }

        protected override ICollection<VKD> R(ICollection<OPC> pathCollection)
        {
            // In DrawingML guide notation, x2 is w * adj2 / 100000, so a 200-wide shape with adj2
            // 25000 gives 50. maxAdj2's expression names x2, which is defined just before it.
            Formula.D("x2", "*/ w adj2 100000");
            Formula.D("maxAdj2", "*/ 50000 w x2");

            double xL = V("maxAdj2");
            double xM = V("w");
            double yT = W("g0");
            double yB = W("ssd2");

            double xLeft = V("x2");
            double xRight = V("maxAdj2");

            // Left and Top are guide distances from the box origin, while Right and Bottom are
            // measured back from the far edges.
            T.Left = Formula.E("x2");
            T.Top = Formula.E("g0");
            T.Right = Width - Formula.E("maxAdj2");
            T.Bottom = Height - Formula.E("ssd2");

            YUC path = YUC.AG(Shape.BindingElement, "leftRightUpDownArrow");
            path.IsClosed = true;
            path.IH();

            path.CE(xL, yB, true);
            path.LH(xLeft, yT, true);
            path.LH(xM, yT, true);
            path.LH(xRight, yB, true);

            path.KH(ShapeTransform);

            path.JH();
            path.ZD();

            VKD part = new VKD(path, true, PathFillModeValues.Norm);

            List<VKD> result = new List<VKD>(1);
            result.Add(part);
            return result;
        }
    }
}
