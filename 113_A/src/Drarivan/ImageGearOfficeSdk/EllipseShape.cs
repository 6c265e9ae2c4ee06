using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearOfficeSdk
{
	/// <summary>
	/// Represents an ellipse shape.
	/// </summary>
	class EllipseShape : ZQC
	{
		/// <summary>
		/// Creates an ellipse shape.
		/// </summary>
		/// <param name="shape">The owner shape.</param>
		/// <param name="transform">Transform of the shape.</param>
		/// <param name="values">Adjustment values.</param>
		/// <param name="lineStyle">Line style of the shape.</param>
		public EllipseShape(OED shape, Transform transform, AdjustValueList values, SCD lineStyle)
			: base(shape, transform, values, lineStyle)
		{
		}

		/********************************************************/

		/// <summary>
		/// Creates path.
		/// </summary>
		/// <param name="childContainerShapes"></param>
		/// <returns></returns>
		protected override ICollection<OHD> R(ICollection<KRC> childContainerShapes)
		{
			Formula.D(WLD.B(4542), WLD.B(4549));
			Formula.D(WLD.B(4570), WLD.B(4577));
			Formula.D(WLD.B(4598), WLD.B(4603));
			Formula.D(WLD.B(4626), WLD.B(4631));
			Formula.D(WLD.B(4654), WLD.B(4659));
			Formula.D(WLD.B(4682), WLD.B(4687));

			// The text rectangle is the ellipse's inner inscribed box, taken from the inset
			// formulas.
			T.Left = Formula.E(WLD.B(4598));
			T.Top = Formula.E(WLD.B(4654));
			T.Right = Width - Formula.E(WLD.B(4626));
			T.Bottom = Height - Formula.E(WLD.B(4682));

			WED path = WED.GE(Shape.BindingElement, WLD.B(23396));

			path.IsClosed = true;
			path.UE();

			double l = V(WLD.B(3550));
			double r = V(WLD.B(3487));
			double vCenter = W(WLD.B(4787));
			double radiusX = Formula.E(WLD.B(4710));
			double radiusY = Formula.E(WLD.B(4717));
			// Two arcs from left middle to right middle and back trace the full ellipse. One arc
			// alone cannot draw it, since its start and end points would be the same.
			double swingAngle = X();

			path.XC(l, vCenter, true); //move to
			// Both arcs take the same sweep direction, so together they make one continuous loop.
			path.AF(radiusX, radiusY, swingAngle, false, IsCounterClockWise, r, vCenter, true);
			path.AF(radiusX, radiusY, swingAngle, false, IsCounterClockWise, l, vCenter, true);
			path.WE(ShapeTransform); //apply transform

			path.VE();
			path.UC();

			OHD pathFigure = new OHD(path, true, PathFillModeValues.Norm);
			List<OHD> pathFigures = new List<OHD>(1);
			pathFigures.Add(pathFigure);

			return pathFigures;
		}
	}
}
