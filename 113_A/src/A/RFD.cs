/*
 * Builds one closed, filled four-corner outline through the middle of each side: (left, centerY),
 * (centerX, top), (right, centerY), (centerX, bottom). R registers keys 4626 and 4682 first
 * because T.Right and T.Bottom read them, each as Width or Height minus the value.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class RFD : ZQC
	{
		public RFD(OED shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override ICollection<OHD> R(ICollection<KRC> sites)
		{
			Formula.D(WLD.B(4626), WLD.B(4753));
			Formula.D(WLD.B(4682), WLD.B(4770));
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double top = W(WLD.B(3553));
			double bottom = W(WLD.B(3556));
			double centerX = V(WLD.B(4129));
			double centerY = W(WLD.B(4787));
			// Left and Top read keys 4792 and 4799, which R does not register.
			T.Left = Formula.E(WLD.B(4792));
			T.Top = Formula.E(WLD.B(4799));
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));
			WED path = WED.GE(Shape.BindingElement, WLD.B(4806));
			path.IsClosed = true;
			path.UE();
			path.XC(left, centerY, true);
			path.XE(centerX, top, true);
			path.XE(right, centerY, true);
			path.XE(centerX, bottom, true);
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
