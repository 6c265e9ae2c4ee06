/*
 * Defines a preset shape's geometry with no adjust values of its own. R defines 17 guide formulas,
 * reads seven x and nine y positions, sets the text rectangle and builds three paths. The closed
 * outline uses the Norm fill mode; a closed fold path repeats the outline's first curve, and an
 * open detail path follows parts of the outline in two sub-paths, both with fill mode None.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;

namespace ImageGear.Formats.Office
{
    internal class PCD : OQC
    {
        public PCD(ESC owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD settings) : base(owner, transform, adjustValues, settings)
        {
        }

        /// <summary>
        /// Every guide is defined before the reads below, which look guides up by name.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> guides)
        {
            Formula.D(WLD.B(3408), WLD.B(12324));
            Formula.D(WLD.B(3418), WLD.B(12357));
            Formula.D(WLD.B(4987), WLD.B(12388));
            Formula.D(WLD.B(4992), WLD.B(12421));
            Formula.D(WLD.B(5719), WLD.B(12452));
            Formula.D(WLD.B(5894), WLD.B(12485));
            Formula.D(WLD.B(5745), WLD.B(12518));
            Formula.D(WLD.B(5842), WLD.B(12551));
            Formula.D(WLD.B(12584), WLD.B(12589));
            Formula.D(WLD.B(3403), WLD.B(12622));
            Formula.D(WLD.B(3413), WLD.B(12653));
            Formula.D(WLD.B(4931), WLD.B(12686));
            Formula.D(WLD.B(4936), WLD.B(12717));
            Formula.D(WLD.B(3528), WLD.B(12750));
            Formula.D(WLD.B(10554), WLD.B(12783));
            Formula.D(WLD.B(12816), WLD.B(12821));
            Formula.D(WLD.B(12852), WLD.B(12857));

            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double x1 = V(WLD.B(3403));
            double x2 = V(WLD.B(3413));
            double x3 = V(WLD.B(4931));
            double x4 = V(WLD.B(3528));
            double x5 = V(WLD.B(10554));
            double x6 = V(WLD.B(12816));
            double x7 = V(WLD.B(12852));
            double top = W(WLD.B(3553));
            double y1 = W(WLD.B(3408));
            double y2 = W(WLD.B(3418));
            double y3 = W(WLD.B(4987));
            double y4 = W(WLD.B(4992));
            double y5 = W(WLD.B(5719));
            double y6 = W(WLD.B(5894));
            double y7 = W(WLD.B(5745));
            double y8 = W(WLD.B(5842));
            double y9 = W(WLD.B(12584));

            // Text rectangle: the left side is at the left guide and the top at y2's guide, while
            // right and bottom are inset from Width and Height by the x4 and y8 guide values.
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3418));
            T.Right = Width - Formula.E(WLD.B(3528));
            T.Bottom = Height - Formula.E(WLD.B(5842));

            YUC outline = YUC.AG(Shape.BindingElement, WLD.B(12890));
            outline.IsClosed = true;
            outline.IH();
            outline.CE(x4, y1, true);
            // MH takes two control points and an end point; this curve runs from x4,y1 down to the
            // left edge at y8.
            outline.MH(x3, y1, x3, y3, left, y8, true);
            outline.LH(left, y2, true);
            outline.LH(x1, y2, true);
            outline.LH(x1, y4, true);
            outline.LH(x6, y4, true);
            outline.LH(x6, top, true);
            outline.LH(right, top, true);
            outline.LH(right, y7, true);
            // The curve's second control point equals its end point, x2,y9.
            outline.MH(x7, y7, x2, y9, x2, y9, true);
            outline.LH(x2, y5, true);
            outline.MH(x5, y5, x4, y6, x4, y6, true);
            bool fe = outline.KH(ShapeTransform);
            outline.JH();
            outline.ZD();

            // The fold starts at left,y2, runs across to x4 and up to y1, then follows the
            // outline's first curve down to left,y8 and closes on its start.
            YUC fold = YUC.AG(Shape.BindingElement, WLD.B(12937));
            fold.IsClosed = true;
            fold.IH();
            fold.CE(left, y2, true);
            fold.LH(x4, y2, true);
            fold.LH(x4, y1, true);
            fold.MH(x3, y1, x3, y3, left, y8, true);
            bool dl = fold.KH(ShapeTransform);
            fold.JH();
            fold.ZD();

            // Not closed; the second CE starts a separate sub-path at x6,y4 instead of drawing a
            // line on from the curve's end.
            YUC detail = YUC.AG(Shape.BindingElement, WLD.B(12984));
            detail.IH();
            detail.CE(x1, y2, true);
            detail.LH(x1, y4, true);
            detail.LH(x2, y4, true);
            detail.LH(x2, y5, true);
            detail.MH(x5, y5, x4, y6, x4, y6, true);
            detail.CE(x6, y4, true);
            detail.LH(x6, top, true);
            detail.LH(right, top, true);
            detail.LH(right, y7, true);
            detail.MH(x7, y7, x2, y9, x2, y9, true);
            detail.KH(ShapeTransform);
            detail.JH();
            detail.ZD();

            // Only the outline is passed false and uses the Norm fill; the fold and detail paths
            // are passed true with fill mode None.
            var outlineItem = new VKD(outline, false, PathFillModeValues.Norm);
            var foldItem = new VKD(fold, true, PathFillModeValues.None);
            var detailItem = new VKD(detail, true, PathFillModeValues.None);
            var paths = new List<VKD>(3);
            paths.Add(outlineItem);
            paths.Add(foldItem);
            paths.Add(detailItem);

            return paths;
        }
    }
}
