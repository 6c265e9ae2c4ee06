/*
 * Builds one closed, filled outline from four arcs that share radii from keys 4710 and 4717, the
 * rotation from X() and the IsCounterClockWise flag. The six Formula.D calls at the start of R
 * register the keys that T reads back. The path is then traced, run through KH, JH and ZD, and
 * returned as the only VKD.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class LFD : OQC
	{
		public LFD(ESC shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override ICollection<VKD> R(ICollection<OPC> sites)
		{
			Formula.D(WLD.B(4542), WLD.B(4549));
			Formula.D(WLD.B(4570), WLD.B(4577));
			Formula.D(WLD.B(4598), WLD.B(4603));
			Formula.D(WLD.B(4626), WLD.B(4631));
			Formula.D(WLD.B(4654), WLD.B(4659));
			Formula.D(WLD.B(4682), WLD.B(4687));
			T.Left = Formula.E(WLD.B(4598));
			T.Top = Formula.E(WLD.B(4654));
			// Right and Bottom are Width or Height minus the value, so Height 100 with a value of
			// 20 gives T.Bottom 80.
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));
			YUC path = YUC.AG(Shape.BindingElement, WLD.B(27225));
			path.IsClosed = true;
			path.IH();
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double top = W(WLD.B(3553));
			double bottom = W(WLD.B(3556));
			double centerX = V(WLD.B(4129));
			double centerY = W(WLD.B(4787));
			double radiusX = Formula.E(WLD.B(4710));
			double radiusY = Formula.E(WLD.B(4717));
			double rotation = X();
			// The arcs pass through the middle of each side in turn, (left, centerY), (centerX,
			// top), (right, centerY) and (centerX, bottom), and end back at the start point.
			path.CE(left, centerY, true);
			path.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, centerX, top, true);
			path.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, right, centerY, true);
			path.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, centerX, bottom, true);
			path.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, left, centerY, true);
			bool transformed = path.KH(ShapeTransform);
			path.JH();
			path.ZD();
			VKD fillPath = new VKD(path, true, PathFillModeValues.Norm);
			List<VKD> paths = new List<VKD>(1);
			paths.Add(fillPath);
			return paths;
		}
	}
}
