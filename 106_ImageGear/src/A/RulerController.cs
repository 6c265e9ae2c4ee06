/*
 * Creates and resizes ruler marks. It inherits LineController, so creation still needs at least
 * two points. CreateMark works out a resolution from the current page, using defaults when needed,
 * and builds a new ruler from the first two points. That ruler is either based on millimeter
 * aspect values or on that resolution. It then copies the remaining style settings from the ruler
 * template one by one. Resize moves the start or end point by handle id.
 */
namespace A {
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;

    internal class RulerController : LineController {
        public RulerController() {
        }

        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData) {
            ImGearARTRuler imGearARTRuler = (ImGearARTRuler)mark;
            // Handle 0 moves the start point and handle 1 moves the end point. Other ids are
            // ignored.
            if (markControllerData.PointId == 0) {
                imGearARTRuler.StartPoint = point;
            }
            if (markControllerData.PointId == 1) {
                imGearARTRuler.EndPoint = point;
            }
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // Starts as the zero default and stays that way when no page is loaded, which then
            // triggers the fallback below.
            ImGearResolution resolution = default(ImGearResolution);
            if (createData.Annotator.PageView.Page != null) {
                resolution = new ImGearResolution(createData.Annotator.PageView.Page.DIB.ImageResolution.XNumerator, createData.Annotator.PageView.Page.DIB.ImageResolution.XDenominator, createData.Annotator.PageView.Page.DIB.ImageResolution.YNumerator, createData.Annotator.PageView.Page.DIB.ImageResolution.YDenominator, createData.Annotator.PageView.Page.DIB.ImageResolution.Units);
            }
            // When both numerators are zero, such as with no page, the resolution falls back to
            // 300/1 by 300/1 inches.
            if (resolution.XNumerator == 0 && resolution.YNumerator == 0) {
                resolution.XNumerator = 300;
                resolution.YNumerator = 300;
                resolution.XDenominator = resolution.YDenominator = 1;
                resolution.Units = ImGearResolutionUnits.INCHES;
            }
            // A resolution without absolute units is converted to inches. Y is fixed at 300, and X
            // is scaled by the ratio of X to Y resolution. For example, X 2/1 and Y 1/1 give
            // XNumerator 600,000,000 over 1,000,000, which is 600 for X and 300 for Y.
            if (resolution.Units == ImGearResolutionUnits.NO_ABS) {
                resolution.XNumerator = (int)(3E+08 * ((double)resolution.XNumerator / (double)resolution.XDenominator) / ((double)resolution.YNumerator / (double)resolution.YDenominator));
                resolution.XDenominator = 1000000;
                resolution.YNumerator = 300000000;
                resolution.YDenominator = 1000000;
                resolution.Units = ImGearResolutionUnits.INCHES;
            }
            ImGearARTRuler ruler = createData.Annotator.Templates.Ruler;
            ImGearARTRuler imGearARTRuler = null;
            // When the page aspect kind is SourceDPI, the ruler is built without a resolution and
            // given the millimeter unit's aspect ratio on both axes. Otherwise it is built from
            // the resolution worked out above.
            if (createData.Annotator.PageView.Display != null
                && createData.Annotator.PageView.Display.ARTPage is ImGearARTPage
                && ((ImGearARTPage)createData.Annotator.PageView.Display.ARTPage).AspectKind == ImGearARTAspectKind.SourceDPI) {
                imGearARTRuler = new ImGearARTRuler(array[0], array[1], ruler.Color);
                imGearARTRuler.AspectNumeratorX = ImGearARTMeasurementUnit.Millimeter.AspectNumerator;
                imGearARTRuler.AspectDenominatorX = ImGearARTMeasurementUnit.Millimeter.AspectDenominator;
                imGearARTRuler.AspectNumeratorY = ImGearARTMeasurementUnit.Millimeter.AspectNumerator;
                imGearARTRuler.AspectDenominatorY = ImGearARTMeasurementUnit.Millimeter.AspectDenominator;
            } else {
                imGearARTRuler = new ImGearARTRuler(array[0], array[1], ruler.Color, resolution);
            }
            // The ruler is constructed new rather than cloned, so each template setting it should
            // keep is copied here.
            imGearARTRuler.EndLineLength = ruler.EndLineLength;
            imGearARTRuler.FontDisablePPM = ruler.FontDisablePPM;
            imGearARTRuler.FontName = ruler.FontName;
            imGearARTRuler.FontSize = ruler.FontSize;
            imGearARTRuler.FontStyleART = ruler.FontStyleART;
            imGearARTRuler.Opacity = ruler.Opacity;
            imGearARTRuler.Precision = ruler.Precision;
            imGearARTRuler.StartLineLength = ruler.StartLineLength;
            imGearARTRuler.Style = ruler.Style;
            imGearARTRuler.Visible = ruler.Visible;
            imGearARTRuler.Width = ruler.Width;
            imGearARTRuler.CapStyle = ImGearART.IsLegacyAppearanceModeEnabled ? ImGearARTCapStyle.Round : ruler.CapStyle;
            // These legacy overrides come after the template copy, so they replace the template's
            // color, width and font size.
            if (ImGearART.IsLegacyAppearanceModeEnabled) {
                imGearARTRuler.Color = new ImGearRGBQuad(255, 0, 0);
                imGearARTRuler.Width = 2;
                imGearARTRuler.FontSize = 6f;
            }
            return imGearARTRuler;
        }
    }
}
