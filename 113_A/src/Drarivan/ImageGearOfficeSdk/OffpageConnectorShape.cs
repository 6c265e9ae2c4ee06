using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearOfficeSdk
{
	/// <summary>
	/// Represents a box shape with a pointed bottom.
	/// </summary>
	class OffpageConnectorShape : ZQC
	{
		/// <summary>
		/// Creates a box shape with a pointed bottom.
		/// </summary>
		/// <param name="shape">The owner shape.</param>
		/// <param name="transform">Transform of the shape.</param>
		/// <param name="values">Adjustment values.</param>
		/// <param name="lineStyle">Line style of the shape.</param>
		public OffpageConnectorShape(OED shape, Transform transform, AdjustValueList values, SCD lineStyle)
			: base(shape, transform, values, lineStyle)
		{
		}

		/********************************************************/

		/// <summary>
		/// Creates path figure.
		/// </summary>
		/// <param name="childContainerShapes"></param>
		/// <returns></returns>
		protected override ICollection<OHD> R(ICollection<KRC> childContainerShapes)
		{
			// The y1 formula sets how far down the sides run before they slope in to the point.
			Formula.D(WLD.B(3408), WLD.B(23309));
			Formula.D(WLD.B(3418), WLD.B(23326));

			double l = V(WLD.B(3550));
			double r = V(WLD.B(3487));
			double t = W(WLD.B(3553));
			double b = W(WLD.B(3556));
			double y1 = W(WLD.B(3418));
			// The point sits at the horizontal centre of the bottom edge.
			double hCenter = V(WLD.B(4129));

			T.Left = Formula.E(WLD.B(3550));
			T.Top = Formula.E(WLD.B(3553));
			// Right is measured back from the width. Bottom uses the y1 formula, so text stays
			// above the point.
			T.Right = Width - Formula.E(WLD.B(3487));
			T.Bottom = Height - Formula.E(WLD.B(3408));

			// The figure is a rectangle whose bottom edge is replaced by two slopes meeting at the
			// point.
			WED parallelogram = WED.GE(Shape.BindingElement, WLD.B(23345));

			parallelogram.IsClosed = true;
			parallelogram.UE();
			parallelogram.XC(l, t, true); //move to
			parallelogram.XE(r, t, true); //line to
			parallelogram.XE(r, y1, true); //line to
			parallelogram.XE(hCenter, b, true); //line to
			parallelogram.XE(l, y1, true); //line to
			// The flip result from the transform is not used here.
			bool flip = parallelogram.WE(ShapeTransform); //apply transform
			parallelogram.VE();
			parallelogram.UC();

			OHD pathFigure = new OHD(parallelogram, true, PathFillModeValues.Norm);
			List<OHD> pathFigures = new List<OHD>(1);
			pathFigures.Add(pathFigure);

			return pathFigures;
		}
	}
}
