/*
 * Builds a shape from a closed, filled body path and a second, unfilled path along its top edge,
 * both bounded by elliptical arcs whose radii come from formulas registered at the start of R.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class CanShape : ZQC
	{
		public CanShape(OED owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD settings)
			: base(owner, transform, adjustValues, settings)
		{
		}

		protected override ICollection<OHD> R(ICollection<KRC> A)
		{
			// These registrations must come before the Formula.E reads of the same keys below, for
			// the radii and the bottom inset.
			Formula.D(WLD.B(4987), WLD.B(27083));
			Formula.D(WLD.B(27100), WLD.B(21739));
			Formula.D(WLD.B(27105), WLD.B(27110));
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double radiusY = Formula.E(WLD.B(27100));
			double radiusX = Formula.E(WLD.B(27105));
			double rotation = X();
			double top = W(WLD.B(27100));
			// The lower end of the straight sides sits radiusY above EndY, so the lower arc is
			// placed relative to that line.
			double bottom = EndY - radiusY;
			T.Left = Formula.E(WLD.B(3550));
			T.Top = Formula.E(WLD.B(21650));
			T.Right = Width - Formula.E(WLD.B(3487));
			T.Bottom = Height - Formula.E(WLD.B(4987));
			// Body outline: from (left, top), an arc to (right, top), a side to (right, bottom),
			// then an arc to (left, bottom), with the path marked closed.
			WED path = WED.GE(Shape.BindingElement, WLD.B(27135));
			path.IsClosed = true;
			path.UE();
			path.XC(left, top, true);
			path.AF(radiusX, radiusY, rotation, largeArc: false, IsCounterClockWise, right, top, true);
			path.XE(right, bottom, true);
			path.AF(radiusX, radiusY, rotation, largeArc: false, IsCounterClockWise, left, bottom, true);
			path.WE(ShapeTransform);
			path.VE();
			path.UC();
			// Repeats the top arc in the other direction, from right to left, and is not marked
			// closed.
			WED topPath = WED.GE(Shape.BindingElement, WLD.B(27180));
			topPath.UE();
			topPath.XC(right, top, true);
			topPath.AF(radiusX, radiusY, rotation, largeArc: false, IsCounterClockWise, left, top, true);
			topPath.WE(ShapeTransform);
			topPath.VE();
			topPath.UC();
			OHD item = new OHD(path, true, PathFillModeValues.Norm);
			// Fill mode None keeps this top-edge path unfilled, while the body path uses Norm.
			OHD item2 = new OHD(topPath, true, PathFillModeValues.None);
			List<OHD> list = new List<OHD>(2);
			list.Add(item);
			list.Add(item2);
			return list;
		}
	}
}
