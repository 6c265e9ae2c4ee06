namespace ImageGear.Formats.Common.Shapes {
	using DocumentFormat.OpenXml.Drawing;
	using ImageGear.Formats.Common.Presentation;
	using System.Collections.Generic;
	using Point = System.Windows.Point;
	using Transform = System.Windows.Media.Transform;

	/// <summary>
	/// Trapezoid. The path runs from bottom-left to the two inset top corners and on to
	/// bottom-right, and the fill closes it.
	/// </summary>
	internal class TrapezoidPolygon : PolygonBase {
		public TrapezoidPolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// Supplies the default adjust value used by the guides evaluated in GetAbsolutePath.
		/// </summary>
		protected override void SetGuideFormulas() {
			this.Formula.Define(Strings.Get(6332), Strings.Get(5012));
		}

		/// <summary>
		/// Each guide may use guides defined before it, so the Define calls must keep this order.
		/// </summary>
		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(6339), Strings.Get(9869));
			this.Formula.Define(Strings.Get(1993), Strings.Get(6381));
			this.Formula.Define(Strings.Get(3403), Strings.Get(15494));
			this.Formula.Define(Strings.Get(3413), Strings.Get(6414));
			this.Formula.Define(Strings.Get(4931), Strings.Get(9931));
			this.Formula.Define(Strings.Get(4936), Strings.Get(6443));
			this.Formula.Define(Strings.Get(4598), Strings.Get(17010));
			this.Formula.Define(Strings.Get(4654), Strings.Get(17041));
			this.Formula.Define(Strings.Get(4626), Strings.Get(9709));
			double left = base.GetWidth(Strings.Get(3550));
			double right = base.GetWidth(Strings.Get(3487));
			double top = base.GetHeight(Strings.Get(3553));
			double bottom = base.GetHeight(Strings.Get(3556));
			double x2 = base.GetWidth(Strings.Get(3413));
			double x3 = base.GetWidth(Strings.Get(4931));
			this.TextRect.Left = this.Formula.Evaluate(Strings.Get(4598));
			this.TextRect.Top = this.Formula.Evaluate(Strings.Get(4654));
			// Right and bottom inset guides are measured from the far edges, so they are
			// subtracted from the shape size. For example, a width of 100 and an inset of 20 give
			// a right edge of 80.
			this.TextRect.Right = base.Width - this.Formula.Evaluate(Strings.Get(4626));
			this.TextRect.Bottom = base.Height - this.Formula.Evaluate(Strings.Get(3556));
			PathData builder = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(17072));
			builder.IsClosed = true;
			builder.Begin();
			builder.MoveTo(left, bottom, true);
			builder.LineTo(x2, top, true);
			builder.LineTo(x3, top, true);
			builder.LineTo(right, bottom, true);
			// The transform is applied after all points are added, so the points themselves stay
			// in unrotated shape space.
			builder.ApplyTransform(base.ShapeTransform);
			builder.Close();
			builder.CreateData();
			// One filled and stroked closed path.
			PolygonCommand item = new PolygonCommand(builder, true, PathFillModeValues.Norm);
			List<PolygonCommand> list = new List<PolygonCommand>(1);
			list.Add(item);
			return list;
		}
	}

	/// <summary>
	/// Right triangle with the right angle at the bottom-left corner. It has no adjust values, so
	/// SetGuideFormulas is not overridden.
	/// </summary>
	internal class RightTrianglePolygon : PolygonBase {
		public RightTrianglePolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(4654), Strings.Get(9774));
			this.Formula.Define(Strings.Get(4626), Strings.Get(9793));
			this.Formula.Define(Strings.Get(4682), Strings.Get(9812));
			double left = base.GetWidth(Strings.Get(3550));
			double right = base.GetWidth(Strings.Get(3487));
			double top = base.GetHeight(Strings.Get(3553));
			double bottom = base.GetHeight(Strings.Get(3556));
			// The left text inset uses a guide that is not defined in this method, so it must
			// already exist in Formula.
			this.TextRect.Left = this.Formula.Evaluate(Strings.Get(9833));
			this.TextRect.Top = this.Formula.Evaluate(Strings.Get(4654));
			this.TextRect.Right = base.Width - this.Formula.Evaluate(Strings.Get(4626));
			this.TextRect.Bottom = base.Height - this.Formula.Evaluate(Strings.Get(4682));
			PathData builder = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(9842));
			builder.IsClosed = true;
			builder.Begin();
			builder.MoveTo(left, bottom, true);
			builder.LineTo(left, top, true);
			builder.LineTo(right, bottom, true);
			builder.ApplyTransform(base.ShapeTransform);
			builder.Close();
			builder.CreateData();
			PolygonCommand item = new PolygonCommand(builder, true, PathFillModeValues.Norm);
			List<PolygonCommand> list = new List<PolygonCommand>(1);
			list.Add(item);
			return list;
		}
	}

	/// <summary>
	/// Rectangular callout. The rectangle outline detours out to a tip point on each side.
	/// </summary>
	internal class WedgeRectCalloutPolygon : PolygonBase {
		public WedgeRectCalloutPolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// The two default adjust values give the tip position, which the chain of guides below
		/// turns into per-side tip points.
		/// </summary>
		protected override void SetGuideFormulas() {
			this.Formula.Define(Strings.Get(3607), Strings.Get(3616));
			this.Formula.Define(Strings.Get(3637), Strings.Get(3646));
		}

		/// <summary>
		/// Guides build on earlier ones, so their order matters.
		/// </summary>
		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(3665), Strings.Get(3676));
			this.Formula.Define(Strings.Get(3709), Strings.Get(3720));
			this.Formula.Define(Strings.Get(3753), Strings.Get(3762));
			this.Formula.Define(Strings.Get(3789), Strings.Get(3798));
			this.Formula.Define(Strings.Get(6481), Strings.Get(26583));
			this.Formula.Define(Strings.Get(5693), Strings.Get(26608));
			this.Formula.Define(Strings.Get(11246), Strings.Get(11251));
			this.Formula.Define(Strings.Get(11276), Strings.Get(11283));
			this.Formula.Define(Strings.Get(11302), Strings.Get(11309));
			this.Formula.Define(Strings.Get(11322), Strings.Get(11327));
			this.Formula.Define(Strings.Get(11352), Strings.Get(11359));
			this.Formula.Define(Strings.Get(11384), Strings.Get(11391));
			this.Formula.Define(Strings.Get(3403), Strings.Get(11418));
			this.Formula.Define(Strings.Get(3413), Strings.Get(11441));
			this.Formula.Define(Strings.Get(11464), Strings.Get(11471));
			this.Formula.Define(Strings.Get(11496), Strings.Get(11503));
			this.Formula.Define(Strings.Get(3408), Strings.Get(11530));
			this.Formula.Define(Strings.Get(3418), Strings.Get(11553));
			this.Formula.Define(Strings.Get(11576), Strings.Get(11581));
			this.Formula.Define(Strings.Get(11612), Strings.Get(11617));
			this.Formula.Define(Strings.Get(11638), Strings.Get(11643));
			this.Formula.Define(Strings.Get(11676), Strings.Get(11681));
			this.Formula.Define(Strings.Get(11704), Strings.Get(11709));
			this.Formula.Define(Strings.Get(11740), Strings.Get(11745));
			this.Formula.Define(Strings.Get(11766), Strings.Get(11771));
			this.Formula.Define(Strings.Get(11804), Strings.Get(11809));
			this.Formula.Define(Strings.Get(11832), Strings.Get(11837));
			this.Formula.Define(Strings.Get(11870), Strings.Get(11875));
			this.Formula.Define(Strings.Get(11898), Strings.Get(11903));
			this.Formula.Define(Strings.Get(11934), Strings.Get(11939));
			this.Formula.Define(Strings.Get(11960), Strings.Get(11965));
			this.Formula.Define(Strings.Get(11998), Strings.Get(12003));
			this.Formula.Define(Strings.Get(12026), Strings.Get(12031));
			this.Formula.Define(Strings.Get(12062), Strings.Get(12067));
			double left = base.GetWidth(Strings.Get(3550));
			double top = base.GetHeight(Strings.Get(3553));
			double right = base.GetWidth(Strings.Get(3487));
			double bottom = base.GetHeight(Strings.Get(3556));
			double x1 = base.GetWidth(Strings.Get(3403));
			double y1 = base.GetHeight(Strings.Get(3408));
			double topTipX = base.GetWidth(Strings.Get(11676));
			double topTipY = base.GetHeight(Strings.Get(11934));
			double x2 = base.GetWidth(Strings.Get(3413));
			double y2 = base.GetHeight(Strings.Get(3418));
			double rightTipX = base.GetWidth(Strings.Get(11740));
			double rightTipY = base.GetHeight(Strings.Get(11998));
			double bottomTipX = base.GetWidth(Strings.Get(11804));
			double bottomTipY = base.GetHeight(Strings.Get(12062));
			double leftTipX = base.GetWidth(Strings.Get(11612));
			double leftTipY = base.GetHeight(Strings.Get(11870));
			PathData builder = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(26633));
			builder.IsClosed = true;
			builder.Begin();
			// The outline runs clockwise from the top-left corner: top, right, bottom, then left
			// edge.
			builder.MoveTo(left, top, true);
			builder.LineTo(x1, top, true);
			builder.LineTo(topTipX, topTipY, true);
			builder.LineTo(x2, top, true);
			builder.LineTo(right, top, true);
			builder.LineTo(right, y1, true);
			builder.LineTo(rightTipX, rightTipY, true);
			builder.LineTo(right, y2, true);
			builder.LineTo(right, bottom, true);
			builder.LineTo(x2, bottom, true);
			builder.LineTo(bottomTipX, bottomTipY, true);
			builder.LineTo(x1, bottom, true);
			builder.LineTo(left, bottom, true);
			// On the left edge the path visits y2 before leftTipY, the reverse of the right side,
			// because it is running upward.
			builder.LineTo(left, y2, true);
			builder.LineTo(leftTipX, leftTipY, true);
			// The path ends at (left, leftTipY) and Close draws the rest of the left edge back to
			// the start.
			builder.LineTo(left, leftTipY, true);
			builder.ApplyTransform(base.ShapeTransform);
			builder.Close();
			builder.CreateData();
			PolygonCommand item = new PolygonCommand(builder, true, PathFillModeValues.Norm);
			List<PolygonCommand> list = new List<PolygonCommand>(1);
			list.Add(item);
			return list;
		}
	}

	/// <summary>
	/// Arrow with heads pointing left and up, built as one 12-point closed outline.
	/// </summary>
	internal class LeftUpArrowPolygon : PolygonBase {
		public LeftUpArrowPolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// Three default adjust values, all from the same default expression.
		/// </summary>
		protected override void SetGuideFormulas() {
			this.Formula.Define(Strings.Get(3607), Strings.Get(5012));
			this.Formula.Define(Strings.Get(3637), Strings.Get(5012));
			this.Formula.Define(Strings.Get(5050), Strings.Get(5012));
		}

		/// <summary>
		/// Several later guides depend on earlier ones, so their order matters.
		/// </summary>
		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(5101), Strings.Get(9481));
			this.Formula.Define(Strings.Get(14212), Strings.Get(14227));
			this.Formula.Define(Strings.Get(5143), Strings.Get(14246));
			this.Formula.Define(Strings.Get(5452), Strings.Get(14283));
			this.Formula.Define(Strings.Get(5500), Strings.Get(5505));
			this.Formula.Define(Strings.Get(3403), Strings.Get(5547));
			this.Formula.Define(Strings.Get(4061), Strings.Get(14322));
			this.Formula.Define(Strings.Get(3413), Strings.Get(14351));
			this.Formula.Define(Strings.Get(3418), Strings.Get(14372));
			this.Formula.Define(Strings.Get(14393), Strings.Get(5216));
			this.Formula.Define(Strings.Get(4936), Strings.Get(14400));
			this.Formula.Define(Strings.Get(4992), Strings.Get(14421));
			this.Formula.Define(Strings.Get(10330), Strings.Get(14442));
			this.Formula.Define(Strings.Get(4931), Strings.Get(14473));
			this.Formula.Define(Strings.Get(3528), Strings.Get(14496));
			this.Formula.Define(Strings.Get(4987), Strings.Get(14519));
			this.Formula.Define(Strings.Get(5719), Strings.Get(14542));
			this.Formula.Define(Strings.Get(4598), Strings.Get(14565));
			this.Formula.Define(Strings.Get(14592), Strings.Get(14599));
			this.Formula.Define(Strings.Get(14620), Strings.Get(14627));
			double left = base.GetWidth(Strings.Get(3550));
			double right = base.GetWidth(Strings.Get(3487));
			double top = base.GetHeight(Strings.Get(3553));
			double bottom = base.GetHeight(Strings.Get(3556));
			double x1 = base.GetWidth(Strings.Get(3403));
			double x2 = base.GetWidth(Strings.Get(3413));
			double x3 = base.GetWidth(Strings.Get(4931));
			double x4 = base.GetWidth(Strings.Get(4936));
			double x5 = base.GetWidth(Strings.Get(3528));
			// This is the vertical reading of the same guide that gives x1, which the shape uses
			// for both axes.
			double yx1 = base.GetHeight(Strings.Get(3403));
			double y2 = base.GetHeight(Strings.Get(3418));
			double y3 = base.GetHeight(Strings.Get(4987));
			double y4 = base.GetHeight(Strings.Get(4992));
			double y5 = base.GetHeight(Strings.Get(5719));
			this.TextRect.Left = this.Formula.Evaluate(Strings.Get(4598));
			this.TextRect.Top = this.Formula.Evaluate(Strings.Get(4987));
			this.TextRect.Right = base.Width - this.Formula.Evaluate(Strings.Get(4936));
			this.TextRect.Bottom = base.Height - this.Formula.Evaluate(Strings.Get(5719));
			PathData builder = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(14648));
			builder.IsClosed = true;
			builder.Begin();
			// The path starts at the left arrow tip and runs to the up arrow tip at (x4, top) and
			// back. Close joins (x1, bottom) to the start.
			builder.MoveTo(left, y4, true);
			builder.LineTo(x1, y2, true);
			builder.LineTo(x1, y3, true);
			builder.LineTo(x3, y3, true);
			builder.LineTo(x3, yx1, true);
			builder.LineTo(x2, yx1, true);
			builder.LineTo(x4, top, true);
			builder.LineTo(right, yx1, true);
			builder.LineTo(x5, yx1, true);
			builder.LineTo(x5, y5, true);
			builder.LineTo(x1, y5, true);
			builder.LineTo(x1, bottom, true);
			builder.ApplyTransform(base.ShapeTransform);
			builder.Close();
			builder.CreateData();
			PolygonCommand item = new PolygonCommand(builder, true, PathFillModeValues.Norm);
			List<PolygonCommand> list = new List<PolygonCommand>(1);
			list.Add(item);
			return list;
		}
	}

	/// <summary>
	/// Terminator: a rectangle with elliptical caps at the left and right ends.
	/// </summary>
	internal class FlowChartTerminatorPolygon : PolygonBase {
		public FlowChartTerminatorPolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(4598), Strings.Get(26666));
			this.Formula.Define(Strings.Get(4626), Strings.Get(26697));
			this.Formula.Define(Strings.Get(4654), Strings.Get(26730));
			this.Formula.Define(Strings.Get(4682), Strings.Get(26761));
			this.Formula.Define(Strings.Get(3403), Strings.Get(26794));
			this.Formula.Define(Strings.Get(3413), Strings.Get(26825));
			this.Formula.Define(Strings.Get(5273), Strings.Get(18955));
			double rotation = base.GetRotation();
			double top = base.GetHeight(Strings.Get(3553));
			double bottom = base.GetHeight(Strings.Get(3556));
			double x1 = base.GetWidth(Strings.Get(3403));
			double x2 = base.GetWidth(Strings.Get(3413));
			// The horizontal radius is the x1 guide itself, so each cap spans from the edge to x1.
			double radiusX = this.Formula.Evaluate(Strings.Get(3403));
			double radiusY = this.Formula.Evaluate(Strings.Get(5273));
			this.TextRect.Left = this.Formula.Evaluate(Strings.Get(4598));
			this.TextRect.Top = this.Formula.Evaluate(Strings.Get(4654));
			this.TextRect.Right = base.Width - this.Formula.Evaluate(Strings.Get(4626));
			this.TextRect.Bottom = base.Height - this.Formula.Evaluate(Strings.Get(4682));
			PathData builder = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(26858));
			builder.IsClosed = true;
			builder.Begin();
			builder.MoveTo(x1, top, true);
			builder.LineTo(x2, top, true);
			// The right cap arcs from the top to the bottom and the left cap arcs back. Both use
			// the same sweep flag, which keeps the loop consistent.
			builder.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, x2, bottom, true);
			builder.LineTo(x1, bottom, true);
			builder.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, x1, top, true);
			builder.ApplyTransform(base.ShapeTransform);
			builder.Close();
			builder.CreateData();
			PolygonCommand item = new PolygonCommand(builder, true, PathFillModeValues.Norm);
			List<PolygonCommand> list = new List<PolygonCommand>(1);
			list.Add(item);
			return list;
		}
	}

	/// <summary>
	/// Magnetic drum: a horizontal cylinder with a second, stroke-only path for the visible end
	/// face.
	/// </summary>
	internal class FlowChartMagneticDrumPolygon : PolygonBase {
		public FlowChartMagneticDrumPolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(3413), Strings.Get(14982));
			this.Formula.Define(Strings.Get(14999), Strings.Get(15004));
			this.Formula.Define(Strings.Get(15029), Strings.Get(15034));
			double top = base.GetHeight(Strings.Get(3553));
			double bottom = base.GetHeight(Strings.Get(3556));
			double startX = base.GetWidth(Strings.Get(14999));
			double radiusX = this.Formula.Evaluate(Strings.Get(14999));
			double radiusY = this.Formula.Evaluate(Strings.Get(15029));
			double rotation = base.GetRotation();
			// The right arc is centred one radius in from EndX, so the body edge stays within the
			// bounds.
			double endX = EndX - radiusX;
			this.TextRect.Left = this.Formula.Evaluate(Strings.Get(3550));
			this.TextRect.Top = this.Formula.Evaluate(Strings.Get(3553));
			this.TextRect.Right = base.Width - this.Formula.Evaluate(Strings.Get(3413));
			this.TextRect.Bottom = base.Height - this.Formula.Evaluate(Strings.Get(3556));
			PathData builder = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(15059));
			builder.IsClosed = true;
			builder.Begin();
			builder.MoveTo(startX, top, true);
			builder.LineTo(endX, top, true);
			builder.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, endX, bottom, true);
			builder.LineTo(startX, bottom, true);
			builder.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, startX, top, true);
			builder.ApplyTransform(base.ShapeTransform);
			builder.Close();
			builder.CreateData();
			// The edge arc runs from the bottom back to the top on the same radii, so together
			// with the body's right cap it outlines the full front ellipse.
			PathData edge = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(15104));
			edge.Begin();
			edge.MoveTo(endX, bottom, true);
			edge.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, endX, top, true);
			edge.ApplyTransform(base.ShapeTransform);
			edge.Close();
			edge.CreateData();
			PolygonCommand item = new PolygonCommand(builder, true, PathFillModeValues.Norm);
			// The end face is stroked but not filled, so the body fill shows through.
			PolygonCommand edgeItem = new PolygonCommand(edge, true, PathFillModeValues.None);
			List<PolygonCommand> list = new List<PolygonCommand>(2);
			list.Add(item);
			list.Add(edgeItem);
			return list;
		}
	}

	/// <summary>
	/// Curved right arrow drawn as three layers: the body fill, a darker shade fill, and one
	/// outline stroke.
	/// </summary>
	internal class CurvedRightArrowPolygon : PolygonBase {
		public CurvedRightArrowPolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// The second adjust value uses a different default from the first and third.
		/// </summary>
		protected override void SetGuideFormulas() {
			this.Formula.Define(Strings.Get(3607), Strings.Get(5012));
			this.Formula.Define(Strings.Get(3637), Strings.Get(5031));
			this.Formula.Define(Strings.Get(5050), Strings.Get(5012));
		}

		/// <summary>
		/// About forty interdependent guides. Each may use any guide defined above it, so
		/// reordering breaks evaluation.
		/// </summary>
		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(5059), Strings.Get(5074));
			this.Formula.Define(Strings.Get(5101), Strings.Get(5106));
			this.Formula.Define(Strings.Get(5143), Strings.Get(5148));
			this.Formula.Define(Strings.Get(5175), Strings.Get(5180));
			this.Formula.Define(Strings.Get(5211), Strings.Get(5216));
			this.Formula.Define(Strings.Get(5247), Strings.Get(5252));
			this.Formula.Define(Strings.Get(5273), Strings.Get(5278));
			this.Formula.Define(Strings.Get(5301), Strings.Get(5306));
			this.Formula.Define(Strings.Get(5325), Strings.Get(5330));
			this.Formula.Define(Strings.Get(5351), Strings.Get(5356));
			this.Formula.Define(Strings.Get(5377), Strings.Get(5384));
			this.Formula.Define(Strings.Get(5405), Strings.Get(5412));
			this.Formula.Define(Strings.Get(4542), Strings.Get(5429));
			this.Formula.Define(Strings.Get(5452), Strings.Get(5467));
			this.Formula.Define(Strings.Get(5500), Strings.Get(5505));
			this.Formula.Define(Strings.Get(5542), Strings.Get(5547));
			this.Formula.Define(Strings.Get(4987), Strings.Get(5578));
			this.Formula.Define(Strings.Get(5599), Strings.Get(5604));
			this.Formula.Define(Strings.Get(5621), Strings.Get(5626));
			this.Formula.Define(Strings.Get(5647), Strings.Get(5652));
			this.Formula.Define(Strings.Get(5673), Strings.Get(5678));
			this.Formula.Define(Strings.Get(5693), Strings.Get(5698));
			this.Formula.Define(Strings.Get(5719), Strings.Get(5724));
			this.Formula.Define(Strings.Get(5745), Strings.Get(5750));
			this.Formula.Define(Strings.Get(5771), Strings.Get(5776));
			this.Formula.Define(Strings.Get(5797), Strings.Get(5802));
			this.Formula.Define(Strings.Get(4992), Strings.Get(5821));
			this.Formula.Define(Strings.Get(5842), Strings.Get(5847));
			this.Formula.Define(Strings.Get(5868), Strings.Get(5875));
			this.Formula.Define(Strings.Get(5894), Strings.Get(5899));
			this.Formula.Define(Strings.Get(3403), Strings.Get(25017));
			this.Formula.Define(Strings.Get(4484), Strings.Get(5939));
			this.Formula.Define(Strings.Get(3921), Strings.Get(25036));
			this.Formula.Define(Strings.Get(5958), Strings.Get(5971));
			this.Formula.Define(Strings.Get(5996), Strings.Get(25065));
			this.Formula.Define(Strings.Get(6022), Strings.Get(6027));
			this.Formula.Define(Strings.Get(6048), Strings.Get(6055));
			this.Formula.Define(Strings.Get(6074), Strings.Get(6085));
			this.Formula.Define(Strings.Get(4440), Strings.Get(25086));
			this.Formula.Define(Strings.Get(6141), Strings.Get(25115));
			this.Formula.Define(Strings.Get(6187), Strings.Get(25144));
			double left = base.GetWidth(Strings.Get(3550));
			double right = base.GetWidth(Strings.Get(3487));
			double top = base.GetHeight(Strings.Get(3553));
			double radiusX = this.Formula.Evaluate(Strings.Get(6225));
			double radiusY = this.Formula.Evaluate(Strings.Get(6228));
			double x1 = base.GetWidth(Strings.Get(3403));
			double y3 = base.GetHeight(Strings.Get(4987));
			double y4 = base.GetHeight(Strings.Get(4992));
			double y5 = base.GetHeight(Strings.Get(5719));
			double tipY = base.GetHeight(Strings.Get(5894));
			double innerY = base.GetHeight(Strings.Get(5745));
			double baseY = base.GetHeight(Strings.Get(5842));
			double arcY = base.GetHeight(Strings.Get(6228));
			double thickY = base.GetHeight(Strings.Get(5175));
			double arcEndX = base.GetWidth(Strings.Get(5996));
			double arcEndY = base.GetHeight(Strings.Get(6022));
			double rotation = base.GetRotation();
			PathData body = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(25173));
			body.IsClosed = true;
			body.Begin();
			body.MoveTo(left, arcY, true);
			// The outer arc sweeps opposite to IsCounterClockWise and the inner arc sweeps with
			// it, so the band closes without self-crossing.
			body.AddArc(radiusX, radiusY, rotation, false, !IsCounterClockWise, x1, y5, true);
			body.LineTo(x1, y4, true);
			body.LineTo(right, tipY, true);
			body.LineTo(x1, baseY, true);
			body.LineTo(x1, innerY, true);
			body.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, left, y3, true);
			body.ApplyTransform(base.ShapeTransform);
			body.Close();
			body.CreateData();
			PathData shade = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(25208));
			shade.IsClosed = true;
			shade.Begin();
			shade.MoveTo(right, thickY, true);
			// The shade is the back strip behind the arrow, made of three arcs on the same radii.
			shade.AddArc(radiusX, radiusY, rotation, false, !IsCounterClockWise, arcEndX, arcEndY, true);
			shade.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, left, arcY, true);
			shade.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, right, top, true);
			shade.ApplyTransform(base.ShapeTransform);
			shade.Close();
			shade.CreateData();
			PathData outline = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(25243));
			outline.Begin();
			outline.MoveTo(left, arcY, true);
			outline.AddArc(radiusX, radiusY, rotation, false, !IsCounterClockWise, x1, y5, true);
			outline.LineTo(x1, y4, true);
			outline.LineTo(right, tipY, true);
			outline.LineTo(x1, baseY, true);
			outline.LineTo(x1, innerY, true);
			outline.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, left, y3, true);
			// The outline covers the edges of both the body and the shade in one open stroke, so
			// shared edges are drawn only once.
			outline.LineTo(left, arcY, true);
			outline.AddArc(radiusX, radiusY, rotation, false, IsCounterClockWise, right, top, true);
			outline.LineTo(right, thickY, true);
			outline.AddArc(radiusX, radiusY, rotation, false, !IsCounterClockWise, arcEndX, arcEndY, true);
			outline.ApplyTransform(base.ShapeTransform);
			outline.Close();
			outline.CreateData();
			// The fills are not stroked; only the final outline item draws the stroke. The list
			// order is the paint order.
			PolygonCommand bodyItem = new PolygonCommand(body, false, PathFillModeValues.Norm);
			// DarkenLess paints the shade as a slightly darker version of the fill.
			PolygonCommand shadeItem = new PolygonCommand(shade, false, PathFillModeValues.DarkenLess);
			PolygonCommand outlineItem = new PolygonCommand(outline, true, PathFillModeValues.None);
			List<PolygonCommand> list = new List<PolygonCommand>(3);
			list.Add(bodyItem);
			list.Add(shadeItem);
			list.Add(outlineItem);
			return list;
		}
	}

	/// <summary>
	/// Elbow connector: an open three-segment line with a vertical run at x1. It is never filled.
	/// </summary>
	internal class BentConnectorPolygon : PolygonBase {
		public BentConnectorPolygon(PolygonName name, Transform pTransform, AdjustValueList adjValues, AutoShape pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// A single adjust value places the vertical segment.
		/// </summary>
		protected override void SetGuideFormulas() {
			this.Formula.Define(Strings.Get(3607), Strings.Get(5031));
		}

		protected override ICollection<PolygonCommand> GetAbsolutePath(ICollection<LineEnd> lineEnds) {
			this.Formula.Define(Strings.Get(3403), Strings.Get(3676));
			double left = base.GetWidth(Strings.Get(3550));
			double right = base.GetWidth(Strings.Get(3487));
			double top = base.GetHeight(Strings.Get(3553));
			double bottom = base.GetHeight(Strings.Get(3556));
			double x1 = base.GetWidth(Strings.Get(3403));
			PathData builder = PathData.CreateBuilder(base.Shape.BindingElement, Strings.Get(29213));
			// The path is not marked closed, so Close does not join the end back to the start.
			builder.Begin();
			builder.MoveTo(left, top, true);
			builder.LineTo(x1, top, true);
			builder.LineTo(x1, bottom, true);
			builder.LineTo(right, bottom, true);
			builder.ApplyTransform(base.ShapeTransform);
			builder.Close();
			builder.CreateData();
			// The arrowheads take their direction from the first and last segments. A null return
			// means that end has no decoration.
			LineEnd lineEnd = base.CreateHeadEnd(new Point(left, top), new Point(x1, top));
			if (lineEnd != null) {
				lineEnds.Add(lineEnd);
			}
			lineEnd = base.CreateTailEnd(new Point(x1, bottom), new Point(right, bottom));
			if (lineEnd != null) {
				lineEnds.Add(lineEnd);
			}
			// Stroke only, with no fill.
			PolygonCommand item = new PolygonCommand(builder, true, PathFillModeValues.None);
			List<PolygonCommand> list = new List<PolygonCommand>(1);
			list.Add(item);
			return list;
		}
	}
}
