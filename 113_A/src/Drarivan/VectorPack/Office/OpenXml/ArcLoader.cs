using Drarivan.VectorPack.DataPackets;
using DocumentFormat.OpenXml.Drawing;
using WLD = A.SLD;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class ArcLoader : GeometryLoader
    {
        public ArcLoader(PathInfo pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, ITheme theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        protected override void InitializeFormulas()
        {
            // add defined values
            Formula.Add(WLD.B(6332), WLD.B(9429));
        }

        protected override ICollection<PathPackage> ResolvePath(ICollection<PathSegment> pathParameter)
        {
            // add additional formulas
            Formula.Add(WLD.B(1993), WLD.B(14761));
            Formula.Add(WLD.B(3403), WLD.B(6414));
            Formula.Add(WLD.B(3413), WLD.B(6443));
            Formula.Add(WLD.B(3418), WLD.B(21122));
            Formula.Add(WLD.B(4598), WLD.B(21141));
            Formula.Add(WLD.B(4626), WLD.B(9709));
            Formula.Add(WLD.B(4682), WLD.B(9728));

            // define path variables
            double Bx = GetValueOfPoint(WLD.B(3550));
            double Cx = GetValueOfPoint(WLD.B(3487));
            double Ey = GetValuePerpOfPoint(WLD.B(3553));
            double Fy = GetValuePerpOfPoint(WLD.B(3556));
            // Hx and Hy come from the same formula, measured along each axis, so the four corner
            // arcs use one inset.
            double Hx = GetValueOfPoint(WLD.B(3403));
            double Hy = GetValuePerpOfPoint(WLD.B(3403));
            double Iy = GetValueOfPoint(WLD.B(3413));
            double Jy = GetValuePerpOfPoint(WLD.B(3418));

            // add path textRectangle mark
            _textRectangle.Left = _textRectangle.Top = Formula.GetValue(WLD.B(4598));
            _textRectangle.Right = Width - Formula.GetValue(WLD.B(4626));
            _textRectangle.Bottom = Height - Formula.GetValue(WLD.B(4682));

            // define path commands
            PathInfo path = PathInfo.Load(Shape.BindingElement, WLD.B(16245));
            path.IsClosed = true;

            path.Start();
            // The path goes round clockwise through four corner arcs joined by straight edges,
            // starting on the left edge.
            path.MoveTo(Bx, Hy, true);
            path.ArcTo(Bx, Ey, Hx, Ey, true);
            path.LineTo(Iy, Ey, true);
            path.ArcTo(Cx, Ey, Cx, Hy, true);
            path.LineTo(Cx, Jy, true);
            path.ArcTo(Cx, Fy, Iy, Fy, true);
            path.LineTo(Hx, Fy, true);
            path.ArcTo(Bx, Fy, Bx, Jy, true);

            // The result is not used; the package is always filled.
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
