namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    /// <summary>
    /// A closed four-point outline. The top-left corner sits at y1 instead of t, which slants the
    /// top edge.
    /// </summary>
    internal class FramedTunedSquare : PresetShape
    {
        public FramedTunedSquare (ShapeEffectBase effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, ContainerEffect containerEffect) 
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override System.Collections.Generic.ICollection<PathEffect> GeneratePathEffects(System.Collections.Generic.ICollection<ShapeElement> textLines)
        {
            // Formula List
            Formula.Create(ResB.ShapeString3408, ResB.Const18790);

            double y1 = GetDimensionValueY(ResB.ShapeString3408);
            double l = GetDimensionValueX(ResB.ShapeString3550);
            double t = GetDimensionValueY(ResB.ShapeString3553);
            double r = GetDimensionValueX(ResB.ShapeString3487);
            double b = GetDimensionValueY(ResB.ShapeString3556);

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            TextRectangle.Left = Formula.Compute(ResB.ShapeString3550);
            TextRectangle.Top = Formula.Compute(ResB.ShapeString21178);
            TextRectangle.Right = Width - Formula.Compute(ResB.ShapeString3487);
            TextRectangle.Bottom = Height - Formula.Compute(ResB.ShapeString3556);
            OfcPathBuilder path = OfcPathBuilder.Create(Shape.BindingElement, ResB.ShapePath29364);
            // Closing the path joins (l, b) back up to (l, y1).
            path.IsClosed = true;
            path.BeginPath();
            path.AddMoveToCommand(l, y1, true);
            path.AddLineToCommand(r, t, true);
            path.AddLineToCommand(r, b, true);
            path.AddLineToCommand(l, b, true);
            path.EndPath(ShapeTransform);
            path.CompletePath();
            path.Commit();
            PathEffect pathEffect = new PathEffect(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<PathEffect> effects = new System.Collections.Generic.List<PathEffect>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
