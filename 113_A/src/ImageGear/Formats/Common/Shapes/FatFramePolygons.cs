/*
 * Builds the drawing paths for several preset shapes, one ZQC subclass per shape, and some of
 * these also override S. Each R runs in the same order: a run of Formula.D calls, then reads of
 * coordinates through V, W and Formula.E, then in most classes assignments to the four sides of T.
 * Next come one or more WED builders from WED.GE, which receive UE, a starting XC, further XE and
 * AF points, WE with ShapeTransform, VE and UC, with IsClosed set to true on the closed ones. Each
 * builder is wrapped in an OHD with a PathFillModeValues mode, and R returns these in the order
 * they were built. Only BentConnectorPolygon adds to lineEnds.
 */
namespace ImageGear.Formats.Common.Shapes {
	using DocumentFormat.OpenXml.Drawing;
	using System.Collections.Generic;
	using Point = System.Windows.Point;
	using Transform = System.Windows.Media.Transform;

	/// <summary>
	/// Closed four-point path: two points on the top line at x2 and x3, and two on the bottom line
	/// at the left and right edges, filled with Norm.
	/// </summary>
	internal class TrapezoidPolygon : ZQC {
		public TrapezoidPolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// Supplies the default adjust value used by the guides evaluated in R.
		/// </summary>
		protected override void S() {
			this.Formula.D(WLD.B(6332), WLD.B(5012));
		}

		/// <summary>
		/// All nine D calls run before any read. Keys 3413, 4931, 4598, 4654 and 4626 are
		/// registered here and read back below, while the edge keys 3550, 3487, 3553 and 3556 read
		/// by V and W are not registered in this class.
		/// </summary>
		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			this.Formula.D(WLD.B(6339), WLD.B(9869));
			this.Formula.D(WLD.B(1993), WLD.B(6381));
			this.Formula.D(WLD.B(3403), WLD.B(15494));
			this.Formula.D(WLD.B(3413), WLD.B(6414));
			this.Formula.D(WLD.B(4931), WLD.B(9931));
			this.Formula.D(WLD.B(4936), WLD.B(6443));
			this.Formula.D(WLD.B(4598), WLD.B(17010));
			this.Formula.D(WLD.B(4654), WLD.B(17041));
			this.Formula.D(WLD.B(4626), WLD.B(9709));
			double left = base.V(WLD.B(3550));
			double right = base.V(WLD.B(3487));
			double top = base.W(WLD.B(3553));
			double bottom = base.W(WLD.B(3556));
			double x2 = base.V(WLD.B(3413));
			double x3 = base.V(WLD.B(4931));
			this.T.Left = this.Formula.E(WLD.B(4598));
			this.T.Top = this.Formula.E(WLD.B(4654));
			// Right and Bottom are measured back from the far edges: with Width 200 and E(4626)
			// giving 30, Right is 170.
			this.T.Right = base.Width - this.Formula.E(WLD.B(4626));
			this.T.Bottom = base.Height - this.Formula.E(WLD.B(3556));
			// The builder is tied to the shape's BindingElement; every class here creates its
			// builders this way.
			WED builder = WED.GE(base.Shape.BindingElement, WLD.B(17072));
			// IsClosed is set before UE; the open paths later in this file, such as
			// BentConnectorPolygon's, skip this line.
			builder.IsClosed = true;
			builder.UE();
			builder.XC(left, bottom, true);
			builder.XE(x2, top, true);
			builder.XE(x3, top, true);
			builder.XE(right, bottom, true);
			builder.WE(base.ShapeTransform);
			builder.VE();
			builder.UC();
			// R returns a one-item list: the closed path with flag true and fill mode Norm.
			OHD item = new OHD(builder, true, PathFillModeValues.Norm);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}

	/// <summary>
	/// Right triangle with the right angle at the bottom-left corner. It has no adjust values, so
	/// S is not overridden.
	/// </summary>
	internal class RightTrianglePolygon : ZQC {
		public RightTrianglePolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			// The three registered keys feed only T; the path itself uses just the four edge
			// values, so the triangle's points do not depend on them.
			this.Formula.D(WLD.B(4654), WLD.B(9774));
			this.Formula.D(WLD.B(4626), WLD.B(9793));
			this.Formula.D(WLD.B(4682), WLD.B(9812));
			double left = base.V(WLD.B(3550));
			double right = base.V(WLD.B(3487));
			double top = base.W(WLD.B(3553));
			double bottom = base.W(WLD.B(3556));
			this.T.Left = this.Formula.E(WLD.B(9833));
			this.T.Top = this.Formula.E(WLD.B(4654));
			this.T.Right = base.Width - this.Formula.E(WLD.B(4626));
			// With Height 120 and E(4682) giving 15, T.Bottom is 105.
			this.T.Bottom = base.Height - this.Formula.E(WLD.B(4682));
			WED builder = WED.GE(base.Shape.BindingElement, WLD.B(9842));
			builder.IsClosed = true;
			builder.UE();
			builder.XC(left, bottom, true);
			builder.XE(left, top, true);
			builder.XE(right, bottom, true);
			builder.WE(base.ShapeTransform);
			builder.VE();
			builder.UC();
			OHD item = new OHD(builder, true, PathFillModeValues.Norm);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}

	/// <summary>
	/// Rectangle outline with one detour per side out to a tip point; all four detours are always
	/// drawn, since no step here is conditional.
	/// </summary>
	internal class WedgeRectCalloutPolygon : ZQC {
		public WedgeRectCalloutPolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		protected override void S() {
			// The reads in R use neither of these two keys directly, only the keys R registers
			// itself and the edge keys.
			this.Formula.D(WLD.B(3607), WLD.B(3616));
			this.Formula.D(WLD.B(3637), WLD.B(3646));
		}

		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			// Thirty-four keys are registered before the reads; unlike most classes here, this R
			// never assigns T.
			this.Formula.D(WLD.B(3665), WLD.B(3676));
			this.Formula.D(WLD.B(3709), WLD.B(3720));
			this.Formula.D(WLD.B(3753), WLD.B(3762));
			this.Formula.D(WLD.B(3789), WLD.B(3798));
			this.Formula.D(WLD.B(6481), WLD.B(26583));
			this.Formula.D(WLD.B(5693), WLD.B(26608));
			this.Formula.D(WLD.B(11246), WLD.B(11251));
			this.Formula.D(WLD.B(11276), WLD.B(11283));
			this.Formula.D(WLD.B(11302), WLD.B(11309));
			this.Formula.D(WLD.B(11322), WLD.B(11327));
			this.Formula.D(WLD.B(11352), WLD.B(11359));
			this.Formula.D(WLD.B(11384), WLD.B(11391));
			this.Formula.D(WLD.B(3403), WLD.B(11418));
			this.Formula.D(WLD.B(3413), WLD.B(11441));
			this.Formula.D(WLD.B(11464), WLD.B(11471));
			this.Formula.D(WLD.B(11496), WLD.B(11503));
			this.Formula.D(WLD.B(3408), WLD.B(11530));
			this.Formula.D(WLD.B(3418), WLD.B(11553));
			this.Formula.D(WLD.B(11576), WLD.B(11581));
			this.Formula.D(WLD.B(11612), WLD.B(11617));
			this.Formula.D(WLD.B(11638), WLD.B(11643));
			this.Formula.D(WLD.B(11676), WLD.B(11681));
			this.Formula.D(WLD.B(11704), WLD.B(11709));
			this.Formula.D(WLD.B(11740), WLD.B(11745));
			this.Formula.D(WLD.B(11766), WLD.B(11771));
			this.Formula.D(WLD.B(11804), WLD.B(11809));
			this.Formula.D(WLD.B(11832), WLD.B(11837));
			this.Formula.D(WLD.B(11870), WLD.B(11875));
			this.Formula.D(WLD.B(11898), WLD.B(11903));
			this.Formula.D(WLD.B(11934), WLD.B(11939));
			this.Formula.D(WLD.B(11960), WLD.B(11965));
			this.Formula.D(WLD.B(11998), WLD.B(12003));
			this.Formula.D(WLD.B(12026), WLD.B(12031));
			this.Formula.D(WLD.B(12062), WLD.B(12067));
			double left = base.V(WLD.B(3550));
			double top = base.W(WLD.B(3553));
			double right = base.V(WLD.B(3487));
			double bottom = base.W(WLD.B(3556));
			double x1 = base.V(WLD.B(3403));
			double y1 = base.W(WLD.B(3408));
			double topTipX = base.V(WLD.B(11676));
			double topTipY = base.W(WLD.B(11934));
			double x2 = base.V(WLD.B(3413));
			double y2 = base.W(WLD.B(3418));
			double rightTipX = base.V(WLD.B(11740));
			double rightTipY = base.W(WLD.B(11998));
			double bottomTipX = base.V(WLD.B(11804));
			double bottomTipY = base.W(WLD.B(12062));
			double leftTipX = base.V(WLD.B(11612));
			double leftTipY = base.W(WLD.B(11870));
			// Sixteen points go around the edges in the order top, right, bottom, left. Each
			// side's detour leaves the edge at one of x1, x2, y1 or y2, visits its tip and returns
			// at the other; for example, the top side runs (x1, top), (topTipX, topTipY), (x2,
			// top).
			WED builder = WED.GE(base.Shape.BindingElement, WLD.B(26633));
			builder.IsClosed = true;
			builder.UE();
			builder.XC(left, top, true);
			builder.XE(x1, top, true);
			builder.XE(topTipX, topTipY, true);
			builder.XE(x2, top, true);
			builder.XE(right, top, true);
			builder.XE(right, y1, true);
			builder.XE(rightTipX, rightTipY, true);
			builder.XE(right, y2, true);
			builder.XE(right, bottom, true);
			builder.XE(x2, bottom, true);
			builder.XE(bottomTipX, bottomTipY, true);
			builder.XE(x1, bottom, true);
			builder.XE(left, bottom, true);
			builder.XE(left, y2, true);
			builder.XE(leftTipX, leftTipY, true);
			// The path ends at (left, y1), as the other sides' detours do, and Close draws the rest
			// of the left edge back to the start.
			builder.XE(left, y1, true);
			builder.WE(base.ShapeTransform);
			builder.VE();
			builder.UC();
			OHD item = new OHD(builder, true, PathFillModeValues.Norm);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}

	internal class LeftUpArrowPolygon : ZQC {
		public LeftUpArrowPolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// All three keys receive the same second argument, 5012, which TrapezoidPolygon's S also
		/// uses for its single key.
		/// </summary>
		protected override void S() {
			this.Formula.D(WLD.B(3607), WLD.B(5012));
			this.Formula.D(WLD.B(3637), WLD.B(5012));
			this.Formula.D(WLD.B(5050), WLD.B(5012));
		}

		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			// Twenty keys are registered before any read.
			this.Formula.D(WLD.B(5101), WLD.B(9481));
			this.Formula.D(WLD.B(14212), WLD.B(14227));
			this.Formula.D(WLD.B(5143), WLD.B(14246));
			this.Formula.D(WLD.B(5452), WLD.B(14283));
			this.Formula.D(WLD.B(5500), WLD.B(5505));
			this.Formula.D(WLD.B(3403), WLD.B(5547));
			this.Formula.D(WLD.B(4061), WLD.B(14322));
			this.Formula.D(WLD.B(3413), WLD.B(14351));
			this.Formula.D(WLD.B(3418), WLD.B(14372));
			this.Formula.D(WLD.B(14393), WLD.B(5216));
			this.Formula.D(WLD.B(4936), WLD.B(14400));
			this.Formula.D(WLD.B(4992), WLD.B(14421));
			this.Formula.D(WLD.B(10330), WLD.B(14442));
			this.Formula.D(WLD.B(4931), WLD.B(14473));
			this.Formula.D(WLD.B(3528), WLD.B(14496));
			this.Formula.D(WLD.B(4987), WLD.B(14519));
			this.Formula.D(WLD.B(5719), WLD.B(14542));
			this.Formula.D(WLD.B(4598), WLD.B(14565));
			this.Formula.D(WLD.B(14592), WLD.B(14599));
			this.Formula.D(WLD.B(14620), WLD.B(14627));
			double left = base.V(WLD.B(3550));
			double right = base.V(WLD.B(3487));
			double top = base.W(WLD.B(3553));
			double bottom = base.W(WLD.B(3556));
			double x1 = base.V(WLD.B(3403));
			double x2 = base.V(WLD.B(3413));
			double x3 = base.V(WLD.B(4931));
			double x4 = base.V(WLD.B(4936));
			double x5 = base.V(WLD.B(3528));
			// Key 3403 is read through W here as well as through V for x1, so the same key
			// supplies both an x and a y coordinate.
			double yx1 = base.W(WLD.B(3403));
			double y2 = base.W(WLD.B(3418));
			double y3 = base.W(WLD.B(4987));
			double y4 = base.W(WLD.B(4992));
			double y5 = base.W(WLD.B(5719));
			this.T.Left = this.Formula.E(WLD.B(4598));
			// T reuses keys 4987, 4936 and 5719, which also give y3, x4 and y5; with Height 100
			// and E(5719) giving 40, T.Bottom is 60.
			this.T.Top = this.Formula.E(WLD.B(4987));
			this.T.Right = base.Width - this.Formula.E(WLD.B(4936));
			this.T.Bottom = base.Height - this.Formula.E(WLD.B(5719));
			WED builder = WED.GE(base.Shape.BindingElement, WLD.B(14648));
			builder.IsClosed = true;
			// Twelve points run from (left, y4) to (x1, bottom), and closing the path joins the
			// last point back to (left, y4). The only point on the top line is (x4, top).
			builder.UE();
			builder.XC(left, y4, true);
			builder.XE(x1, y2, true);
			builder.XE(x1, y3, true);
			builder.XE(x3, y3, true);
			builder.XE(x3, yx1, true);
			builder.XE(x2, yx1, true);
			builder.XE(x4, top, true);
			builder.XE(right, yx1, true);
			builder.XE(x5, yx1, true);
			builder.XE(x5, y5, true);
			builder.XE(x1, y5, true);
			builder.XE(x1, bottom, true);
			builder.WE(base.ShapeTransform);
			builder.VE();
			builder.UC();
			OHD item = new OHD(builder, true, PathFillModeValues.Norm);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}

	internal class FlowChartTerminatorPolygon : ZQC {
		public FlowChartTerminatorPolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// Every one of the seven keys registered here is read back below.
		/// </summary>
		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			this.Formula.D(WLD.B(4598), WLD.B(26666));
			this.Formula.D(WLD.B(4626), WLD.B(26697));
			this.Formula.D(WLD.B(4654), WLD.B(26730));
			this.Formula.D(WLD.B(4682), WLD.B(26761));
			this.Formula.D(WLD.B(3403), WLD.B(26794));
			this.Formula.D(WLD.B(3413), WLD.B(26825));
			this.Formula.D(WLD.B(5273), WLD.B(18955));
			double rotation = base.X();
			double top = base.W(WLD.B(3553));
			double bottom = base.W(WLD.B(3556));
			double x1 = base.V(WLD.B(3403));
			double x2 = base.V(WLD.B(3413));
			// Key 3403 serves twice: its V value is x1, and its raw E value is radiusX.
			double radiusX = this.Formula.E(WLD.B(3403));
			double radiusY = this.Formula.E(WLD.B(5273));
			this.T.Left = this.Formula.E(WLD.B(4598));
			this.T.Top = this.Formula.E(WLD.B(4654));
			this.T.Right = base.Width - this.Formula.E(WLD.B(4626));
			this.T.Bottom = base.Height - this.Formula.E(WLD.B(4682));
			WED builder = WED.GE(base.Shape.BindingElement, WLD.B(26858));
			builder.IsClosed = true;
			builder.UE();
			// Two straight runs along top and bottom are joined by AF calls that share radii,
			// rotation and flags; the second AF ends at (x1, top), the starting point, before
			// closure.
			builder.XC(x1, top, true);
			builder.XE(x2, top, true);
			builder.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, x2, bottom, true);
			builder.XE(x1, bottom, true);
			builder.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, x1, top, true);
			builder.WE(base.ShapeTransform);
			builder.VE();
			builder.UC();
			OHD item = new OHD(builder, true, PathFillModeValues.Norm);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}

	internal class FlowChartMagneticDrumPolygon : ZQC {
		public FlowChartMagneticDrumPolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			this.Formula.D(WLD.B(3413), WLD.B(14982));
			this.Formula.D(WLD.B(14999), WLD.B(15004));
			this.Formula.D(WLD.B(15029), WLD.B(15034));
			double top = base.W(WLD.B(3553));
			double bottom = base.W(WLD.B(3556));
			// startX and radiusX both come from key 14999, through V and E respectively.
			double startX = base.V(WLD.B(14999));
			double radiusX = this.Formula.E(WLD.B(14999));
			double radiusY = this.Formula.E(WLD.B(15029));
			double rotation = base.X();
			// With EndX 500 and radiusX 40, the straight top and bottom runs stop at 460.
			double endX = EndX - radiusX;
			// Left and Top come from E of the edge keys 3550 and 3553, the same keys this file
			// reads through V and W for edge positions.
			this.T.Left = this.Formula.E(WLD.B(3550));
			this.T.Top = this.Formula.E(WLD.B(3553));
			this.T.Right = base.Width - this.Formula.E(WLD.B(3413));
			this.T.Bottom = base.Height - this.Formula.E(WLD.B(3556));
			WED builder = WED.GE(base.Shape.BindingElement, WLD.B(15059));
			builder.IsClosed = true;
			builder.UE();
			builder.XC(startX, top, true);
			builder.XE(endX, top, true);
			builder.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, endX, bottom, true);
			builder.XE(startX, bottom, true);
			builder.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, startX, top, true);
			builder.WE(base.ShapeTransform);
			builder.VE();
			builder.UC();
			// A second, open builder: IsClosed is not set, and it retraces the right-hand curve
			// from (endX, bottom) back up to (endX, top), the reverse of the AF endpoints in the
			// first builder, with the same flags.
			WED edge = WED.GE(base.Shape.BindingElement, WLD.B(15104));
			edge.UE();
			edge.XC(endX, bottom, true);
			edge.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, endX, top, true);
			edge.WE(base.ShapeTransform);
			edge.VE();
			edge.UC();
			OHD item = new OHD(builder, true, PathFillModeValues.Norm);
			// The open curve gets fill None and is added after the filled shape, so the list is
			// [filled, curve].
			OHD edgeItem = new OHD(edge, true, PathFillModeValues.None);
			List<OHD> list = new List<OHD>(2);
			list.Add(item);
			list.Add(edgeItem);
			return list;
		}
	}

	internal class CurvedRightArrowPolygon : ZQC {
		public CurvedRightArrowPolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		protected override void S() {
			this.Formula.D(WLD.B(3607), WLD.B(5012));
			this.Formula.D(WLD.B(3637), WLD.B(5031));
			this.Formula.D(WLD.B(5050), WLD.B(5012));
		}

		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			this.Formula.D(WLD.B(5059), WLD.B(5074));
			this.Formula.D(WLD.B(5101), WLD.B(5106));
			this.Formula.D(WLD.B(5143), WLD.B(5148));
			this.Formula.D(WLD.B(5175), WLD.B(5180));
			this.Formula.D(WLD.B(5211), WLD.B(5216));
			this.Formula.D(WLD.B(5247), WLD.B(5252));
			this.Formula.D(WLD.B(5273), WLD.B(5278));
			this.Formula.D(WLD.B(5301), WLD.B(5306));
			this.Formula.D(WLD.B(5325), WLD.B(5330));
			this.Formula.D(WLD.B(5351), WLD.B(5356));
			this.Formula.D(WLD.B(5377), WLD.B(5384));
			this.Formula.D(WLD.B(5405), WLD.B(5412));
			this.Formula.D(WLD.B(4542), WLD.B(5429));
			this.Formula.D(WLD.B(5452), WLD.B(5467));
			this.Formula.D(WLD.B(5500), WLD.B(5505));
			this.Formula.D(WLD.B(5542), WLD.B(5547));
			this.Formula.D(WLD.B(4987), WLD.B(5578));
			this.Formula.D(WLD.B(5599), WLD.B(5604));
			this.Formula.D(WLD.B(5621), WLD.B(5626));
			this.Formula.D(WLD.B(5647), WLD.B(5652));
			this.Formula.D(WLD.B(5673), WLD.B(5678));
			this.Formula.D(WLD.B(5693), WLD.B(5698));
			this.Formula.D(WLD.B(5719), WLD.B(5724));
			this.Formula.D(WLD.B(5745), WLD.B(5750));
			this.Formula.D(WLD.B(5771), WLD.B(5776));
			this.Formula.D(WLD.B(5797), WLD.B(5802));
			this.Formula.D(WLD.B(4992), WLD.B(5821));
			this.Formula.D(WLD.B(5842), WLD.B(5847));
			this.Formula.D(WLD.B(5868), WLD.B(5875));
			this.Formula.D(WLD.B(5894), WLD.B(5899));
			this.Formula.D(WLD.B(3403), WLD.B(25017));
			this.Formula.D(WLD.B(4484), WLD.B(5939));
			this.Formula.D(WLD.B(3921), WLD.B(25036));
			this.Formula.D(WLD.B(5958), WLD.B(5971));
			this.Formula.D(WLD.B(5996), WLD.B(25065));
			this.Formula.D(WLD.B(6022), WLD.B(6027));
			this.Formula.D(WLD.B(6048), WLD.B(6055));
			this.Formula.D(WLD.B(6074), WLD.B(6085));
			this.Formula.D(WLD.B(4440), WLD.B(25086));
			this.Formula.D(WLD.B(6141), WLD.B(25115));
			this.Formula.D(WLD.B(6187), WLD.B(25144));
			// This R registers forty-one keys and never assigns T.
			double left = base.V(WLD.B(3550));
			double right = base.V(WLD.B(3487));
			double top = base.W(WLD.B(3553));
			// Key 6228 gives both radiusY through E and arcY through W.
			double radiusX = this.Formula.E(WLD.B(6225));
			double radiusY = this.Formula.E(WLD.B(6228));
			double x1 = base.V(WLD.B(3403));
			double y3 = base.W(WLD.B(4987));
			double y4 = base.W(WLD.B(4992));
			double y5 = base.W(WLD.B(5719));
			double tipY = base.W(WLD.B(5894));
			double innerY = base.W(WLD.B(5745));
			double baseY = base.W(WLD.B(5842));
			double arcY = base.W(WLD.B(6228));
			double thickY = base.W(WLD.B(5175));
			double arcEndX = base.V(WLD.B(5996));
			double arcEndY = base.W(WLD.B(6022));
			double rotation = base.X();
			// Closed body: an arc from (left, arcY) to (x1, y5), four straight points out to the
			// tip at (right, tipY) and back, then an arc with the opposite flag to (left, y3).
			WED body = WED.GE(base.Shape.BindingElement, WLD.B(25173));
			body.IsClosed = true;
			body.UE();
			body.XC(left, arcY, true);
			body.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, x1, y5, true);
			body.XE(x1, y4, true);
			body.XE(right, tipY, true);
			body.XE(x1, baseY, true);
			body.XE(x1, innerY, true);
			body.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, left, y3, true);
			body.WE(base.ShapeTransform);
			body.VE();
			body.UC();
			// Closed shade path made only of three AF calls after its start at (right, thickY),
			// ending at (right, top).
			WED shade = WED.GE(base.Shape.BindingElement, WLD.B(25208));
			shade.IsClosed = true;
			shade.UE();
			shade.XC(right, thickY, true);
			shade.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, arcEndX, arcEndY, true);
			shade.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, left, arcY, true);
			shade.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, right, top, true);
			shade.WE(base.ShapeTransform);
			shade.VE();
			shade.UC();
			// Open outline that repeats the body's seven points and steps back to (left, arcY). It
			// then arcs to (right, top), drops to (right, thickY) and arcs to (arcEndX, arcEndY),
			// reusing the shade's last and first arcs.
			WED outline = WED.GE(base.Shape.BindingElement, WLD.B(25243));
			outline.UE();
			outline.XC(left, arcY, true);
			outline.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, x1, y5, true);
			outline.XE(x1, y4, true);
			outline.XE(right, tipY, true);
			outline.XE(x1, baseY, true);
			outline.XE(x1, innerY, true);
			outline.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, left, y3, true);
			outline.XE(left, arcY, true);
			outline.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, right, top, true);
			outline.XE(right, thickY, true);
			outline.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, arcEndX, arcEndY, true);
			outline.WE(base.ShapeTransform);
			outline.VE();
			outline.UC();
			// Body and shade are passed false and only the outline true; the fill modes are Norm,
			// DarkenLess and None, in that list order.
			OHD bodyItem = new OHD(body, false, PathFillModeValues.Norm);
			OHD shadeItem = new OHD(shade, false, PathFillModeValues.DarkenLess);
			OHD outlineItem = new OHD(outline, true, PathFillModeValues.None);
			List<OHD> list = new List<OHD>(3);
			list.Add(bodyItem);
			list.Add(shadeItem);
			list.Add(outlineItem);
			return list;
		}
	}

	internal class BentConnectorPolygon : ZQC {
		public BentConnectorPolygon(OED name, Transform pTransform, AdjustValueList adjValues, SCD pAutoShape) : base(name, pTransform, adjValues, pAutoShape) {
		}

		/// <summary>
		/// R does not read this key; it reads key 3403, which it registers, and the edge keys.
		/// </summary>
		protected override void S() {
			this.Formula.D(WLD.B(3607), WLD.B(5031));
		}

		protected override ICollection<OHD> R(ICollection<KRC> lineEnds) {
			this.Formula.D(WLD.B(3403), WLD.B(3676));
			double left = base.V(WLD.B(3550));
			double right = base.V(WLD.B(3487));
			double top = base.W(WLD.B(3553));
			double bottom = base.W(WLD.B(3556));
			double x1 = base.V(WLD.B(3403));
			// Open path, with IsClosed never set: from (left, top) across to x1, down to bottom,
			// then across to right.
			WED builder = WED.GE(base.Shape.BindingElement, WLD.B(29213));
			builder.UE();
			builder.XC(left, top, true);
			builder.XE(x1, top, true);
			builder.XE(x1, bottom, true);
			builder.XE(right, bottom, true);
			builder.WE(base.ShapeTransform);
			builder.VE();
			builder.UC();
			// BB takes the first segment and CB the last; a null result adds nothing, so lineEnds
			// gains zero, one or two entries.
			KRC lineEnd = base.BB(new Point(left, top), new Point(x1, top));
			if (lineEnd != null) {
				lineEnds.Add(lineEnd);
			}
			lineEnd = base.CB(new Point(x1, bottom), new Point(right, bottom));
			if (lineEnd != null) {
				lineEnds.Add(lineEnd);
			}
			OHD item = new OHD(builder, true, PathFillModeValues.None);
			List<OHD> list = new List<OHD>(1);
			list.Add(item);
			return list;
		}
	}
}
