/*
 * Places a point mark from a single click. Creation is always allowed, and there is no preview, no
 * resizing and no cursor handling, so only the position comes from the tracked points.
 */
using System.Collections.Generic;

namespace ImageGear.ART.Forms
{
    class ImGearARTFormsPointController : ImGearARTFormsMarkController
  {
    public ImGearARTFormsPointController() { }

    #region Public Methods
    // Inherited
    public override bool CanCreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      // Returns true whatever points are given.
      return true;
    }

    // Inherited
    public override void DrawPreview(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsPreviewData previewData)
    {
      // No preview
    }

    // Inherited
    public override void Resize(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
    {
      // There is no resizing
    }

    // Inherited
    public override void ManageCursor(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPoint mousePoint, ImGearARTFormsMarkControllerData markControllerData)
    {
      // There is no cursor
    }

    /// <summary>
    /// Return an clone of the specified mark template.
    /// </summary>
    /// <returns>An cloned mark.</returns>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      // Only the first normalized point is used; any further points are ignored.
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      // The clone keeps the template's appearance; only X and Y are set.
      ImageGear.ART.ImGearARTPoint artPoint = (ImageGear.ART.ImGearARTPoint)createData.Annotator.Templates.Point.Clone();
      artPoint.X = imgPts[0].X;
      artPoint.Y = imgPts[0].Y;
      return artPoint;
    }
    #endregion
  }
}
