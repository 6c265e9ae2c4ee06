/*
 * Creates and edits protractor marks defined by three points. Index 0 is the start point, index 1
 * the head point and index 2 the end point. DrawPreview draws a poly preview once two points
 * exist. CanCreateMark allows creation only with three or more. CreateMark assigns the first three
 * points to a Clone of the protractor template, and Resize uses the same index mapping for
 * handles.
 */
namespace A {
    using System.Collections.Generic;
    using ImageGear.ART;
    using ImageGear.ART.Forms;
    using ImageGear.Core;
    using System.Drawing;

    internal class ProtractorController : ImGearARTFormsPolyController {
        public ProtractorController() {
        }

        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData) {
            ImGearARTProtractor imGearARTProtractor = (ImGearARTProtractor)mark;
            // Handle 1 is the head point, so a drag on the middle handle moves the head point. Ids
            // other than 0, 1 and 2 are ignored.
            if (markControllerData.PointId == 1) {
                imGearARTProtractor.HeadPoint = point;
            } else if (markControllerData.PointId == 0) {
                imGearARTProtractor.StartPoint = point;
            } else if (markControllerData.PointId == 2) {
                imGearARTProtractor.EndPoint = point;
            }
        }

        public override void DrawPreview(IEnumerable<ImGearPoint> points, ImGearARTFormsPreviewData previewData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // No preview is drawn until there are at least two points, which is enough for one
            // segment.
            if (array.Length >= 2) {
                // Normalizes the points a second time instead of reusing the array above; the
                // result is the same points.
                ImGearARTFormsPolyController.Draw(previewData.Graphics, previewData.Annotator, ImGearARTFormsMarkController.NormalizePoints(points));
            }
        }

        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            // All three points are needed, because CreateMark reads array[0] through array[2].
            return array.Length >= 3;
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
            ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
            ImGearARTProtractor protractor = createData.Annotator.Templates.Protractor;
            ImGearARTProtractor imGearARTProtractor = (ImGearARTProtractor)protractor.Clone();
            imGearARTProtractor.StartPoint = array[0];
            imGearARTProtractor.HeadPoint = array[1];
            // Points beyond the third are ignored.
            imGearARTProtractor.EndPoint = array[2];
            imGearARTProtractor.CapStyle = ImGearART.IsLegacyAppearanceModeEnabled ? ImGearARTCapStyle.Round : protractor.CapStyle;
            // Legacy mode forces round caps and joins; otherwise the template's styles are kept.
            imGearARTProtractor.JoinStyle = ImGearART.IsLegacyAppearanceModeEnabled ? ImGearARTJoinStyle.Round : protractor.JoinStyle;
            if (ImGearART.IsLegacyAppearanceModeEnabled) {
                imGearARTProtractor.Color = new ImGearRGBQuad(255, 0, 0);
                // Legacy mode also sets a red color, an arc radius of 50 and a line width of 2.
                imGearARTProtractor.ArcRadius = 50;
                imGearARTProtractor.Width = 2;
            }
            return imGearARTProtractor;
        }
    }
}
