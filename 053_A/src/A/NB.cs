using AnnotationConversion;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;

namespace A
{
    /// <summary>
    /// The mark visitor of the WPF presentation (the ART part's MarkVisitor, ImGearARTPage.Defaults):
    /// each call goes on to the overload of the drawing (H), selection (G) or hit test (I) that
    /// the derived visitor holds for the mark's own type, with the mark state and converter as
    /// the WPF ones (ZC, QC).
    /// </summary>
    internal abstract class NB : MarkVisitor
    {
        internal override void Visit(ImGearARTMark mark, MarkBase markBase, UnitConverter converter)
        {
            ((dynamic)this).H((dynamic)mark, (ZC)markBase, (QC)converter);
        }

        internal override void Visit(ImGearARTMark mark, MarkBase markBase, UnitConverter converter, ref IImGearPageDisplay pageDisplay)
        {
            ((dynamic)this).H((dynamic)mark, (ZC)markBase, (QC)converter, ref pageDisplay);
        }

        internal override void DrawMarkHitTestBounds(ImGearARTMark mark, MarkBase markBase, UnitConverter converter, double scale, bool mouseDownOnSelectedMark)
        {
            ((dynamic)this).G(mark, (ZC)markBase, (QC)converter, scale, mouseDownOnSelectedMark);
        }

        internal override ImGearARTMarkHitTest HitTest(ImGearARTMark mark, ImGearDoublePoint point, MarkBase markBase, UnitConverter converter, bool mouseDownOnSelectedMark)
        {
            return (ImGearARTMarkHitTest)((dynamic)this).I((dynamic)mark, point, (ZC)markBase, (QC)converter, mouseDownOnSelectedMark);
        }
    }
}
