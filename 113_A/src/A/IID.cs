/*
 * Builds the geometry of a formula-defined DrawingML shape as two paths. R registers three
 * formulas, reads coordinates through V, W, X and Formula.E, and sets the inset rectangle T. It
 * then traces a closed outer path and an open inner path that share the same curved top and bottom
 * edges, and returns them as two VKD entries, outer first.
 */
using System.Collections.Generic;
using System.Windows.Media;

using XAttribute = DocumentFormat.OpenXml.Drawing.AdjustValueList;


namespace A
{
    /// <summary>
    /// Represents a DrawingML shape that has it geometry defined using a formula.
    /// </summary>
    internal class IID : OQC
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="A">The DrawingML shape document.</param>
        /// <param name="B">The transformation applied on the containing 
        /// group, if any.</param>
        /// <param name="C">The collection of shape adjustments.
        /// </param>
        public IID(ESC A, Transform B, XAttribute C, SCD D) : base(A, B, C, D) { }

        /// <inheritdoc />
        protected override ICollection<VKD> R(ICollection<OPC> A)
        {
            //formulas
            Formula.D(WLD.B(29662), WLD.B(23326));
            Formula.D(WLD.B(3418), WLD.B(29667));
            Formula.D(WLD.B(4682), WLD.B(23309));

            //other variables
            double hc = W(WLD.B(29662));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(21796));
            double bottomInner = W(WLD.B(3418));
            double xMid = V(WLD.B(4129));
            double wd2 = Formula.E(WLD.B(4792));
            double hd2 = Formula.E(WLD.B(21796));
            double sAdj3 = X();

            //handle defaults
            T.Left = Formula.E(WLD.B(3550));
            // Right and Bottom are measured in from the far edges: with Width 100 and a formula
            // value of 10, T.Right is 90.
            T.Top = Formula.E(WLD.B(21178));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(4682));
            // IsClosed makes the path return from its last arc end at left, bottomInner to the
            // start at left, top.
            YUC pathOuter = YUC.AG(Shape.BindingElement, WLD.B(29686));
            pathOuter.IsClosed = true;
            pathOuter.IH();
            pathOuter.CE(left, top, true);
            // The two arcs of each edge use opposite sweep flags, so the halves on either side of
            // xMid bend in opposite directions.
            pathOuter.OH(wd2, hd2, sAdj3, false, !IsCounterClockWise, xMid, top, true);
            pathOuter.OH(wd2, hd2, sAdj3, false, IsCounterClockWise, right, top, true);
            pathOuter.LH(right, bottomInner, true);
            pathOuter.OH(wd2, hd2, sAdj3, false, !IsCounterClockWise, xMid, bottomInner, true);
            pathOuter.OH(wd2, hd2, sAdj3, false, IsCounterClockWise, left, bottomInner, true);
            bool opt1 = pathOuter.KH(ShapeTransform);
            pathOuter.JH();
            pathOuter.ZD();

            // The inner path is not closed. It draws the top curve and the right side, restarts at
            // left, top for the left side, then draws the bottom curve from left to right.
            YUC pathInner = YUC.AG(Shape.BindingElement, WLD.B(29729));
            pathInner.IH();
            pathInner.CE(left, top, true);
            pathInner.OH(wd2, hd2, sAdj3, false, !IsCounterClockWise, xMid, top, true);
            pathInner.OH(wd2, hd2, sAdj3, false, IsCounterClockWise, right, top, true);
            pathInner.LH(right, bottomInner, true);
            pathInner.CE(left, top, true);
            pathInner.LH(left, bottomInner, true);
            pathInner.OH(wd2, hd2, sAdj3, false, !IsCounterClockWise, xMid, bottomInner, true);
            pathInner.OH(wd2, hd2, sAdj3, false, IsCounterClockWise, right, bottomInner, true);
            bool opt2 = pathInner.KH(ShapeTransform);
            pathInner.JH();
            pathInner.ZD();

            VKD shapeOuter = new VKD(pathOuter, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            // The inner path has fill mode None, so only the outer path is filled.
            VKD shapeInner = new VKD(pathInner, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);

            List<VKD> shapes = new List<VKD>(2);
            shapes.Add(shapeOuter);
            shapes.Add(shapeInner);

            return shapes;
        }
    }
}
