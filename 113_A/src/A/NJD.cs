namespace A
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Media;

    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// Represents a right triangle shape.
    /// </summary>
    internal class NJD : ZQC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NJD"/> class.
        /// </summary>
        /// <param name="shape">
        /// An <see cref="OED"/> that specifies the underlying
        /// <see cref="DocumentFormat.OpenXml.Drawing.Shape"/> element.
        /// </param>
        /// <param name="transform">
        /// A <see cref="Transform"/> that defines the transformation to 
        /// apply to the shape when it is drawn.
        /// </param>
        /// <param name="adjustValues">Adjustment values.</param>
        /// <param name="theme">
        /// An <see cref="SCD"/> that specifies formatting
        /// for this shape.
        /// </param>
        public NJD(OED shape, Transform transform, AdjustValueList adjustValues, SCD theme)
            : base(shape, transform, adjustValues, theme)
        {
        }

        /// <summary>
        /// Defines formulas used to adjust the shape geometry, or
        /// to compute values that depend on adjustments made by the user.
        /// </summary>
        protected override void S()
        {
            // Guide values for half the shape's size. Example: w = 200 gives x2c = 100.
            Formula.D("x2c", "*/ w 1 2");
            Formula.D("y2c", "*/ h 1 2");
        }

        /// <summary>
        /// Creates the shapes of paths that correspond to this auto shape.
        /// </summary>
        /// <param name="adjustValues">Adjust value list.</param>
        /// <returns>
        /// An <see cref="ICollection{T}"/> of type <see cref="OHD"/>
        /// that contains the paths created.
        /// </returns>
        protected override ICollection<OHD> R(ICollection<KRC> adjustValues)
        {
            Debug.Assert(null != adjustValues);

            // X of right angle.
            Formula.D("xa", "min(w,h)");

            // Y of right angle.
            Formula.D("ya", "s - xa");

            // X offset.
            Formula.D("pl", "xa - t");

            // Y offset.
            Formula.D("pt", "ya - t");

            // Right margin.
            Formula.D("pr", "w - t");

            // Bottom margin.
            Formula.D("pb", "max(ya - t, 0)");

            // X of top corner.
            Formula.D("x1", "xa + wd8");

            // Y of top corner.
            Formula.D("y1", "ya + hd8");

            // X of left center.
            Formula.D("x3", "xa - wd8");

            // Y of left center.
            Formula.D("y3", "ya - hd8");

            // X of bottom center.
            Formula.D("x5", "xa + 3 * wd8");

            // Y of bottom center.
            Formula.D("y5", "ya + 3 * hd8");

            // X of bottom corner.
            Formula.D("x7", "xa + 5 * wd8");

            // The guides are read only after all the definitions above, because later formulas
            // refer to earlier names.
            double x4 = V("x4");
            double x6 = V("x6");
            double y6 = W("y6");
            double y10 = W("y10");
            double xPl = V("pl");
            double x1 = V("x1");
            double yPb = W("pb");
            double yPl = W("pl");
            double yPr = W("pr");
            double xPb = V("pb");
            double y1 = W("y1");
            double xPt = V("pt");

            // The text rectangle's left and top both take the same guide value. Right and bottom
            // are given as insets from the shape's size.
            T.Left = T.Top = Formula.E("x5");
            T.Right = Width - Formula.E("y5");
            T.Bottom = Height - Formula.E("x7");

            WED path = WED.GE(Shape.BindingElement, "N");
            // One closed outline of eight vertices, started by XC and continued by XE.
            path.IsClosed = true;
            path.UE();
            path.XC(xPl, y6, true);
            path.XE(x1, y6, true);
            path.XE(x6, yPb, true);
            path.XE(x6, yPr, true);
            path.XE(xPt, y10, true);
            path.XE(xPb, y10, true);
            path.XE(x4, y1, true);
            path.XE(x4, yPl, true);

            // The shape transform is applied before VE and UC complete the path.
            path.WE(ShapeTransform);
            path.VE();
            path.UC();

            // The shape produces exactly one geometry, filled with normal fill mode.
            OHD geometry = new OHD(path, true, PathFillModeValues.Norm);
            List<OHD> result = new List<OHD>(1);
            result.Add(geometry);
            return result;
        }
    }

}
