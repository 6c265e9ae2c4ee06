/*
 * Builds a closed sixteen-point outline: a box with an extra point pushed out from each of its
 * four sides. S registers two Formula.D pairs, and R registers thirty-four more and reads sixteen
 * coordinates through V and W. R then traces a YUC path with one CE and fifteen LH steps and
 * returns it as the only VKD in a list with normal fill.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class TextBoxLoader : OQC
    {
        public TextBoxLoader(ESC pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, SCD theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        protected override void S()
        {
            // add defined adjust handle values
            Formula.D(WLD.B(3607), WLD.B(3616));
            Formula.D(WLD.B(3637), WLD.B(3646));
        }

        protected override ICollection<VKD> R(ICollection<OPC> pathParameter)
        {
            // add additional formulas
            Formula.D(WLD.B(3665), WLD.B(3676));
            Formula.D(WLD.B(3709), WLD.B(3720));
            Formula.D(WLD.B(3753), WLD.B(3762));
            Formula.D(WLD.B(3789), WLD.B(3798));
            Formula.D(WLD.B(6481), WLD.B(26583));
            Formula.D(WLD.B(5693), WLD.B(26608));
            Formula.D(WLD.B(11246), WLD.B(11251));
            Formula.D(WLD.B(11276), WLD.B(11283));
            Formula.D(WLD.B(11302), WLD.B(11309));
            Formula.D(WLD.B(11322), WLD.B(11327));
            Formula.D(WLD.B(11352), WLD.B(11359));
            Formula.D(WLD.B(11384), WLD.B(11391));
            Formula.D(WLD.B(3403), WLD.B(11418));
            Formula.D(WLD.B(3413), WLD.B(11441));
            Formula.D(WLD.B(11464), WLD.B(11471));
            Formula.D(WLD.B(11496), WLD.B(11503));
            Formula.D(WLD.B(3408), WLD.B(11530));
            Formula.D(WLD.B(3418), WLD.B(11553));
            Formula.D(WLD.B(11576), WLD.B(11581));
            Formula.D(WLD.B(11612), WLD.B(11617));
            Formula.D(WLD.B(11638), WLD.B(11643));
            Formula.D(WLD.B(11676), WLD.B(11681));
            Formula.D(WLD.B(11704), WLD.B(11709));
            Formula.D(WLD.B(11740), WLD.B(11745));
            Formula.D(WLD.B(11766), WLD.B(11771));
            Formula.D(WLD.B(11804), WLD.B(11809));
            Formula.D(WLD.B(11832), WLD.B(11837));
            Formula.D(WLD.B(11870), WLD.B(11875));
            Formula.D(WLD.B(11898), WLD.B(11903));
            Formula.D(WLD.B(11934), WLD.B(11939));
            Formula.D(WLD.B(11960), WLD.B(11965));
            Formula.D(WLD.B(11998), WLD.B(12003));
            Formula.D(WLD.B(12026), WLD.B(12031));
            Formula.D(WLD.B(12062), WLD.B(12067));

            // define path variables
            double B1x = V(WLD.B(3550));
            double B1y = W(WLD.B(3553));
            double B2x = V(WLD.B(3487));
            double B2y = W(WLD.B(3556));
            double T1x = V(WLD.B(3403));
            double T1y = W(WLD.B(3408));
            double E1x = V(WLD.B(11676));
            double E1y = W(WLD.B(11934));
            double T2x = V(WLD.B(3413));
            double T2y = W(WLD.B(3418));
            double E2x = V(WLD.B(11740));
            double E2y = W(WLD.B(11998));
            double E3x = V(WLD.B(11804));
            double E3y = W(WLD.B(12062));
            double E4x = V(WLD.B(11612));
            double E4y = W(WLD.B(11870));

            // define path commands
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(26633));
            path.IsClosed = true;

            path.IH();
            // The top side runs from (B1x,B1y) to (T1x,B1y), out to E1, back in at (T2x,B1y), and
            // on to the (B2x,B1y) corner.
            path.CE(B1x, B1y, true);
            path.LH(T1x, B1y, true);
            path.LH(E1x, E1y, true);
            path.LH(T2x, B1y, true);
            path.LH(B2x, B1y, true);
            // Going down, the right side meets T1y first, then detours to E2, then meets T2y.
            path.LH(B2x, T1y, true);
            path.LH(E2x, E2y, true);
            path.LH(B2x, T2y, true);
            path.LH(B2x, B2y, true);
            // The bottom and left sides run in reverse, so they meet T2 before T1. The bottom goes
            // (T2x,B2y), E3, (T1x,B2y), and the left goes (B1x,T2y), E4, (B1x,T1y).
            path.LH(T2x, B2y, true);
            path.LH(E3x, E3y, true);
            path.LH(T1x, B2y, true);
            path.LH(B1x, B2y, true);
            path.LH(B1x, T2y, true);
            path.LH(E4x, E4y, true);
            path.LH(B1x, T1y, true);

            bool isFill = path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD photoPackage = new VKD(path, true, PathFillModeValues.Norm);

            List<VKD> packages = new List<VKD>(1);
            packages.Add(photoPackage);
            return packages;
        }
    }
}
