/*
 * Builds one closed, filled four-corner outline for the shape from values passed to Formula under
 * keys from WLD.B and read back by V, W and Formula.E. S passes one entry to Formula.D and R
 * passes the rest. R then sets T's four edges, traces the outline on a YUC, runs it through KH, JH
 * and ZD, and returns it as the only VKD in the list.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class IFD : OQC
	{
		public IFD(ESC shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override void S()
		{
			Formula.D(WLD.B(6332), WLD.B(5012));
		}

		protected override ICollection<VKD> R(ICollection<OPC> sites)
		{
			// The keys read further down for x1, x2 and T (3413, 3528, 4598, 4654, 4626, 4682) are
			// all passed to Formula.D in this block, so it has to stay above those reads. Key 4598
			// is passed twice with different second arguments, and both calls come before T.Left
			// reads it.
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
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double top = W(WLD.B(3553));
			double bottom = W(WLD.B(3556));
			double x1 = V(WLD.B(3413));
			double x2 = V(WLD.B(3528));
			T.Left = Formula.E(WLD.B(4598));
			T.Top = Formula.E(WLD.B(4654));
			// T.Right and T.Bottom are stored as Width or Height minus the value read. With Width
			// 200 and a value of 30, T.Right becomes 170, while Left and Top keep the value as
			// read.
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));
			YUC path = YUC.AG(Shape.BindingElement, WLD.B(27864));
			path.IsClosed = true;
			path.IH();
			// The points run (left, bottom), (x1, top), (right, top), (x2, bottom). Each edge that
			// shares a y value is therefore horizontal, and IsClosed joins the last point back to
			// the first.
			path.CE(left, bottom, true);
			path.LH(x1, top, true);
			path.LH(right, top, true);
			path.LH(x2, bottom, true);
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
