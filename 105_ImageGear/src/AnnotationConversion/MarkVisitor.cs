using System;
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.Display;

namespace AnnotationConversion
{
	/// <summary>
	/// A drawing and hit-testing pass over marks kept apart from the marks themselves
	/// (ImGearARTPage.Defaults). Marks hand themselves to it from Draw, DrawSelection and
	/// HitTestPoint; with no visitor set they draw and hit nothing on that path.
	/// </summary>
	internal abstract class MarkVisitor
	{
		internal abstract void Visit(ImGearARTMark mark, MarkBase markBase, UnitConverter converter);

		/// <summary>
		/// Visits a mark that draws through a page display of its own (the popup icon); the
		/// visitor may hand back another display.
		/// </summary>
		internal abstract void Visit(ImGearARTMark mark, MarkBase markBase, UnitConverter converter, ref IImGearPageDisplay pageDisplay);

		internal abstract void DrawMarkHitTestBounds(ImGearARTMark mark, MarkBase markBase, UnitConverter converter, double scale, bool mouseDownOnSelectedMark);

		internal abstract ImGearARTMarkHitTest HitTest(ImGearARTMark mark, ImGearDoublePoint point, MarkBase markBase, UnitConverter converter, bool mouseDownOnSelectedMark);
	}
}
