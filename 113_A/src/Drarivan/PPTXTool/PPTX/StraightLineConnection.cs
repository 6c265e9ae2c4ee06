/*
 * Builds a straight connector: one path from (StartX, StartY) to (EndX, EndY) is moved by
 * ShapeTransform, run through the two finishing calls, and returned with fill mode None. When the
 * caller supplies a collection, any line-end decorations built from the untransformed endpoints
 * are added to it.
 */
using System.Collections.Generic;
using DOFDS = DocumentFormat.OpenXml.Drawing;
namespace Drarivan.PPTXTool.PPTX
{
    internal class StraightLineConnection : GeometryShape
    {
        public StraightLineConnection(ShapeElement grfCtx, System.Windows.Media.Transform transform, DOFDS.AdjustValueList avl
            , ICalculationHierarchy calc)
            : base(grfCtx, transform, avl, calc)
        {
        }


        protected override ICollection<DrawingMeta> CalcPreStageRetGeometryData(ICollection<RetMeta> geoArray)
        {
            PathGeometryBinding geo_1 = PathGeometryBinding.CreateGeometry(this.Shape.BindingElement, "NoName");
            geo_1.BeginPath();
            geo_1.MoveAbsolute(StartX, StartY, true);
            geo_1.LineAbsolute(EndX, EndY, true);

            geo_1.TransformToNewPosition(ShapeTransform);

            geo_1.FrenetTransform();
            geo_1.ComputeNewBoundingBox();

            // A null geoArray skips the line ends entirely, and a null result from either builder
            // is simply not added.
            if (geoArray != null)
            {
                System.Windows.Point dir_1 = new System.Windows.Point(StartX, StartY);
                System.Windows.Point sec_1 = new System.Windows.Point(EndX, EndY);

                RetMeta preShape = CreateLineHeadTail(dir_1, sec_1);
                if (preShape != null)
                    geoArray.Add(preShape);

                preShape = CreateLineHeadHead(dir_1, sec_1);
                if (preShape != null)
                    geoArray.Add(preShape);
            }

            // Fill mode None because an open two-point path encloses no area to fill.
            DrawingMeta rtGeo_1 = new DrawingMeta(geo_1
                , true, DOFDS.PathFillModeValues.None);

            List<DrawingMeta> geoLst = new List<DrawingMeta>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }
}
