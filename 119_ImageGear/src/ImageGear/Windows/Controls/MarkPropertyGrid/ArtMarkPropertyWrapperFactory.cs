/*
 * Chooses the property-grid wrapper for an annotation mark by testing its type against a fixed
 * sequence of checks, and returns null when no wrapper applies.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    /// <summary>
    /// Class for producing ART mark property wrappers
    /// </summary>
    internal class ArtMarkPropertyWrapperFactory
    {

        /// <summary>
        /// The ellipse, polygon, polyline and rectangle wrappers cast to concrete classes, so such
        /// a mark must be of that class and not merely implement the interface.
        /// </summary>
        internal static ArtMarkPropertyWrapper GetWrapper(ImGearARTMark mark, IImGearResolution res)
        {
            // The first match wins, so reordering the checks changes which wrapper a mark that
            // fits several checks receives.
            if (mark is IImGearARTRectangle)
                return new PropertyWrapperRectangle(mark, res);
            if (mark is IImGearARTEllipse)
                return new PropertyWrapperEllipse(mark, res);
            if (mark is IImGearARTPolygon)
                return new PropertyWrapperPolygon(mark, res);
            if (mark is IImGearARTPolyline)
                return new PropertyWrapperPolyline(mark, res);
            if (mark is IImGearARTLine)
                return new PropertyWrapperLine(mark, res);
            if (mark is ImGearARTImage)
                return new PropertyWrapperImage(mark, res);
            if (mark is IImGearARTText)
                return new PropertyWrapperText(mark, res);
            if (mark is IImGearARTRuler)
                return new PropertyWrapperRuler(mark, res);
            if (mark is IImGearARTPolyRuler)
                return new PropertyWrapperPolyRuler(mark, res);
            if (mark is IImGearARTProtractor)
                return new PropertyWrapperProtractor(mark, res);
            if (mark is IImGearARTCurve)
                return new PropertyWrapperCurve(mark, res);
            if (mark is IImGearARTPoint)
                return new PropertyWrapperPoint(mark, res);
            // Tested before popup text, so a rich text mark gets null even if it also fits the
            // popup check.
            if (mark is ImGearARTRichText)
                return null;
            if (mark is IImGearARTPopupText)
                return new PropertyWrapperPopupText(mark, res);

            // Callers must handle a null result.
            return null;
        }
    }
}
