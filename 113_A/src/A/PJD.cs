namespace A
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Media;

    using DocumentFormat.OpenXml.Drawing;

    /// <summary>
    /// Represents a right arrow shape.
    /// </summary>
    internal class PJD : ZQC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PJD"/> class.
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
        public PJD(OED shape, Transform transform, AdjustValueList adjustValues, SCD theme)
            : base(shape, transform, adjustValues, theme)
        {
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
            // y2 takes the adjust value directly, with no clamping.
            Formula.D("y2", "adj");
            Formula.D("dx", "x2 - sdx");

            double x4 = V("x4");
            double x6 = V("x6");
            double y6 = W("y6");
            double y10 = W("y10");
            double xy2 = V("y2");
            double dx = V("dx");

            // Left and top are coordinates; right and bottom are insets from the width and height.
            T.Left = Formula.E("x6");
            T.Top = Formula.E("y6");
            T.Right = Width - Formula.E("dx");
            T.Bottom = Height - Formula.E("y10");

            WED path = WED.GE(Shape.BindingElement, "bentArrow");
            // A closed four-vertex outline: one start point and three line segments.
            path.IsClosed = true;
            path.UE();
            path.XC(x4, y10, true);
            path.XE(xy2, y6, true);
            path.XE(x6, y6, true);
            path.XE(dx, y10, true);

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
