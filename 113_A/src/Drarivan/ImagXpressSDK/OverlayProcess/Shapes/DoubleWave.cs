/*
 * Builds one open, unfilled path for a double wave. It starts at the top-left corner (l, t) and
 * reaches (x2, y2) through the points (x1, t) and (x2, y3). From there it reaches the bottom-right
 * corner (r, b) through (x2, y4) and (x4, b). After the path is finished, line-end elements are
 * requested for the pair at each end, and each non-null one is appended to textLines. S adds one
 * Formula.D call of its own.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class DoubleWave : OQC
    {
        public DoubleWave (ESC effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD containerEffect) 
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override void S()
        {
            // Adjustment Value List
            Formula.D(WLD.B(3607), WLD.B(5031));

        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> textLines)
        {
            // Formula List
            Formula.D(WLD.B(3413), WLD.B(3676));
            Formula.D(WLD.B(3403), WLD.B(23411));
            Formula.D(WLD.B(4931), WLD.B(23430));
            Formula.D(WLD.B(4987), WLD.B(4770));

            double l = V(WLD.B(3550));
            double r = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double y2 = W(WLD.B(4787));
            double y3 = W(WLD.B(4799));
            double x1 = V(WLD.B(3403));
            double x2 = V(WLD.B(3413));
            double x4 = V(WLD.B(4931));
            double y4 = W(WLD.B(4987));

            YUC path = YUC.AG(Shape.BindingElement, WLD.B(23449));
            path.IH();
            path.CE(l, t, true);
            // Each MH call takes three points, and the last one becomes the path's current
            // position.
            path.MH(x1, t, x2, y3, x2, y2, true);
            path.MH(x2, y4, x4, b, r, b, true);
            bool done = path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            // get the line connection points
            System.Windows.Point p1 = new System.Windows.Point(l, t);
            // The arrowhead direction at each end is taken from the end point and its nearest
            // control point, so it follows the curve there.
            System.Windows.Point p2 = new System.Windows.Point(x1, t);

            OPC line = BB(p1, p2);
            if (line != null)
            {
                textLines.Add(line);
            }
            // The first request passes the end point before its neighbour, as (l, t) then (x1, t).
            // This one passes the neighbour first, as (x4, b) then (r, b).
            line = CB(new System.Windows.Point(x4, b), new System.Windows.Point(r, b));
            if (line != null)
            {
                textLines.Add(line);
            }
            // PathFillModeValues.None keeps the wave unfilled, and it is returned as the only
            // effect.
            VKD pathEffect = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
            System.Collections.Generic.List<VKD> effects = new System.Collections.Generic.List<VKD>(1);
            effects.Add(pathEffect);
            return effects;
        }
    }
}
