using Drarivan.VectorPack.DataPackets;
using DocumentFormat.OpenXml.Drawing;
using WLD = A.SLD;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class TextBoxLoader : GeometryLoader
    {
        public TextBoxLoader(PathInfo pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, ITheme theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        protected override void InitializeFormulas()
        {
            // add defined adjust handle values
            Formula.Add(WLD.B(3607), WLD.B(3616));
            Formula.Add(WLD.B(3637), WLD.B(3646));
        }

        protected override ICollection<PathPackage> ResolvePath(ICollection<PathSegment> pathParameter)
        {
            // add additional formulas
            Formula.Add(WLD.B(3665), WLD.B(3676));
            Formula.Add(WLD.B(3709), WLD.B(3720));
            Formula.Add(WLD.B(3753), WLD.B(3762));
            Formula.Add(WLD.B(3789), WLD.B(3798));
            Formula.Add(WLD.B(6481), WLD.B(26583));
            Formula.Add(WLD.B(5693), WLD.B(26608));
            Formula.Add(WLD.B(11246), WLD.B(11251));
            Formula.Add(WLD.B(11276), WLD.B(11283));
            Formula.Add(WLD.B(11302), WLD.B(11309));
            Formula.Add(WLD.B(11322), WLD.B(11327));
            Formula.Add(WLD.B(11352), WLD.B(11359));
            Formula.Add(WLD.B(11384), WLD.B(11391));
            Formula.Add(WLD.B(3403), WLD.B(11418));
            Formula.Add(WLD.B(3413), WLD.B(11441));
            Formula.Add(WLD.B(11464), WLD.B(11471));
            Formula.Add(WLD.B(11496), WLD.B(11503));
            Formula.Add(WLD.B(3408), WLD.B(11530));
            Formula.Add(WLD.B(3418), WLD.B(11553));
            Formula.Add(WLD.B(11576), WLD.B(11581));
            Formula.Add(WLD.B(11612), WLD.B(11617));
            Formula.Add(WLD.B(11638), WLD.B(11643));
            Formula.Add(WLD.B(11676), WLD.B(11681));
            Formula.Add(WLD.B(11704), WLD.B(11709));
            Formula.Add(WLD.B(11740), WLD.B(11745));
            Formula.Add(WLD.B(11766), WLD.B(11771));
            Formula.Add(WLD.B(11804), WLD.B(11809));
            Formula.Add(WLD.B(11832), WLD.B(11837));
            Formula.Add(WLD.B(11870), WLD.B(11875));
            Formula.Add(WLD.B(11898), WLD.B(11903));
            Formula.Add(WLD.B(11934), WLD.B(11939));
            Formula.Add(WLD.B(11960), WLD.B(11965));
            Formula.Add(WLD.B(11998), WLD.B(12003));
            Formula.Add(WLD.B(12026), WLD.B(12031));
            Formula.Add(WLD.B(12062), WLD.B(12067));

            // define path variables
            double B1x = GetValueOfPoint(WLD.B(3550));
            double B1y = GetValuePerpOfPoint(WLD.B(3553));
            double B2x = GetValueOfPoint(WLD.B(3487));
            double B2y = GetValuePerpOfPoint(WLD.B(3556));
            double T1x = GetValueOfPoint(WLD.B(3403));
            double T1y = GetValuePerpOfPoint(WLD.B(3408));
            double E1x = GetValueOfPoint(WLD.B(11676));
            double E1y = GetValuePerpOfPoint(WLD.B(11934));
            double T2x = GetValueOfPoint(WLD.B(3413));
            double T2y = GetValuePerpOfPoint(WLD.B(3418));
            double E2x = GetValueOfPoint(WLD.B(11740));
            double E2y = GetValuePerpOfPoint(WLD.B(11998));
            double E3x = GetValueOfPoint(WLD.B(11804));
            double E3y = GetValuePerpOfPoint(WLD.B(12062));
            double E4x = GetValueOfPoint(WLD.B(11612));
            double E4y = GetValuePerpOfPoint(WLD.B(11870));

            // define path commands
            PathInfo path = PathInfo.Load(Shape.BindingElement, WLD.B(26633));
            path.IsClosed = true;

            path.Start();
            // The 16 points trace the rectangle, with a wedge pushed out from each side between
            // its T1 and T2 points: top, right, bottom, then left.
            path.MoveTo(B1x, B1y, true);
            path.LineTo(T1x, B1y, true);
            path.LineTo(E1x, E1y, true);
            path.LineTo(T2x, B1y, true);
            path.LineTo(B2x, B1y, true);
            path.LineTo(B2x, T1y, true);
            path.LineTo(E2x, E2y, true);
            path.LineTo(B2x, T2y, true);
            path.LineTo(B2x, B2y, true);
            path.LineTo(T2x, B2y, true);
            path.LineTo(E3x, E3y, true);
            path.LineTo(T1x, B2y, true);
            path.LineTo(B1x, B2y, true);
            path.LineTo(B1x, T2y, true);
            path.LineTo(E4x, E4y, true);
            // The last point stays on the left edge, and IsClosed joins it back to the start.
            path.LineTo(B1x, E4y, true);

            // The return value is not used; the fill does not depend on it.
            bool isFill = path.CalculatePath(ShapeTransform);
            path.Close();
            path.End();

            PathPackage photoPackage = new PathPackage(path, true, PathFillModeValues.Norm);

            List<PathPackage> packages = new List<PathPackage>(1);
            packages.Add(photoPackage);
            return packages;
        }
    }
}
