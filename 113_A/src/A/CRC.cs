/*
 * Builds a closed ring of eleven elliptical arcs between fixed grid points, plus a second path of
 * eleven detached arcs placed over it. R registers the guides, sets the text rectangle and reads
 * eleven pairs of arc sizes from Formula. It maps each grid coordinate to an absolute position
 * through DB and EB, which scale it by a guide value over 43200. Both paths become OHD renderers,
 * returned main path first.
 */
namespace A {
    using DocumentFormat.OpenXml.Drawing;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents a cloud shape.
    /// </summary>
    internal class CRC : ZQC {
        /// <summary>
        /// Initializes a new instance of the <see cref="CRC"/> class.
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
        public CRC(OED shape, Transform transform, AdjustValueList adjustValueList, SCD lineStyle)
            : base(shape, transform, adjustValueList, lineStyle) {
        }

        /// <inheritdoc/>
        protected override ICollection<OHD> R(ICollection<KRC> animations) {
            // CRC has no S override, so ZQC.U registers only the adjust list's guides before this;
            // all 26 guides here are registered before any is evaluated.
            Formula.D(WLD.B(4598), WLD.B(6839));
            Formula.D(WLD.B(4626), WLD.B(6870));
            Formula.D(WLD.B(4654), WLD.B(6903));
            Formula.D(WLD.B(4682), WLD.B(6934));
            Formula.D(WLD.B(6967), WLD.B(6974));
            Formula.D(WLD.B(7005), WLD.B(7012));
            Formula.D(WLD.B(7043), WLD.B(7050));
            Formula.D(WLD.B(7081), WLD.B(7088));
            Formula.D(WLD.B(7119), WLD.B(7126));
            Formula.D(WLD.B(7157), WLD.B(7164));
            Formula.D(WLD.B(7195), WLD.B(7202));
            Formula.D(WLD.B(7233), WLD.B(7240));
            // Reuses a formula text already registered above under a new name, as the last guide
            // in this block also does.
            Formula.D(WLD.B(7271), WLD.B(7050));
            Formula.D(WLD.B(7278), WLD.B(7285));
            Formula.D(WLD.B(7316), WLD.B(7323));
            Formula.D(WLD.B(7354), WLD.B(7361));
            Formula.D(WLD.B(7392), WLD.B(7399));
            Formula.D(WLD.B(7430), WLD.B(7437));
            Formula.D(WLD.B(7468), WLD.B(7475));
            Formula.D(WLD.B(7506), WLD.B(7513));
            Formula.D(WLD.B(7544), WLD.B(7551));
            Formula.D(WLD.B(7582), WLD.B(7589));
            Formula.D(WLD.B(7622), WLD.B(7631));
            Formula.D(WLD.B(7662), WLD.B(7671));
            Formula.D(WLD.B(7702), WLD.B(7711));
            Formula.D(WLD.B(7742), WLD.B(7164));

            // Left and Top take guide values directly, while Right and Bottom subtract theirs from
            // Width and Height; with Width 200 and a guide of 30, Right is 170.
            T.Left = Formula.E(WLD.B(4598));
            T.Top = Formula.E(WLD.B(4654));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));

            // Despite the x, y, w and h prefixes, each of these 22 values is used only as one of
            // the first two arguments of AF, in consecutive pairs, never as a point. None is
            // offset by StartX or StartY.
            double x01 = Formula.E(WLD.B(6967));
            double y01 = Formula.E(WLD.B(7005));
            double w01 = Formula.E(WLD.B(7043));
            double h01 = Formula.E(WLD.B(7081));
            double x02 = Formula.E(WLD.B(7119));
            double y02 = Formula.E(WLD.B(7157));
            double w02 = Formula.E(WLD.B(7195));
            double h02 = Formula.E(WLD.B(7233));
            double x03 = Formula.E(WLD.B(7271));
            double y03 = Formula.E(WLD.B(7278));
            double w03 = Formula.E(WLD.B(7316));
            double h03 = Formula.E(WLD.B(7354));
            double x04 = Formula.E(WLD.B(7392));
            double y04 = Formula.E(WLD.B(7430));
            double w04 = Formula.E(WLD.B(7468));
            double h04 = Formula.E(WLD.B(7506));
            double x05 = Formula.E(WLD.B(7544));
            double y05 = Formula.E(WLD.B(7582));
            double w05 = Formula.E(WLD.B(7622));
            double h05 = Formula.E(WLD.B(7662));
            double x06 = Formula.E(WLD.B(7702));
            double y06 = Formula.E(WLD.B(7742));

            double angle = X();

            #region shapePath
            WED shapePath = WED.GE(Shape.BindingElement, WLD.B(7751));
            shapePath.IsClosed = true;

            shapePath.UE();

            // Every point passes through DB and EB; the path starts at grid point (3900, 14370)
            // and its last arc ends there again.
            shapePath.XC(DB(3900d), EB(14370d), true);
            // Each arc ends on the next grid point and the following arc continues from it, so the
            // eleven arcs form one unbroken ring.
            shapePath.AF(x01, y01, angle, false, IsCounterClockWise, DB(14000d), EB(5192d), true);
            shapePath.AF(w01, h01, angle, false, IsCounterClockWise, DB(22440d), EB(3355d), true);
            shapePath.AF(x02, y02, angle, false, IsCounterClockWise, DB(29802d), EB(2536d), true);
            shapePath.AF(w02, h02, angle, false, IsCounterClockWise, DB(38324d), EB(5426d), true);
            shapePath.AF(x03, y03, angle, false, IsCounterClockWise, DB(41798d), EB(15354d), true);
            shapePath.AF(w03, h03, angle, false, IsCounterClockWise, DB(37392d), EB(30109d), true);

            shapePath.AF(x04, y04, angle, false, IsCounterClockWise, DB(28528d), EB(36736d), true);

            shapePath.AF(w04, h04, angle, false, IsCounterClockWise, DB(16478d), EB(39090d), true);

            shapePath.AF(x05, y05, angle, false, IsCounterClockWise, DB(5757d), EB(35428d), true);

            shapePath.AF(w05, h05, angle, false, IsCounterClockWise, DB(2140d), EB(25609d), true);

            shapePath.AF(x06, y06, angle, false, IsCounterClockWise, DB(3900d), EB(14370d), true);

            bool shapeChanged = shapePath.WE(ShapeTransform);

            shapePath.VE();
            shapePath.UC();
            #endregion

            #region foreShapePath
            // Not closed: before each arc an XC call sets a fresh start point, and no line segment
            // joins one arc to the next.
            WED foreShapePath = WED.GE(Shape.BindingElement, WLD.B(7764));

            foreShapePath.UE();

            foreShapePath.XC(DB(4127d), EB(15789d), true);

            // This first arc ends at the main path's start point and reuses the main path's first
            // size pair; the third arc likewise ends on the main grid point (22440, 3355).
            foreShapePath.AF(x01, y01, angle, false, IsCounterClockWise, DB(3900d), EB(14370d), true);

            foreShapePath.XC(DB(14000d), EB(5192d), true);

            foreShapePath.AF(x01, y01, angle, false, IsCounterClockWise, DB(15080d), EB(6420d), true);

            foreShapePath.XC(DB(22141d), EB(4720d), true);

            foreShapePath.AF(x02, y02, angle, false, IsCounterClockWise, DB(22440d), EB(3355d), true);

            foreShapePath.XC(DB(29078d), EB(3952d), true);

            foreShapePath.AF(w02, h02, angle, false, IsCounterClockWise, DB(29802d), EB(2536d), true);

            foreShapePath.XC(DB(38324d), EB(5426d), true);

            foreShapePath.AF(w02, h02, angle, false, IsCounterClockWise, DB(38309d), EB(7036d), true);

            foreShapePath.XC(DB(41798d), EB(15354d), true);

            foreShapePath.AF(x03, y03, angle, false, IsCounterClockWise, DB(39940d), EB(18164d), true);

            foreShapePath.XC(DB(34129d), EB(22954d), true);

            foreShapePath.AF(x04, y04, angle, false, IsCounterClockWise, DB(37392d), EB(30109d), true);

            foreShapePath.XC(DB(28827d), EB(34751d), true);

            foreShapePath.AF(w04, h04, angle, false, IsCounterClockWise, DB(28528d), EB(36736d), true);

            foreShapePath.XC(DB(16478d), EB(39090d), true);

            foreShapePath.AF(w04, h04, angle, false, IsCounterClockWise, DB(15588d), EB(37309d), true);

            foreShapePath.XC(DB(6928d), EB(34899d), true);

            foreShapePath.AF(w05, h05, angle, false, IsCounterClockWise, DB(5757d), EB(35428d), true);

            foreShapePath.XC(DB(4693d), EB(26177d), true);

            foreShapePath.AF(x06, y06, angle, false, IsCounterClockWise, DB(2140d), EB(25609d), true);

            shapeChanged = foreShapePath.WE(ShapeTransform);

            foreShapePath.VE();
            foreShapePath.UC();
            #endregion

            // Both renderers receive true; the main path gets the Norm fill mode and the fore path
            // None.
            OHD origin = new OHD(shapePath, true, PathFillModeValues.Norm);

            OHD foreOrigin = new OHD(foreShapePath, true, PathFillModeValues.None);

            List<OHD> renderers = new List<OHD>(2);
            renderers.Add(origin);
            renderers.Add(foreOrigin);

            return renderers;
        }

        /// <summary>
        /// Maps a grid value to an absolute horizontal position, re-reading the guide on each call,
        /// and is only called after the guides above are registered. With StartX 10 and a guide
        /// value of 300, DB(21600) gives 10 + 300 × 21600 / 43200 = 160, and DB(43200) gives 310.
        /// </summary>
        private double DB(double delta) {
            return StartX + (Formula.E(WLD.B(6225)) * delta / 43200d);
        }

        /// <summary>
        /// Vertical counterpart of DB, scaled by a different guide: with StartY 20 and a guide
        /// value of 400, EB(10800) gives 20 + 400 × 10800 / 43200 = 120.
        /// </summary>
        private double EB(double val) {
            return StartY + (Formula.E(WLD.B(7777)) * val / 43200d);
        }
    }
}
