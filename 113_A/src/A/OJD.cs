namespace A
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Media;

    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// Represents a right arrow shape.
    /// </summary>
    internal class OJD : ZQC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OJD"/> class.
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
        /// for the shape.
        /// </param>
        public OJD(OED shape, Transform transform, AdjustValueList adjustValues, SCD theme)
            : base(shape, transform, adjustValues, theme)
        {
        }

        /// <summary>
        /// Defines formulas used to adjust the shape geometry, or
        /// to compute values that depend on adjustments made by the user.
        /// </summary>
        protected override void S()
        {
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
            Formula.D("sdx1", "adj1");
            Formula.D("xa", "adj2");

            Formula.D("ya", "wd8");
            // max(..., 0) keeps this guide at zero or above when ya is smaller than t.
            Formula.D("maxAdj2", "max(ya - t, 0)");

            Formula.D("y2", "dy1 + dy2");
            // y3 and y4 lie symmetrically about the vertical centre. Example: hd2 = 50 and dy1 =
            // 10 give 40 and 60.
            Formula.D("y3", "hd2 - dy1");
            Formula.D("y4", "hd2 + dy1");
            
            // x2 is measured back from the right edge. Example: w = 200 and dx2 = 30 give 170.
            Formula.D("x2", "w - dx2");

            Formula.D("dx3", "x2 + dx2");
            Formula.D("x3", "w - dx3");

            double x4 = V("x4");
            double x6 = V("x6");
            double y6 = W("y6");
            double y10 = W("y10");
            double xy2 = V("y2");
            double y4 = W("y4");
            double yx2 = W("x2");
            double y8 = W("y8");

            // Right and bottom are stored as distances from the shape's far edges, not as
            // coordinates.
            T.Left = Formula.E("x3");
            T.Top = Formula.E("y4");
            T.Right = Width - Formula.E("x6");
            T.Bottom = Height - Formula.E("x2");

            WED path = WED.GE(Shape.BindingElement, "Arrow");
            // A single closed seven-vertex outline, which becomes the shape's only geometry.
            path.IsClosed = true;
            path.UE();
            path.XC(x4, y8, true);
            path.XE(xy2, y6, true);
            path.XE(xy2, y4, true);
            path.XE(x6, y4, true);
            path.XE(x6, yx2, true);
            path.XE(xy2, yx2, true);
            path.XE(xy2, y10, true);

            path.WE(ShapeTransform);
            path.VE();
            path.UC();

            OHD geometry = new OHD(path, true, PathFillModeValues.Norm);
            List<OHD> result = new List<OHD>(1);
            result.Add(geometry);
            return result;
        }
    }

}
