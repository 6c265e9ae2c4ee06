using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearSdk
{
	/// <summary>
	/// Processes a shape definition built from guide formulas.
	/// </summary>
	internal class JJD : OQC
	{
		/// <summary>
		/// Initializes the JJD class instance.
		/// </summary>
		/// <param name="shape">The DML shape.</param>
		/// <param name="transform">The transform.</param>
		/// <param name="adjustValues">The adjustment values.</param>
		/// <param name="restrictions">The restrictions.</param>
		public JJD(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD restrictions)
			: base(shape, transform, adjustValues, restrictions)
		{
		}

		/// <summary>
		/// Adds the custom guides.
		/// </summary>
		protected override void S()
		{
			// These guides are added through the S override; R below adds its own guides each time
			// it runs.
			Formula.D(WLD.B(10121), WLD.B(4826));
			Formula.D(WLD.B(4821), WLD.B(26897));
		}

		/// <summary>
		/// Processes the shape definition.
		/// </summary>
		/// <param name="preset">Preset shapes.</param>
		/// <returns>The leading transformed path.</returns>
		protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> preset)
		{
			// The guide formulas.
			Formula.D(WLD.B(10168), WLD.B(10177));
			// Later guides refer to names set above them, so the order of these definitions must
			// be kept.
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

			// V and W read the evaluated guides, so they must run only after every Formula.D call
			// above.
			double										left = V(WLD.B(4129)), right = V(WLD.B(3403)), top = V(WLD.B(3413)), bottom = V(WLD.B(4931)), midX = V(WLD.B(4936));
			double										bleft = W(WLD.B(3553)), bright = W(WLD.B(3408)), btop = W(WLD.B(3418));

			// Right and Bottom are stored as distances from the far edges of the shape, not as
			// coordinates.
			T.Left = Formula.E(WLD.B(3413));
			T.Top = Formula.E(WLD.B(4654));
			T.Right = Width - Formula.E(WLD.B(4931));
			T.Bottom = Height - Formula.E(WLD.B(3418));

			// The five points must stay in this order, because the path is closed from the last
			// point back to the first.
			YUC									leading = YUC.AG(Shape.BindingElement, WLD.B(27066));
			leading.IsClosed = true;
			leading.IH();
			leading.CE(right, bright, true);
			leading.LH(left, bleft, true);
			leading.LH(midX, bright, true);
			leading.LH(bottom, btop, true);
			leading.LH(top, btop, true);
			leading.KH(ShapeTransform);
			leading.JH();

			leading.ZD();

			VKD wrapped = new VKD(leading, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
			List<VKD> list = new List<VKD>(1);
			list.Add(wrapped);

			return list;
		}
	}
}
