/*
 * Builds an ellipse outline as one closed path made of four arcs, after registering the formulas
 * that give its text insets; every point and radius comes from keyed formula results.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class EllipseShape : ZQC
	{
		public EllipseShape(OED owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD settings)
			: base(owner, transform, adjustValues, settings)
		{
		}

		protected override ICollection<OHD> R(ICollection<KRC> A)
		{
			// All six registrations must come before the Formula.E reads of the same keys just
			// below, which set the four insets.
			Formula.D(WLD.B(4542), WLD.B(4549));
			Formula.D(WLD.B(4570), WLD.B(4577));
			Formula.D(WLD.B(4598), WLD.B(4603));
			Formula.D(WLD.B(4626), WLD.B(4631));
			Formula.D(WLD.B(4654), WLD.B(4659));
			Formula.D(WLD.B(4682), WLD.B(4687));
			T.Left = Formula.E(WLD.B(4598));
			T.Top = Formula.E(WLD.B(4654));
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));
			WED path = WED.GE(Shape.BindingElement, WLD.B(27225));
			path.IsClosed = true;
			path.UE();
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double top = W(WLD.B(3553));
			double bottom = W(WLD.B(3556));
			double centerX = V(WLD.B(4129));
			double centerY = W(WLD.B(4787));
			double radiusX = Formula.E(WLD.B(4710));
			double radiusY = Formula.E(WLD.B(4717));
			double rotation = X();
			// Starts at (left, centerY) and passes through (centerX, top), (right, centerY) and
			// (centerX, bottom) back to the start, each step a small arc (largeArc false) with the
			// same radii and rotation, so each covers a quarter when the radii match the half
			// sizes.
			path.XC(left, centerY, true);
			path.AF(radiusX, radiusY, rotation, largeArc: false, IsCounterClockWise, centerX, top, true);
			path.AF(radiusX, radiusY, rotation, largeArc: false, IsCounterClockWise, right, centerY, true);
			path.AF(radiusX, radiusY, rotation, largeArc: false, IsCounterClockWise, centerX, bottom, true);
			path.AF(radiusX, radiusY, rotation, largeArc: false, IsCounterClockWise, left, centerY, true);
			path.WE(ShapeTransform);
			path.VE();
			path.UC();
			// A single filled path, so the returned list always holds exactly one item.
			OHD item = new OHD(path, true, PathFillModeValues.Norm);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}
}
