/*
 * Turns tracked points into an arrow mark by cloning the annotator's arrow template and placing
 * its two ends; on resize, the point id in the controller data picks which end moves.
 */
using System.Collections.Generic;

namespace ImageGear.ART.Forms
{
  class ImGearARTFormsArrowController : A.LineController
  {
    public ImGearARTFormsArrowController() { }

    /// <summary>
    /// Create a arrow mark.
    /// </summary>
    /// <param name="points">The tracking points list.</param>
    /// <returns>An arrow mark.</returns>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      // Only the first two normalized points are read, so at least two must have been tracked.
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      ImageGear.ART.ImGearARTArrow arrow =
        (ImageGear.ART.ImGearARTArrow)createData.Annotator.Templates.Arrow.Clone();
        arrow.StartPoint = imgPts[0];
        arrow.EndPoint = imgPts[1];
      // In legacy appearance mode the template's color and head type are replaced by red and a
      // closed head.
      if (ImageGear.ART.ImGearART.IsLegacyAppearanceModeEnabled)
      {
        arrow.Color = new ImageGear.Core.ImGearRGBQuad(255, 0, 0);
        arrow.HeadType = ImageGear.ART.ImGearARTLineHeadType.Closed;
      }
      return arrow; 
    }

    public override void Resize(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
    {
      ImageGear.ART.ImGearARTArrow arrow = (ImageGear.ART.ImGearARTArrow)mark;
      // Point id 0 is the start and 1 the end; any other id, such as the default -1, leaves the
      // arrow unchanged.
      if (markControllerData.PointId == 0)
      {
        arrow.StartPoint = point;
      }
      if (markControllerData.PointId == 1)
      {
        arrow.EndPoint = point;
      }
    }
  }
}
