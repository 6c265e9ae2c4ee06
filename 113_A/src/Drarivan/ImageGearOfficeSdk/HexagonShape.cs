using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearOfficeSdk
{
	/// <summary>
	/// Represents a hexagon shape.
	/// </summary>
	class HexagonShape : ZQC
	{
		/// <summary>
		/// Creates a hexagon shape.
		/// </summary>
		/// <param name="shape">The owner shape.</param>
		/// <param name="transform">Transform of the shape.</param>
		/// <param name="values">Adjustment values.</param>
		/// <param name="lineStyle">Line style of the shape.</param>
		public HexagonShape(OED shape, Transform transform, AdjustValueList values, SCD lineStyle)
			: base(shape, transform, values, lineStyle)
		{
		}

		/********************************************************/

		/// <summary>
		/// Calculates some formulas needed for this shape.
		/// </summary>
		protected override void S()
		{
			Formula.D(WLD.B(6332), WLD.B(5012));
			Formula.D(WLD.B(4821), WLD.B(23017));
		}

		/// <summary>
		/// Creates path figure.
		/// </summary>
		/// <param name="childContainerShapes"></param>
		/// <returns></returns>
		protected override ICollection<OHD> R(ICollection<KRC> childContainerShapes)
		{
			Formula.D(WLD.B(6339), WLD.B(9869));
			Formula.D(WLD.B(1993), WLD.B(6381));
			Formula.D(WLD.B(4847), WLD.B(4856));
			Formula.D(WLD.B(3403), WLD.B(6414));
			Formula.D(WLD.B(3413), WLD.B(6443));
			Formula.D(WLD.B(4027), WLD.B(23038));
			Formula.D(WLD.B(3408), WLD.B(4157));
			Formula.D(WLD.B(3418), WLD.B(4249));
			Formula.D(WLD.B(5247), WLD.B(23061));
			Formula.D(WLD.B(5599), WLD.B(23090));
			Formula.D(WLD.B(5621), WLD.B(23109));
			Formula.D(WLD.B(5647), WLD.B(23128));
			Formula.D(WLD.B(5673), WLD.B(23147));
			Formula.D(WLD.B(5771), WLD.B(23168));
			Formula.D(WLD.B(5301), WLD.B(23189));
			Formula.D(WLD.B(5325), WLD.B(23212));
			Formula.D(WLD.B(4598), WLD.B(23233));
			Formula.D(WLD.B(4654), WLD.B(23254));
			Formula.D(WLD.B(4626), WLD.B(9709));
			Formula.D(WLD.B(4682), WLD.B(23275));

			// The six corners are, in order: left middle, top x1, top x2, right middle, bottom x2,
			// bottom x1. The figure is closed back to the first point.
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			double x1 = V(WLD.B(3403));
			double x2 = V(WLD.B(3413));
			double vCenter = W(WLD.B(4787));
			double y1 = W(WLD.B(3408));
			double y2 = W(WLD.B(3418));

			// The text box is inset by the formula results on each side. Right and bottom are
			// counted from the far edges.
			T.Left = Formula.E(WLD.B(4598));
			T.Top = Formula.E(WLD.B(4654));
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));

			WED figure = WED.GE(Shape.BindingElement, WLD.B(23294));

			figure.IsClosed = true;
			figure.UE();
			figure.XC(left, vCenter, true); //move to
			figure.XE(x1, y1, true); //line to
			figure.XE(x2, y1, true); //line to
			figure.XE(right, vCenter, true); //line to
			figure.XE(x2, y2, true); //line to
			figure.XE(x1, y2, true); //line to
			// The transform is applied after all points are added and before the figure is ended.
			figure.WE(ShapeTransform); //apply transform
			figure.VE();
			figure.UC();

			OHD pathFigure = new OHD(figure, true, PathFillModeValues.Norm);
			List<OHD> pathFigures = new List<OHD>(1);
			pathFigures.Add(pathFigure);

			return pathFigures;
		}
	}
}
