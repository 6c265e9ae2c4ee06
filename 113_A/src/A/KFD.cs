/*
 * Builds two paths for the shape. The first is a closed, filled body whose top and bottom are arcs
 * joined by straight sides. The second is an open arc along the top with fill mode None. Both use
 * the same radii, the rotation from X() and IsCounterClockWise, and both go through KH, JH and ZD
 * before being wrapped as VKDs, body first.
 */
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class KFD : OQC
	{
		public KFD(ESC shape, Transform transform, AdjustValueList adjustValues, SCD options)
			: base(shape, transform, adjustValues, options)
		{
		}

		protected override ICollection<VKD> R(ICollection<OPC> sites)
		{
			Formula.D(WLD.B(4987), WLD.B(27083));
			Formula.D(WLD.B(27100), WLD.B(21739));
			Formula.D(WLD.B(27105), WLD.B(27110));
			double left = V(WLD.B(3550));
			double right = V(WLD.B(3487));
			// radiusY and topY are read from the same key, 27100. bottomY is EndY minus that same
			// radius, so the lower arc ends radiusY short of EndY.
			double radiusY = Formula.E(WLD.B(27100));
			double radiusX = Formula.E(WLD.B(27105));
			double rotation = X();
			double topY = W(WLD.B(27100));
			double bottomY = EndY - radiusY;
			T.Left = Formula.E(WLD.B(3550));
			T.Top = Formula.E(WLD.B(21650));
			T.Right = Width - Formula.E(WLD.B(3487));
			T.Bottom = Height - Formula.E(WLD.B(4987));
			YUC body = YUC.AG(Shape.BindingElement, WLD.B(27135));
			body.IsClosed = true;
			body.IH();
			body.CE(left, topY, true);
			// The body arcs from (left, topY) to (right, topY), runs along the right side to
			// bottomY, then arcs to (left, bottomY). IsClosed supplies the left side.
			body.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, right, topY, true);
			body.LH(right, bottomY, true);
			body.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, left, bottomY, true);
			bool bodyTransformed = body.KH(ShapeTransform);
			body.JH();
			body.ZD();
			YUC edge = YUC.AG(Shape.BindingElement, WLD.B(27180));
			edge.IH();
			// The edge path starts at (right, topY) and arcs back to (left, topY), reversing the
			// endpoints of the body's first arc but keeping the same flags. It never sets
			// IsClosed.
			edge.CE(right, topY, true);
			edge.OH(radiusX, radiusY, rotation, false, IsCounterClockWise, left, topY, true);
			bool edgeTransformed = edge.KH(ShapeTransform);
			edge.JH();
			edge.ZD();
			VKD bodyPath = new VKD(body, true, PathFillModeValues.Norm);
			VKD edgePath = new VKD(edge, true, PathFillModeValues.None);
			List<VKD> paths = new List<VKD>(2);
			paths.Add(bodyPath);
			paths.Add(edgePath);
			return paths;
		}
	}
}
