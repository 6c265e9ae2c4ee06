/*
 * Produces one closed outline from adjust values. S registers a single Formula.D pair, and R
 * registers seven more, reads eight coordinates through V and W, and sets the four sides of T. R
 * then emits a WED path that alternates one-point XE steps with two-point ZE steps and returns it
 * as the only OHD in a list with normal fill.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class ArcLoader : ZQC
    {
        public ArcLoader(OED pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, SCD theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        protected override void S()
        {
            // add defined values
            Formula.D(WLD.B(6332), WLD.B(9429));
        }

        protected override ICollection<OHD> R(ICollection<KRC> pathParameter)
        {
            // add additional formulas
            Formula.D(WLD.B(1993), WLD.B(14761));
            Formula.D(WLD.B(3403), WLD.B(6414));
            Formula.D(WLD.B(3413), WLD.B(6443));
            Formula.D(WLD.B(3418), WLD.B(21122));
            Formula.D(WLD.B(4598), WLD.B(21141));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4682), WLD.B(9728));

            // define path variables
            double Bx = V(WLD.B(3550));
            double Cx = V(WLD.B(3487));
            double Ey = W(WLD.B(3553));
            double Fy = W(WLD.B(3556));
            double Hx = V(WLD.B(3403));
            double Hy = W(WLD.B(3403));
            double Iy = V(WLD.B(3413));
            double Jy = W(WLD.B(3418));

            // add path textRectangle mark
            T.Left = T.Top = Formula.E(WLD.B(4598));
            // Left and Top share one value through the chained assignment above. Right and Bottom
            // are insets taken from Width and Height, so a Width of 200 with an inset of 30 gives
            // a Right of 170.
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));

            // define path commands
            WED path = WED.GE(Shape.BindingElement, WLD.B(16245));
            path.IsClosed = true;

            // Each ZE first passes a corner of the Bx–Cx by Ey–Fy box and then ends on the next
            // side. From (Bx,Hy) the steps visit (Bx,Ey) to (Hx,Ey), (Iy,Ey), (Cx,Ey) to (Cx,Hy),
            // (Cx,Jy), (Cx,Fy) to (Iy,Fy), (Hx,Fy), and (Bx,Fy) to (Bx,Jy).
            path.UE();
            path.XC(Bx, Hy, true);
            path.ZE(Bx, Ey, Hx, Ey, true);
            path.XE(Iy, Ey, true);
            path.ZE(Cx, Ey, Cx, Hy, true);
            path.XE(Cx, Jy, true);
            path.ZE(Cx, Fy, Iy, Fy, true);
            path.XE(Hx, Fy, true);
            path.ZE(Bx, Fy, Bx, Jy, true);

            bool isFill = path.WE(ShapeTransform);
            path.VE();
            path.UC();

            OHD photoPackage = new OHD(path, true, PathFillModeValues.Norm);

            List<OHD> packages = new List<OHD>(1);
            packages.Add(photoPackage);
            return packages;
        }
    }
}
