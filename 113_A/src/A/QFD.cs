/*
 * Builds two paths. The first is a closed, filled rectangle from left, top, right and bottom. The
 * second is an unclosed path with fill mode None holding one line at x1 from top to bottom and one
 * at y1 from left to right. The keys behind x1 and y1 are registered at the start of R, and the
 * frame is listed before the lines.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class QFD : ZQC
	{
		public QFD(OED shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override ICollection<OHD> R(ICollection<KRC> sites)
		{
			Formula.D(WLD.B(3403), WLD.B(22860));
			Formula.D(WLD.B(3408), WLD.B(22877));
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double top = W(WLD.B(3553));
			double bottom = W(WLD.B(3556));
			double x1 = V(WLD.B(3403));
			double y1 = W(WLD.B(3408));
			T.Left = Formula.E(WLD.B(22116));
			T.Top = Formula.E(WLD.B(21764));
			T.Right = Width - Formula.E(WLD.B(3487));
			T.Bottom = Height - Formula.E(WLD.B(3556));
			WED frame = WED.GE(Shape.BindingElement, WLD.B(22894));
			frame.IsClosed = true;
			frame.UE();
			frame.XC(left, top, true);
			frame.XE(right, top, true);
			frame.XE(right, bottom, true);
			frame.XE(left, bottom, true);
			frame.WE(ShapeTransform);
			frame.VE();
			frame.UC();
			WED lines = WED.GE(Shape.BindingElement, WLD.B(22945));
			lines.UE();
			lines.XC(x1, top, true);
			lines.XE(x1, bottom, true);
			// XC is called a second time here, between the vertical and the horizontal line, just
			// as it opens each outline in these classes.
			lines.XC(left, y1, true);
			lines.XE(right, y1, true);
			lines.WE(ShapeTransform);
			lines.VE();
			lines.UC();
			OHD framePath = new OHD(frame, true, PathFillModeValues.Norm);
			OHD linesPath = new OHD(lines, true, PathFillModeValues.None);
			List<OHD> paths = new List<OHD>(2);
			paths.Add(framePath);
			paths.Add(linesPath);
			return paths;
		}
	}
}
