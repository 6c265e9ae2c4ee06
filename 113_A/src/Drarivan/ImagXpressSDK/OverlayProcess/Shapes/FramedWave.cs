namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    /// <summary>
    /// A closed outline whose top edge rises to a point at (x4, t) between the step points.
    /// </summary>
    internal class FramedWave : GeometryShape
    {
        public FramedWave (GeometryEffectBase effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, GeometryContainerEffect containerEffect) 
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override void InitializeDefaultAdjustmentValues()
        {
            // Adjustment Value List
            Formula.Create(ResB.ShapeString3607, ResB.Const5012);
            Formula.Create(ResB.ShapeString3637, ResB.Const5012);
            Formula.Create(ResB.ShapeString5050, ResB.Const5012);

        }

        protected override System.Collections.Generic.ICollection<GeometryPathEffect> GeneratePathEffects(System.Collections.Generic.ICollection<GeometryElement> textLines)
        {
            // Adjustment Value List
            Formula.Create(ResB.ShapeString5143, ResB.Str9448);
            Formula.Create(ResB.ShapeString5101, ResB.Str9481);
            Formula.Create(ResB.ShapeString5500, ResB.Str29772);
            Formula.Create(ResB.ShapeString3408, ResB.Str5547);
            Formula.Create(ResB.ShapeString3993, ResB.Str14322);
            Formula.Create(ResB.ShapeString3403, ResB.Str12246);
            Formula.Create(ResB.ShapeString10330, ResB.Str5216);
            Formula.Create(ResB.ShapeString4931, ResB.Str29805);
            Formula.Create(ResB.ShapeString4061, ResB.Str14442);
            Formula.Create(ResB.ShapeString3413, ResB.Str29826);
            Formula.Create(ResB.ShapeString4936, ResB.Str29849);
            Formula.Create(ResB.ShapeString4095, ResB.Str5180);
            Formula.Create(ResB.ShapeString3418, ResB.Str14857);
            Formula.Create(ResB.ShapeString29872, ResB.Str17295);
            Formula.Create(ResB.ShapeString4987, ResB.Str29877);
            Formula.Create(ResB.ShapeString29896, ResB.Const17257);

            double l = GetDimensionValueX(ResB.ShapeString3550);
            double r = GetDimensionValueX(ResB.ShapeString3487);
            double t = GetDimensionValueY(ResB.ShapeString3553);
            double b = GetDimensionValueY(ResB.ShapeString3556);
            double x = GetDimensionValueX(ResB.ShapeString3403);
            double x2 = GetDimensionValueX(ResB.ShapeString3413);
            double x4 = GetDimensionValueX(ResB.ShapeString4931);
            double x6 = GetDimensionValueX(ResB.ShapeString4936);
            // x7 is a vertical value despite its name; it is the y of the step edge.
            double x7 = GetDimensionValueY(ResB.ShapeString3408);
            double y1 = GetDimensionValueY(ResB.ShapeString3418);

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            TextRectangle.Left = Formula.Compute(ResB.ShapeString3550);
            // The text area starts below y1 and stops at x6, so it stays clear of the raised top
            // section.
            TextRectangle.Top = Formula.Compute(ResB.ShapeString3418);
            TextRectangle.Right = Width - Formula.Compute(ResB.ShapeString4936);
            TextRectangle.Bottom = Height - Formula.Compute(ResB.ShapeString3556);
            GeometryPathBuilder path = GeometryPathBuilder.Create(Shape.BindingElement, ResB.ShapePath29903);
            path.IsClosed = true;
            path.BeginPath();
            // Traced clockwise from the left side, with the peak at (x4, t) between (x, x7) and
            // (r, x7).
            path.AddMoveToCommand(l, y1, true);
            path.AddLineToCommand(x2, y1, true);
            path.AddLineToCommand(x2, x7, true);
            path.AddLineToCommand(x, x7, true);
            path.AddLineToCommand(x4, t, true);
            path.AddLineToCommand(r, x7, true);
            path.AddLineToCommand(x6, x7, true);
            path.AddLineToCommand(x6, b, true);
            path.AddLineToCommand(l, b, true);
            path.EndPath(ShapeTransform);
            path.CompletePath();
            path.Commit();
            GeometryPathEffect pathEffect = new GeometryPathEffect(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<GeometryPathEffect> effects = new System.Collections.Generic.List<GeometryPathEffect>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
