using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearSdk
{
	/// <summary>
	/// Represents a shape definition processor.
	/// </summary>
	internal class KJD : OQC
	{
		/// <summary>
		/// Initializes the KJD class instance.
		/// </summary>
		/// <param name="shape">The DML shape.</param>
		/// <param name="transform">The transform.</param>
		/// <param name="adjustValues">The adjustment values.</param>
		/// <param name="restrictions">The restrictions.</param>
		public KJD(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD restrictions)
			: base(shape, transform, adjustValues, restrictions)
		{
		}

		/// <summary>
		/// Processes the shape definition.
		/// </summary>
		/// <param name="preset">Preset shapes.</param>
		/// <returns>The leading transformed path.</returns>
		protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> preset)
		{
			// These two guides must be defined before the V and W reads below use them.
			Formula.D(WLD.B(3408), WLD.B(23309));
			Formula.D(WLD.B(3418), WLD.B(23326));

			double												left = V(WLD.B(3550)), right = V(WLD.B(3487)), top = W(WLD.B(3553)), bottom = W(WLD.B(3556)), altTop = W(WLD.B(3418));
			double												midX = V(WLD.B(4129));

			T.Left = Formula.E(WLD.B(3550));
			T.Top = Formula.E(WLD.B(3553));
			// Right and Bottom are inset distances from the far edges of the shape.
			T.Right = Width - Formula.E(WLD.B(3487));
			T.Bottom = Height - Formula.E(WLD.B(3408));

			YUC									leading = YUC.AG(Shape.BindingElement, WLD.B(23345));
			leading.IsClosed = true;
			leading.IH();
			// Five-point closed outline: the top edge, down both sides to altTop, and a middle
			// point at the bottom.
			leading.CE(left, top, true);
			leading.LH(right, top, true);
			leading.LH(right, altTop, true);
			leading.LH(midX, bottom, true);
			leading.LH(left, altTop, true);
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
