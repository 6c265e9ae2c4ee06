using Drarivan.VectorPack.DataPackets;
using DocumentFormat.OpenXml.Drawing;
using WLD = A.SLD;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class WedgeEllipseCalloutLoader : GeometryLoader
    {
        public WedgeEllipseCalloutLoader(PathInfo pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, ITheme theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        protected override ICollection<PathPackage> ResolvePath(ICollection<PathSegment> pathParameter)
        {
            // add additional formulas
            Formula.Add(WLD.B(4598), WLD.B(26666));
            Formula.Add(WLD.B(4626), WLD.B(26697));
            Formula.Add(WLD.B(4654), WLD.B(26730));
            Formula.Add(WLD.B(4682), WLD.B(26761));
            Formula.Add(WLD.B(3403), WLD.B(26794));
            Formula.Add(WLD.B(3413), WLD.B(26825));
            Formula.Add(WLD.B(5273), WLD.B(18955));

            // The angle is read after the formulas are added, because it may depend on them.
            double A = GetAngleOfPoint();

            // define path variables
            double Ey = GetValuePerpOfPoint(WLD.B(3553));
            double Fy = GetValuePerpOfPoint(WLD.B(3556));
            double Hx = GetValueOfPoint(WLD.B(3403));
            double Jx = GetValueOfPoint(WLD.B(3413));
            // Hau and Jau are formula values, not points, and serve as the arc radii for both half
            // arcs.
            double Hau = Formula.GetValue(WLD.B(3403));
            double Jau = Formula.GetValue(WLD.B(5273));

            // add path textRectangle mark
            _textRectangle.Left = Formula.GetValue(WLD.B(4598));
            _textRectangle.Top = Formula.GetValue(WLD.B(4654));
            _textRectangle.Right = Width - Formula.GetValue(WLD.B(4626));
            _textRectangle.Bottom = Height - Formula.GetValue(WLD.B(4682));

            // define path commands
            PathInfo path = PathInfo.Load(Shape.BindingElement, WLD.B(26858));
            path.IsClosed = true;

            path.Start();
            path.MoveTo(Hx, Ey, true);
            path.LineTo(Jx, Ey, true);
            // Each arc joins the ends of the straight segments: first on the right side from Ey to
            // Fy, then on the left back to the start.
            path.ArcTo(Hau, Jau, A, false, IsCounterClockWise, Jx, Fy, true);
            path.LineTo(Hx, Fy, true);
            path.ArcTo(Hau, Jau, A, false, IsCounterClockWise, Hx, Ey, true);

            path.CalculatePath(ShapeTransform);
            path.Close();
            path.End();

            PathPackage photoPackage = new PathPackage(path, true, PathFillModeValues.Norm);

            List<PathPackage> packages = new List<PathPackage>(1);
            packages.Add(photoPackage);
            return packages;
        }
    }
}
