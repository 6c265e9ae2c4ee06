/*
 * Creates and edits polyline marks. CreateMark fills a Clone of the polyline template with the
 * normalized points. It converts those points to decide whether the line is closed, and applies
 * the legacy style overrides. Resize moves one vertex, selected by handle id.
 */
namespace A {
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;

    internal class PolylineController : ImGearARTFormsPolyController {
        public PolylineController() {
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // The converted points are used only for the closed-shape test below. The mark itself
            // stores the unconverted normalized points.
            ImGearPoint[] array2 = ImGearARTFormsPolyController.ConvertPoints(createData.Annotator, array);
            ImGearARTPolyline polyline = createData.Annotator.Templates.Polyline;
            ImGearARTPolyline imGearARTPolyline = (ImGearARTPolyline)polyline.Clone();
            // Clears the template's points before the user's points are added.
            imGearARTPolyline.RemovePoints(0, imGearARTPolyline.Points.Length);
            foreach (ImGearPoint point in array) {
                imGearARTPolyline.AddPoint(point);
            }
            // The closed flag is decided by the library, from the annotator and the converted
            // points.
            imGearARTPolyline.IsClosed = ImGearARTFormsPolyController.IsPolyMarkClosed(createData.Annotator, array2);
            imGearARTPolyline.CapStyle = ImGearART.IsLegacyAppearanceModeEnabled ? ImGearARTCapStyle.Round : polyline.CapStyle;
            // Legacy mode forces round caps and joins and a fixed red, opaque, 2-wide line.
            // Otherwise the template's styles are kept.
            imGearARTPolyline.JoinStyle = ImGearART.IsLegacyAppearanceModeEnabled ? ImGearARTJoinStyle.Round : polyline.JoinStyle;
            if (ImGearART.IsLegacyAppearanceModeEnabled) {
                imGearARTPolyline.Color = new ImGearRGBQuad(255, 0, 0);
                imGearARTPolyline.Opacity = 255;
                imGearARTPolyline.Width = 2;
            }
            return imGearARTPolyline;
        }

        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData) {
            ImGearARTPolyline imGearARTPolyline = (ImGearARTPolyline)mark;
            // PointId is used directly as the vertex index.
            imGearARTPolyline.SetPoint(markControllerData.PointId, point);
        }
    }
}
