/*
 * Creates and edits two-point line marks. CanCreateMark allows creation only once there are at
 * least two normalized points. CreateMark then uses the first two points on a Clone of the line
 * template. Resize moves one end of the line, chosen by handle id. Legacy appearance mode replaces
 * the template's cap style, color, opacity and width with fixed values.
 */
namespace A {
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;

    internal class LineController : ImGearARTFormsPolyController {
        public LineController() {
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            ImGearARTLine line = createData.Annotator.Templates.Line;
            ImGearARTLine imGearARTLine = (ImGearARTLine)line.Clone();
            // Only the first two normalized points are used, so any extra points are ignored.
            // CanCreateMark below requires at least two.
            imGearARTLine.StartPoint = array[0];
            imGearARTLine.EndPoint = array[1];
            // Legacy mode forces round caps; otherwise the template's cap style is kept.
            imGearARTLine.CapStyle = ImGearART.IsLegacyAppearanceModeEnabled ? ImGearARTCapStyle.Round : line.CapStyle;
            if (ImGearART.IsLegacyAppearanceModeEnabled) {
                imGearARTLine.Color = new ImGearRGBQuad(255, 0, 0);
                imGearARTLine.Opacity = 255;
                imGearARTLine.Width = 2;
            }
            return imGearARTLine;
        }

        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData) {
            ImGearARTLine imGearARTLine = (ImGearARTLine)mark;
            // Handle 0 moves the start point and handle 1 moves the end point. Any other id leaves
            // the line unchanged.
            if (markControllerData.PointId == 0) {
                imGearARTLine.StartPoint = point;
            }
            if (markControllerData.PointId == 1) {
                imGearARTLine.EndPoint = point;
            }
        }

        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // For this one-dimensional array, GetLength(0) is the same as Length.
            return array.GetLength(0) >= 2;
        }
    }
}
