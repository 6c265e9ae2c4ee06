/*
 * Builds a closed five-vertex outline from keyed formula results: S registers two formulas apart
 * from R, and R registers the rest, reads five x and three y coordinates, sets the text insets and
 * returns one filled path.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class PentagonShape : ZQC
	{
		public PentagonShape(OED owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD settings)
			: base(owner, transform, adjustValues, settings)
		{
		}

		protected override void S()
		{
			Formula.D(WLD.B(10121), WLD.B(4826));
			Formula.D(WLD.B(4821), WLD.B(26897));
		}

		protected override ICollection<OHD> R(ICollection<KRC> A)
		{
			// All fourteen registrations come before the V, W and Formula.E reads below, several
			// of which use these same keys.
			Formula.D(WLD.B(10168), WLD.B(10177));
			Formula.D(WLD.B(4847), WLD.B(4856));
			Formula.D(WLD.B(10210), WLD.B(10217));
			Formula.D(WLD.B(3993), WLD.B(26918));
			Formula.D(WLD.B(4061), WLD.B(26941));
			Formula.D(WLD.B(4027), WLD.B(26966));
			Formula.D(WLD.B(4095), WLD.B(26989));
			Formula.D(WLD.B(3403), WLD.B(4134));
			Formula.D(WLD.B(3413), WLD.B(4180));
			Formula.D(WLD.B(4931), WLD.B(4272));
			Formula.D(WLD.B(4936), WLD.B(4226));
			Formula.D(WLD.B(3408), WLD.B(10559));
			Formula.D(WLD.B(3418), WLD.B(27014));
			Formula.D(WLD.B(4654), WLD.B(27039));
			double x1 = V(WLD.B(4129));
			double x2 = V(WLD.B(3403));
			double x3 = V(WLD.B(3413));
			double x4 = V(WLD.B(4931));
			double x5 = V(WLD.B(4936));
			double y1 = W(WLD.B(3553));
			double y2 = W(WLD.B(3408));
			double y3 = W(WLD.B(3418));
			// The insets use the same formula keys as x3, x4 and y3, so the text area is bounded
			// by the vertices on the y3 row rather than by the full width and height.
			T.Left = Formula.E(WLD.B(3413));
			T.Top = Formula.E(WLD.B(4654));
			T.Right = Width - Formula.E(WLD.B(4931));
			T.Bottom = Height - Formula.E(WLD.B(3418));
			WED path = WED.GE(Shape.BindingElement, WLD.B(27066));
			path.IsClosed = true;
			path.UE();
			// Vertices in order are (x2,y2), (x1,y1), (x5,y2), (x4,y3), (x3,y3); the last two
			// share y3 and form the one level edge, and the path is marked closed.
			path.XC(x2, y2, true);
			path.XE(x1, y1, true);
			path.XE(x5, y2, true);
			path.XE(x4, y3, true);
			path.XE(x3, y3, true);
			path.WE(ShapeTransform);
			path.VE();
			path.UC();
			OHD item = new OHD(path, true, PathFillModeValues.Norm);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}
}
