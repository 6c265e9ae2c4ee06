/*
 * Builds a closed outline from two straight edges joined by two OH steps. R registers seven
 * Formula.D pairs, takes A from X, reads four coordinates through V and W plus two Formula.E
 * values, and sets the sides of T. It returns the YUC path as the only VKD in a list with normal
 * fill.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class WedgeEllipseCalloutLoader : OQC
    {
        public WedgeEllipseCalloutLoader(ESC pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, SCD theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        protected override ICollection<VKD> R(ICollection<OPC> pathParameter)
        {
            // add additional formulas
            Formula.D(WLD.B(4598), WLD.B(26666));
            Formula.D(WLD.B(4626), WLD.B(26697));
            Formula.D(WLD.B(4654), WLD.B(26730));
            Formula.D(WLD.B(4682), WLD.B(26761));
            Formula.D(WLD.B(3403), WLD.B(26794));
            Formula.D(WLD.B(3413), WLD.B(26825));
            Formula.D(WLD.B(5273), WLD.B(18955));

            double A = X();

            // define path variables
            double Ey = W(WLD.B(3553));
            double Fy = W(WLD.B(3556));
            double Hx = V(WLD.B(3403));
            double Jx = V(WLD.B(3413));
            // Hau reads the same key as Hx, but through Formula.E instead of V. Both OH calls
            // share Hau, Jau and A.
            double Hau = Formula.E(WLD.B(3403));
            double Jau = Formula.E(WLD.B(5273));

            // add path textRectangle mark
            T.Left = Formula.E(WLD.B(4598));
            T.Top = Formula.E(WLD.B(4654));
            // Right and Bottom are insets taken from Width and Height, so a Width of 300 with an
            // inset of 40 gives a Right of 260.
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));

            // define path commands
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(26858));
            path.IsClosed = true;

            path.IH();
            // The path runs from (Hx,Ey) to (Jx,Ey), takes an OH step to (Jx,Fy), draws a line to
            // (Hx,Fy), and takes a second OH step that ends at the starting point.
            path.CE(Hx, Ey, true);
            path.LH(Jx, Ey, true);
            path.OH(Hau, Jau, A, false, IsCounterClockWise, Jx, Fy, true);
            path.LH(Hx, Fy, true);
            path.OH(Hau, Jau, A, false, IsCounterClockWise, Hx, Ey, true);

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
