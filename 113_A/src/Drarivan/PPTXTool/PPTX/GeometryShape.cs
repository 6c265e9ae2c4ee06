using System.Collections.Generic;
using System.Windows.Media;
using DOFDS = DocumentFormat.OpenXml.Drawing;

namespace Drarivan.PPTXTool.PPTX
{
    #region VectorShape
    /// <summary>
    /// Represents a horizontally lying cylinder.
    /// </summary>
    internal class HorizontalCylinderShape : VectorShape
    {
        public HorizontalCylinderShape(VectorShapeElement grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , IVectorCalculation calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        /// <summary>
        /// Guide formulas must be created before any guide or FindValue lookup reads them.
        /// </summary>
        protected override ICollection<VectorDrawingMeta> CalcPreStageRetGeometryData(ICollection<VectorRetMeta> preStage)
        {
            Formula.Create(StringResources.Get(3413), StringResources.Get(14982));
            Formula.Create(StringResources.Get(14999), StringResources.Get(15004));
            Formula.Create(StringResources.Get(15029), StringResources.Get(15034));

            double top = VerticalGuide(StringResources.Get(3553));
            double bottom = VerticalGuide(StringResources.Get(3556));
            double left = HorizontalGuide(StringResources.Get(14999));
            double radiusX = Formula.FindValue(StringResources.Get(14999));
            double radiusY = Formula.FindValue(StringResources.Get(15029));
            double rotation = ArcRotation();
            double right = EndX - radiusX;

            TextArea.Left = Formula.FindValue(StringResources.Get(3550));
            TextArea.Top = Formula.FindValue(StringResources.Get(3553));
            TextArea.Right = Width - Formula.FindValue(StringResources.Get(3413));
            TextArea.Bottom = Height - Formula.FindValue(StringResources.Get(3556));

            // The closed body is filled normally; the second path is stroke only and draws the
            // visible end arc on the right.
            VectorPathGeometry geo_1 = VectorPathGeometry.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15059));
            geo_1.IsClosed = true;
            geo_1.BeginPath();
            geo_1.MoveAbsolute(left, top, true);
            geo_1.LineAbsolute(right, top, true);
            geo_1.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, right, bottom, true);
            geo_1.LineAbsolute(left, bottom, true);
            geo_1.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, left, top, true);
            geo_1.TransformToNewPosition(ShapeTransform);
            geo_1.FrenetTransform();
            geo_1.ComputeNewBoundingBox();

            VectorPathGeometry geo_2 = VectorPathGeometry.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15104));
            geo_2.BeginPath();
            geo_2.MoveAbsolute(right, bottom, true);
            geo_2.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, right, top, true);
            geo_2.TransformToNewPosition(ShapeTransform);
            geo_2.FrenetTransform();
            geo_2.ComputeNewBoundingBox();

            VectorDrawingMeta rtGeo_1 = new VectorDrawingMeta(geo_1, true, DOFDS.PathFillModeValues.Norm);
            VectorDrawingMeta rtGeo_2 = new VectorDrawingMeta(geo_2, true, DOFDS.PathFillModeValues.None);
            List<VectorDrawingMeta> geoLst = new List<VectorDrawingMeta>(2);
            geoLst.Add(rtGeo_1);
            geoLst.Add(rtGeo_2);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents a diamond.
    /// </summary>
    internal class DiamondShape : VectorShape
    {
        public DiamondShape(VectorShapeElement grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , IVectorCalculation calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        /// <summary>
        /// Guides must be defined before the coordinates below are read.
        /// </summary>
        protected override ICollection<VectorDrawingMeta> CalcPreStageRetGeometryData(ICollection<VectorRetMeta> preStage)
        {
            Formula.Create(StringResources.Get(4626), StringResources.Get(4753));
            Formula.Create(StringResources.Get(4682), StringResources.Get(4770));

            double left = HorizontalGuide(StringResources.Get(3550));
            double right = HorizontalGuide(StringResources.Get(3487));
            double top = VerticalGuide(StringResources.Get(3553));
            double bottom = VerticalGuide(StringResources.Get(3556));
            double midX = HorizontalGuide(StringResources.Get(4710));
            double midY = VerticalGuide(StringResources.Get(4717));

            TextArea.Left = Formula.FindValue(StringResources.Get(4792));
            TextArea.Top = Formula.FindValue(StringResources.Get(4799));
            TextArea.Right = Width - Formula.FindValue(StringResources.Get(4626));
            TextArea.Bottom = Height - Formula.FindValue(StringResources.Get(4682));

            // The four corners are the midpoints of the box edges; IsClosed supplies the final
            // edge back to the start.
            VectorPathGeometry geo_1 = VectorPathGeometry.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15149));
            geo_1.IsClosed = true;
            geo_1.BeginPath();
            geo_1.MoveAbsolute(left, midY, true);
            geo_1.LineAbsolute(midX, top, true);
            geo_1.LineAbsolute(right, midY, true);
            geo_1.LineAbsolute(midX, bottom, true);
            geo_1.TransformToNewPosition(ShapeTransform);
            geo_1.FrenetTransform();
            geo_1.ComputeNewBoundingBox();

            VectorDrawingMeta rtGeo_1 = new VectorDrawingMeta(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<VectorDrawingMeta> geoLst = new List<VectorDrawingMeta>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }
    #endregion

    #region GeometryShape
    /// <summary>
    /// Represents a triangle with an adjustable apex.
    /// </summary>
    internal class TriangleShape : GeometryShape
    {
        public TriangleShape(ShapeElement grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , ICalculationHierarchy calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        /// <summary>
        /// Registers the adjustment default before the shape guides are computed from it.
        /// </summary>
        protected override void ApplyGuideValueList()
        {
            Formula.Create(StringResources.Get(6332), StringResources.Get(5031));
        }

        protected override ICollection<DrawingMeta> CalcPreStageRetGeometryData(ICollection<RetMeta> preStage)
        {
            Formula.Create(StringResources.Get(1993), StringResources.Get(15241));
            Formula.Create(StringResources.Get(3403), StringResources.Get(15274));
            Formula.Create(StringResources.Get(3413), StringResources.Get(15301));
            Formula.Create(StringResources.Get(4931), StringResources.Get(15328));

            double left = HorizontalGuide(StringResources.Get(3550));
            double right = HorizontalGuide(StringResources.Get(3487));
            double top = VerticalGuide(StringResources.Get(3553));
            double bottom = VerticalGuide(StringResources.Get(3556));
            // The apex x comes from the adjustable guide, so the top vertex can move along the top
            // edge.
            double apexX = HorizontalGuide(StringResources.Get(3413));

            TextArea.Left = Formula.FindValue(StringResources.Get(3403));
            TextArea.Top = Formula.FindValue(StringResources.Get(4787));
            TextArea.Right = Width - Formula.FindValue(StringResources.Get(4931));
            TextArea.Bottom = Height - Formula.FindValue(StringResources.Get(3556));

            PathGeometryBinding geo_1 = PathGeometryBinding.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15351));
            geo_1.IsClosed = true;
            geo_1.BeginPath();
            geo_1.MoveAbsolute(left, bottom, true);
            geo_1.LineAbsolute(apexX, top, true);
            geo_1.LineAbsolute(right, bottom, true);
            geo_1.TransformToNewPosition(ShapeTransform);
            geo_1.FrenetTransform();
            geo_1.ComputeNewBoundingBox();

            DrawingMeta rtGeo_1 = new DrawingMeta(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<DrawingMeta> geoLst = new List<DrawingMeta>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents a rectangle.
    /// </summary>
    internal class RectangleShape : GeometryShape
    {
        public RectangleShape(ShapeElement grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , ICalculationHierarchy calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        /// <summary>
        /// Uses the raw start and end points with no guides, so the text area is left unchanged.
        /// </summary>
        protected override ICollection<DrawingMeta> CalcPreStageRetGeometryData(ICollection<RetMeta> preStage)
        {
            PathGeometryBinding geo_1 = PathGeometryBinding.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15368));
            geo_1.IsClosed = true;
            geo_1.BeginPath();
            geo_1.MoveAbsolute(StartX, StartY, true);
            geo_1.LineAbsolute(EndX, StartY, true);
            geo_1.LineAbsolute(EndX, EndY, true);
            geo_1.LineAbsolute(StartX, EndY, true);
            geo_1.TransformToNewPosition(ShapeTransform);
            geo_1.FrenetTransform();
            geo_1.ComputeNewBoundingBox();

            DrawingMeta rtGeo_1 = new DrawingMeta(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<DrawingMeta> geoLst = new List<DrawingMeta>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents a hexagon.
    /// </summary>
    internal class HexagonShape : GeometryShape
    {
        public HexagonShape(ShapeElement grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , ICalculationHierarchy calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        protected override ICollection<DrawingMeta> CalcPreStageRetGeometryData(ICollection<RetMeta> preStage)
        {
            // The guides defining the slanted side positions must exist before they are read
            // below.
            Formula.Create(StringResources.Get(3413), StringResources.Get(3533));
            Formula.Create(StringResources.Get(3403), StringResources.Get(15396));
            Formula.Create(StringResources.Get(4931), StringResources.Get(15415));
            Formula.Create(StringResources.Get(3408), StringResources.Get(15434));

            double left = HorizontalGuide(StringResources.Get(3550));
            double right = HorizontalGuide(StringResources.Get(3487));
            double top = VerticalGuide(StringResources.Get(3553));
            double bottom = VerticalGuide(StringResources.Get(3556));
            double x1 = HorizontalGuide(StringResources.Get(3403));
            double x2 = HorizontalGuide(StringResources.Get(4931));
            double midY = VerticalGuide(StringResources.Get(3408));

            TextArea.Left = Formula.FindValue(StringResources.Get(3559));
            TextArea.Top = Formula.FindValue(StringResources.Get(3553));
            TextArea.Right = Width - Formula.FindValue(StringResources.Get(3413));
            TextArea.Bottom = Height - Formula.FindValue(StringResources.Get(3556));

            PathGeometryBinding geo_1 = PathGeometryBinding.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15453));
            geo_1.IsClosed = true;
            geo_1.BeginPath();
            geo_1.MoveAbsolute(left, midY, true);
            geo_1.LineAbsolute(x1, top, true);
            geo_1.LineAbsolute(x2, top, true);
            geo_1.LineAbsolute(right, midY, true);
            geo_1.LineAbsolute(x2, bottom, true);
            geo_1.LineAbsolute(x1, bottom, true);
            geo_1.TransformToNewPosition(ShapeTransform);
            geo_1.FrenetTransform();
            geo_1.ComputeNewBoundingBox();

            DrawingMeta rtGeo_1 = new DrawingMeta(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<DrawingMeta> geoLst = new List<DrawingMeta>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents an upright cylinder.
    /// </summary>
    internal class CanShape : GeometryShape
    {
        public CanShape(ShapeElement grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , ICalculationHierarchy calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        /// <summary>
        /// Sets the default adjustment that controls the height of the end ellipses.
        /// </summary>
        protected override void ApplyGuideValueList()
        {
            Formula.Create(StringResources.Get(6332), StringResources.Get(5012));
        }

        protected override ICollection<DrawingMeta> CalcPreStageRetGeometryData(ICollection<RetMeta> preStage)
        {
            Formula.Create(StringResources.Get(6339), StringResources.Get(5074));
            Formula.Create(StringResources.Get(1993), StringResources.Get(6381));
            Formula.Create(StringResources.Get(3408), StringResources.Get(15494));
            Formula.Create(StringResources.Get(3418), StringResources.Get(15523));
            Formula.Create(StringResources.Get(4987), StringResources.Get(10634));

            double left = HorizontalGuide(StringResources.Get(3550));
            double right = HorizontalGuide(StringResources.Get(3487));
            double radiusX = Formula.FindValue(StringResources.Get(4710));
            double radiusY = Formula.FindValue(StringResources.Get(3408));
            double topY = VerticalGuide(StringResources.Get(3408));
            double bottomY = VerticalGuide(StringResources.Get(4987));
            // The result is discarded; the call is kept only for whatever it evaluates in the
            // formula set.
            Formula.FindValue(StringResources.Get(15544));
            double rotation = ArcRotation();

            TextArea.Left = Formula.FindValue(StringResources.Get(3550));
            TextArea.Top = Formula.FindValue(StringResources.Get(3418));
            TextArea.Right = Width - Formula.FindValue(StringResources.Get(3487));
            TextArea.Bottom = Height - Formula.FindValue(StringResources.Get(4987));

            // Three passes: the body filled without stroke, the top ellipse filled lighter without
            // stroke, and an unfilled outline that draws every edge once on top.
            PathGeometryBinding geo_1 = PathGeometryBinding.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15551));
            geo_1.IsClosed = true;
            geo_1.BeginPath();
            geo_1.MoveAbsolute(left, topY, true);
            geo_1.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, right, topY, true);
            geo_1.LineAbsolute(right, bottomY, true);
            geo_1.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, left, bottomY, true);
            geo_1.TransformToNewPosition(ShapeTransform);
            geo_1.FrenetTransform();
            geo_1.ComputeNewBoundingBox();

            PathGeometryBinding geo_2 = PathGeometryBinding.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15560));
            geo_2.IsClosed = true;
            geo_2.BeginPath();
            geo_2.MoveAbsolute(left, topY, true);
            geo_2.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, right, topY, true);
            geo_2.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, left, topY, true);
            geo_2.TransformToNewPosition(ShapeTransform);
            geo_2.FrenetTransform();
            geo_2.ComputeNewBoundingBox();

            PathGeometryBinding geo_3 = PathGeometryBinding.CreateGeometry(this.Shape.BindingElement, StringResources.Get(15569));
            geo_3.BeginPath();
            geo_3.MoveAbsolute(right, topY, true);
            geo_3.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, left, topY, true);
            geo_3.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, right, topY, true);
            geo_3.LineAbsolute(right, bottomY, true);
            geo_3.ArcAbsolute(radiusX, radiusY, rotation, false, IsCounterClockWise, left, bottomY, true);
            geo_3.LineAbsolute(left, topY, true);
            geo_3.TransformToNewPosition(ShapeTransform);
            geo_3.FrenetTransform();
            geo_3.ComputeNewBoundingBox();

            // Order matters: the outline is last so it is drawn over both fills.
            DrawingMeta rtGeo_1 = new DrawingMeta(geo_1, false, DOFDS.PathFillModeValues.Norm);
            DrawingMeta rtGeo_2 = new DrawingMeta(geo_2, false, DOFDS.PathFillModeValues.Lighten);
            DrawingMeta rtGeo_3 = new DrawingMeta(geo_3, true, DOFDS.PathFillModeValues.None);
            List<DrawingMeta> geoLst = new List<DrawingMeta>(3);
            geoLst.Add(rtGeo_1);
            geoLst.Add(rtGeo_2);
            geoLst.Add(rtGeo_3);
            return geoLst;
        }
    }
    #endregion
}
