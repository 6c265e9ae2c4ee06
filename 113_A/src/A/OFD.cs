/*
 * Builds one closed, filled seven-corner outline for an OED shape, in the same sequence as the
 * other ZQC subclasses. S registers two keys and R registers the rest. R then reads corner
 * positions through V and W, sets T, traces the outline on a WED, runs it through WE, VE and UC,
 * and returns it as the only OHD.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class OFD : ZQC
	{
		public OFD(OED shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override void S()
		{
			Formula.D(WLD.B(10121), WLD.B(10126));
			Formula.D(WLD.B(4821), WLD.B(10147));
		}

		protected override ICollection<OHD> R(ICollection<KRC> sites)
		{
			// The keys behind x1 to x6 and y1 to y3, and those read for T, are passed to Formula.D
			// in this block, so it must stay ahead of those reads.
			Formula.D(WLD.B(10168), WLD.B(10177));
			Formula.D(WLD.B(4847), WLD.B(4856));
			Formula.D(WLD.B(10210), WLD.B(10217));
			Formula.D(WLD.B(3993), WLD.B(10248));
			Formula.D(WLD.B(4061), WLD.B(10289));
			Formula.D(WLD.B(10330), WLD.B(10337));
			Formula.D(WLD.B(4027), WLD.B(10378));
			Formula.D(WLD.B(4095), WLD.B(10419));
			Formula.D(WLD.B(10460), WLD.B(10467));
			Formula.D(WLD.B(3403), WLD.B(4134));
			Formula.D(WLD.B(3413), WLD.B(4180));
			Formula.D(WLD.B(4931), WLD.B(10508));
			Formula.D(WLD.B(4936), WLD.B(10531));
			Formula.D(WLD.B(3528), WLD.B(4272));
			Formula.D(WLD.B(10554), WLD.B(4226));
			Formula.D(WLD.B(3408), WLD.B(10559));
			Formula.D(WLD.B(3418), WLD.B(10584));
			Formula.D(WLD.B(4987), WLD.B(10609));
			Formula.D(WLD.B(4682), WLD.B(10634));
			double centerX = V(WLD.B(4129));
			double x1 = V(WLD.B(3403));
			double x2 = V(WLD.B(3413));
			double x3 = V(WLD.B(4931));
			double x4 = V(WLD.B(4936));
			double x5 = V(WLD.B(3528));
			double x6 = V(WLD.B(10554));
			double top = W(WLD.B(3553));
			double y1 = W(WLD.B(3408));
			double y2 = W(WLD.B(3418));
			double y3 = W(WLD.B(4987));
			// T's left, top and right edges reuse the keys of x2, y1 and x5, while its bottom uses
			// key 4682. Right and Bottom are stored as Width or Height minus the value.
			T.Left = Formula.E(WLD.B(3413));
			T.Top = Formula.E(WLD.B(3408));
			T.Right = Width - Formula.E(WLD.B(3528));
			T.Bottom = Height - Formula.E(WLD.B(4682));
			WED path = WED.GE(Shape.BindingElement, WLD.B(10653));
			path.IsClosed = true;
			path.UE();
			// The outline passes (x1, y2), (x2, y1), (centerX, top), (x5, y1), (x6, y2), (x4, y3)
			// and (x3, y3), and IsClosed returns it to the start.
			path.XC(x1, y2, true);
			path.XE(x2, y1, true);
			path.XE(centerX, top, true);
			path.XE(x5, y1, true);
			path.XE(x6, y2, true);
			path.XE(x4, y3, true);
			path.XE(x3, y3, true);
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
