using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.ImageGearOfficeSdk
{
	/// <summary>
	/// Represents a curved connector shape.
	/// </summary>
	class CurvedConnectorShape : ZQC
	{
		/// <summary>
		/// Creates a curved connector shape.
		/// </summary>
		/// <param name="shape">The owner shape.</param>
		/// <param name="transform">Transform of the shape.</param>
		/// <param name="values">Adjustment values.</param>
		/// <param name="lineStyle">Line style of the shape.</param>
		public CurvedConnectorShape(OED shape, Transform transform, AdjustValueList values, SCD lineStyle)
			: base(shape, transform, values, lineStyle)
		{
		}

		/********************************************************/

		/// <summary>
		/// Calculates some formulas needed for this shape.
		/// </summary>
		protected override void S()
		{
			// Formula set up before R builds the curve.
			Formula.D(WLD.B(3607), WLD.B(5031));
		}

		/// <summary>
		/// Creates path figure.
		/// </summary>
		/// <param name="childContainerShapes"></param>
		/// <returns></returns>
		protected override ICollection<OHD> R(ICollection<KRC> childContainerShapes)
		{
			Formula.D(WLD.B(3413), WLD.B(3676));
			Formula.D(WLD.B(3403), WLD.B(23411));
			Formula.D(WLD.B(4931), WLD.B(23430));
			Formula.D(WLD.B(4987), WLD.B(4770));

			double l = V(WLD.B(3550));
			double r = V(WLD.B(3487));
			double t = W(WLD.B(3553));
			double b = W(WLD.B(3556));
			double vCenter = W(WLD.B(4787));
			double y1 = W(WLD.B(4799));
			double x1 = V(WLD.B(3403));
			double x2 = V(WLD.B(3413));
			double x3 = V(WLD.B(4931));
			double y3 = W(WLD.B(4987));

			// The curve is two cubic Beziers joined at (x2, vCenter). It is left open and never
			// filled.
			WED pathGeometry = WED.GE(Shape.BindingElement, WLD.B(23449));

			pathGeometry.UE();
			// The first Bezier runs from the top-left corner to the midpoint. The second runs from
			// the midpoint to the bottom-right corner.
			pathGeometry.XC(l, t, true); //move to
			pathGeometry.YE(
				x1, t, //first bezier control point
				x2, y1, //2nd control point
				x2, vCenter, true); //final point;
			pathGeometry.YE(
				x2, y3, //first bezier control point
				x3, b, //2nd control point
				r, b,		//final
				true);
			bool flip = pathGeometry.WE(ShapeTransform);
			pathGeometry.VE();
			pathGeometry.UC();

			// End decorations are made from each end point and its nearest control point, so the tail
			// and head follow the line's direction at each end.
			KRC end = BB(new System.Windows.Point(l, t), new System.Windows.Point(x1, t));
			// An end is added only when its decoration exists.
			if (end != null)
				childContainerShapes.Add(end);

			end = CB(new System.Windows.Point(x3, b), new System.Windows.Point(r, b));
			if (end != null)
				childContainerShapes.Add(end);

            OHD pathFigure = new OHD(pathGeometry, true, PathFillModeValues.None);
            List<OHD> pathFigures = new List<OHD>(1);
            pathFigures.Add(pathFigure);

			return pathFigures;
		}
	}
}
