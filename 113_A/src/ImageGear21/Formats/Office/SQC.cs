/*
 * Builds the single closed ten-point path for the quadArrow shape. S defines t5 from h and maxAdj2
 * ahead of the adjust guides. R defines the remaining guides, reads the points through V and W,
 * and sets T's four values.
 */
namespace ImageGear21.Formats.Office
{
    using System.Collections.Generic;
    using System.Windows;
    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// A quadArrow shape auto generator.
    /// </summary>
    internal class SQC : OQC
    {
        public SQC(ESC shape, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustList, SCD lineStyle)
            : base(shape, shapeTransform, adjustList, lineStyle)
        {
        }

        protected override void S()
        {
            Formula.D("t5", "*/ h maxAdj2 100000");
        }

        protected override ICollection<VKD> R(ICollection<OPC> pathCollection)
        {
            Formula.D("dx2", "*/ w adj1 100000");
            // In guide notation, val copies a value, so dx3 and dx4 equal a2 and a3.
            Formula.D("dx3", "val a2");
            Formula.D("dx4", "val a3");
            Formula.D("x1", "+- wd2 0 dx1");
            Formula.D("x2", "+- hd2 0 dx1");
            Formula.D("x3L", "+- xL dx3 0");
            Formula.D("xgL", "*/ x3L 1 2");
            Formula.D("ygT", "*/ ss a2 100000");
            Formula.D("x3R", "+- xR 0 dx3");
            Formula.D("y1", "+/ x3R wd2 2");
            Formula.D("y2", "+- xR 0 wd4");
            Formula.D("y2T", "+- t5 ssd4 0");
            Formula.D("y2B", "+- b5 0 ssd4");

            double xLeft = V("maxAdj2");
            double xRight = V("w");
            double x1 = V("x1");
            double x2 = V("x2");
            double x3 = V("x3L");
            double x4 = V("xgL");
            double yMiddle = W("b5");
            double y1 = W("y1");
            double y2 = W("y2");
            double y3 = W("y2T");
            double y4 = W("y2B");

            // Left and Top are measured from the origin, while Right and Bottom are measured back
            // from the far edges.
            T.Left = Formula.E("x1");
            T.Top = Formula.E("y2");
            T.Right = Width - Formula.E("xgL");
            T.Bottom = Height - Formula.E("y2T");

            YUC path = YUC.AG(Shape.BindingElement, "quadArrow");
            path.IsClosed = true;
            path.IH();

            // The outline is symmetric about yMiddle. It runs from (xLeft, yMiddle) across the top
            // through y2, y1, y1, y2 to (xRight, yMiddle), then back along the bottom through y3,
            // y4, y4, y3, reusing x1 to x4 in reverse.
            path.CE(xLeft, yMiddle, true);
            path.LH(x1, y2, true);
            path.LH(x2, y1, true);
            path.LH(x3, y1, true);
            path.LH(x4, y2, true);
            path.LH(xRight, yMiddle, true);
            path.LH(x4, y3, true);
            path.LH(x3, y4, true);
            path.LH(x2, y4, true);
            path.LH(x1, y3, true);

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
