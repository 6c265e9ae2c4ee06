/*
 * Builds one closed, filled ten-corner outline. The outward run uses y1 and y2, the return run
 * uses y3 and y4 with the x positions reversed, and the two runs meet at (left, centerY) and
 * (right, centerY). S registers one key, and R registers thirteen more before any of them is read
 * for corners or T.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class SFD : ZQC
	{
		public SFD(OED shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override void S()
		{
			Formula.D(WLD.B(4821), WLD.B(4826));
		}

		protected override ICollection<OHD> R(ICollection<KRC> sites)
		{
			Formula.D(WLD.B(4847), WLD.B(4856));
			Formula.D(WLD.B(3993), WLD.B(4889));
			Formula.D(WLD.B(4061), WLD.B(4910));
			Formula.D(WLD.B(3403), WLD.B(4134));
			Formula.D(WLD.B(3413), WLD.B(4180));
			Formula.D(WLD.B(4931), WLD.B(4272));
			Formula.D(WLD.B(4936), WLD.B(4226));
			Formula.D(WLD.B(4027), WLD.B(4941));
			Formula.D(WLD.B(4095), WLD.B(4964));
			Formula.D(WLD.B(3408), WLD.B(4157));
			Formula.D(WLD.B(3418), WLD.B(4203));
			Formula.D(WLD.B(4987), WLD.B(4295));
			Formula.D(WLD.B(4992), WLD.B(4249));
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double x1 = V(WLD.B(3403));
			double x2 = V(WLD.B(3413));
			double x3 = V(WLD.B(4931));
			double x4 = V(WLD.B(4936));
			double centerY = W(WLD.B(4787));
			double y1 = W(WLD.B(3408));
			double y2 = W(WLD.B(3418));
			double y3 = W(WLD.B(4987));
			double y4 = W(WLD.B(4992));
			// T reuses the keys of x1, y2, x4 and y3, with Right and Bottom taken as Width or
			// Height minus the value. For example, Width 300 with a value of 60 gives T.Right 240.
			T.Left = Formula.E(WLD.B(3403));
			T.Top = Formula.E(WLD.B(3418));
			T.Right = Width - Formula.E(WLD.B(4936));
			T.Bottom = Height - Formula.E(WLD.B(4987));
			WED path = WED.GE(Shape.BindingElement, WLD.B(4997));
			path.IsClosed = true;
			path.UE();
			// Corners follow x1, x2, x3, x4 on the way out and x4, x3, x2, x1 on the way back, so
			// each x value is used once in each run.
			path.XC(left, centerY, true);
			path.XE(x1, y2, true);
			path.XE(x2, y1, true);
			path.XE(x3, y1, true);
			path.XE(x4, y2, true);
			path.XE(right, centerY, true);
			path.XE(x4, y3, true);
			path.XE(x3, y4, true);
			path.XE(x2, y4, true);
			path.XE(x1, y3, true);
			bool transformed = path.WE(ShapeTransform);
			path.VE();
			path.UC();
			OHD fillPath = new OHD(path, true, PathFillModeValues.Norm);
			List<OHD> paths = new List<OHD>(1);
			paths.Add(fillPath);
			return paths;
		}
	}
}
