using System.Collections.Generic;
using A;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// Draws a five-sided arrow shape.
    /// </summary>
    class ATC : ZQC
    {
        /// <summary>
        /// Initializes an instance of the shape class.
        /// </summary>
        /// <param name="shapeDefinition">The OOXML presentation shape definition [in].</param>
        /// <param name="transform">The shape transform [in].</param>
        /// <param name="adjValues">The OOXML adjust value list [in].</param>
        /// <param name="line">Line style [in].</param>
        public ATC(OED shapeDefinition, System.Windows.Media.Transform transform, AdjustValueList adjValues, SCD line)
            : base(shapeDefinition, transform, adjValues, line)
        {
        }

        /// <summary>
        /// Initializes the extra formula values used by this shape.
        /// </summary>
        protected override void S()
        {
            // Default registered before R adds guides that may reference it.
            Formula.D(WLD.B(6332), WLD.B(5031));
        }

        /// <summary>
        /// Renders the shape definiton as the paths
        /// </summary>
        /// <param name="scaledGuides">Guide collection</param>
        /// <returns>Returns the path collection.</returns>
        protected override ICollection<OHD> R(ICollection<KRC> scaledGuides)
        {
            // Order matters: each guide may use names defined on the lines above it.
            Formula.D(WLD.B(6339), WLD.B(6352));
            Formula.D(WLD.B(1993), WLD.B(6381));
            Formula.D(WLD.B(3993), WLD.B(6414));
            Formula.D(WLD.B(3403), WLD.B(12246));
            Formula.D(WLD.B(4626), WLD.B(12267));
            Formula.D(WLD.B(3413), WLD.B(12286));

            double l = V(WLD.B(3550));
            double r = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double l2Dx = V(WLD.B(3403));
            double adjY = W(WLD.B(4787));

            // The text area spans the full box except the right inset measured back from Width.
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            // Build the path
            WED path = WED.GE(Shape.BindingElement, WLD.B(12305));
            path.IsClosed = true;
            {
                path.UE();
                // Five points: a rectangular body from l to l2Dx, then a tip at (r, adjY);
                // IsClosed joins (l,b) back to (l,t).
                path.XC(l, t, true);
                path.XE(l2Dx, t, true);
                path.XE(r, adjY, true);
                path.XE(l2Dx, b, true);
                path.XE(l, b, true);
                // The result is ignored; the path is always added as fillable.
                bool end = path.WE(ShapeTransform);
                path.VE();
                path.UC();
            }

            var paths = new List<OHD>(1);
            paths.Add(new OHD(path, true, PathFillModeValues.Norm));
            return paths;
        }
    }
}
