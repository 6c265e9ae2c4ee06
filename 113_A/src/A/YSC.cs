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
        protected override void S()
        {
            // Both extra names share the same default expression; they are set here before the
            // paths are built.
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// Renders the shape definiton as the paths
        /// </summary>
        /// <param name="scaledGuides">Guide collection</param>
        /// <returns>Returns the path collection.</returns>
        protected override ICollection<OHD> R(ICollection<KRC> scaledGuides)
        {
            // These guides are added in dependency order; each may refer to names added on earlier
            // lines, so reordering can break evaluation.
            Formula.D(WLD.B(5059), WLD.B(5074));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(3418), WLD.B(5216));
            Formula.D(WLD.B(4987), WLD.B(11104));
            Formula.D(WLD.B(3993), WLD.B(11123));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4226));
            Formula.D(WLD.B(4027), WLD.B(11152));
            Formula.D(WLD.B(3408), WLD.B(11177));
            Formula.D(WLD.B(4992), WLD.B(11200));

            // Values taken after guide evaluation; those read through ScaledX/ScaledY are used for
            // drawing, while the text rectangle reads unscaled values through Formula.Get.
            double l = V(WLD.B(3550));
            double cd2 = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double l1 = V(WLD.B(3403));
            double r = V(WLD.B(3413));
            double t1 = W(WLD.B(3418));
            double b1 = W(WLD.B(4987));
            double wd2 = V(WLD.B(4129));

            // The text area is inset from each edge. Right and Bottom are measured from the far
            // edge, which is why they subtract from Width and Height.
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(4992));

            WED path = WED.GE(Shape.BindingElement, WLD.B(11223));
            // Marked closed, so the final point (l1,t1) is joined back to the start (l,t1).
            path.IsClosed = true;
            {
                // Move to (l,t1)
                path.UE();
                path.XC(l, t1, true);

                // Line to (wd2,t)
                path.XE(wd2, t, true);

                // Line to (cd2,t1)
                path.XE(cd2, t1, true);

                // Line to (r,t1)
                path.XE(r, t1, true);

                // Line to (r,b1)
                path.XE(r, b1, true);

                // Line to (cd2,b1)
                path.XE(cd2, b1, true);

                // Line to (wd2,b)
                path.XE(wd2, b, true);

                // Line to (l,b1)
                path.XE(l, b1, true);

                // Line to (l1,b1)
                path.XE(l1, b1, true);

                // Line to (l1,t1)
                path.XE(l1, t1, true);
            }
            // The return value is not used; the path is always added as filled with normal fill
            // mode.
            bool fillable = path.WE(ShapeTransform);
            path.VE();
            path.UC();

            OHD PathD = new OHD(path, true, PathFillModeValues.Norm);

            var paths = new List<OHD>(1);
            paths.Add(PathD);
            return paths;
        }
    }
}
