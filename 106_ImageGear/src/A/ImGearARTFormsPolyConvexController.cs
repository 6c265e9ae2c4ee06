/*
 * Builds and edits freehand line marks from a sequence of pointer positions. A new line takes its
 * colour, width and visibility from the annotator's freehand template. Resizing moves the one
 * point whose index the base class's cursor hit test stored.
 */
namespace A {
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using System.Collections;
using System.Windows.Forms;

internal class ImGearARTFormsPolyConvexController : ImGearARTFormsPolyController {
    // Methods
    public ImGearARTFormsPolyConvexController() {
    }

    // overrides of ImGearARTFormsPolyController
    public override bool CanCreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData) {
        ImGearPoint[] pointsArray = ImGearARTFormsMarkController.NormalizePoints(points);
        // Unlike the base class rule, no multi-click is needed here, so two points are enough.
        return pointsArray.Length >= 2;
    }

    public override void Resize(ImGearARTMark mark, ImGearPoint point, ImageGear.ART.Forms.ImGearARTFormsMarkControllerData markControllerData) {
        // The cast throws if the mark is not a free line. PointId is set by the base class's
        // ManageCursor, so that call must come before this one.
        ImGearARTFreeLine freeLine = (ImGearARTFreeLine)mark;
        freeLine.SetPoint(markControllerData.PointId, point);
    }

    public override ImGearARTMark CreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImageGear.ART.Forms.ImGearARTFormsCreateMarkData createData) {
        ImGearPoint[] pointsArray = ImGearARTFormsMarkController.NormalizePoints(points);
        // The image-space copy is used only for the closed test; the line itself is built from
        // pointsArray.
        ImGearPoint[] imagePoints = ImGearARTFormsPolyController.ConvertPoints(createData.Annotator, pointsArray);
        ImGearARTPolyline template = (ImGearARTPolyline)((ImGearARTMark)createData.Annotator.Templates.Freehand).Clone();
        ImGearARTFreeLine freeLine = new ImGearARTFreeLine(pointsArray, template.Color, template.Width, false, ImGearARTFormsPolyController.IsPolyMarkClosed(createData.Annotator, imagePoints));
        freeLine.Visible = template.Visible;
        // In legacy mode the template's colour and width are replaced by red and width 2.
        if (ImGearART.IsLegacyAppearanceModeEnabled) {
            freeLine.Color = new ImGearRGBQuad(255, 0, 0);
            freeLine.Width = 2;
        }
        return freeLine;
    }
}
}
