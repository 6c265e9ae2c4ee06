/*
 * Builds three paths for the OQC base from one set of formulas. S registers three formulas; R
 * registers forty more, then reads coordinates, the radii wR and hR, and the angle from X. shape1
 * and shape2 are closed outlines, and shape3 passes through the points of both in one sequence.
 * The returned list holds them in the order shape1, shape2, shape3, each wrapped in a VKD with its
 * own fill mode.
 */
using DocumentFormat.OpenXml.Drawing;
using O = DocumentFormat.OpenXml.Drawing;
using Media = System.Windows.Media;
namespace A
{
    internal class CurvedArrowShape : OQC
    {
        public CurvedArrowShape(ESC parent, Media.Transform shapeTransform, O::AdjustValueList avList, SCD autoShapeAdjustments) : base(parent, shapeTransform, avList, autoShapeAdjustments)
        {
        }
        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5012));
            Formula.D(WLD.B(3637), WLD.B(5031));
            Formula.D(WLD.B(5050), WLD.B(5012));
        }
        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> readOnlyScalePoints)
        {
            // The forty calls all run before any value is read below. Keys set here, such as
            // WLD.B(3403), WLD.B(5719) and WLD.B(6022), are read afterwards for ux5, uy8 and uy9.
            Formula.D(WLD.B(5059), WLD.B(5074));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(5143), WLD.B(5148));
            Formula.D(WLD.B(5175), WLD.B(5180));
            Formula.D(WLD.B(5211), WLD.B(5216));
            Formula.D(WLD.B(5247), WLD.B(5252));
            Formula.D(WLD.B(5273), WLD.B(5278));
            Formula.D(WLD.B(5301), WLD.B(5306));
            Formula.D(WLD.B(5325), WLD.B(5330));
            Formula.D(WLD.B(5351), WLD.B(5356));
            Formula.D(WLD.B(5377), WLD.B(5384));
            Formula.D(WLD.B(5405), WLD.B(5412));
            Formula.D(WLD.B(4542), WLD.B(5429));
            Formula.D(WLD.B(5452), WLD.B(5467));
            Formula.D(WLD.B(5500), WLD.B(5505));
            Formula.D(WLD.B(5542), WLD.B(5547));
            Formula.D(WLD.B(4987), WLD.B(5578));
            Formula.D(WLD.B(5599), WLD.B(5604));
            Formula.D(WLD.B(5621), WLD.B(5626));
            Formula.D(WLD.B(5647), WLD.B(5652));
            Formula.D(WLD.B(5673), WLD.B(5678));
            Formula.D(WLD.B(5693), WLD.B(5698));
            Formula.D(WLD.B(5719), WLD.B(5724));
            Formula.D(WLD.B(5745), WLD.B(5750));
            Formula.D(WLD.B(5771), WLD.B(5776));
            Formula.D(WLD.B(5797), WLD.B(5802));
            Formula.D(WLD.B(4992), WLD.B(5821));
            Formula.D(WLD.B(5842), WLD.B(5847));
            Formula.D(WLD.B(5868), WLD.B(5875));
            Formula.D(WLD.B(5894), WLD.B(5899));
            Formula.D(WLD.B(3403), WLD.B(5920));
            Formula.D(WLD.B(4484), WLD.B(5939));
            Formula.D(WLD.B(5958), WLD.B(5971));
            Formula.D(WLD.B(5996), WLD.B(6001));
            Formula.D(WLD.B(6022), WLD.B(6027));
            Formula.D(WLD.B(6048), WLD.B(6055));
            Formula.D(WLD.B(6074), WLD.B(6085));
            Formula.D(WLD.B(4440), WLD.B(6108));
            Formula.D(WLD.B(6141), WLD.B(6154));
            Formula.D(WLD.B(6187), WLD.B(6200));

            double ux1 = V(WLD.B(3550));
            double ux2 = V(WLD.B(3487));
            double uy2 = W(WLD.B(3553));
            // wR and hR are the first two arguments of every OH call, and aAngle is the third. hR
            // and uy13 read the same key, once through E and once through W.
            double wR = Formula.E(WLD.B(6225));
            double hR = Formula.E(WLD.B(6228));
            double ux5 = V(WLD.B(3403));
            double uy1 = W(WLD.B(4987));
            double uy3 = W(WLD.B(4992));
            double uy8 = W(WLD.B(5719));
            double uy12 = W(WLD.B(5894));
            double uy6 = W(WLD.B(5745));
            double uy10 = W(WLD.B(5842));
            double uy13 = W(WLD.B(6228));
            double uy11 = W(WLD.B(5175));
            double ux4 = V(WLD.B(5996));
            double uy9 = W(WLD.B(6022));
            double aAngle = X();

            var shape1 = YUC.AG(Shape.BindingElement, WLD.B(6233));
            shape1.IsClosed = true;
            shape1.IH();
            shape1.CE(ux1, uy12, true);
            shape1.LH(ux5, uy3, true);
            shape1.LH(ux5, uy8, true);
            // The direction flag alternates: !IsCounterClockWise here and IsCounterClockWise on
            // the next two calls, so flipping IsCounterClockWise reverses all of them together;
            // shape2 and shape3 follow the same pattern.
            shape1.OH(wR, hR, aAngle, false, !IsCounterClockWise, ux4, uy9, true);
            shape1.OH(wR, hR, aAngle, false, IsCounterClockWise, ux2, uy1, true);
            shape1.OH(wR, hR, aAngle, false, IsCounterClockWise, ux5, uy6, true);
            shape1.LH(ux5, uy10, true);
            bool b1 = shape1.KH(ShapeTransform);
            shape1.JH();
            shape1.ZD();

            // shape2 starts at (ux2, uy1), where shape1's second OH call ends, so the two outlines
            // meet at that point.
            var shape2 = YUC.AG(Shape.BindingElement, WLD.B(6266));
            shape2.IsClosed = true;
            shape2.IH();
            shape2.CE(ux2, uy1, true);
            shape2.OH(wR, hR, aAngle, false, !IsCounterClockWise, ux1, uy11, true);
            shape2.LH(ux1, uy2, true);
            shape2.OH(wR, hR, aAngle, false, IsCounterClockWise, ux2, uy13, true);
            bool b2 = shape2.KH(ShapeTransform);
            shape2.JH();
            shape2.ZD();

            // IsClosed is not set for shape3. It repeats shape2's four steps, goes back to (ux2,
            // uy1), then follows shape1's points from there: (ux5, uy6), (ux5, uy10), shape1's
            // start (ux1, uy12), and on to (ux4, uy9). It ends there, without the arc shape1 draws
            // from that point to (ux2, uy1).
            var shape3 = YUC.AG(Shape.BindingElement, WLD.B(6299));
            shape3.IH();
            shape3.CE(ux2, uy1, true);
            shape3.OH(wR, hR, aAngle, false, !IsCounterClockWise, ux1, uy11, true);
            shape3.LH(ux1, uy2, true);
            shape3.OH(wR, hR, aAngle, false, IsCounterClockWise, ux2, uy13, true);
            shape3.LH(ux2, uy1, true);
            shape3.OH(wR, hR, aAngle, false, IsCounterClockWise, ux5, uy6, true);
            shape3.LH(ux5, uy10, true);
            shape3.LH(ux1, uy12, true);
            shape3.LH(ux5, uy3, true);
            shape3.LH(ux5, uy8, true);
            shape3.OH(wR, hR, aAngle, false, !IsCounterClockWise, ux4, uy9, true);
            bool b3 = shape3.KH(ShapeTransform);
            shape3.JH();
            shape3.ZD();

            // shape2Vec wraps shape1 and shape1Vec wraps shape2. Only mainVec passes true, and it
            // uses None, which in DrawingML leaves a path unfilled. DarkenLess gives shape2 a
            // slightly darker fill than shape1's Norm.
            var shape2Vec = new VKD(shape1, false, PathFillModeValues.Norm);
            var shape1Vec = new VKD(shape2, false, PathFillModeValues.DarkenLess);
            var mainVec = new VKD(shape3, true, PathFillModeValues.None);

            var paths = new System.Collections.Generic.List<VKD>(3);
            paths.Add(shape2Vec);
            paths.Add(shape1Vec);
            paths.Add(mainVec);
            return paths;
        }
    }
}
