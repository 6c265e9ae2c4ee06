/*
 * Preset shapes that each override R to build their outline as one or more path objects and return
 * them as a list. Each list entry pairs a path with a flag and an Open XML path fill mode. The
 * horizontal cylinder and diamond derive from OQC; the triangle, rectangle, hexagon and upright
 * cylinder derive from ZQC, and every constructor passes its arguments straight to the base.
 * Inside R, most shapes first make their Formula.D calls, then read coordinates and radii, then
 * set the four T edges, and only then build the paths, so values read later depend on the earlier
 * calls.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DOFDS = DocumentFormat.OpenXml.Drawing;

namespace Drarivan.PPTXTool.PPTX
{
    #region VectorShape
    /// <summary>
    /// Represents a horizontally lying cylinder.
    /// </summary>
    internal class HorizontalCylinderShape : OQC
    {
        public HorizontalCylinderShape(ESC grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , SCD calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        /// <summary>
        /// Guide formulas must be created before any guide or E lookup reads them.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> preStage)
        {
            // The keys passed to the second and third calls are read back below as left, radiusX
            // and radiusY, so these calls cannot move below those reads.
            Formula.D(WLD.B(3413), WLD.B(14982));
            Formula.D(WLD.B(14999), WLD.B(15004));
            Formula.D(WLD.B(15029), WLD.B(15034));

            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double left = V(WLD.B(14999));
            double radiusX = Formula.E(WLD.B(14999));
            double radiusY = Formula.E(WLD.B(15029));
            double rotation = X();
            // The straight top and bottom edges stop one radius short of the right edge, where the
            // arcs take over. For example, EndX 200 and radiusX 25 give right 175.
            double right = EndX - radiusX;

            // Left and Top keep the read value, while Right and Bottom are stored as insets from
            // the far edge. A Width of 200 and a value of 170 give T.Right 30.
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            // Body outline, closed: from (left, top) to (right, top), an arc to (right, bottom),
            // back to (left, bottom), then an arc up to (left, top).
            YUC geo_1 = YUC.AG(this.Shape.BindingElement, WLD.B(15059));
            geo_1.IsClosed = true;
            geo_1.IH();
            geo_1.CE(left, top, true);
            geo_1.LH(right, top, true);
            geo_1.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, right, bottom, true);
            geo_1.LH(left, bottom, true);
            geo_1.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, left, top, true);
            geo_1.KH(ShapeTransform);
            geo_1.JH();
            geo_1.ZD();

            // Second path, not marked closed: only the arc from (right, bottom) up to (right,
            // top), which draws the end face over the body.
            YUC geo_2 = YUC.AG(this.Shape.BindingElement, WLD.B(15104));
            geo_2.IH();
            geo_2.CE(right, bottom, true);
            geo_2.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, right, top, true);
            geo_2.KH(ShapeTransform);
            geo_2.JH();
            geo_2.ZD();

            // The body gets the normal fill and the end-face arc gets fill mode None; the list
            // capacity matches the two entries.
            VKD rtGeo_1 = new VKD(geo_1, true, DOFDS.PathFillModeValues.Norm);
            VKD rtGeo_2 = new VKD(geo_2, true, DOFDS.PathFillModeValues.None);
            List<VKD> geoLst = new List<VKD>(2);
            geoLst.Add(rtGeo_1);
            geoLst.Add(rtGeo_2);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents a diamond.
    /// </summary>
    internal class DiamondShape : OQC
    {
        public DiamondShape(ESC grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , SCD calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        protected override ICollection<VKD> R(ICollection<OPC> preStage)
        {
            // Both keys set here are read back below for the T insets on the right and bottom.
            Formula.D(WLD.B(4626), WLD.B(4753));
            Formula.D(WLD.B(4682), WLD.B(4770));

            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double midX = V(WLD.B(4710));
            double midY = W(WLD.B(4717));

            T.Left = Formula.E(WLD.B(4792));
            T.Top = Formula.E(WLD.B(4799));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(4682));

            YUC geo_1 = YUC.AG(this.Shape.BindingElement, WLD.B(15149));
            geo_1.IsClosed = true;
            geo_1.IH();
            // Four vertices at the midpoints of the edges: left, top, right, bottom, with the path
            // closed back to the start.
            geo_1.CE(left, midY, true);
            geo_1.LH(midX, top, true);
            geo_1.LH(right, midY, true);
            geo_1.LH(midX, bottom, true);
            geo_1.KH(ShapeTransform);
            geo_1.JH();
            geo_1.ZD();

            VKD rtGeo_1 = new VKD(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<VKD> geoLst = new List<VKD>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }
    #endregion

    #region GeometryShape
    /// <summary>
    /// Represents a triangle with an adjustable apex.
    /// </summary>
    internal class TriangleShape : ZQC
    {
        public TriangleShape(OED grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , SCD calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        protected override void S()
        {
            Formula.D(WLD.B(6332), WLD.B(5031));
        }

        protected override ICollection<OHD> R(ICollection<KRC> preStage)
        {
            Formula.D(WLD.B(1993), WLD.B(15241));
            Formula.D(WLD.B(3403), WLD.B(15274));
            // apexX is read from this key below, so the call must come before that read.
            Formula.D(WLD.B(3413), WLD.B(15301));
            Formula.D(WLD.B(4931), WLD.B(15328));

            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double apexX = V(WLD.B(3413));

            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(4787));
            T.Right = Width - Formula.E(WLD.B(4931));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            WED geo_1 = WED.GE(this.Shape.BindingElement, WLD.B(15351));
            geo_1.IsClosed = true;
            geo_1.UE();
            // Closed path from bottom-left up to the apex and down to bottom-right.
            geo_1.XC(left, bottom, true);
            geo_1.XE(apexX, top, true);
            geo_1.XE(right, bottom, true);
            geo_1.WE(ShapeTransform);
            geo_1.VE();
            geo_1.UC();

            OHD rtGeo_1 = new OHD(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<OHD> geoLst = new List<OHD>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents a rectangle.
    /// </summary>
    internal class RectangleShape : ZQC
    {
        public RectangleShape(OED grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , SCD calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        protected override ICollection<OHD> R(ICollection<KRC> preStage)
        {
            // No Formula calls or T edges are used here; the path runs straight through the four
            // corners given by StartX, StartY, EndX and EndY.
            WED geo_1 = WED.GE(this.Shape.BindingElement, WLD.B(15368));
            geo_1.IsClosed = true;
            geo_1.UE();
            geo_1.XC(StartX, StartY, true);
            geo_1.XE(EndX, StartY, true);
            geo_1.XE(EndX, EndY, true);
            geo_1.XE(StartX, EndY, true);
            geo_1.WE(ShapeTransform);
            geo_1.VE();
            geo_1.UC();

            OHD rtGeo_1 = new OHD(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<OHD> geoLst = new List<OHD>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents a hexagon.
    /// </summary>
    internal class HexagonShape : ZQC
    {
        public HexagonShape(OED grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , SCD calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        protected override ICollection<OHD> R(ICollection<KRC> preStage)
        {
            Formula.D(WLD.B(3413), WLD.B(3533));
            // x1 and x2, the inner x of the top and bottom edges, come from these two keys, and
            // midY from the key set on the next line.
            Formula.D(WLD.B(3403), WLD.B(15396));
            Formula.D(WLD.B(4931), WLD.B(15415));
            Formula.D(WLD.B(3408), WLD.B(15434));

            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double x2 = V(WLD.B(4931));
            double midY = W(WLD.B(3408));

            T.Left = Formula.E(WLD.B(3559));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            WED geo_1 = WED.GE(this.Shape.BindingElement, WLD.B(15453));
            geo_1.IsClosed = true;
            geo_1.UE();
            // Six vertices: the left point at midY, across the top from x1 to x2, the right point
            // at midY, then back along the bottom from x2 to x1.
            geo_1.XC(left, midY, true);
            geo_1.XE(x1, top, true);
            geo_1.XE(x2, top, true);
            geo_1.XE(right, midY, true);
            geo_1.XE(x2, bottom, true);
            geo_1.XE(x1, bottom, true);
            geo_1.WE(ShapeTransform);
            geo_1.VE();
            geo_1.UC();

            OHD rtGeo_1 = new OHD(geo_1, true, DOFDS.PathFillModeValues.Norm);
            List<OHD> geoLst = new List<OHD>(1);
            geoLst.Add(rtGeo_1);
            return geoLst;
        }
    }

    /// <summary>
    /// Represents an upright cylinder.
    /// </summary>
    internal class CanShape : ZQC
    {
        public CanShape(OED grfCtx, Transform transform, DOFDS.AdjustValueList avl
            , SCD calc)
            : base(grfCtx, transform, avl, calc)
        {
        }

        protected override void S()
        {
            Formula.D(WLD.B(6332), WLD.B(5012));
        }

        protected override ICollection<OHD> R(ICollection<KRC> preStage)
        {
            Formula.D(WLD.B(6339), WLD.B(5074));
            Formula.D(WLD.B(1993), WLD.B(6381));
            Formula.D(WLD.B(3408), WLD.B(15494));
            Formula.D(WLD.B(3418), WLD.B(15523));
            Formula.D(WLD.B(4987), WLD.B(10634));

            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double radiusX = Formula.E(WLD.B(4710));
            double radiusY = Formula.E(WLD.B(3408));
            // The top ellipse's centre line uses the same key as radiusY, so the top cap sits
            // exactly one vertical radius below the shape's top.
            double topY = W(WLD.B(3408));
            double bottomY = W(WLD.B(4987));
            Formula.E(WLD.B(15544));
            double rotation = X();

            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3418));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(4987));

            // Body: the upper half arc from the left to the right at topY, down the right side to
            // bottomY, then a lower arc back to the left at bottomY.
            WED geo_1 = WED.GE(this.Shape.BindingElement, WLD.B(15551));
            geo_1.IsClosed = true;
            geo_1.UE();
            geo_1.XC(left, topY, true);
            geo_1.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, right, topY, true);
            geo_1.XE(right, bottomY, true);
            geo_1.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, left, bottomY, true);
            geo_1.WE(ShapeTransform);
            geo_1.VE();
            geo_1.UC();

            // Top cap: two arcs, from left to right and back, at topY, forming a full ellipse that
            // gets the Lighten fill.
            WED geo_2 = WED.GE(this.Shape.BindingElement, WLD.B(15560));
            geo_2.IsClosed = true;
            geo_2.UE();
            geo_2.XC(left, topY, true);
            geo_2.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, right, topY, true);
            geo_2.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, left, topY, true);
            geo_2.WE(ShapeTransform);
            geo_2.VE();
            geo_2.UC();

            // Not marked closed: the outline retraces the full top ellipse, then both sides and
            // the bottom arc, and gets fill mode None so only the two paths above are filled.
            WED geo_3 = WED.GE(this.Shape.BindingElement, WLD.B(15569));
            geo_3.UE();
            geo_3.XC(right, topY, true);
            geo_3.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, left, topY, true);
            geo_3.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, right, topY, true);
            geo_3.XE(right, bottomY, true);
            geo_3.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, left, bottomY, true);
            geo_3.XE(left, topY, true);
            geo_3.WE(ShapeTransform);
            geo_3.VE();
            geo_3.UC();

            // The paths are returned in the order body, top cap, outline; only the outline is
            // built with true as the flag.
            OHD rtGeo_1 = new OHD(geo_1, false, DOFDS.PathFillModeValues.Norm);
            OHD rtGeo_2 = new OHD(geo_2, false, DOFDS.PathFillModeValues.Lighten);
            OHD rtGeo_3 = new OHD(geo_3, true, DOFDS.PathFillModeValues.None);
            List<OHD> geoLst = new List<OHD>(3);
            geoLst.Add(rtGeo_1);
            geoLst.Add(rtGeo_2);
            geoLst.Add(rtGeo_3);
            return geoLst;
        }
    }
    #endregion
}
