namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    /// <summary>
    /// Split into a closed fill path and a separate stroke path, so lines inside the fill can be
    /// drawn without filling them.
    /// </summary>
    internal class Cylinder : GeometryShape
    {
        public Cylinder(GeometryEffectBase effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, GeometryContainerEffect containerEffect)
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override System.Collections.Generic.ICollection<GeometryPathEffect> GeneratePathEffects(System.Collections.Generic.ICollection<GeometryElement> textLines)
        {
            // Formula List
            Formula.Create(ResB.ShapeString29662, ResB.Str23326);
            Formula.Create(ResB.ShapeString3418, ResB.Str29667);
            Formula.Create(ResB.ShapeString4682, ResB.Str23309);
            // The returned value is discarded.
            GetDimensionValueY(ResB.ShapeString29662);

            double l = GetDimensionValueX(ResB.ShapeString3550);
            double r = GetDimensionValueX(ResB.ShapeString3487);
            double y1 = GetDimensionValueY(ResB.ShapeString21796);
            double y2 = GetDimensionValueY(ResB.ShapeString3418);
            double xMid = GetDimensionValueX(ResB.ShapeString4129);
            double radiusX = Formula.Compute(ResB.ShapeString4792);
            double radiusY = Formula.Compute(ResB.ShapeString21796);
            double rotation = GetRotationAngle();

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            TextRectangle.Left = Formula.Compute(ResB.ShapeString3550);
            TextRectangle.Top = Formula.Compute(ResB.ShapeString21178);
            TextRectangle.Right = Width - Formula.Compute(ResB.ShapeString3487);
            TextRectangle.Bottom = Height - Formula.Compute(ResB.ShapeString4682);

            GeometryPathBuilder fillPath = GeometryPathBuilder.Create(Shape.BindingElement, ResB.ShapePath29686);
            fillPath.IsClosed = true;
            fillPath.BeginPath();
            fillPath.AddMoveToCommand(l, y1, true);
            // Each ellipse is drawn as two half arcs meeting at xMid. The sweep direction flips
            // between the halves and follows IsCounterClockWise.
            fillPath.AddArcCommand(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y1, true);
            fillPath.AddArcCommand(radiusX, radiusY, rotation, false, IsCounterClockWise, r, y1, true);
            fillPath.AddLineToCommand(r, y2, true);
            fillPath.AddArcCommand(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y2, true);
            fillPath.AddArcCommand(radiusX, radiusY, rotation, false, IsCounterClockWise, l, y2, true);
            fillPath.EndPath(ShapeTransform);
            fillPath.CompletePath();
            fillPath.Commit();

            // The stroke path draws the top ellipse as a full loop, with the right half at y1
            // coming back from r to l, then the sides, then only one direction of the bottom arcs,
            // so the hidden back edge is not drawn.
            GeometryPathBuilder strokePath = GeometryPathBuilder.Create(Shape.BindingElement, ResB.ShapePath29729);
            strokePath.BeginPath();
            strokePath.AddMoveToCommand(l, y1, true);
            strokePath.AddArcCommand(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y1, true);
            strokePath.AddArcCommand(radiusX, radiusY, rotation, false, IsCounterClockWise, r, y1, true);
            strokePath.AddLineToCommand(r, y2, true);
            // The move breaks the subpath so the left side is drawn without joining it to the
            // right side.
            strokePath.AddMoveToCommand(l, y1, true);
            strokePath.AddLineToCommand(l, y2, true);
            strokePath.AddArcCommand(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y2, true);
            strokePath.AddArcCommand(radiusX, radiusY, rotation, false, IsCounterClockWise, r, y2, true);
            strokePath.EndPath(ShapeTransform);
            strokePath.CompletePath();
            strokePath.Commit();

            // The fill path is not stroked and the stroke path is not filled. The fill is added
            // first so the stroke draws over it.
            GeometryPathEffect fillEffect = new GeometryPathEffect(fillPath, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            GeometryPathEffect strokeEffect = new GeometryPathEffect(strokePath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
            System.Collections.Generic.List<GeometryPathEffect> effects = new System.Collections.Generic.List<GeometryPathEffect>(2);
            effects.Add(fillEffect);
            effects.Add(strokeEffect);
            return effects;
        }
    }
}
