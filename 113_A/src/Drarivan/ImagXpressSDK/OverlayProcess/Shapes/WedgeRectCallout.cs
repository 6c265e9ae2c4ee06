namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    /// <summary>
    /// A rectangle callout whose outline comes from the formulas defined below.
    /// </summary>
    internal class WedgeRectCallout : PresetShape
    {
        public WedgeRectCallout(ShapeEffectBase effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, ContainerEffect containerEffect)
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override void InitializeDefaultAdjustmentValues()
        {
            // Default adjustment values, used when the shape gives none.
            Formula.Create(ResB.ShapeString3607, ResB.Const5031);
            Formula.Create(ResB.ShapeString3637, ResB.Const5031);
        }

        protected override System.Collections.Generic.ICollection<PathEffect> GeneratePathEffects(System.Collections.Generic.ICollection<ShapeElement> textLines)
        {
            // Adjustment Value List
            Formula.Create(ResB.ShapeString5059, ResB.Str18698);
            Formula.Create(ResB.ShapeString5143, ResB.Str9896);
            Formula.Create(ResB.ShapeString5101, ResB.Const5106);
            Formula.Create(ResB.ShapeString4027, ResB.Str5216);
            Formula.Create(ResB.ShapeString3408, ResB.Str28018);
            Formula.Create(ResB.ShapeString3993, ResB.Str11123);
            Formula.Create(ResB.ShapeString3403, ResB.Str4134);
            Formula.Create(ResB.ShapeString3413, ResB.Str4226);
            Formula.Create(ResB.ShapeString4095, ResB.Str28039);
            Formula.Create(ResB.ShapeString3418, ResB.Str28066);

            double l = GetDimensionValueX(ResB.ShapeString3550);
            double r = GetDimensionValueX(ResB.ShapeString3487);
            double t = GetDimensionValueY(ResB.ShapeString3553);
            double b = GetDimensionValueY(ResB.ShapeString3556);
            double x1 = GetDimensionValueX(ResB.ShapeString3403);
            double y1 = GetDimensionValueY(ResB.ShapeString3408);
            double x3 = GetDimensionValueX(ResB.ShapeString3413);
            double x5 = GetDimensionValueX(ResB.ShapeString4129);

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            TextRectangle.Left = Formula.Compute(ResB.ShapeString3403);
            TextRectangle.Top = Formula.Compute(ResB.ShapeString3553);
            TextRectangle.Right = Width - Formula.Compute(ResB.ShapeString3413);
            TextRectangle.Bottom = Height - Formula.Compute(ResB.ShapeString3418);

            OfcPathBuilder path = OfcPathBuilder.Create(Shape.BindingElement, ResB.ShapePath28089);
            // The path is closed, so the last point at (x5, b) joins back to the starting point.
            path.IsClosed = true;
            path.BeginPath();
            path.AddMoveToCommand(l, y1, true);
            path.AddLineToCommand(x1, y1, true);
            path.AddLineToCommand(x1, t, true);
            path.AddLineToCommand(x3, t, true);
            path.AddLineToCommand(x3, y1, true);
            path.AddLineToCommand(r, y1, true);
            path.AddLineToCommand(x5, b, true);
            path.EndPath(ShapeTransform);
            path.CompletePath();
            path.Commit();
            // Stroked and filled normally.
            PathEffect pathEffect = new PathEffect(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<PathEffect> effects = new System.Collections.Generic.List<PathEffect>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
