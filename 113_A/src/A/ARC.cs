namespace A {
    using DocumentFormat.OpenXml.Drawing;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents a polygonal preset shape.
    /// </summary>
    internal class ARC : ZQC {
        /// <summary>
        /// Initializes a new instance of the <see cref="ARC"/> class.
        /// </summary>
        /// <param name="shape">
        /// The current shape.
        /// </param>
        /// <param name="transform">
        /// The transform to be applied to the current shape.
        /// </param>
        /// <param name="adjustValueList">
        /// The adjustment value list for the current shape.
        /// </param>
        /// <param name="lineStyle">
        /// The line style of the current shape.
        /// </param>
        public ARC(OED shape, Transform transform, AdjustValueList adjustValueList, SCD lineStyle)
            : base(shape, transform, adjustValueList, lineStyle) {
        }

        /// <inheritdoc/>
        protected override ICollection<OHD> R(ICollection<KRC> animations) {
            // These guides depend on the width and height set in the base constructor and must be
            // defined before any coordinate below is read.
            Formula.D(WLD.B(3403), WLD.B(6564));
            Formula.D(WLD.B(3413), WLD.B(6595));
            Formula.D(WLD.B(4931), WLD.B(6626));
            Formula.D(WLD.B(4936), WLD.B(6659));
            Formula.D(WLD.B(3408), WLD.B(6692));
            Formula.D(WLD.B(3418), WLD.B(6723));
            Formula.D(WLD.B(4987), WLD.B(6754));
            Formula.D(WLD.B(4992), WLD.B(6787));

            double x1 = V(WLD.B(3550));
            double x2 = V(WLD.B(3487));
            double x3 = V(WLD.B(3403));
            double x4 = V(WLD.B(3413));
            double x5 = V(WLD.B(4931));
            double x6 = V(WLD.B(4936));

            double y1 = W(WLD.B(3553));
            double y2 = W(WLD.B(3556));
            double y3 = W(WLD.B(3408));
            double y4 = W(WLD.B(3418));
            double y5 = W(WLD.B(4987));
            double y6 = W(WLD.B(4992));

            // Text insets are plain offsets from the shape's own edges, not page coordinates, so
            // they use Formula.E rather than V or W.
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(4936));
            T.Bottom = Height - Formula.E(WLD.B(4992));

            WED shapePath = WED.GE(Shape.BindingElement, WLD.B(6820));
            shapePath.IsClosed = true;

            // The outline is twelve points joined in order around the shape; the point order
            // decides the winding and must stay as listed for the closed fill to be correct.
            shapePath.UE();

            shapePath.XC(x1, y4, true);
            shapePath.XE(x3, y3, true);
            shapePath.XE(x4, y1, true);
            shapePath.XE(x5, y1, true);
            shapePath.XE(x6, y3, true);

            shapePath.XE(x2, y4, true);

            shapePath.XE(x2, y5, true);
            shapePath.XE(x6, y6, true);
            shapePath.XE(x5, y2, true);
            shapePath.XE(x4, y2, true);
            shapePath.XE(x3, y6, true);
            shapePath.XE(x1, y5, true);

            // The transform is applied only after all points are added so that every vertex is
            // moved together.
            shapePath.WE(ShapeTransform);
            shapePath.VE();
            shapePath.UC();

            // A single filled outline with normal fill shading.
            OHD origin = new OHD(shapePath, true, PathFillModeValues.Norm);

            List<OHD> renderers = new List<OHD>(1);
            renderers.Add(origin);

            return renderers;
        }
    }
}
