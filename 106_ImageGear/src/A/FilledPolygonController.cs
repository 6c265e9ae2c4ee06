/*
 * Creates and edits filled polygon marks. CreateMark takes a Clone of the annotator's filled
 * polygon template, replaces its points with the normalized input points, and can override the
 * fill color. Resize moves one vertex, selected by the point id of the handle being dragged.
 */
namespace A {
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;

    internal class FilledPolygonController : ImageGear.ART.Forms.ImGearARTFormsPolyController {
        public FilledPolygonController() {
        }

        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData) {
            ImGearARTFilledPolygon filledPolygon = (ImGearARTFilledPolygon)mark;
            // PointId is used directly as the vertex index.
            filledPolygon.SetPoint(markControllerData.PointId, point);
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            ImGearARTFilledPolygon filledPolygon = (ImGearARTFilledPolygon)createData.Annotator.Templates.FilledPolygon.Clone();
            // Removes every point inherited from the template, so the mark holds only the points
            // the user entered.
            filledPolygon.RemovePoints(0, filledPolygon.Points.Length);
            foreach (ImGearPoint point in array) {
                filledPolygon.AddPoint(point);
            }
            // In legacy appearance mode the template's fill color is replaced with red (255, 0,
            // 0).
            if (ImGearART.IsLegacyAppearanceModeEnabled) {
                filledPolygon.FillColor = new ImGearRGBQuad(255, 0, 0);
            }
            return filledPolygon;
        }
    }
}
