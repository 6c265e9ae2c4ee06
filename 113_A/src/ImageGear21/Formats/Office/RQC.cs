/*
 * Builds one closed four-point path for the leftUpArrow shape. It defines y1 from h and maxAdj2
 * and x2 from w and adj3, then reads the points through V and W and sets T's four values.
 */
namespace ImageGear21.Formats.Office
{
    using System.Collections.Generic;
    using System.Windows;
    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// A leftUpArrow shape auto generator.
    /// </summary>
    internal class RQC : OQC
    {
        public RQC(ESC shape, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustList, SCD lineStyle)
            : base(shape, shapeTransform, adjustList, lineStyle)
        {
        }

        protected override ICollection<VKD> R(ICollection<OPC> pathCollection)
        {
            // In guide notation, y1 is h * maxAdj2 / 100000, so a height of 100 with maxAdj2 40000
            // gives 40.
            Formula.D("y1", "*/ h maxAdj2 100000");
            Formula.D("x2", "*/ w adj3 100000");

            double xL = V("maxAdj2");
            double xM = V("w");
            double yT = W("g0");
            double yB = W("ssd2");
            double yU = W("y1");

            double xLeft = V("x2");

            T.Left = Formula.E("x2");
            T.Top = Formula.E("g0");
            // The right inset is taken from x2, a horizontal guide, and the bottom inset from y1.
            T.Right = Width - Formula.E("x2");
            T.Bottom = Height - Formula.E("y1");

            YUC path = YUC.AG(Shape.BindingElement, "leftUpArrow");
            path.IsClosed = true;
            path.IH();

            // The points run (xL, yU), (xLeft, yT), (xM, yU), (xLeft, yB), with IsClosed set
            // beforehand.
            path.CE(xL, yU, true);
            path.LH(xLeft, yT, true);
            path.LH(xM, yU, true);
            path.LH(xLeft, yB, true);

            bool answer = path.KH(ShapeTransform);

            path.JH();
            path.ZD();

            VKD part = new VKD(path, true, PathFillModeValues.Norm);

            List<VKD> result = new List<VKD>(1);
            result.Add(part);
            return result;
        }
    }
}
