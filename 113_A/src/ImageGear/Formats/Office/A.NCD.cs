/*
 * Defines one preset shape's geometry: S sets two adjust values, and R defines guide formulas,
 * reads coordinates through V and W, sets the text rectangle T and builds one closed, filled path.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;

namespace ImageGear.Formats.Office
{
    internal class NCD : OQC
    {
        public NCD(ESC owner, System.Windows.Media.Transform transform, AdjustValueList adjustValues, SCD settings) : base(owner, transform, adjustValues, settings)
        {
        }

        /// <summary>
        /// Both adjust entries take the same formula string.
        /// </summary>
        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// Guides are defined in order because later formulas may refer to earlier ones; the text
        /// rectangle T is inset to the shaft, and its top is the last guide, where the head's sides
        /// cross the shaft's edges.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> guides)
        {
            Formula.D(WLD.B(5059), WLD.B(18698));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(4095), WLD.B(5216));
            Formula.D(WLD.B(3418), WLD.B(18727));
            Formula.D(WLD.B(3993), WLD.B(11123));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4226));
            Formula.D(WLD.B(4027), WLD.B(18748));
            Formula.D(WLD.B(3408), WLD.B(14878));

            // V gives horizontal and W gives vertical coordinates for a guide name.
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double shaftLeft = V(WLD.B(3403));
            double shaftRight = V(WLD.B(3413));
            double headBase = W(WLD.B(3418));
            double tipX = V(WLD.B(4129));

            // T uses raw formula values rather than V and W, with right and bottom taken as insets
            // from Width and Height.
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            // Seven points: a triangle spanning left to right with its apex at tipX on top, and a
            // rectangle between the two shaft guides from headBase down to bottom. The path is
            // marked closed, so the last point joins the first.
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(18775));
            path.IsClosed = true;
            path.IH();
            path.CE(left, headBase, true);
            path.LH(tipX, top, true);
            path.LH(right, headBase, true);
            path.LH(shaftRight, headBase, true);
            path.LH(shaftRight, bottom, true);
            path.LH(shaftLeft, bottom, true);
            path.LH(shaftLeft, headBase, true);
            path.KH(ShapeTransform);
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
