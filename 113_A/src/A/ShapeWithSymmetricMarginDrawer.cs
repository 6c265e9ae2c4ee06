/*
 * Builds the outline of a shape as one closed path from formula values and returns it in a
 * single-element list with normal fill mode. R first defines two formula values, then reads
 * coordinates. It sets the four edges of T, with Right and Bottom measured inward from Width and
 * Height, and then passes five coordinate pairs to the path.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class ShapeWithSymmetricMarginDrawer : ZQC
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="ShapeWithSymmetricMarginDrawer"/>.
		/// </summary>
		public ShapeWithSymmetricMarginDrawer(OED input, System.Windows.Media.Transform transform,
			AdjustValueList adjustcontainer, SCD pctr)
			: base(input, transform, adjustcontainer, pctr)
		{
		}

		protected override System.Collections.Generic.ICollection<OHD> R(ICollection<KRC> vertices)
		{
			// These definitions come before the reads below, so reads of these names get the
			// values just stored.
			this.Formula.D(WLD.B(3408), WLD.B(18790));
			this.Formula.D(WLD.B(3403), WLD.B(3511));

			double x3550 = this.V(WLD.B(3550));
			double x3487 = this.V(WLD.B(3487));
			double y3553 = this.W(WLD.B(3553));
			double y3556 = this.W(WLD.B(3556));
			double x3403 = this.V(WLD.B(3403));
			double y3408 = this.W(WLD.B(3408));
			this.T.Left = this.Formula.E(WLD.B(3550));
			this.T.Top = this.Formula.E(WLD.B(21178));
			this.T.Right = this.Width - this.Formula.E(WLD.B(3487));
			this.T.Bottom = this.Height - this.Formula.E(WLD.B(3556));

			WED pwd = WED.GE(this.Shape.BindingElement, WLD.B(21185));
			pwd.IsClosed = true;
			pwd.UE();
			pwd.XC(x3550, y3408, true);
			pwd.XE(x3403, y3553, true);
			pwd.XE(x3487, y3553, true);
			pwd.XE(x3487, y3556, true);
			pwd.XE(x3550, y3556, true);
			bool bFillMode = pwd.WE(this.ShapeTransform);
			pwd.VE();
			pwd.UC();

			OHD constructor0 = new OHD(pwd, true, PathFillModeValues.Norm);

			System.Collections.Generic.List<OHD> constructors =
				new System.Collections.Generic.List<OHD>(1);
			constructors.Add(constructor0);

			return constructors;
		}
	}
}
