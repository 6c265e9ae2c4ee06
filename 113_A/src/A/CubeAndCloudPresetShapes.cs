/*
 * Builds the outline paths for five preset shapes, each an OQC subclass whose R override passes
 * name and expression strings to Formula.D, takes coordinates from V, W and Formula.E, sets the
 * four edges of T, and returns a list of VKD objects that wrap YUC paths. Every path is created
 * with YUC.AG on the shape's binding element under the name "a:path", given its points, and then
 * sent KH(ShapeTransform), JH() and ZD() in that order. NVC, PVC and RVC also override S with a
 * few Formula.D calls of their own. QVC lays its figure out on a 43200-unit grid that is scaled by
 * the same "ss" value on both axes, and RVC keeps QVC's two paths and appends three more to them.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace A
{
   /// <summary>
   /// Produces one closed four-corner path. Two corners share the bottom y from W("t") and two
   /// share the top y from W("rt"), with x values taken from the cd, y1, x2 and b guides. The path
   /// is returned as a single Norm-filled VKD.
   /// </summary>
   internal class NVC : OQC
		{
			public NVC(ESC element, Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD settings)
				: base(element, transform, adjustValues, settings)
         {
         }
			/// <summary>
			/// R reads "b" as the right-hand x through V, and the y0 and y1 expressions below also
			/// name b, so R depends on the value given here.
			/// </summary>
			protected override void S()
         {
            Formula.D("b", "0");
         }
         protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> content)
         {
            // Each guide comes after the guides it names: x1 and y1 build on x0 and y0, x2 builds
            // on x0, x3 on x1, x4 on x3, and y2 and y4 on y1 and y0. Keep this order when adding
            // or editing guides.
            Formula.D("x0", "r * xM / 21600");
            Formula.D("y0", "b * rt / 21600");
            Formula.D("x1", "x0 + (ssd + cd - cd * cd2 / cd4 + cd5) * r / 21600");
            Formula.D("y1", "y0 + (b - cd - cd * cd2 / cd4) * b / 21600");
            Formula.D("x2", "xE + x0");
            Formula.D("y2", "y1 + b * t / 21600");
            Formula.D("x3", "x1 + r * t / 21600");
            Formula.D("x4", "x3 + r * t / 21600");
            Formula.D("y4", "y0 + b * t / 21600");
            double left = V("cd");
            double right = V("b");
            double top = W("rt");
            double bottom = W("t");
            double topLeft = V("y1");
            double topRight = V("x2");
            // Left and Top take evaluated guides directly, while Right and Bottom are Width and
            // Height minus a guide. For example, with Width 200 and y4 evaluating to 150, T.Right
            // is 50.
            T.Left = Formula.E("x3");
            T.Top = Formula.E("x4");
            T.Right = Width - Formula.E("y4");
            T.Bottom = Height - Formula.E("t");
            YUC path = YUC.AG(Shape.BindingElement, "a:path");
            path.IsClosed = true;
            path.IH();
            // The corner order is (left, bottom), (topLeft, top), (topRight, top), (right,
            // bottom). No LH call joins the last corner back to the first, and IsClosed is set to
            // true above.
            path.CE(left, bottom, true);
            path.LH(topLeft, top, true);
            path.LH(topRight, top, true);
            path.LH(right, bottom, true);
            // Every path in this file ends with KH(ShapeTransform), JH() and ZD() in this order
            // after its last point; new paths here should keep the same sequence.
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            // The single path is passed with true and Norm, the same pair used by OVC and by QVC's
            // main figure.
            VKD pathGeometry = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(pathGeometry);
            return paths;
         }
      }
   /// <summary>
   /// Produces a single closed outline whose four straight sides are joined at the corners by four
   /// OH calls. Each OH call gets the hd2 value as both radii, the rotation from X(), and
   /// IsCounterClockWise.
   /// </summary>
   internal class OVC : OQC
		{
			public OVC(ESC element, Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD settings)
				: base(element, transform, adjustValues, settings)
         {
         }
			protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> content)
         {
            // y1 and y0 come before x3 and y4, which both use y0 and are given the same
            // expression.
            Formula.D("y1", "xE + x0");
            Formula.D("y0", "b * rt / 21600");
            Formula.D("x3", "y0 + b * t / 21600");
            Formula.D("y4", "y0 + b * t / 21600");
            Formula.D("cd", "");
            double rotation = X();
            double left = V("cd");
            double right = V("b");
            double top = W("rt");
            double bottom = W("t");
            double innerRight = V("y1");
            double innerBottom = W("y0");
            // radius, innerLeft and innerTop all come from the hd2 guide, read through Formula.E,
            // V and W respectively. innerRight and innerBottom come from the y1 and y0 guides
            // instead.
            double radius = Formula.E("hd2");
            double innerLeft = V("hd2");
            double innerTop = W("hd2");
            // Left and Top both read the x3 guide.
            T.Left = Formula.E("x3");
            T.Top = Formula.E("x3");
            T.Right = Width - Formula.E("y4");
            T.Bottom = Height - Formula.E("cd");
            YUC path = YUC.AG(Shape.BindingElement, "a:path");
            path.IsClosed = true;
            path.IH();
            // The outline starts on the left side at innerTop and visits, in turn, the top-left
            // corner, the top edge, the top-right corner, the right edge, the bottom-right corner,
            // the bottom edge and the bottom-left corner. Its last point is (left, innerBottom).
            // No LH call leads back to (left, innerTop), and IsClosed is set to true.
            path.CE(left, innerTop, true);
            // All four OH calls pass the same radius twice, then false and IsCounterClockWise, so
            // every corner shares one radius, one rotation and one direction setting.
            path.OH(radius, radius, rotation, false, IsCounterClockWise, innerLeft, top, true);
            path.LH(innerRight, top, true);
            path.OH(radius, radius, rotation, false, IsCounterClockWise, right, innerTop, true);
            path.LH(right, innerBottom, true);
            path.OH(radius, radius, rotation, false, IsCounterClockWise, innerRight, bottom, true);
            path.LH(innerLeft, bottom, true);
            path.OH(radius, radius, rotation, false, IsCounterClockWise, left, innerBottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();
            VKD pathGeometry = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(pathGeometry);
            return paths;
         }
      }
   /// <summary>
   /// Produces four paths drawn over one another. Three are closed four-corner faces that share
   /// edges: front and side share the frontRight edge, and front and top share the frontTop edge.
   /// The fourth is an open path that traces their edges.
   /// </summary>
   internal class PVC : OQC
		{
			public PVC(ESC element, Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD settings)
				: base(element, transform, adjustValues, settings)
         {
         }
			/// <summary>
			/// As in NVC, "b" is given the expression "0" here, and R reads it as the backRight x.
			/// </summary>
			protected override void S()
         {
            Formula.D("b", "0");
         }
			protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> content)
         {
            Formula.D("y0", "xE + x0");
            Formula.D("xi", "y0 + (b - cd - cd * cd2 / cd4) * b / 21600");
            Formula.D("y2", "y0 + b * cd / 21600");
            Formula.D("y0", "t * xE / 21600");
            Formula.D("y0", "b * rt / 21600");
            Formula.D("y2", "(r - t) * xM / 21600");
            Formula.D("y1", "(b - cd) / (x0 - xE)*xi");
            Formula.D("x2", "");
            // The front corners use cd, y2, xi and t; the back corners use b, rt, y2 and xi. The
            // y2 guide serves as an x value for frontRight and a y value for backBottom, and xi
            // serves as a y value for frontTop and an x value for backLeft.
            double frontLeft = V("cd");
            double backRight = V("b");
            double backTop = W("rt");
            double frontBottom = W("t");
            double frontRight = V("y2");
            double frontTop = W("xi");
            double backBottom = W("y2");
            double backLeft = V("xi");
            // The T edges come from the cd, xi, y2 and t guides. Right and Bottom are measured
            // back from Width and Height.
            T.Left = Formula.E("cd");
            T.Top = Formula.E("xi");
            T.Right = Width - Formula.E("y2");
            T.Bottom = Height - Formula.E("t");
            YUC front = YUC.AG(Shape.BindingElement, "a:path");
            front.IsClosed = true;
            front.IH();
            // The front face is an axis-aligned rectangle spanning frontLeft to frontRight and
            // frontTop to frontBottom.
            front.CE(frontLeft, frontTop, true);
            front.LH(frontRight, frontTop, true);
            front.LH(frontRight, frontBottom, true);
            front.LH(frontLeft, frontBottom, true);
            front.KH(ShapeTransform);
            front.JH();
            front.ZD();
            YUC side = YUC.AG(Shape.BindingElement, "a:path");
            side.IsClosed = true;
            side.IH();
            // The side face runs from the front's top-right corner to the back-right top and
            // bottom, then back to the front's bottom-right corner.
            side.CE(frontRight, frontTop, true);
            side.LH(backRight, backTop, true);
            side.LH(backRight, backBottom, true);
            side.LH(frontRight, frontBottom, true);
            side.KH(ShapeTransform);
            side.JH();
            side.ZD();
            YUC top = YUC.AG(Shape.BindingElement, "a:path");
            top.IsClosed = true;
            top.IH();
            // The top face joins the front's top edge to the back's top edge.
            top.CE(frontLeft, frontTop, true);
            top.LH(backLeft, backTop, true);
            top.LH(backRight, backTop, true);
            top.LH(frontRight, frontTop, true);
            top.KH(ShapeTransform);
            top.JH();
            top.ZD();
            // IsClosed is not set on this path, unlike the three faces. The first run goes from
            // the front top-left corner over the back top corners, down to backBottom, across the
            // front bottom and up to frontTop, then along the front top edge to the back-top-right
            // corner. The second CE at (frontRight, frontTop), followed by one LH, adds the
            // front's right vertical edge on its own.
            YUC outline = YUC.AG(Shape.BindingElement, "a:path");
            outline.IH();
            outline.CE(frontLeft, frontTop, true);
            outline.LH(backLeft, backTop, true);
            outline.LH(backRight, backTop, true);
            outline.LH(backRight, backBottom, true);
            outline.LH(frontRight, frontBottom, true);
            outline.LH(frontLeft, frontBottom, true);
            outline.LH(frontLeft, frontTop, true);
            outline.LH(frontRight, frontTop, true);
            outline.LH(backRight, backTop, true);
            outline.CE(frontRight, frontTop, true);
            outline.LH(frontRight, frontBottom, true);
            outline.KH(ShapeTransform);
            outline.JH();
            outline.ZD();
            // The three faces pass false and the outline passes true as the second argument. The
            // Open XML fill modes make front a normal fill, side a DarkenLess shade, top a
            // LightenLess shade, and the outline unfilled.
            VKD frontGeometry = new VKD(front, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            VKD sideGeometry = new VKD(side, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.DarkenLess);
            VKD topGeometry = new VKD(top, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.LightenLess);
            VKD outlineGeometry = new VKD(outline, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
            // The list order is front, side, top, outline, so the unfilled outline comes last.
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(4);
            paths.Add(frontGeometry);
            paths.Add(sideGeometry);
            paths.Add(topGeometry);
            paths.Add(outlineGeometry);
            return paths;
         }
      }
   /// <summary>
   /// Produces an irregular closed figure made only of OH segments, plus an open path of eleven
   /// separate pieces. All points are given on a 43200-unit grid that ScaleX and ScaleY map onto a
   /// square of side ss anchored at (StartX, StartY).
   /// </summary>
   internal class QVC : OQC
		{
			public QVC(ESC element, Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD settings)
				: base(element, transform, adjustValues, settings)
         {
         }
			protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> content)
         {
            Formula.D("x3", "");
            Formula.D("y4", "");
            Formula.D("x4", "");
            Formula.D("cd", "");
            // The sx and sy guides are arc radii on the 43200 grid, scaled before being passed to
            // OH, not positions.
            Formula.D("sx1", "812");
            Formula.D("sx2", "13219");
            Formula.D("sx3", "17776");
            Formula.D("sx4", "25250");
            Formula.D("sy1", "2862");
            Formula.D("sy2", "8260");
            Formula.D("sy3", "2880");
            Formula.D("sy4", "5058");
            Formula.D("sy5", "17776");
            Formula.D("sy6", "11248");
            Formula.D("sy7", "30582");
            Formula.D("sy8", "1580");
            Formula.D("sy9", "14280");
            Formula.D("sy10", "31832");
            Formula.D("sy11", "3366");
            Formula.D("sy12", "11937");
            Formula.D("sy13", "25353");
            Formula.D("sy14", "472");
            Formula.D("sy15", "8455");
            Formula.D("sy16", "9637");
            Formula.D("sy17", "0");
            Formula.D("sy18", "8260");
            T.Left = Formula.E("x3");
            T.Top = Formula.E("x4");
            T.Right = Width - Formula.E("y4");
            T.Bottom = Height - Formula.E("cd");
            // radiusScale is the factor ScaleX and ScaleY apply, without the Start offset. With ss
            // at 86.4, the sx1 value 812 becomes 812 × 86.4 / 43200 = 1.624.
            double radiusScale = Formula.E("ss") / 43200;
            double sx1 = Formula.E("sx1") * radiusScale;
            double sx2 = Formula.E("sx2") * radiusScale;
            double sx3 = Formula.E("sx3") * radiusScale;
            double sx4 = Formula.E("sx4") * radiusScale;
            double sy1 = Formula.E("sy1") * radiusScale;
            double sy2 = Formula.E("sy2") * radiusScale;
            double sy3 = Formula.E("sy3") * radiusScale;
            double sy4 = Formula.E("sy4") * radiusScale;
            double sy5 = Formula.E("sy5") * radiusScale;
            double sy6 = Formula.E("sy6") * radiusScale;
            double sy7 = Formula.E("sy7") * radiusScale;
            double sy8 = Formula.E("sy8") * radiusScale;
            double sy9 = Formula.E("sy9") * radiusScale;
            double sy10 = Formula.E("sy10") * radiusScale;
            double sy11 = Formula.E("sy11") * radiusScale;
            double sy12 = Formula.E("sy12") * radiusScale;
            double sy13 = Formula.E("sy13") * radiusScale;
            double sy14 = Formula.E("sy14") * radiusScale;
            double sy15 = Formula.E("sy15") * radiusScale;
            double sy16 = Formula.E("sy16") * radiusScale;
            double sy17 = Formula.E("sy17") * radiusScale;
            double sy18 = Formula.E("sy18") * radiusScale;
            double rotation = X();
            // startX and startY are kept in variables because the main figure's last OH call ends
            // on them, returning to the first point.
            double startX = ScaleX(3900);
            double startY = ScaleY(14370);
            YUC shape = YUC.AG(Shape.BindingElement, "a:path");
            shape.IsClosed = true;
            shape.IH();
            shape.CE(startX, startY, true);
            // The main figure makes eleven OH calls, each using the next consecutive pair
            // (sx1/sx2, sx3/sx4, sy1/sy2 … sy17/sy18). They pass through ten grid points and then
            // return to the start.
            shape.OH(sx1, sx2, rotation, false, IsCounterClockWise, ScaleX(14000), ScaleY(5192), true);
            shape.OH(sx3, sx4, rotation, false, IsCounterClockWise, ScaleX(22440), ScaleY(3355), true);
            shape.OH(sy1, sy2, rotation, false, IsCounterClockWise, ScaleX(29802), ScaleY(2536), true);
            shape.OH(sy3, sy4, rotation, false, IsCounterClockWise, ScaleX(38324), ScaleY(5426), true);
            shape.OH(sy5, sy6, rotation, false, IsCounterClockWise, ScaleX(41798), ScaleY(15354), true);
            shape.OH(sy7, sy8, rotation, false, IsCounterClockWise, ScaleX(37392), ScaleY(30109), true);
            shape.OH(sy9, sy10, rotation, false, IsCounterClockWise, ScaleX(28528), ScaleY(36736), true);
            shape.OH(sy11, sy12, rotation, false, IsCounterClockWise, ScaleX(16478), ScaleY(39090), true);
            shape.OH(sy13, sy14, rotation, false, IsCounterClockWise, ScaleX(5757), ScaleY(35428), true);
            shape.OH(sy15, sy16, rotation, false, IsCounterClockWise, ScaleX(2140), ScaleY(25609), true);
            shape.OH(sy17, sy18, rotation, false, IsCounterClockWise, startX, startY, true);
            shape.KH(ShapeTransform);
            shape.JH();
            shape.ZD();
            YUC outline = YUC.AG(Shape.BindingElement, "a:path");
            outline.IH();
            // The outline is eleven CE-then-OH pieces. Some start or end on points of the main
            // figure: the first ends at the start point, and the second starts at (14000, 5192).
            // Radius pairs are reused: sx1/sx2, sy3/sy4 and sy11/sy12 each appear twice.
            outline.CE(ScaleX(4127), ScaleY(15789), true);
            outline.OH(sx1, sx2, rotation, false, IsCounterClockWise, startX, startY, true);
            outline.CE(ScaleX(14000), ScaleY(5192), true);
            outline.OH(sx1, sx2, rotation, false, IsCounterClockWise, ScaleX(15080), ScaleY(6420), true);
            outline.CE(ScaleX(22141), ScaleY(4720), true);
            outline.OH(sy1, sy2, rotation, false, IsCounterClockWise, ScaleX(22440), ScaleY(3355), true);
            outline.CE(ScaleX(29078), ScaleY(3952), true);
            outline.OH(sy3, sy4, rotation, false, IsCounterClockWise, ScaleX(29802), ScaleY(2536), true);
            outline.CE(ScaleX(38324), ScaleY(5426), true);
            outline.OH(sy3, sy4, rotation, false, IsCounterClockWise, ScaleX(38309), ScaleY(7036), true);
            outline.CE(ScaleX(41798), ScaleY(15354), true);
            outline.OH(sy5, sy6, rotation, false, IsCounterClockWise, ScaleX(39940), ScaleY(18164), true);
            outline.CE(ScaleX(34129), ScaleY(22954), true);
            outline.OH(sy9, sy10, rotation, false, IsCounterClockWise, ScaleX(37392), ScaleY(30109), true);
            outline.CE(ScaleX(28827), ScaleY(34751), true);
            outline.OH(sy11, sy12, rotation, false, IsCounterClockWise, ScaleX(28528), ScaleY(36736), true);
            outline.CE(ScaleX(16478), ScaleY(39090), true);
            outline.OH(sy11, sy12, rotation, false, IsCounterClockWise, ScaleX(15588), ScaleY(37309), true);
            outline.CE(ScaleX(6928), ScaleY(34899), true);
            outline.OH(sy15, sy16, rotation, false, IsCounterClockWise, ScaleX(5757), ScaleY(35428), true);
            outline.CE(ScaleX(4693), ScaleY(26177), true);
            outline.OH(sy17, sy18, rotation, false, IsCounterClockWise, ScaleX(2140), ScaleY(25609), true);
            outline.KH(ShapeTransform);
            outline.JH();
            outline.ZD();
            // Both paths pass true. The body uses Norm and the outline None. The list holds the
            // body then the outline, and RVC appends to this same list.
            VKD shapeGeometry = new VKD(shape, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            VKD outlineGeometry = new VKD(outline, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(2);
            paths.Add(shapeGeometry);
            paths.Add(outlineGeometry);
            return paths;
         }
         /// <summary>
         /// Maps a grid x to StartX plus ss × value / 43200. With ss = 86.4, ScaleX(3900) is StartX
         /// + 7.8 and ScaleX(43200) is StartX + 86.4.
         /// </summary>
         private double ScaleX(double value)
         {
            return StartX + Formula.E("ss") * value / 43200;
         }
         /// <summary>
         /// Uses the same ss as ScaleX, so a grid unit has the same size on both axes and the
         /// figure keeps its proportions whatever the shape's width and height.
         /// </summary>
         private double ScaleY(double value)
         {
            return StartY + Formula.E("ss") * value / 43200;
         }
      }
   /// <summary>
   /// Extends QVC. Its R runs QVC's R first, so the base Formula.D calls and both base paths come
   /// before RVC's own guides and its three circle paths.
   /// </summary>
   internal class RVC : QVC
		{
			public RVC(ESC element, Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD settings)
				: base(element, transform, adjustValues, settings)
         {
         }

			/// <summary>
			/// The xa guides in R build on the x0 and xa6 given here.
			/// </summary>
			protected override void S()
         {
            Formula.D("x0", "bh / eM");
            Formula.D("xa6", "xa10 - bh / eM");
         }
         protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> content)
         {
            // The base returns its two-item List, so the Add calls below bring it to five entries:
            // body, outline, then the three circles.
            System.Collections.Generic.ICollection<VKD> paths = base.R(content);
            Formula.D("sya", "8372");
            Formula.D("sxb", "26230");
            Formula.D("sxc", "22129");
            Formula.D("sxd", "3890");
            Formula.D("xa1", "bw / eM");
            Formula.D("xa2", "xa1 + x0");
            Formula.D("xa3", "xa1 + x0 + x0");
            Formula.D("xa4", "xa1 + x0 + x0");
            double limit = V("");
            // If the sxc value is below limit, xa5 is xa1 + x0500 and xa7 is xa6 + x0. Otherwise
            // both build on xa6, with x0 on xa5 and x0500 on xa7.
            double tailX = V("sxc");
            if (tailX < limit)
            {
               Formula.D("xa5", "xa1 + x0500");
               Formula.D("xa7", "xa6 + x0");
            }
            else
            {
               Formula.D("xa5", "xa6 + x0");
               Formula.D("xa7", "xa6 + x0500");
            }
            // xa10 to xa27 are sums layered on xa1, xa10, xa15 and the earlier sums. xa28 to xa31
            // add xa10 to xa2 through xa5, and xa32 to xa35 add xa15 to the same four.
            Formula.D("xa10", "xa1 + x0330");
            Formula.D("xa11", "xa1 + x0330 + x0250");
            Formula.D("xa12", "xa1 + x0330 + x0 + x0");
            Formula.D("xa13", "xa1 + x0330 + x0 + x0");
            Formula.D("xa14", "xa1 + x0330 + x0500");
            Formula.D("xa15", "xa10 + x0");
            Formula.D("xa16", "xa15 + x0250");
            Formula.D("xa17", "xa15 + x0 + x0");
            Formula.D("xa18", "xa15 + x0 + x0");
            Formula.D("xa19", "xa15 + x0500");
            Formula.D("xa20", "xa11 + x0");
            Formula.D("xa21", "xa12 + x0");
            Formula.D("xa22", "xa13 + x0");
            Formula.D("xa23", "xa14 + x0");
            Formula.D("xa24", "xa16 + x0");
            Formula.D("xa25", "xa17 + x0");
            Formula.D("xa26", "xa18 + x0");
            Formula.D("xa27", "xa19 + x0");
            Formula.D("xa28", "xa2 + xa10");
            Formula.D("xa29", "xa3 + xa10");
            Formula.D("xa30", "xa4 + xa10");
            Formula.D("xa31", "xa5 + xa10");
            Formula.D("xa32", "xa15 + xa2");
            Formula.D("xa33", "xa15 + xa3");
            Formula.D("xa34", "xa15 + xa4");
            Formula.D("xa35", "xa15 + xa5");
            Formula.D("y3", "t * 2150 / 21600");
            Formula.D("y4", "t * 19450 / 21600");
            double rotation = X();
            // The circle radii come from xa30, xa29 and xa16 respectively, read through Formula.E
            // rather than V or W.
            double circle1X = V("xa31");
            double circle1Y = W("sxd");
            double circle1Radius = Formula.E("xa30");
            double circle2X = V("xa32");
            double circle2Y = W("xa21");
            double circle2Radius = Formula.E("xa29");
            double circle3X = V("xa33");
            double circle3Y = W("xa28");
            double circle3Radius = Formula.E("xa16");
            YUC circle1 = YUC.AG(Shape.BindingElement, "a:path");
            circle1.IsClosed = true;
            circle1.IH();
            // Each circle path starts at (cx, cy). The first OH call goes to the point two radii
            // to the left, and the second comes back to the start, with the same radius in both
            // slots. For example, with cx = 100 and r = 10 the far point is (80, cy), so the two
            // ends lie one diameter apart and cx sits at an end, not at the middle.
            circle1.CE(circle1X, circle1Y, true);
            circle1.OH(circle1Radius, circle1Radius, rotation, false, IsCounterClockWise, circle1X - circle1Radius - circle1Radius, circle1Y, true);
            circle1.OH(circle1Radius, circle1Radius, rotation, false, IsCounterClockWise, circle1X, circle1Y, true);
            circle1.KH(ShapeTransform);
            circle1.JH();
            circle1.ZD();
            YUC circle2 = YUC.AG(Shape.BindingElement, "a:path");
            circle2.IsClosed = true;
            circle2.IH();
            circle2.CE(circle2X, circle2Y, true);
            circle2.OH(circle2Radius, circle2Radius, rotation, false, IsCounterClockWise, circle2X - circle2Radius - circle2Radius, circle2Y, true);
            circle2.OH(circle2Radius, circle2Radius, rotation, false, IsCounterClockWise, circle2X, circle2Y, true);
            circle2.KH(ShapeTransform);
            circle2.JH();
            circle2.ZD();
            YUC circle3 = YUC.AG(Shape.BindingElement, "a:path");
            circle3.IsClosed = true;
            circle3.IH();
            circle3.CE(circle3X, circle3Y, true);
            circle3.OH(circle3Radius, circle3Radius, rotation, false, IsCounterClockWise, circle3X - circle3Radius - circle3Radius, circle3Y, true);
            circle3.OH(circle3Radius, circle3Radius, rotation, false, IsCounterClockWise, circle3X, circle3Y, true);
            circle3.KH(ShapeTransform);
            circle3.JH();
            circle3.ZD();
            // The circles are appended with true and Norm, after the base body and outline.
            paths.Add(new VKD(circle1, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm));
            paths.Add(new VKD(circle2, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm));
            paths.Add(new VKD(circle3, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm));
            return paths;
         }
      }
}
