using System;
using System.Collections.Generic;

namespace ImageGear.ART.Forms
{
  /// <summary>
  /// Controller for filled rectangles. Red fill applies only in legacy appearance mode; otherwise
  /// the template fill is kept.
  /// </summary>
  class ImGearARTFormsFilledRectangleController : ImGearARTFormsRectangleController
  {
    public ImGearARTFormsFilledRectangleController() { }

    #region Public Methods
    /// <summary>
    /// Return an clone of the specified mark template.
    /// </summary>
    /// <returns>An cloned mark.</returns>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);

      // The fill color must be red.
      ImageGear.Core.ImGearRGBQuad fillColorTemplate = new ImageGear.Core.ImGearRGBQuad(255, 0, 0);
      // The new rectangle is retrieved.
      // The rectangle template is cloned to a new rectangle.
      ImageGear.Core.ImGearRectangle markRect = new ImageGear.Core.ImGearRectangle(Math.Min(imgPts[0].X, imgPts[1].X),
        Math.Min(imgPts[0].Y, imgPts[1].Y),
        Math.Abs(imgPts[1].X - imgPts[0].X) + 1,
        Math.Abs(imgPts[1].Y - imgPts[0].Y) + 1);

      // The clone keeps the template's attributes, and only the geometry is overwritten below.
      ImageGear.ART.ImGearARTFilledRectangle markRectangle =
        (ImageGear.ART.ImGearARTFilledRectangle)createData.Annotator.Templates.FilledRectangle.Clone();
      markRectangle.X = markRect.Left;
      markRectangle.Width = markRect.Width;
      markRectangle.Y = markRect.Top;
      markRectangle.Height = markRect.Height;

      // To set the fill color to red.
      if (ImageGear.ART.ImGearART.IsLegacyAppearanceModeEnabled)
      {
        markRectangle.FillColor = fillColorTemplate;
      }
      return markRectangle;
    }

    ///<inheritdoc/>
    public override void UpdateBounds(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.IImGearRectangle newBounds)
    {
      ImageGear.ART.ImGearARTFilledRectangle markRect = (ImageGear.ART.ImGearARTFilledRectangle)mark;
      markRect.X = newBounds.Left;
      markRect.Y = newBounds.Top;
      markRect.Width = newBounds.Width;
      markRect.Height = newBounds.Height;
    }
    #endregion
  }
}
