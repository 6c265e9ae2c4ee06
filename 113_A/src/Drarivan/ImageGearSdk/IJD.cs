using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearSdk
{
	/// <summary>
	/// Processes a rectangular shape definition.
	/// </summary>
	internal class IJD : OQC
	{
		/// <summary>
		/// Initializes the IJD class instance.
		/// </summary>
		/// <param name="shape">The DML shape.</param>
		/// <param name="transform">The transform.</param>
		/// <param name="adjustValues">The adjustment values.</param>
		/// <param name="restrictions">The restrictions.</param>
		public IJD(ESC shape, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD restrictions)
			: base(shape, transform, adjustValues, restrictions)
		{
		}

		/// <summary>
		/// The private shape factory method.
		/// </summary>
		/// <param name="preset">Preset shape masks.</param>
		/// <returns>The paths collection.</returns>
		protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> preset)
		{
			YUC path = YUC.AG(Shape.BindingElement, WLD.B(15368));
			// Closed path made of four corners: top-left, top-right, bottom-right, bottom-left.
			path.IsClosed = true;

			path.IH();

			path.CE(StartX, StartY, true);

			path.LH(EndX, StartY, true);
			path.LH(EndX, EndY, true);
			path.LH(StartX, EndY, true);
			// The result is not used; the path is finished the same way whether or not the
			// transform completed.
			bool complete = path.KH(ShapeTransform);

			path.JH();
			path.ZD();

			VKD wrapped = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
			List<VKD> list = new List<VKD>(1);
			list.Add(wrapped);

			return list;
		}
	}
}
