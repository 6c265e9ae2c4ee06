/*
 * Controls popup text marks. Creation always succeeds and draws no preview. It clones the
 * annotator's popup template and places it at the first pointer position. The default size is 150
 * by 100 image units converted to screen units, and the orientation is the transposed page
 * orientation. A bounds update moves the box and shifts the anchor the opposite way. Resizing is
 * passed to the rectangle base only for a PointId of -1.
 */
namespace A {
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Display;

internal class ImGearARTFormsPopupController : ImageGear.ART.Forms.ImGearARTFormsRectangleController {
    // Methods
    public ImGearARTFormsPopupController() {
    }

    public override void Resize(ImGearARTMark mark, ImGearPoint point, ImageGear.ART.Forms.ImGearARTFormsMarkControllerData markControllerData) {
        // Any PointId other than -1 leaves the popup unchanged.
        if (markControllerData.PointId == -1) {
            base.Resize(mark, point, markControllerData);
        }
    }

    public override void ManageCursor(ImGearARTMark mark, ImGearPoint mousePoint, ImageGear.ART.Forms.ImGearARTFormsMarkControllerData markControllerData) {
        base.ManageCursor(mark, mousePoint, markControllerData);
    }

    public override bool CanCreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImageGear.ART.Forms.ImGearARTFormsCreateMarkData createData) {
        return true;
    }

    public override void DrawPreview(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImageGear.ART.Forms.ImGearARTFormsPreviewData previewData) {
    }

    public override ImGearARTMark CreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImageGear.ART.Forms.ImGearARTFormsCreateMarkData createData) {
        ImGearARTPopupText popup = (ImGearARTPopupText)((ImGearARTMark)createData.Annotator.Templates.PopupText).Clone();
        SetDefaultBounds(popup, points, createData);
        popup.Orientation = ImGearARTFormsRectangleController.GetTransposeOrientation(createData.Annotator.Page.Orientation.Value);
        return popup;
    }

    public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle rect) {
        ImGearARTPopupText popup = mark as ImGearARTPopupText;
        // Example: X at 10 moving to Left 30 gives offsetX 20, and AnchorX drops by 20, so X +
        // AnchorX stays the same.
        int offsetX = rect.Left - popup.X;
        int offsetY = rect.Top - popup.Y;
        popup.AnchorX -= offsetX;
        popup.AnchorY -= offsetY;
        popup.X = rect.Left;
        popup.Y = rect.Top;
        popup.Width = rect.Width;
        popup.Height = rect.Height;
    }

    private ImGearARTMark SetDefaultBounds(ImGearARTMark mark, System.Collections.Generic.IEnumerable<ImGearPoint> points, ImageGear.ART.Forms.ImGearARTFormsCreateMarkData createData) {
        ImGearPoint[] pointsArray = ImGearARTFormsMarkController.NormalizePoints(points);
        // If any link in this chain is null, or the page has no DIB, the mark is returned as it
        // was cloned from the template.
        if (createData != null && createData.Annotator != null
            && createData.Annotator.PageView != null && createData.Annotator.PageView.Display != null) {
            ImGearPageDisplay display = createData.Annotator.PageView.Display;
            if (display.Page != null && display.Page.DIB != null) {
                // These are two corners of a 150 by 100 box in image space. Converting both and
                // taking absolute differences gives the box's size on screen. A display that
                // doubles image coordinates would yield 300 by 200.
                ImGearPoint[] size = new ImGearPoint[2];
                size[0] = new ImGearPoint(0, 0);
                size[1] = new ImGearPoint(150, 100);
                // The Graphics from the page view is only needed for the conversion and is
                // disposed straight after it.
                using (System.Drawing.Graphics graphics = createData.Annotator.PageView.CreateGraphics()) {
                    display.ConvertCoordinates(createData.Annotator.PageView, graphics, ImGearCoordConvModes.IMAGE_TO_DEVICE, size);
                }
                ImGearARTPopupText popup = mark as ImGearARTPopupText;
                if (popup != null) {
                    // pointsArray must hold at least one point here. The anchor is reset to 0, so
                    // it matches the popup's own origin.
                    popup.X = pointsArray[0].X;
                    popup.Y = pointsArray[0].Y;
                    popup.Width = System.Math.Abs(size[0].X - size[1].X);
                    popup.Height = System.Math.Abs(size[0].Y - size[1].Y);
                    popup.AnchorX = 0;
                    popup.AnchorY = 0;
                }
            }
        }
        return mark;
    }
}
}
