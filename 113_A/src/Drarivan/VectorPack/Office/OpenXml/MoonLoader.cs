using Drarivan.VectorPack.DataPackets;
using DocumentFormat.OpenXml.Drawing;
using WLD = A.SLD;
using System.Collections.Generic;
using DocumentFormat.OpenXml;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class MoonLoader : GeometryLoader
    {
        public MoonLoader(PathInfo pathGeometry, System.Windows.Media.Transform shapeTransform, AdjustValueList adjustValueList, ITheme theme)
            : base(pathGeometry, shapeTransform, adjustValueList, theme)
        {
        }

        /// <summary>
        /// This value is added before ResolvePath, because the formulas added there may refer to
        /// it.
        /// </summary>
        protected override void InitializeFormulas()
        {
            // add defined values
            Formula.Add(WLD.B(6332), WLD.B(5031));
        }

        /// <summary>
        /// The formulas are added in this order, and each may depend on the ones added before it,
        /// so reordering them can break evaluation.
        /// </summary>
        protected override ICollection<PathPackage> ResolvePath(ICollection<PathSegment> pathParameter)
        {
            // add additional formulas
            Formula.Add(WLD.B(1993), WLD.B(15241));
            Formula.Add(WLD.B(3403), WLD.B(15274));
            Formula.Add(WLD.B(3413), WLD.B(15301));
            Formula.Add(WLD.B(4931), WLD.B(15328));

            // define path variables
            double Bx = GetValueOfPoint(WLD.B(3550));
            double Cx = GetValueOfPoint(WLD.B(3487));
            double Ey = GetValuePerpOfPoint(WLD.B(3553));
            double Fy = GetValuePerpOfPoint(WLD.B(3556));
            double Hx = GetValueOfPoint(WLD.B(3413));

            // add path textRectangle mark
            _textRectangle.Left = Formula.GetValue(WLD.B(3403));
            _textRectangle.Top = Formula.GetValue(WLD.B(4787));
            _textRectangle.Right = Width - Formula.GetValue(WLD.B(4931));
            _textRectangle.Bottom = Height - Formula.GetValue(WLD.B(3556));

            // define path commands
            PathInfo path = PathInfo.Load(Shape.BindingElement, WLD.B(15351));
            path.IsClosed = true;

            // These steps run as a three-point closed outline: MoveTo, two LineTo calls, then
            // Close.
            path.Start();
            path.MoveTo(Bx, Fy, true);
            path.LineTo(Hx, Ey, true);
            path.LineTo(Cx, Fy, true);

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
