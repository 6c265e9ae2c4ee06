using System;
using System.Collections.Generic;

namespace ImageGear.ART.Forms
{
  /// <summary>
  /// Controller for hollow rectangles. Its preview is drawn with the shared rectangle outline
  /// helper.
  /// </summary>
  class ImGearARTFormsHollowRectangleController : ImGearARTFormsRectangleController
  {
    public ImGearARTFormsHollowRectangleController() { }

    /// <summary>
    /// Draws the preview rectangle.
    /// </summary>
    /// <param name="points">The tracking points.</param>
    /// <param name="previewData">The preview data.</param>
    public override void DrawPreview(IEnumerable<ImageGear.Core.ImGearPoint> points, ImGearARTFormsPreviewData previewData)
    {
      // The raw points are passed here, and DrawRectanglePreview does its own coordinate handling.
      ImGearARTFormsRectangleController.DrawRectanglePreview(previewData.Graphics, points);
    }

    #region Public Methods
    /// <summary>
    /// Return an clone of the specified mark template.
    /// </summary>
    /// <returns>An cloned mark.</returns>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      // The rectangle is normalized and inclusive whichever way the drag went. Dragging from (8,2)
      // to (5,6) gives X=5, Y=2, W=4, H=5.
      ImageGear.Core.ImGearRectangle markRect = new ImageGear.Core.ImGearRectangle(Math.Min(imgPts[0].X, imgPts[1].X),
        Math.Min(imgPts[0].Y, imgPts[1].Y),
        Math.Abs(imgPts[1].X - imgPts[0].X) + 1,
        Math.Abs(imgPts[1].Y - imgPts[0].Y) + 1);

      ImageGear.ART.ImGearARTHollowRectangle markRectangle =
        (ImageGear.ART.ImGearARTHollowRectangle)createData.Annotator.Templates.HollowRectangle.Clone();
      markRectangle.X = markRect.Left;
      markRectangle.Width = markRect.Width;
      markRectangle.Y = markRect.Top;
      markRectangle.Height = markRect.Height;

      // The border color is red in legacy appearance mode.
      if (ImageGear.ART.ImGearART.IsLegacyAppearanceModeEnabled)
      {
        markRectangle.BorderColor = new ImageGear.Core.ImGearRGBQuad(255, 0, 0);
      }
      return markRectangle;
    }

    ///<inheritdoc/>
    public override void UpdateBounds(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.IImGearRectangle newBounds)
    {
      // The cast throws if the controller is paired with a mark of another type.
      ImageGear.ART.ImGearARTHollowRectangle markRect = (ImageGear.ART.ImGearARTHollowRectangle)mark;
      markRect.X = newBounds.Left;
      markRect.Y = newBounds.Top;
      markRect.Width = newBounds.Width;
      markRect.Height = newBounds.Height;
    }
    #endregion
  }
}
