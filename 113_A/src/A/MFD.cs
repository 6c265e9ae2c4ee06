/*
 * Builds one closed, filled outline from two arcs, using the same six Formula.D registrations and
 * T setup as the four-arc shape in this folder. The path is run through KH, JH and ZD and returned
 * as the only VKD.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class MFD : OQC
	{
		public MFD(ESC shape, Transform transform, AdjustValueList adjustValues, SCD options)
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
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));
			YUC path = YUC.AG(Shape.BindingElement, WLD.B(23396));
			path.IsClosed = true;
			path.IH();
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double centerY = W(WLD.B(4787));
			double radiusX = Formula.E(WLD.B(4710));
			double radiusY = Formula.E(WLD.B(4717));
			double rotation = X();
			// The outline has just two end points, (left, centerY) and (right, centerY).
			// Everything between them comes from the radii, rotation and direction flag passed to
			// each OH call, which are identical for both arcs.
			path.CE(left, centerY, true);
			path.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, right, centerY, true);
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
