/*
 * Builds one closed, filled four-corner outline whose left side starts at y1 instead of top. The
 * edge from (left, y1) to (right, top) is therefore slanted unless the two values match. Only key
 * 3408 is registered, and this happens before y1 reads it.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class PFD : ZQC
	{
		public PFD(OED shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override ICollection<OHD> R(ICollection<KRC> sites)
		{
			Formula.D(WLD.B(3408), WLD.B(18790));
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double top = W(WLD.B(3553));
			double bottom = W(WLD.B(3556));
			double y1 = W(WLD.B(3408));
			T.Left = Formula.E(WLD.B(3550));
			// T.Top reads its own key, 21178, rather than the key behind y1.
			T.Top = Formula.E(WLD.B(21178));
			T.Right = Width - Formula.E(WLD.B(3487));
			T.Bottom = Height - Formula.E(WLD.B(3556));
			WED path = WED.GE(Shape.BindingElement, WLD.B(29364));
			path.IsClosed = true;
			path.UE();
			path.XC(left, y1, true);
			path.XE(right, top, true);
			path.XE(right, bottom, true);
			path.XE(left, bottom, true);
			path.WE(ShapeTransform);
			path.VE();
			path.UC();
			OHD fillPath = new OHD(path, true, PathFillModeValues.Norm);
			List<OHD> paths = new List<OHD>(1);
			paths.Add(fillPath);
			return paths;
		}
	}
}
