/*
 * Picks a property-grid wrapper for an annotation mark by testing the mark against a fixed
 * sequence of mark interfaces and classes. The first match creates a wrapper bound to that mark
 * and its page, and a mark that matches nothing gets null.
 */
namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	internal class ArtMarkPropertyWrapperFactory
	{
		internal static ArtMarkPropertyWrapper GetWrapper(ImGearARTMark mark, ImageGear.Core.ImGearPage page)
		{
			// Order matters: a mark that implements several of these interfaces gets the wrapper
			// of the first one tested here.
			if (mark is IImGearARTRectangle)
				return new PropertyWrapperRectangle(mark, page);

			if (mark is IImGearARTEllipse)
				return new PropertyWrapperEllipse(mark, page);

			if (mark is IImGearARTPolygon)
				return new PropertyWrapperPolygon(mark, page);

			if (mark is IImGearARTPolyline)
				return new PropertyWrapperPolyline(mark, page);

			if (mark is IImGearARTLine)
				return new PropertyWrapperLine(mark, page);

			if (mark is ImGearARTImage)
				return new PropertyWrapperImage(mark, page);

			if (mark is IImGearARTText)
				return new PropertyWrapperText(mark, page);

			if (mark is IImGearARTRuler)
				return new PropertyWrapperRuler(mark, page);

			if (mark is IImGearARTPolyRuler)
				return new PropertyWrapperPolyRuler(mark, page);

			if (mark is IImGearARTProtractor)
				return new PropertyWrapperProtractor(mark, page);

			if (mark is IImGearARTCurve)
				return new PropertyWrapperCurve(mark, page);

			if (mark is IImGearARTPoint)
				return new PropertyWrapperPoint(mark, page);

			// Rich text marks get null, the same result as any mark type not listed above.
			if (mark is ImGearARTRichText)
				return null;

			return null;
		}
	}
}
