using System.Collections.Generic;
using A;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// Draws And Formula shape.
    /// </summary>
    internal class YSC : ZQC
    {
        /// <summary>
        /// Initializes an instance of the DrawingMLAndFormula class.
        /// </summary>
        /// <param name="shapeDef">The OOXML presentation shape definition [in].</param>
        /// <param name="transform">The shape transform [in].</param>
        /// <param name="adjValues">The OOXML adjust value list [in].</param>
        /// <param name="line">Line style [in].</param>
        public YSC(OED shapeDef, System.Windows.Media.Transform transform, AdjustValueList adjValues, SCD line)
            : base(shapeDef, transform, adjValues, line)
        {
        }

        /// <summary>
        /// Initializes the extra formula values used by this shape.
        /// </summary>
        protected override void InitExtraFormula()
        {
            // Both extra names share the same default expression; they are set here before the
            // paths are built.
            Formula.AddExtra(WLD.B(3607), WLD.B(5031));
            Formula.AddExtra(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// Renders the shape definiton as the paths
        /// </summary>
        /// <param name="scaledGuides">Guide collection</param>
        /// <returns>Returns the path collection.</returns>
        protected override ICollection<OHD> LoadPaths(ICollection<KRC> scaledGuides)
        {
            // These guides are added in dependency order; each may refer to names added on earlier
            // lines, so reordering can break evaluation.
            Formula.AddExtra(WLD.B(5059), WLD.B(5074));
            Formula.AddExtra(WLD.B(5143), WLD.B(9896));
            Formula.AddExtra(WLD.B(5101), WLD.B(5106));
            Formula.AddExtra(WLD.B(3418), WLD.B(5216));
            Formula.AddExtra(WLD.B(4987), WLD.B(11104));
            Formula.AddExtra(WLD.B(3993), WLD.B(11123));
            Formula.AddExtra(WLD.B(3403), WLD.B(4134));
            Formula.AddExtra(WLD.B(3413), WLD.B(4226));
            Formula.AddExtra(WLD.B(4027), WLD.B(11152));
            Formula.AddExtra(WLD.B(3408), WLD.B(11177));
            Formula.AddExtra(WLD.B(4992), WLD.B(11200));

            // Values taken after guide evaluation; those read through ScaledX/ScaledY are used for
            // drawing, while the text rectangle reads unscaled values through Formula.Get.
            double l = ScaledX(WLD.B(3550));
            double cd2 = ScaledX(WLD.B(3487));
            double t = ScaledY(WLD.B(3553));
            double b = ScaledY(WLD.B(3556));
            double l1 = ScaledX(WLD.B(3403));
            double r = ScaledX(WLD.B(3413));
            double t1 = ScaledY(WLD.B(3418));
            double b1 = ScaledY(WLD.B(4987));
            double wd2 = ScaledX(WLD.B(4129));

            // The text area is inset from each edge. Right and Bottom are measured from the far
            // edge, which is why they subtract from Width and Height.
            ShapeTextRectangle.Left = Formula.Get(WLD.B(3403));
            ShapeTextRectangle.Top = Formula.Get(WLD.B(3408));
            ShapeTextRectangle.Right = Width - Formula.Get(WLD.B(3413));
            ShapeTextRectangle.Bottom = Height - Formula.Get(WLD.B(4992));

            WED path = WED.Create(Shape.BindingElement, WLD.B(11223));
            // Marked closed, so the final point (l1,t1) is joined back to the start (l,t1).
            path.IsClosed = true;
            {
                // Move to (l,t1)
                path.BeginFigure();
                path.MoveTo(l, t1, true);

                // Line to (wd2,t)
                path.LineTo(wd2, t, true);

                // Line to (cd2,t1)
                path.LineTo(cd2, t1, true);

                // Line to (r,t1)
                path.LineTo(r, t1, true);

                // Line to (r,b1)
                path.LineTo(r, b1, true);

                // Line to (cd2,b1)
                path.LineTo(cd2, b1, true);

                // Line to (wd2,b)
                path.LineTo(wd2, b, true);

                // Line to (l,b1)
                path.LineTo(l, b1, true);

                // Line to (l1,b1)
                path.LineTo(l1, b1, true);

                // Line to (l1,t1)
                path.LineTo(l1, t1, true);
            }
            // The return value is not used; the path is always added as filled with normal fill
            // mode.
            bool fillable = path.EndFigure(ShapeTransform);
            path.EndPath();
            path.Commit();

            OHD PathD = new OHD(path, true, PathFillModeValues.Norm);

            var paths = new List<OHD>(1);
            paths.Add(PathD);
            return paths;
        }
    }
}
