/*
 * Builds the single closed path for the leftRightUpArrow shape. S defines w3 and maxAdj2 ahead of
 * the adjust guides. R then defines a long run of guides and picks one of two expression sets for
 * x1, y1, x2 and y2. It draws the path with a line and a call to OH that takes guide values, the
 * total rotation from X and the winding flag, before passing ShapeTransform to KH.
 */
namespace ImageGear21.Formats.Office
{
    using System.Collections.Generic;
    using System.Windows;
    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// A leftRightUpArrow shape auto generator.
    /// </summary>
    internal class QQC : OQC
    {
        public QQC(ESC shape, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustList, SCD lineStyle)
            : base(shape, shapeTransform, adjustList, lineStyle)
        {
        }

        protected override void S()
        {
            // In guide notation, w3 is w * adj1 / 100000; for example, 300 * 20000 / 100000 = 60.
            Formula.D("w3", "*/ w adj1 100000");
            Formula.D("maxAdj2", "*/ 50000 w w3");
        }

        protected override ICollection<VKD> R(ICollection<OPC> pathCollection)
        {
            Formula.D("dx2", "*/ w adj2 100000");
            Formula.D("xA1", "+- wd4 0 dx1");
            Formula.D("dx3", "+/ wd4 hd8 2");
            Formula.D("xR1", "+- r 0 dx1");
            Formula.D("dx4", "*/ h dx3 wd4");
            Formula.D("xAL", "*/ xA1 1 2");
            Formula.D("xAR", "+/ xA1 w 2");
            Formula.D("yB3", "+- yB0 0 dx4");
            Formula.D("xBL", "*/ xL3 1 2");
            Formula.D("xBR", "+/ xL3 xR2 2");
            Formula.D("xC3R", "+- xR2 0 w4");
            Formula.D("yDR", "+- yB0 0 wd8");
            Formula.D("yER", "+/ yDR dy12 2");

            // xL and xStart share the StartX offset, so the test below in effect compares the dx3
            // and wd200 guides themselves.
            double xL = V("wd200");
            double xStart = V("dx3");
            double yStart = W("xR1");

            // The two branches give x1, y1, x2 and y2 different expressions; the guides after this
            // point are defined the same way on both paths.
            if (xStart < xL)
            {
                Formula.D("x1", "+- wd2 0 dx1");
                Formula.D("y1", "+/ x3R wd2 2");
                Formula.D("x2", "+- hd2 0 dx1");
                Formula.D("y2", "+- xR 0 wd4");
            }
            else
            {
                Formula.D("x1", "*/ x3L 1 2");
                Formula.D("y1", "+- b5 0 ssd4");
                Formula.D("x2", "+- xL dx3 0");
                Formula.D("y2", "+- t5 ssd4 0");
            }

            Formula.D("xER", "+- xR1 0 wd16");
            Formula.D("yFR", "+- yE4 dy12 0");
            Formula.D("yFL", "+- yD4 dy12 0");
            Formula.D("xGL", "*/ xL3 1 4");
            Formula.D("xGR", "+/ xR1 w8 2");
            Formula.D("xHL", "+/ xL3 xCL 2");
            Formula.D("xHR", "+/ xR1 wd8 2");
            Formula.D("yJR", "*/ h adj2 50000");
            Formula.D("yJ", "+- yJR 0 hd8");
            Formula.D("yLL", "+- yJ 0 ssd100");
            Formula.D("yIL", "+- yLL 0 dy7");

            // hAng and ir are read without the box offset, unlike the point coordinates, and ar is
            // the summed rotation from X.
            double hAng = Formula.E("hAng");
            double ir = Formula.E("ir");
            double ar = X();
            double x1 = V("x1");
            double y1 = W("y1");
            double x2 = V("x2");
            double y2 = W("y2");

            YUC path = YUC.AG(Shape.BindingElement, "leftRightUpArrow");
            path.IsClosed = true;
            path.IH();

            path.CE(xStart, yStart, true);
            path.LH(x1, y1, true);
            path.OH(hAng, ir, ar, true, IsCounterClockWise, x2, y2, true);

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
