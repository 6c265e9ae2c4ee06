/*
 * Builds a three-point closed outline. S registers one Formula.D pair, and R adds four more, reads
 * five coordinates through V and W, and sets the four sides of T. R then sends a YUC path from
 * (Bx,Fy) to (Hx,Ey) to (Cx,Fy) and returns it as the only VKD in a list with normal fill.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class MoonLoader : OQC
    {
        public MoonLoader(ESC pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, SCD theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        /// <summary>
        /// This value is added before R, because the formulas added there may refer to
        /// it.
        /// </summary>
        protected override void S()
        {
            // add defined values
            Formula.D(WLD.B(6332), WLD.B(5031));
        }

        protected override ICollection<VKD> R(ICollection<OPC> pathParameter)
        {
            // add additional formulas
            Formula.D(WLD.B(1993), WLD.B(15241));
            Formula.D(WLD.B(3403), WLD.B(15274));
            Formula.D(WLD.B(3413), WLD.B(15301));
            Formula.D(WLD.B(4931), WLD.B(15328));

            // define path variables
            double Bx = V(WLD.B(3550));
            double Cx = V(WLD.B(3487));
            double Ey = W(WLD.B(3553));
            double Fy = W(WLD.B(3556));
            double Hx = V(WLD.B(3413));

            // add path textRectangle mark
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(4787));
            T.Right = Width - Formula.E(WLD.B(4931));
            // Bottom reads the same WLD.B key that Fy is read from, so changing that key affects
            // both.
            T.Bottom = Height - Formula.E(WLD.B(3556));

            // define path commands
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(15351));
            path.IsClosed = true;

            path.IH();
            // With example values Bx 0, Cx 100, Ey 0, Fy 80 and Hx 50, the three points are
            // (0,80), (50,0) and (100,80).
            path.CE(Bx, Fy, true);
            path.LH(Hx, Ey, true);
            path.LH(Cx, Fy, true);

            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD photoPackage = new VKD(path, true, PathFillModeValues.Norm);

            List<VKD> packages = new List<VKD>(1);
            packages.Add(photoPackage);
            return packages;
        }
    }
}
