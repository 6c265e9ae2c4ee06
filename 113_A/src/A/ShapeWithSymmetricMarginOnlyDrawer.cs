/*
 * Builds one closed path for a shape from formula values and returns it in a single-element list
 * with normal fill mode. S defines one value ahead of R. R defines seven more, reads the
 * coordinates and sets the edges of T. It then passes a start point to the path, followed by calls
 * that alternate between two coordinate pairs and one.
 */
using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class ShapeWithSymmetricMarginOnlyDrawer : OQC
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="ShapeWithSymmetricMarginOnlyDrawer"/>.
		/// </summary>
		public ShapeWithSymmetricMarginOnlyDrawer(ESC input, System.Windows.Media.Transform transform,
			AdjustValueList adjustcontainer, SCD pctr)
			: base(input, transform, adjustcontainer, pctr)
		{
		}

		protected override void S()
		{
			// Defined once with the shape formulas so the value is ready before R
			// runs.
			this.Formula.D(WLD.B(6332), WLD.B(9429));
		}

		protected override System.Collections.Generic.ICollection<VKD> R(ICollection<OPC> vertices)
		{
			// These definitions must precede the V, W and E calls below, which read
			// the values they store.
			this.Formula.D(WLD.B(1993), WLD.B(14761));
			this.Formula.D(WLD.B(3403), WLD.B(6414));
			this.Formula.D(WLD.B(3413), WLD.B(6443));
			this.Formula.D(WLD.B(3418), WLD.B(21122));
			this.Formula.D(WLD.B(4598), WLD.B(21141));
			this.Formula.D(WLD.B(4626), WLD.B(9709));
			this.Formula.D(WLD.B(4682), WLD.B(9728));

			double x3550 = this.V(WLD.B(3550));
			double x3487 = this.V(WLD.B(3487));
			double y3553 = this.W(WLD.B(3553));
			double y3556 = this.W(WLD.B(3556));
			double x3403 = this.V(WLD.B(3403));
			double y3403 = this.W(WLD.B(3403));
			double x3413 = this.V(WLD.B(3413));
			double y3418 = this.W(WLD.B(3418));
			// Left and Top share a single value, while Right and Bottom are each measured inward
			// from Width and Height by their own value.
			this.T.Left = this.T.Top = this.Formula.E(WLD.B(4598));
			this.T.Right = this.Width - this.Formula.E(WLD.B(4626));
			this.T.Bottom = this.Height - this.Formula.E(WLD.B(4682));

			YUC pwd = YUC.AG(this.Shape.BindingElement, WLD.B(16245));

			// The path is marked closed before any point is added. Every coordinate passed below
			// comes from the values read above.
			pwd.IsClosed = true;
			pwd.IH();
			pwd.CE(x3550, y3403, true);
			pwd.NH(x3550, y3553, x3403, y3553, true);
			pwd.LH(x3413, y3553, true);
			pwd.NH(x3487, y3553, x3487, y3403, true);
			pwd.LH(x3487, y3418, true);
			pwd.NH(x3487, y3556, x3413, y3556, true);
			pwd.LH(x3403, y3556, true);
			pwd.NH(x3550, y3556, x3550, y3418, true);
			bool bFillMode = pwd.KH(this.ShapeTransform);
			pwd.JH();
			pwd.ZD();

			VKD constructor0 = new VKD(pwd, true, PathFillModeValues.Norm);

			System.Collections.Generic.List<VKD> constructors =
				new System.Collections.Generic.List<VKD>(1);
			constructors.Add(constructor0);

			return constructors;
		}
	}
}
