/*
 * Builds a cylinder's two path effects from one shared set of values: left and right x (l, r), two
 * rows (y1, y2), a middle x (xMid), two radii and a rotation. A closed fill path and an open
 * stroke path are each built in the same call order (GE, UE, the points, WE, VE, UC) and returned
 * fill first. The fill path visits l, xMid and r on row y1, then r, xMid and l on row y2. The
 * stroke path instead goes back to (l, y1) after (r, y2), down to (l, y2), and then along y2 to r.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class Cylinder : ZQC
    {
        public Cylinder(OED effect, System.Windows.Media.Transform shapeTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD containerEffect)
            : base(effect, shapeTransform, adjustValues, containerEffect)
        {
        }

        protected override System.Collections.Generic.ICollection<OHD> R(System.Collections.Generic.ICollection<KRC> textLines)
        {
            // Formula List
            Formula.D(WLD.B(29662), WLD.B(23326));
            Formula.D(WLD.B(3418), WLD.B(29667));
            Formula.D(WLD.B(4682), WLD.B(23309));
            W(WLD.B(29662));

            double l = V(WLD.B(3550));
            double r = V(WLD.B(3487));
            double y1 = W(WLD.B(21796));
            double y2 = W(WLD.B(3418));
            double xMid = V(WLD.B(4129));
            double radiusX = Formula.E(WLD.B(4792));
            double radiusY = Formula.E(WLD.B(21796));
            double rotation = X();

            // Adjust text rectangle dimensions based upon Left, Top , Right, and Bottom.
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(21178));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(4682));

            WED fillPath = WED.GE(Shape.BindingElement, WLD.B(29686));
            // Only the fill path is marked closed; the stroke path below stays open.
            fillPath.IsClosed = true;
            fillPath.UE();
            fillPath.XC(l, y1, true);
            // Each edge uses two AF calls with the same radii and rotation but opposite direction
            // flags. The first ends at xMid with !IsCounterClockWise, and the second ends at the
            // far corner with IsCounterClockWise, so every edge is split at xMid.
            fillPath.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y1, true);
            fillPath.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, r, y1, true);
            fillPath.XE(r, y2, true);
            fillPath.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y2, true);
            fillPath.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, l, y2, true);
            fillPath.WE(ShapeTransform);
            fillPath.VE();
            fillPath.UC();

            WED strokePath = WED.GE(Shape.BindingElement, WLD.B(29729));
            strokePath.UE();
            strokePath.XC(l, y1, true);
            strokePath.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y1, true);
            strokePath.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, r, y1, true);
            strokePath.XE(r, y2, true);
            strokePath.XC(l, y1, true);
            strokePath.XE(l, y2, true);
            strokePath.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, xMid, y2, true);
            strokePath.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, r, y2, true);
            strokePath.WE(ShapeTransform);
            strokePath.VE();
            strokePath.UC();

            // The closed path gets false with PathFillModeValues.Norm. The open path gets true
            // with None. The list keeps that order, fill effect before stroke effect.
            OHD fillEffect = new OHD(fillPath, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            OHD strokeEffect = new OHD(strokePath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
            System.Collections.Generic.List<OHD> effects = new System.Collections.Generic.List<OHD>(2);
            effects.Add(fillEffect);
            effects.Add(strokeEffect);
            return effects;
        }
    }
}
