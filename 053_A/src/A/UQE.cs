/*
 * Hit-tests a ruler mark at one point. The point goes through converter.L and then DQE.YPE.I. It
 * is tested against the three segments from TQE.VB using the ruler's Width, then against the label
 * rectangle from TQE.EB. Any hit gives Edge, otherwise None.
 */
using ImageGear.Core;
using ImageGear.ART;
using System.Windows;

namespace A
{
    internal class UQE
    {
        private ImGearDoublePoint point;

        private ImGearARTRuler ruler;

        private ZC parameters;

        private QC converter;

        public UQE(ImGearDoublePoint point, ImGearARTRuler ruler, ZC parameters, QC converter)
        {
            this.point = point;
            this.ruler = ruler;
            this.parameters = parameters;
            this.converter = converter;
        }

        public ImGearARTMarkHitTest E()
        {
            Point position = DQE.YPE.I(this.converter.L(this.point));
            ImGearPoint[][] lines = TQE.VB(this.ruler, this.converter);
            // The segments are used as VB returns them, without the Converter.K step that drawing
            // applies.
            for (int i = 0; i < lines.Length; i++)
            {
                DQE.ZPE lineTest = new DQE.ZPE(position, new Point[2]
                {
                    DQE.YPE.I(lines[i][0]),
                    DQE.YPE.I(lines[i][1])
                }, this.ruler.Width);
                if (lineTest.I())
                {
                    return ImGearARTMarkHitTest.ImGearARTMarkHitTestEdge;
                }
            }

            // The label box counts only when IsLabelVisible is true, so a hidden label area
            // is never a hit.
            ImGearARTText imGearARTText = TQE.EB(this.ruler, this.converter, this.parameters);
            // The corners run from (X, Y) to (X+Width, Y+Height) of the label text mark, in order
            // around the box.
            DQE.XPE labelTest = new DQE.XPE(position, new Point[4]
            {
                new Point((double)imGearARTText.X, (double)imGearARTText.Y),
                new Point((double)(imGearARTText.X + imGearARTText.Width), (double)imGearARTText.Y),
                new Point((double)(imGearARTText.X + imGearARTText.Width), (double)(imGearARTText.Y + imGearARTText.Height)),
                new Point((double)imGearARTText.X, (double)(imGearARTText.Y + imGearARTText.Height))
            });
            if (this.ruler.IsLabelVisible && labelTest.E())
            {
                return ImGearARTMarkHitTest.ImGearARTMarkHitTestEdge;
            }

            return ImGearARTMarkHitTest.ImGearARTMarkHitTestNone;
        }
    }
}
