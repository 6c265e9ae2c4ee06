using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// Provides arc implementation for Flowchart Preparation.
    /// </summary>
    /// <remarks>
    /// Represents a hexagonal Flowchart Preparation arc.
    /// </remarks>
    internal class FlowChartPreparationShape : OQC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowChartPreparationShape"/> class for Flowchart Preparation shape.
        /// </summary>
        /// <param name="owner">The shape owner.</param>
        /// <param name="transform">Shape's geometric transformation matrix.</param>
        /// <param name="adjustValues">The adjustment values from an Open XML Office presentationml document.</param>
        /// <param name="drawingInfo">Object that contains drawing information relevant to shapes.</param>
        public FlowChartPreparationShape(ESC owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD drawingInfo) :
            base(owner, transform, adjustValues, drawingInfo)
        {
        }

        /// <summary>
        /// Gets the drawing commands to draw a Flowchart Preparation arc shape.
        /// </summary>
        /// <param name="shapeGuides">Shape guides from an Office Open XML presentationml document.</param>
        /// <returns>
        /// Collection of the drawing instructions from an Office Open XML presentationml document.
        /// </returns>
        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> shapeGuides)
        {
            // The guides must be defined before the V and W lookups below, because those reads
            // depend on the names registered here.
            Formula.D(WLD.B(3413), WLD.B(3533));
            Formula.D(WLD.B(3403), WLD.B(15396));
            Formula.D(WLD.B(4931), WLD.B(15415));
            Formula.D(WLD.B(3408), WLD.B(15434));
            //Extract values
            double x1 = V(WLD.B(3550));
            double x2 = V(WLD.B(3487));
            double y1 = W(WLD.B(3553));
            double y2 = W(WLD.B(3556));
            double x3 = V(WLD.B(3403));
            double x4 = V(WLD.B(4931));
            double y3 = W(WLD.B(3408));
            //Define the text caption
            T.Left = Formula.E(WLD.B(3559));
            T.Top = Formula.E(WLD.B(3553));
            // Right and Bottom are measured back from Width and Height so the box keeps the same
            // inset on both sides.
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            //Build the shape
            YUC aicPath = YUC.AG(Shape.BindingElement, WLD.B(15453));
            // The path is marked closed so that the last vertex joins back to the first one and no
            // closing segment has to be added.
            aicPath.IsClosed = true;

            aicPath.IH();
            // Outline the hexagon
            aicPath.CE(x1, y3, true);
            aicPath.LH(x3, y1, true);
            aicPath.LH(x4, y1, true);
            aicPath.LH(x2, y3, true);
            aicPath.LH(x4, y2, true);
            aicPath.LH(x3, y2, true);

            // The returned flag is not used; the transform is applied before the path is finished
            // with JH.
            bool hasTransform = aicPath.KH(ShapeTransform);

            aicPath.JH();

            aicPath.ZD();

            //Set the draw command for the arc
            VKD fillPath = new VKD(aicPath, true, PathFillModeValues.Norm);

            System.Collections.Generic.List<VKD> gpipPaths = new System.Collections.Generic.List<VKD>(1);
            gpipPaths.Add(fillPath);
            return gpipPaths;
        }
    }
}
