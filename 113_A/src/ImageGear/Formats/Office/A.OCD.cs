/*
 * Defines a preset shape's geometry as a rectangle with curved corners and a pointed tip partway
 * along each side. S sets three adjust values. R defines 38 guide formulas, reads positions
 * through V and W, and traces one closed outline clockwise from the upper-left corner.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;

namespace ImageGear.Formats.Office
{
    internal class OCD : OQC
    {
        public OCD(ESC owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD settings) : base(owner, transform, adjustValues, settings)
        {
        }

        /// <summary>
        /// Three adjust entries, each with its own formula string.
        /// </summary>
        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(3616));
            Formula.D(WLD.B(3637), WLD.B(3646));
            Formula.D(WLD.B(5050), WLD.B(9429));
        }

        /// <summary>
        /// Every guide is defined before the reads below, which look guides up by name.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> guides)
        {
            Formula.D(WLD.B(3665), WLD.B(3676));
            Formula.D(WLD.B(3709), WLD.B(3720));
            Formula.D(WLD.B(3753), WLD.B(3762));
            Formula.D(WLD.B(3789), WLD.B(3798));
            Formula.D(WLD.B(11246), WLD.B(11251));
            Formula.D(WLD.B(11276), WLD.B(11283));
            Formula.D(WLD.B(11302), WLD.B(11309));
            Formula.D(WLD.B(11322), WLD.B(11327));
            Formula.D(WLD.B(11352), WLD.B(11359));
            Formula.D(WLD.B(11384), WLD.B(11391));
            Formula.D(WLD.B(3403), WLD.B(11418));
            Formula.D(WLD.B(3413), WLD.B(11441));
            Formula.D(WLD.B(11464), WLD.B(11471));
            Formula.D(WLD.B(11496), WLD.B(11503));
            Formula.D(WLD.B(3408), WLD.B(11530));
            Formula.D(WLD.B(3418), WLD.B(11553));
            Formula.D(WLD.B(11576), WLD.B(11581));
            Formula.D(WLD.B(11612), WLD.B(11617));
            Formula.D(WLD.B(11638), WLD.B(11643));
            Formula.D(WLD.B(11676), WLD.B(11681));
            Formula.D(WLD.B(11704), WLD.B(11709));
            Formula.D(WLD.B(11740), WLD.B(11745));
            Formula.D(WLD.B(11766), WLD.B(11771));
            Formula.D(WLD.B(11804), WLD.B(11809));
            Formula.D(WLD.B(11832), WLD.B(11837));
            Formula.D(WLD.B(11870), WLD.B(11875));
            Formula.D(WLD.B(11898), WLD.B(11903));
            Formula.D(WLD.B(11934), WLD.B(11939));
            Formula.D(WLD.B(11960), WLD.B(11965));
            Formula.D(WLD.B(11998), WLD.B(12003));
            Formula.D(WLD.B(12026), WLD.B(12031));
            Formula.D(WLD.B(12062), WLD.B(12067));
            Formula.D(WLD.B(12088), WLD.B(12093));
            Formula.D(WLD.B(12128), WLD.B(12133));
            Formula.D(WLD.B(12152), WLD.B(12157));
            Formula.D(WLD.B(4598), WLD.B(12176));
            Formula.D(WLD.B(4626), WLD.B(9709));
            Formula.D(WLD.B(4682), WLD.B(9728));

            // cornerSize is the raw formula value. It serves as an offset from right and bottom
            // for the two lower corners, while the upper corners use positions from V and W.
            double cornerSize = Formula.E(WLD.B(12088));
            double left = V(WLD.B(3550));
            double top = W(WLD.B(3553));
            double right = V(WLD.B(3487));
            double bottom = W(WLD.B(3556));
            double cornerX = V(WLD.B(12088));
            double cornerY = W(WLD.B(12088));
            double rightCornerX = V(WLD.B(12128));
            double x1 = V(WLD.B(3403));
            double y1 = W(WLD.B(3408));
            double tipTopX = V(WLD.B(11676));
            double tipTopY = W(WLD.B(11934));
            double x2 = V(WLD.B(3413));
            double y2 = W(WLD.B(3418));
            double tipRightX = V(WLD.B(11740));
            double tipRightY = W(WLD.B(11998));
            double tipBottomX = V(WLD.B(11804));
            double tipBottomY = W(WLD.B(12062));
            double tipLeftX = V(WLD.B(11612));
            double tipLeftY = W(WLD.B(11870));
            double lowerCornerY = W(WLD.B(12152));

            YUC path = YUC.AG(Shape.BindingElement, WLD.B(12213));
            path.IsClosed = true;
            path.IH();
            path.CE(left, cornerY, true);
            // NH takes the corner point and the curve's end point; this rounds the corner from the
            // left edge onto the top edge.
            path.NH(left, top, cornerX, top, true);
            // Top edge: between x1 and x2 the outline rises to the tip at tipTopX, tipTopY.
            path.LH(x1, top, true);
            path.LH(tipTopX, tipTopY, true);
            path.LH(x2, top, true);
            path.LH(rightCornerX, top, true);
            path.NH(right, top, right, cornerY, true);
            // Right edge: the tip sits between y1 and y2.
            path.LH(right, y1, true);
            path.LH(tipRightX, tipRightY, true);
            path.LH(right, y2, true);
            path.LH(right, lowerCornerY, true);
            // The lower-right corner ends cornerSize to the left of the right edge.
            path.NH(right, bottom, right - cornerSize, bottom, true);
            // The bottom edge runs right to left: x2, then the tip, then x1.
            path.LH(x2, bottom, true);
            path.LH(tipBottomX, tipBottomY, true);
            path.LH(x1, bottom, true);
            path.LH(cornerX, bottom, true);
            // The left side runs y2, tip, y1 and then closes back to the start.
            path.NH(left, bottom, left, bottom - cornerSize, true);
            path.LH(left, y2, true);
            path.LH(tipLeftX, tipLeftY, true);
            path.LH(left, y1, true);
            bool fe = path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            // The single path is passed true and uses the Norm fill mode.
            var fill = new VKD(path, true, PathFillModeValues.Norm);
            var paths = new List<VKD>(1);
            paths.Add(fill);

            return paths;
        }
    }
}
