/*
 * Builds one shape's geometry from straight segments and elliptical arcs, as three paths. ZQC.U
 * first calls S, which registers three default guides. It then passes the adjust value list's
 * guides to Formula and calls R. R registers the remaining guides and evaluates them into absolute
 * points and arc sizes. It traces a closed main path, a closed fore path and an open back path
 * over the same points, and returns them as three OHD renderers, each with its own fill mode.
 */
namespace A {
    using DocumentFormat.OpenXml.Drawing;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents a preset shape drawn with elliptical arcs.
    /// </summary>
    internal class BRC : ZQC {
        /// <summary>
        /// Initializes a new instance of the <see cref="BRC"/> class.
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
        public BRC(OED shape, Transform transform, AdjustValueList adjustValueList, SCD lineStyle)
            : base(shape, transform, adjustValueList, lineStyle) {
        }

        /// <inheritdoc/>
        protected override void S() {
            // Runs from ZQC.U before the adjust value list is read, so these guides are passed to
            // Formula ahead of any guide the list supplies; the third reuses the first one's
            // formula text under another name.
            Formula.D(WLD.B(3607), WLD.B(5012));
            Formula.D(WLD.B(3637), WLD.B(5031));
            Formula.D(WLD.B(5050), WLD.B(5012));
        }

        /// <inheritdoc/>
        protected override ICollection<OHD> R(ICollection<KRC> animations) {
            // Every guide is registered in this block before the first Formula.E, V or W call
            // below reads any of them.
            Formula.D(WLD.B(5059), WLD.B(5074));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(5143), WLD.B(5148));
            Formula.D(WLD.B(5175), WLD.B(5180));
            Formula.D(WLD.B(5211), WLD.B(5216));
            Formula.D(WLD.B(5247), WLD.B(5252));
            Formula.D(WLD.B(5273), WLD.B(5278));
            Formula.D(WLD.B(5301), WLD.B(5306));
            Formula.D(WLD.B(5325), WLD.B(5330));
            Formula.D(WLD.B(5351), WLD.B(5356));
            Formula.D(WLD.B(5377), WLD.B(5384));
            Formula.D(WLD.B(5405), WLD.B(5412));
            Formula.D(WLD.B(4542), WLD.B(5429));
            Formula.D(WLD.B(5452), WLD.B(5467));
            Formula.D(WLD.B(5500), WLD.B(5505));
            Formula.D(WLD.B(5542), WLD.B(5547));
            Formula.D(WLD.B(4987), WLD.B(5578));
            Formula.D(WLD.B(5599), WLD.B(5604));
            Formula.D(WLD.B(5621), WLD.B(5626));
            Formula.D(WLD.B(5647), WLD.B(5652));
            Formula.D(WLD.B(5673), WLD.B(5678));
            Formula.D(WLD.B(5693), WLD.B(5698));
            Formula.D(WLD.B(5719), WLD.B(5724));
            Formula.D(WLD.B(5745), WLD.B(5750));
            Formula.D(WLD.B(5771), WLD.B(5776));
            Formula.D(WLD.B(5797), WLD.B(5802));
            Formula.D(WLD.B(4992), WLD.B(5821));
            Formula.D(WLD.B(5842), WLD.B(5847));
            Formula.D(WLD.B(5868), WLD.B(5875));
            Formula.D(WLD.B(5894), WLD.B(5899));
            Formula.D(WLD.B(3403), WLD.B(5920));
            Formula.D(WLD.B(4484), WLD.B(5939));
            Formula.D(WLD.B(5958), WLD.B(5971));
            Formula.D(WLD.B(5996), WLD.B(6001));
            Formula.D(WLD.B(6022), WLD.B(6027));
            Formula.D(WLD.B(6048), WLD.B(6055));
            Formula.D(WLD.B(6074), WLD.B(6085));
            Formula.D(WLD.B(4440), WLD.B(6108));
            Formula.D(WLD.B(6141), WLD.B(6154));
            Formula.D(WLD.B(6187), WLD.B(6200));

            // V and W add StartX and StartY to the evaluated guide, turning shape-relative values
            // into absolute positions; for example, StartX 10 and a guide value of 40 give x 50.
            double x1 = V(WLD.B(3550));
            double x2 = V(WLD.B(3487));
            double x3 = V(WLD.B(5996));
            double x4 = V(WLD.B(3403));

            double y1 = W(WLD.B(3553));
            double y2 = W(WLD.B(4987));
            double y3 = W(WLD.B(4992));
            double y4 = W(WLD.B(5719));
            double y5 = W(WLD.B(5894));
            double y6 = W(WLD.B(5745));
            double y7 = W(WLD.B(5842));
            // Reads the same guide as hH below, but offset by StartY, so y8 is a position while hH
            // stays a bare length.
            double y8 = W(WLD.B(6228));
            double y9 = W(WLD.B(5175));
            double y10 = W(WLD.B(6022));

            // Read straight from Formula.E with no StartX or StartY offset, because they are
            // passed as the first two arguments of every AF call rather than as a point.
            double wH = Formula.E(WLD.B(6225));
            double hH = Formula.E(WLD.B(6228));

            double angle = X();

            #region shapePath
            WED shapePath = WED.GE(Shape.BindingElement, WLD.B(6233));
            shapePath.IsClosed = true;

            shapePath.UE();

            shapePath.XC(x1, y5, true);
            shapePath.XE(x4, y3, true);
            shapePath.XE(x4, y4, true);

            // This arc runs against IsCounterClockWise while the next two follow it, so it bends
            // the opposite way. IsCounterClockWise is false when the product of all scale factors
            // is negative, which flips all three arcs together.
            shapePath.AF(wH, hH, angle, false, !IsCounterClockWise, x3, y10, true);

            shapePath.AF(wH, hH, angle, false, IsCounterClockWise, x2, y2, true);

            shapePath.AF(wH, hH, angle, false, IsCounterClockWise, x4, y6, true);

            shapePath.XE(x4, y7, true);

            bool shapeChanged = shapePath.WE(ShapeTransform);

            shapePath.VE();
            shapePath.UC();
            #endregion

            #region foreShapePath
            // Closed path over four points: it starts at (x2, y2), arcs to (x1, y9), draws a line
            // to (x1, y1) and arcs to (x2, y8).
            WED foreShapePath = WED.GE(Shape.BindingElement, WLD.B(6266));
            foreShapePath.IsClosed = true;

            foreShapePath.UE();

            foreShapePath.XC(x2, y2, true);
            foreShapePath.AF(wH, hH, angle, false, !IsCounterClockWise, x1, y9, true);
            foreShapePath.XE(x1, y1, true);

            foreShapePath.AF(wH, hH, angle, false, IsCounterClockWise, x2, y8, true);

            shapeChanged = foreShapePath.WE(ShapeTransform);

            foreShapePath.VE();
            foreShapePath.UC();
            #endregion

            #region backShapePath
            // Left open, unlike the other two paths. It repeats the fore path's outline and
            // returns to (x2, y2). It then retraces the main path's segments from its last arc
            // round to its first arc.
            WED backShapePath = WED.GE(Shape.BindingElement, WLD.B(6299));
            backShapePath.UE();

            backShapePath.XC(x2, y2, true);
            backShapePath.AF(wH, hH, angle, false, !IsCounterClockWise, x1, y9, true);
            backShapePath.XE(x1, y1, true);

            backShapePath.AF(wH, hH, angle, false, IsCounterClockWise, x2, y8, true);

            backShapePath.XE(x2, y2, true);

            backShapePath.AF(wH, hH, angle, false, IsCounterClockWise, x4, y6, true);

            backShapePath.XE(x4, y7, true);

            backShapePath.XE(x1, y5, true);

            backShapePath.XE(x4, y3, true);

            backShapePath.XE(x4, y4, true);

            backShapePath.AF(wH, hH, angle, false, !IsCounterClockWise, x3, y10, true);

            shapeChanged = backShapePath.WE(ShapeTransform);
            backShapePath.VE();
            backShapePath.UC();
            #endregion

            // The renderers differ in fill mode: Norm for the main path, DarkenLess for the fore
            // path and None for the back path. Only the back path is passed true, and the list
            // returns them in this order.
            OHD origin = new OHD(shapePath, false, PathFillModeValues.Norm);
            OHD foreOrigin = new OHD(foreShapePath, false, PathFillModeValues.DarkenLess);
            OHD backOrigin = new OHD(backShapePath, true, PathFillModeValues.None);

            List<OHD> renderers = new List<OHD>(3);
            renderers.Add(origin);
            renderers.Add(foreOrigin);
            renderers.Add(backOrigin);

            return renderers;
        }
    }
}
