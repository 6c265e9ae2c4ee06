/*
 * Creates text marks from the rectangle between two tracked points, then lets the user edit both
 * the text box and its callout. ManageCursor works out whether the callout end or the box is under
 * the pointer and records the result in PointId. Resize then reads that id to move either the
 * callout end or the box. Each new mark takes an orientation derived from the annotator page's
 * orientation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
  class ImGearARTFormsTextController : ImGearARTFormsRectangleController
  {
    public ImGearARTFormsTextController() { }

    /// <summary>
    /// Draws the preview rectangle.
    /// </summary>
    /// <param name="points">The tracking points.</param>
    /// <param name="previewData">The preview data.</param>
    public override void DrawPreview(IEnumerable<ImageGear.Core.ImGearPoint> points, ImGearARTFormsPreviewData previewData)
    {
      // Unlike the hollow rectangle controller, this one normalizes the points before they reach
      // DrawRectanglePreview.
      DrawRectanglePreview(previewData.Graphics, NormalizePoints(points));
    }

    public override void Resize(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
    {
      // Get text mark
      ImageGear.ART.ImGearARTText textMark = (ImageGear.ART.ImGearARTText)mark;
      // Get text callout 
      if (markControllerData.PointId == -1)
      {
          // PointId -1 means the box itself is being resized, so the rectangle controller handles
          // it.
          base.Resize(mark, point, markControllerData);
          return;
      }
      else
      {
        // Update X and Y callout value
        textMark.Callout.X = point.X - textMark.X;
        // Any other id moves the callout end, which is stored relative to the mark's origin: with
        // X at 100 and the mouse at 130, Callout.X becomes 30.
        textMark.Callout.Y = point.Y - textMark.Y;
      }
    }

    public override void ManageCursor(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPoint mousePoint,  ImGearARTFormsMarkControllerData markControllerData)
    {
        ImageGear.ART.ImGearARTText textMark = (ImageGear.ART.ImGearARTText)mark;
      // This first base call sets the cursor and PointId for the rectangle.
      base.ManageCursor(mark, mousePoint, markControllerData);
      // Test if the mouse click is near the point or line
      if (textMark.Callout != null)
      {
        // The callout end is stored relative to the mark, so its absolute position is rebuilt
        // before it is tested against the mouse.
        UpdateCursor(new ImageGear.Core.ImGearPoint(textMark.X + textMark.Callout.X, textMark.Y + textMark.Callout.Y),
                     mousePoint, markControllerData);
        // A hand cursor from UpdateCursor means the pointer is on the callout end, which gets
        // PointId 0; otherwise -1 marks the pointer as not on the callout.
        if (markControllerData.Cursor == Cursors.Hand)
        {
          markControllerData.PointId = 0;
        }
        else
        {
          markControllerData.PointId = -1;
        }
      }

      // Test rectangle region
      if (textMark.Callout == null || markControllerData.PointId != 0)
        base.ManageCursor(mark, mousePoint, markControllerData);
    }

    #region Public Methods
    /// <summary>
    /// Return an clone of the specified mark template.
    /// </summary>
    /// <returns>An cloned mark.</returns>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      // The same corner rule as the other rectangle controllers applies: (10,20) and (4,25) give X
      // 4, Y 20, width 7, height 6.
      ImageGear.Core.ImGearRectangle markRect = new ImageGear.Core.ImGearRectangle(Math.Min(imgPts[0].X, imgPts[1].X),
        Math.Min(imgPts[0].Y, imgPts[1].Y),
        Math.Abs(imgPts[1].X - imgPts[0].X) + 1,
        Math.Abs(imgPts[1].Y - imgPts[0].Y) + 1);
      ImageGear.ART.ImGearARTText markText = (ImageGear.ART.ImGearARTText)createData.Annotator.Templates.Text.Clone();
      markText.X = markRect.Left;
      markText.Width = markRect.Width;
      markText.Y = markRect.Top;
      markText.Height = markRect.Height;

      // Get orientation
      markText.Orientation = ImGearARTFormsRectangleController.GetTransposeOrientation(createData.Annotator.Page.Orientation.Value);
      return markText;
    }

    ///<inheritdoc/>
    public override void UpdateBounds(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.IImGearRectangle newBounds)
    {
      ImageGear.ART.ImGearARTText text = (ImageGear.ART.ImGearARTText)mark;
      // The bounds are copied as given, with no +1 adjustment.
      text.X = newBounds.Left;
      text.Y = newBounds.Top;
      text.Width = newBounds.Width;
      text.Height = newBounds.Height;
    }
    #endregion
  }
}
