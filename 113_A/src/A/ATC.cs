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
        protected override void InitExtraFormula()
        {
            // Default registered before LoadPaths adds guides that may reference it.
            Formula.AddExtra(WLD.B(6332), WLD.B(5031));
        }

        /// <summary>
        /// Renders the shape definiton as the paths
        /// </summary>
        /// <param name="scaledGuides">Guide collection</param>
        /// <returns>Returns the path collection.</returns>
        protected override ICollection<OHD> LoadPaths(ICollection<KRC> scaledGuides)
        {
            // Order matters: each guide may use names defined on the lines above it.
            Formula.AddExtra(WLD.B(6339), WLD.B(6352));
            Formula.AddExtra(WLD.B(1993), WLD.B(6381));
            Formula.AddExtra(WLD.B(3993), WLD.B(6414));
            Formula.AddExtra(WLD.B(3403), WLD.B(12246));
            Formula.AddExtra(WLD.B(4626), WLD.B(12267));
            Formula.AddExtra(WLD.B(3413), WLD.B(12286));

            double l = ScaledX(WLD.B(3550));
            double r = ScaledX(WLD.B(3487));
            double t = ScaledY(WLD.B(3553));
            double b = ScaledY(WLD.B(3556));
            double l2Dx = ScaledX(WLD.B(3403));
            double adjY = ScaledY(WLD.B(4787));

            // The text area spans the full box except the right inset measured back from Width.
            ShapeTextRectangle.Left = Formula.Get(WLD.B(3550));
            ShapeTextRectangle.Top = Formula.Get(WLD.B(3553));
            ShapeTextRectangle.Right = Width - Formula.Get(WLD.B(4626));
            ShapeTextRectangle.Bottom = Height - Formula.Get(WLD.B(3556));

            // Build the path
            WED path = WED.Create(Shape.BindingElement, WLD.B(12305));
            path.IsClosed = true;
            {
                path.BeginFigure();
                // Five points: a rectangular body from l to l2Dx, then a tip at (r, adjY);
                // IsClosed joins (l,b) back to (l,t).
                path.MoveTo(l, t, true);
                path.LineTo(l2Dx, t, true);
                path.LineTo(r, adjY, true);
                path.LineTo(l2Dx, b, true);
                path.LineTo(l, b, true);
                // The result is ignored; the path is always added as fillable.
                bool end = path.EndFigure(ShapeTransform);
                path.EndPath();
                path.Commit();
            }

            var paths = new List<OHD>(1);
            paths.Add(new OHD(path, true, PathFillModeValues.Norm));
            return paths;
        }
    }
}
