using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// Provides arc implementation for Dodecagon.
    /// </summary>
    /// <remarks>
    /// Represents a Dodecagon arc.
    /// </remarks>
    internal class DodecagonShape : OQC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DodecagonShape"/> class for Dodecagon shape.
        /// </summary>
        /// <param name="owner">The shape owner.</param>
        /// <param name="transform">Shape's geometric transformation matrix.</param>
        /// <param name="adjustValues">The adjustment values from an Open XML Office presentationml document.</param>
        /// <param name="drawingInfo">Object that contains drawing information relevant to shapes.</param>
        public DodecagonShape(ESC owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD drawingInfo) :
            base(owner, transform, adjustValues, drawingInfo)
        {
        }

        /// <summary>
        /// Gets the drawing commands to draw Dodecagon arc shape.
        /// </summary>
        /// <param name="shapeGuides">Shape guides from an Office Open XML presentationml document.</param>
        /// <returns>
        /// Collection of the drawing instructions from an Office Open XML presentationml document.
        /// </returns>
        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> shapeGuides)
        {
            // The eight guides register the inner corner positions, four on each axis, and they
            // must exist before they are read below.
            Formula.D(WLD.B(3403), WLD.B(6564));
            Formula.D(WLD.B(3413), WLD.B(6595));
            Formula.D(WLD.B(4931), WLD.B(6626));
            Formula.D(WLD.B(4936), WLD.B(6659));
            Formula.D(WLD.B(3408), WLD.B(6692));
            Formula.D(WLD.B(3418), WLD.B(6723));
            Formula.D(WLD.B(4987), WLD.B(6754));
            Formula.D(WLD.B(4992), WLD.B(6787));
            //Extract values
            double x1 = V(WLD.B(3550));
            double x2 = V(WLD.B(3487));
            // The a and b values are the pairs of corners cut from each side, so each edge of the
            // bounding box carries two vertices.
            double x3a = V(WLD.B(3403));
            double x3b = V(WLD.B(3413));
            double x4a = V(WLD.B(4931));
            double x4b = V(WLD.B(4936));
            double y1 = W(WLD.B(3553));
            double y2 = W(WLD.B(3556));
            double y3a = W(WLD.B(3408));
            double y3b = W(WLD.B(3418));
            double y4a = W(WLD.B(4987));
            double y4b = W(WLD.B(4992));

            // The text box is inset to the first cut corners on every side, so the caption fits
            // within the flat faces.
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(4936));
            T.Bottom = Height - Formula.E(WLD.B(4992));

            //Build the shape
            YUC aicPath = YUC.AG(Shape.BindingElement, WLD.B(6820));
            aicPath.IsClosed = true;
            aicPath.IH();

            // Outline the twelve sides of the Dodecagon.
            aicPath.CE(x1, y3b, true);
            aicPath.LH(x3a, y3a, true);
            aicPath.LH(x3b, y1, true);
            aicPath.LH(x4a, y1, true);
            aicPath.LH(x4b, y3a, true);
            aicPath.LH(x2, y3b, true);
            aicPath.LH(x2, y4a, true);
            aicPath.LH(x4b, y4b, true);
            aicPath.LH(x4a, y2, true);
            aicPath.LH(x3b, y2, true);
            aicPath.LH(x3a, y4b, true);
            aicPath.LH(x1, y4a, true);
            // The shape transform is applied after all vertices are added and before JH, in the
            // same order as the hexagon.
            aicPath.KH(ShapeTransform);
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
