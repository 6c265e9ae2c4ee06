/*
 * Builds one closed, filled six-corner outline from values passed to Formula, in the same sequence
 * as the other OQC subclasses in this folder. S passes two entries to Formula.D and R passes the
 * rest. R then sets T from four of them, traces the outline, runs it through KH, JH and ZD, and
 * returns it as a single VKD with fill mode Norm.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class JFD : OQC
	{
		public JFD(ESC shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override void S()
		{
			Formula.D(WLD.B(6332), WLD.B(5012));
			Formula.D(WLD.B(4821), WLD.B(23017));
		}

		protected override ICollection<VKD> R(ICollection<OPC> sites)
		{
			// Keys 3403, 3413, 3408, 3418, 4598, 4654, 4626 and 4682 are read below for the
			// corners and for T, and each is passed to Formula.D in this block first. The block
			// therefore has to run before those reads.
			Formula.D(WLD.B(6339), WLD.B(9869));
			Formula.D(WLD.B(1993), WLD.B(6381));
			Formula.D(WLD.B(4847), WLD.B(4856));
			Formula.D(WLD.B(3403), WLD.B(6414));
			Formula.D(WLD.B(3413), WLD.B(6443));
			Formula.D(WLD.B(4027), WLD.B(23038));
			Formula.D(WLD.B(3408), WLD.B(4157));
			Formula.D(WLD.B(3418), WLD.B(4249));
			Formula.D(WLD.B(5247), WLD.B(23061));
			Formula.D(WLD.B(5599), WLD.B(23090));
			Formula.D(WLD.B(5621), WLD.B(23109));
			Formula.D(WLD.B(5647), WLD.B(23128));
			Formula.D(WLD.B(5673), WLD.B(23147));
			Formula.D(WLD.B(5771), WLD.B(23168));
			Formula.D(WLD.B(5301), WLD.B(23189));
			Formula.D(WLD.B(5325), WLD.B(23212));
			Formula.D(WLD.B(4598), WLD.B(23233));
			Formula.D(WLD.B(4654), WLD.B(23254));
			Formula.D(WLD.B(4626), WLD.B(9709));
			Formula.D(WLD.B(4682), WLD.B(23275));
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double x1 = V(WLD.B(3403));
			double x2 = V(WLD.B(3413));
			double centerY = W(WLD.B(4787));
			double y1 = W(WLD.B(3408));
			double y2 = W(WLD.B(3418));
			T.Left = Formula.E(WLD.B(4598));
			T.Top = Formula.E(WLD.B(4654));
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));
			YUC path = YUC.AG(Shape.BindingElement, WLD.B(23294));
			path.IsClosed = true;
			path.IH();
			// The outline goes along y1 from x1 to x2, reaches the right point at centerY, and
			// comes back along y2 from x2 to x1. Both long edges cover the same x span and meet at
			// left and right.
			path.CE(left, centerY, true);
			path.LH(x1, y1, true);
			path.LH(x2, y1, true);
			path.LH(right, centerY, true);
			path.LH(x2, y2, true);
			path.LH(x1, y2, true);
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
