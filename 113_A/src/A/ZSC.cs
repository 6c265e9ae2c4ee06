using System.Collections.Generic;
using A;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// Draws custom shape.
    /// </summary>
    internal class ZSC : ZQC
    {
        /// <summary>
        /// Initializes an instance of the DrawingMLCustomShape class.
        /// </summary>
        /// <param name="shapeDef">The OOXML presentation shape definition [in].</param>
        /// <param name="transform">The shape transform [in].</param>
        /// <param name="adjValues">The OOXML adjust value list [in].</param>
        /// <param name="line">Line style [in].</param>
        public ZSC(OED shapeDef, System.Windows.Media.Transform transform, AdjustValueList adjValues, SCD line)
            : base(shapeDef, transform, adjValues, line)
        {
        }

        /// <summary>
        /// Initializes the extra formula values used by this shape.
        /// </summary>
        protected override void S()
        {
            // Three defaults are registered before R adds its guides, so those guides can
            // refer to them.
            Formula.D(WLD.B(3607), WLD.B(3616));
            Formula.D(WLD.B(3637), WLD.B(3646));
            Formula.D(WLD.B(5050), WLD.B(9429));
        }

        /// <summary>
        /// Renders the shape definiton as the paths
        /// </summary>
        /// <param name="scaledGuides">Guide collection</param>
        /// <returns>Returns the path collection.</returns>
        protected override ICollection<OHD> R(ICollection<KRC> scaledGuides)
        {
            // Guides must stay in this order because later formulas use names defined on earlier
            // lines.
            Formula.D(WLD.B(3665), WLD.B(3676));
            Formula.D(WLD.B(3709), WLD.B(3720));
            Formula.D(WLD.B(3753), WLD.B(3762));
            Formula.D(WLD.B(3789), WLD.B(3798));
            Formula.D(WLD.B(11246), WLD.B(11251));
            Formula.D(WLD.B(11276), WLD.B(11283));
            Formula.D(WLD.B(11302), WLD.B(11309));
            Formula.D(WLD.B(11322), WLD.B(11327));
            Formula.D(WLD.B(11352), WLD.B(11359));
            Formula.D(WLD.B(11384), WLD.B(11391));
            Formula.D(WLD.B(3403), WLD.B(11418));
            Formula.D(WLD.B(3413), WLD.B(11441));
            Formula.D(WLD.B(11464), WLD.B(11471));
            Formula.D(WLD.B(11496), WLD.B(11503));
            Formula.D(WLD.B(3408), WLD.B(11530));
            Formula.D(WLD.B(3418), WLD.B(11553));
            Formula.D(WLD.B(11576), WLD.B(11581));
            Formula.D(WLD.B(11612), WLD.B(11617));
            Formula.D(WLD.B(11638), WLD.B(11643));
            Formula.D(WLD.B(11676), WLD.B(11681));
            Formula.D(WLD.B(11704), WLD.B(11709));
            Formula.D(WLD.B(11740), WLD.B(11745));
            Formula.D(WLD.B(11766), WLD.B(11771));
            Formula.D(WLD.B(11804), WLD.B(11809));
            Formula.D(WLD.B(11832), WLD.B(11837));
            Formula.D(WLD.B(11870), WLD.B(11875));
            Formula.D(WLD.B(11898), WLD.B(11903));
            Formula.D(WLD.B(11934), WLD.B(11939));
            Formula.D(WLD.B(11960), WLD.B(11965));
            Formula.D(WLD.B(11998), WLD.B(12003));
            Formula.D(WLD.B(12026), WLD.B(12031));
            Formula.D(WLD.B(12062), WLD.B(12067));
            Formula.D(WLD.B(12088), WLD.B(12093));
            Formula.D(WLD.B(12128), WLD.B(12133));
            Formula.D(WLD.B(12152), WLD.B(12157));
            Formula.D(WLD.B(4598), WLD.B(12176));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4682), WLD.B(9728));

            // Radius is read unscaled and then subtracted from scaled r and b, so the bottom
            // corners rely on the scale being one-to-one for them to meet the edges.
            double radius = Formula.E(WLD.B(12088));
            double l = V(WLD.B(3550));
            double t = W(WLD.B(3553));
            double r = V(WLD.B(3487));
            double b = W(WLD.B(3556));
            double cornerX = V(WLD.B(12088));
            double cornerY = W(WLD.B(12088));
            double topEndX = V(WLD.B(12128));
            double x1 = V(WLD.B(3403));
            double y1 = W(WLD.B(3408));
            double topPointX = V(WLD.B(11676));
            double topPointY = W(WLD.B(11934));
            double x2 = V(WLD.B(3413));
            double y2 = W(WLD.B(3418));
            double rightPointX = V(WLD.B(11740));
            double rightPointY = W(WLD.B(11998));
            double bottomPointX = V(WLD.B(11804));
            double bottomPointY = W(WLD.B(12062));
            double leftPointX = V(WLD.B(11612));
            double leftPointY = W(WLD.B(11870));
            double y3 = W(WLD.B(12152));

            WED path = WED.GE(Shape.BindingElement, WLD.B(12213));
            path.IsClosed  = true;
            {
                // Move to (l,cornerY)
                path.UE();
                // The outline starts partway down the left edge and goes clockwise, with a curve
                // at each corner and a pointed notch on each side.
                path.XC(l, cornerY, true);

                // Top left corner and top edge
                path.ZE(l, t, cornerX, t, true);
                path.XE(x1, t, true);
                // The top notch point sits between x1 and x2.
                path.XE(topPointX, topPointY, true);
                path.XE(x2, t, true);
                path.XE(topEndX, t, true);

                // Top right corner and right edge
                path.ZE(r, t, r, cornerY, true);
                path.XE(r, y1, true);
                path.XE(rightPointX, rightPointY, true);
                path.XE(r, y2, true);
                path.XE(r, y3, true);

                // Bottom right corner and bottom edge
                path.ZE(r, b, r - radius, b, true);
                path.XE(x2, b, true);
                path.XE(bottomPointX, bottomPointY, true);
                path.XE(x1, b, true);
                path.XE(cornerX, b, true);

                // Bottom left corner and left edge
                path.ZE(l, b, l, b - radius, true);
                path.XE(l, y2, true);
                path.XE(leftPointX, leftPointY, true);
                // Ends at y1, as the other sides' notches do; IsClosed draws the last edge back to
                // (l,cornerY).
                path.XE(l, y1, true);
            }
            // The result is ignored; the shape is always returned as fillable.
            bool canFill = path.WE(ShapeTransform);
            path.VE();
            path.UC();

            OHD pathD = new OHD(path, true, PathFillModeValues.Norm);

            var paths = new List<OHD>(1);
            paths.Add(pathD);
            return paths;
        }
    }
}
