/*
 * Draws an accent as one straight segment from the shape's end point (EndX, EndY) to its start
 * point (StartX, StartY). The path is built in the order begin, move, line, end with
 * ShapeTransform, complete, commit. It is then returned as the only path effect, with
 * PathFillModeValues.None so it has no fill. Line-end elements built from the same two points are
 * appended to the caller's textLines collection.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class Accent : PresetShape
    {
        public Accent (ShapeEffectBase effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, ContainerEffect containerEffect) 
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override System.Collections.Generic.ICollection<PathEffect> GeneratePathEffects(System.Collections.Generic.ICollection<ShapeElement> textLines)
        {
            OfcPathBuilder path = OfcPathBuilder.Create(Shape.BindingElement, ResB.ShapePath29242);
            path.BeginPath();
            path.AddMoveToCommand(EndX, EndY, true);
            path.AddLineToCommand(StartX, StartY, true);
            path.EndPath(ShapeTransform);
            path.CompletePath();
            path.Commit();
            // get the line connection points
            System.Windows.Point p2 = new System.Windows.Point(EndX, EndY);
            System.Windows.Point p1 = new System.Windows.Point(StartX, StartY);
            // Both the head and the tail request take the end point first and the start point
            // second. A null result is skipped, so textLines gains zero, one or two elements.
            ShapeElement line = HeadEndFromPoints(p2, p1);
            if (line != null)
            {
                textLines.Add(line);
            }
            line = TailEndFromPoints(p2, p1);
            if (line != null)
            {
                textLines.Add(line);
            }
            PathEffect pathEffect = new PathEffect(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
            System.Collections.Generic.List<PathEffect> pathEffects = new System.Collections.Generic.List<PathEffect>(1);
            pathEffects.Add(pathEffect);
            return pathEffects;
        }
    }
}
