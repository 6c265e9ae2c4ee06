namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    /// <summary>
    /// An open curve from the top left to the bottom right, built from two cubic Beziers that meet
    /// at (x2, y2).
    /// </summary>
    internal class DoubleWave : PresetShape
    {
        public DoubleWave (ShapeEffectBase effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, ContainerEffect containerEffect) 
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override void InitializeDefaultAdjustmentValues()
        {
            // Adjustment Value List
            Formula.Create(ResB.ShapeString3607, ResB.Const5031);

        }

        protected override System.Collections.Generic.ICollection<PathEffect> GeneratePathEffects(System.Collections.Generic.ICollection<ShapeElement> textLines)
        {
            // Formula List
            Formula.Create(ResB.ShapeString3413, ResB.Str3676);
            Formula.Create(ResB.ShapeString3403, ResB.Str23411);
            Formula.Create(ResB.ShapeString4931, ResB.Str23430);
            Formula.Create(ResB.ShapeString4987, ResB.Str4770);

            double l = GetDimensionValueX(ResB.ShapeString3550);
            double r = GetDimensionValueX(ResB.ShapeString3487);
            double t = GetDimensionValueY(ResB.ShapeString3553);
            double b = GetDimensionValueY(ResB.ShapeString3556);
            double y2 = GetDimensionValueY(ResB.ShapeString4787);
            double y3 = GetDimensionValueY(ResB.ShapeString4799);
            double x1 = GetDimensionValueX(ResB.ShapeString3403);
            double x2 = GetDimensionValueX(ResB.ShapeString3413);
            double x4 = GetDimensionValueX(ResB.ShapeString4931);
            double y4 = GetDimensionValueY(ResB.ShapeString4987);

            OfcPathBuilder path = OfcPathBuilder.Create(Shape.BindingElement, ResB.ShapePath23449);
            path.BeginPath();
            path.AddMoveToCommand(l, t, true);
            path.AddCubicBezier(x1, t, x2, y3, x2, y2, true);
            path.AddCubicBezier(x2, y4, x4, b, r, b, true);
            // The result of EndPath is not used here.
            bool done = path.EndPath(ShapeTransform);
            path.CompletePath();
            path.Commit();
            // get the line connection points
            System.Windows.Point p1 = new System.Windows.Point(l, t);
            // The arrowhead direction at each end is taken from the end point and the join point
            // of the two curves.
            System.Windows.Point p2 = new System.Windows.Point(x2, y2);

            ShapeElement line = HeadEndFromPoints(p1, p2);
            if (line != null)
            {
                textLines.Add(line);
            }
            line = TailEndFromPoints(p2, new System.Windows.Point(r, b));
            if (line != null)
            {
                textLines.Add(line);
            }
            // Stroke only, because the curve is open.
            PathEffect pathEffect = new PathEffect(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
            System.Collections.Generic.List<PathEffect> effects = new System.Collections.Generic.List<PathEffect>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
