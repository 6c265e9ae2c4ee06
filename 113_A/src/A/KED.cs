/*
 * Builds the outline of a rounded rectangle. It first defines five formulas, then reads the edge,
 * inner-corner and radius values through V, W and Formula.E, and sets the four sides of T from
 * formula values. It then traces one closed path of four straight edges joined by four corner arcs
 * of the same radius. That path becomes the only element of the returned collection.
 */
namespace A
{
    class KED : ZQC
    {
        public KED(OED owner, System.Windows.Media.Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD properties) : base(owner, transform, adjustValues, properties)
        {
        }

        protected override System.Collections.Generic.ICollection<OHD> R(System.Collections.Generic.ICollection<KRC> elements)
        {
            // Each key defined here is read back further down, by V, W or Formula.E, so these
            // definitions come before those reads.
            Formula.D(WLD.B(3413), WLD.B(17091));
            Formula.D(WLD.B(3418), WLD.B(17114));
            Formula.D(WLD.B(4598), WLD.B(17137));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4682), WLD.B(9728));
            double rotation = X(), left = V(WLD.B(3550)), right = V(WLD.B(3487)), top = W(WLD.B(3553)), bottom = W(WLD.B(3556)), innerRight = V(WLD.B(3413)), innerBottom = W(WLD.B(3418)), radius = Formula.E(WLD.B(17178)), innerLeft = V(WLD.B(17178)), innerTop = W(WLD.B(17178));
            T.Left = Formula.E(WLD.B(4598));
            T.Top = Formula.E(WLD.B(4598));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));
            WED path = WED.GE(Shape.BindingElement, WLD.B(17187));
            path.IsClosed = true;
            path.UE();
            // The path starts on the left edge at innerTop and goes round by way of the top,
            // right, bottom and left edges, each corner being an arc. IsClosed joins the last arc
            // end at innerBottom back to this start.
            path.XC(left, innerTop, true);
            path.AF(radius, radius, rotation, false, IsCounterClockWise, innerLeft, top, true);
            path.XE(innerRight, top, true);
            path.AF(radius, radius, rotation, false, IsCounterClockWise, right, innerTop, true);
            path.XE(right, innerBottom, true);
            path.AF(radius, radius, rotation, false, IsCounterClockWise, innerRight, bottom, true);
            path.XE(innerLeft, bottom, true);
            path.AF(radius, radius, rotation, false, IsCounterClockWise, left, innerBottom, true);
            path.WE(ShapeTransform);
            path.VE();
            path.UC();
            OHD outline = new OHD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            // Capacity is one because exactly one path is returned.
            System.Collections.Generic.List<OHD> result = new System.Collections.Generic.List<OHD>(0x1);
            result.Add(outline);
            return result;
        }
    }
}
