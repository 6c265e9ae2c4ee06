/*
 * Creates a note mark covering the rectangle between two tracked points, and applies new bounds to
 * it when it is moved or resized.
 */
using System;
using System.Collections.Generic;

namespace ImageGear.ART.Forms
{
  class ImGearARTFormsNoteController : ImGearARTFormsRectangleController
  {
    public ImGearARTFormsNoteController() { }

    #region Public Methods
    /// <summary>
    /// Return an clone of the specified mark template.
    /// </summary>
    /// <returns>An cloned mark.</returns>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      // Width and height count both edge pixels, so two clicks at (3,8) give a 1 by 1 note rather
      // than an empty one.
      ImageGear.Core.ImGearRectangle markRect = new ImageGear.Core.ImGearRectangle(Math.Min(imgPts[0].X, imgPts[1].X),
          Math.Min(imgPts[0].Y, imgPts[1].Y),
          Math.Abs(imgPts[1].X - imgPts[0].X) + 1,
          Math.Abs(imgPts[1].Y - imgPts[0].Y) + 1);

      ImageGear.ART.ImGearARTNote note = (ImageGear.ART.ImGearARTNote)createData.Annotator.Templates.Note.Clone();
      note.X = markRect.Left;
      note.Width = markRect.Width;
      note.Y = markRect.Top;
      note.Height = markRect.Height;
      return note;
    }

    ///<inheritdoc/>
    public override void UpdateBounds(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.IImGearRectangle newBounds)
    {
      // The new bounds are taken as they stand, without the +1 used at creation.
      ImageGear.ART.ImGearARTNote note = (ImageGear.ART.ImGearARTNote)mark;
      note.X = newBounds.Left;
      note.Y = newBounds.Top;
      note.Width = newBounds.Width;
      note.Height = newBounds.Height;
    }
    #endregion
  }
}
