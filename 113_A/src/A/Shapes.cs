/*
 * Five ZQC subclasses, each describing the geometry of one figure; every constructor only forwards
 * shape, transform, adjust values and pen to the base. Each class overrides R, and all except WCD
 * also override S, which passes fixed pairs of WLD.B strings to Formula.D. R follows one pattern:
 * a run of Formula.D calls, reads of coordinates through V and W, four sides of T set from
 * Formula.E, then a WED path built from those coordinates, given ShapeTransform and wrapped in an
 * OHD. Every V result feeds the first coordinate of a vertex and every W result the second.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;
using Transform = System.Windows.Media.Transform;

namespace A
{
    /// <summary>
    /// Produces one closed eight-vertex outline; its S passes two pairs to Formula.D that differ
    /// from the pairs UCD and XCD use.
    /// </summary>
    internal class TCD : ZQC
    {
        #region Constructors

        public TCD(OED shape, Transform transform, AdjustValueList adjustValues, SCD pen)
            : base(shape, transform, adjustValues, pen)
        {
        }

        #endregion

        #region Overrides of ZQC

        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(9429));
            Formula.D(WLD.B(3637), WLD.B(9418));
        }

        /// <summary>
        /// Every key read below by V, W or Formula.E, apart from those for l, m, t and b, also
        /// appears as a first argument of a D call earlier in this method, so the D calls come
        /// before those reads.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> elements)
        {
            Formula.D(WLD.B(5143), WLD.B(9448));
            Formula.D(WLD.B(5101), WLD.B(9481));
            Formula.D(WLD.B(27450), WLD.B(5180));
            Formula.D(WLD.B(27457), WLD.B(27464));
            Formula.D(WLD.B(27485), WLD.B(5216));
            Formula.D(WLD.B(27492), WLD.B(27499));
            Formula.D(WLD.B(27520), WLD.B(27527));
            Formula.D(WLD.B(2413), WLD.B(27548));
            Formula.D(WLD.B(6481), WLD.B(27573));
            Formula.D(WLD.B(4598), WLD.B(9690));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4654), WLD.B(27598));
            Formula.D(WLD.B(4682), WLD.B(27619));

            // The same key gives l1 through V and t1 through W, so one entry supplies both an
            // x-value and a y-value.
            double l = V(WLD.B(3550));
            double m = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double l1 = V(WLD.B(27450));
            double l2 = V(WLD.B(27457));
            double t1 = W(WLD.B(27450));
            double h = W(WLD.B(27520));
            double r1 = V(WLD.B(27485));
            double r2 = V(WLD.B(27492));

            // Left and Top take Formula.E values unchanged, while Right and Bottom subtract theirs
            // from Width and Height; with Width 100 and an E value of 80, Right becomes 20.
            T.Left = Formula.E(WLD.B(4598));
            T.Top = Formula.E(WLD.B(4654));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));

            var path = WED.GE(Shape.BindingElement, WLD.B(27640));

            path.IsClosed = true;

            path.UE();
            // Vertices run clockwise from (l1, t): across the top to l2, down the side at m from
            // t1 to h, along the bottom from r2 to r1, and up the side at l from h to t1.
            path.XC(l1, t, true);
            path.XE(l2, t, true);
            path.XE(m, t1, true);
            path.XE(m, h, true);
            path.XE(r2, b, true);
            path.XE(r1, b, true);
            path.XE(l, h, true);
            path.XE(l, t1, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();

            // The single outline is passed to OHD with Norm fill mode and returned in a one-item
            // list.
            var pathInfo = new OHD(path, true, PathFillModeValues.Norm);

            return new List<OHD>(1) { pathInfo };
        }

        #endregion
    }

    /// <summary>
    /// Produces one closed seven-vertex outline; its S makes the same two Formula.D calls as XCD's.
    /// </summary>
    internal class UCD : ZQC
    {
        #region Constructors

        public UCD(OED shape, Transform transform, AdjustValueList adjustValues, SCD pen)
            : base(shape, transform, adjustValues, pen)
        {
        }

        #endregion

        #region Overrides of ZQC

        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// The keys behind r, tu and bu appear as first arguments of D calls in this method,
        /// whereas the key behind c does not.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> elements)
        {
            Formula.D(WLD.B(5059), WLD.B(6352));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(3993), WLD.B(5216));
            Formula.D(WLD.B(3403), WLD.B(12246));
            Formula.D(WLD.B(4027), WLD.B(9950));
            Formula.D(WLD.B(3408), WLD.B(4157));
            Formula.D(WLD.B(3418), WLD.B(4249));
            Formula.D(WLD.B(4061), WLD.B(24185));
            Formula.D(WLD.B(3413), WLD.B(24212));

            double l = V(WLD.B(3550));
            double m = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double r = V(WLD.B(3403));
            double tu = W(WLD.B(3408));
            double bu = W(WLD.B(3418));
            double c = W(WLD.B(4787));

            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3418));

            var path = WED.GE(Shape.BindingElement, WLD.B(24235));

            path.IsClosed = true;

            // A bar from l to r between tu and bu joins a point reaching m at height c, whose base
            // spans t to b at r.
            path.UE();
            path.XC(l, tu, true);
            path.XE(r, tu, true);
            path.XE(r, t, true);
            path.XE(m, c, true);
            path.XE(r, b, true);
            path.XE(r, bu, true);
            path.XE(l, bu, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();

            var pathInfo = new OHD(path, true, PathFillModeValues.Norm);

            return new List<OHD>(1) { pathInfo };
        }

        #endregion
    }

    /// <summary>
    /// Produces one closed four-vertex outline; its S makes a single Formula.D call.
    /// </summary>
    internal class VCD : ZQC
    {
        #region Constructors

        public VCD(OED shape, Transform transform, AdjustValueList adjustValues, SCD pen)
            : base(shape, transform, adjustValues, pen)
        {
        }

        #endregion

        #region Overrides of ZQC

        protected override void S()
        {
            Formula.D(WLD.B(6332), WLD.B(5012));
        }

        /// <summary>
        /// The keys read for r and ir appear as first arguments of D calls in this method, as do
        /// all four keys passed to Formula.E.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> elements)
        {
            Formula.D(WLD.B(6339), WLD.B(6352));
            Formula.D(WLD.B(1993), WLD.B(6381));
            Formula.D(WLD.B(3403), WLD.B(15494));
            Formula.D(WLD.B(3413), WLD.B(6414));
            Formula.D(WLD.B(10554), WLD.B(6443));
            Formula.D(WLD.B(3528), WLD.B(9931));
            Formula.D(WLD.B(4931), WLD.B(27667));
            Formula.D(WLD.B(4936), WLD.B(27686));
            Formula.D(WLD.B(4598), WLD.B(27705));
            Formula.D(WLD.B(5247), WLD.B(27736));
            Formula.D(WLD.B(5599), WLD.B(27763));
            Formula.D(WLD.B(4598), WLD.B(27784));
            Formula.D(WLD.B(4654), WLD.B(27803));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4682), WLD.B(23275));
            Formula.D(WLD.B(5621), WLD.B(27822));
            Formula.D(WLD.B(3408), WLD.B(27843));
            Formula.D(WLD.B(3418), WLD.B(10634));

            double l = V(WLD.B(3550));
            double m = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double r = V(WLD.B(3413));
            double ir = V(WLD.B(3528));

            T.Left = Formula.E(WLD.B(4598));
            T.Top = Formula.E(WLD.B(4654));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));

            var path = WED.GE(Shape.BindingElement, WLD.B(27864));

            path.IsClosed = true;

            // The top edge runs from r to m at t and the bottom edge from l to ir at b, so the two
            // sides slant between them.
            path.UE();
            path.XC(l, b, true);
            path.XE(r, t, true);
            path.XE(m, t, true);
            path.XE(ir, b, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();

            var pathInfo = new OHD(path, true, PathFillModeValues.Norm);

            return new List<OHD>(1) { pathInfo };
        }

        #endregion
    }

    /// <summary>
    /// Does not override S and returns two paths: a filled outline and a separate set of lines.
    /// </summary>
    internal class WCD : ZQC
    {
        #region Constructors

        public WCD(OED shape, Transform transform, AdjustValueList adjustValues, SCD pen)
            : base(shape, transform, adjustValues, pen)
        {
        }

        #endregion

        #region Overrides of ZQC

        /// <summary>
        /// Only the keys behind l2 and r appear as first arguments of D calls here; T.Left reads a
        /// key that no D call in this method supplies.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> elements)
        {
            Formula.D(WLD.B(3403), WLD.B(22860));
            Formula.D(WLD.B(3413), WLD.B(27891));

            double l = V(WLD.B(3550));
            double m = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double l2 = V(WLD.B(3403));
            double r = V(WLD.B(3413));

            T.Left = Formula.E(WLD.B(22116));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            var path = WED.GE(Shape.BindingElement, WLD.B(27908));

            path.IsClosed = true;

            path.UE();
            // The outline is the rectangle from l to m and from t to b.
            path.XC(l, t, true);
            path.XE(m, t, true);
            path.XE(m, b, true);
            path.XE(l, b, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();

            // No IsClosed assignment is made on this path, unlike the outline above.
            var linesPath = WED.GE(Shape.BindingElement, WLD.B(27963));

            linesPath.UE();
            // Two XC/XE pairs follow, one at l2 and one at r, each spanning t to b inside the
            // outline.
            linesPath.XC(l2, t, true);
            linesPath.XE(l2, b, true);
            linesPath.XC(r, t, true);
            linesPath.XE(r, b, true);
            linesPath.WE(ShapeTransform);
            linesPath.VE();
            linesPath.UC();

            var pathInfo = new OHD(path, true, PathFillModeValues.Norm);
            // The lines path is paired with fill mode None, while the outline keeps Norm; the list
            // holds the outline first.
            var linesPathInfo = new OHD(linesPath, true, PathFillModeValues.None);

            return new List<OHD>(2) { pathInfo, linesPathInfo };
        }

        #endregion
    }

    /// <summary>
    /// Produces one closed seven-vertex outline; its S matches UCD's.
    /// </summary>
    internal class XCD : ZQC
    {
        #region Constructors

        public XCD(OED shape, Transform transform, AdjustValueList adjustValues, SCD pen)
            : base(shape, transform, adjustValues, pen)
        {
        }

        #endregion

        #region Overrides of ZQC

        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// The keys for l1, t1 and r1 appear as first arguments of D calls here, while the key
        /// behind t2 does not.
        /// </summary>
        protected override ICollection<OHD> R(ICollection<KRC> elements)
        {
            Formula.D(WLD.B(5059), WLD.B(18698));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(4027), WLD.B(5216));
            Formula.D(WLD.B(3408), WLD.B(28018));
            Formula.D(WLD.B(3993), WLD.B(11123));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4226));
            Formula.D(WLD.B(4095), WLD.B(28039));
            Formula.D(WLD.B(3418), WLD.B(28066));

            double l = V(WLD.B(3550));
            double m = V(WLD.B(3487));
            double t = W(WLD.B(3553));
            double b = W(WLD.B(3556));
            double l1 = V(WLD.B(3403));
            double t1 = W(WLD.B(3408));
            double r1 = V(WLD.B(3413));
            // t2 is read through V and used as the first coordinate of the final vertex.
            double t2 = V(WLD.B(4129));

            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3418));

            var path = WED.GE(Shape.BindingElement, WLD.B(28089));

            path.IsClosed = true;

            path.UE();
            // A tab from l1 to r1 rises to t above a wider edge from l to m at t1, and the outline
            // then narrows to the single point (t2, b).
            path.XC(l, t1, true);
            path.XE(l1, t1, true);
            path.XE(l1, t, true);
            path.XE(r1, t, true);
            path.XE(r1, t1, true);
            path.XE(m, t1, true);
            path.XE(t2, b, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();

            var pathInfo = new OHD(path, true, PathFillModeValues.Norm);

            return new List<OHD>(1) { pathInfo };
        }

        #endregion
    }
}
