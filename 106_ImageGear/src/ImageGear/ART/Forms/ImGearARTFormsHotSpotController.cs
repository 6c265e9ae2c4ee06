/*
 * Creates a hot spot mark covering the rectangle spanned by two tracked points, and writes new
 * bounds straight back onto it when it is moved or resized. No legacy color is applied here.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Windows.Forms;
using ImageGear.ART;
using ImageGear.ART.Forms;

namespace ImageGear.ART.Forms
{
  class ImGearARTFormsHotSpotController : ImGearARTFormsRectangleController
  {
    public ImGearARTFormsHotSpotController() { }

    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      // Corners in any order give the same rectangle, and both edge pixels are counted: (10,20)
      // and (4,25) give left 4, top 20, width 7, height 6.
      ImageGear.Core.ImGearRectangle markRect = new ImageGear.Core.ImGearRectangle(Math.Min(imgPts[0].X, imgPts[1].X),
        Math.Min(imgPts[0].Y, imgPts[1].Y),
        Math.Abs(imgPts[1].X - imgPts[0].X) + 1,
        Math.Abs(imgPts[1].Y - imgPts[0].Y) + 1);
      ImageGear.ART.ImGearARTHotSpot markRectangle =
        (ImageGear.ART.ImGearARTHotSpot)createData.Annotator.Templates.HotSpot.Clone();
      markRectangle.X = markRect.Left;
      markRectangle.Width = markRect.Width;
      markRectangle.Y = markRect.Top;
      markRectangle.Height = markRect.Height;
      return markRectangle;
    }

    ///<inheritdoc/>
    public override void UpdateBounds(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.IImGearRectangle newBounds)
    {
      // The bounds are copied as given, with no +1, since they already hold a width and height.
      ImageGear.ART.ImGearARTHotSpot hotSpot = (ImageGear.ART.ImGearARTHotSpot)mark;
      hotSpot.X = newBounds.Left;
      hotSpot.Y = newBounds.Top;
      hotSpot.Width = newBounds.Width;
      hotSpot.Height = newBounds.Height;
    }
  }
}
