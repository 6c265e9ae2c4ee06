using System.Drawing;
using System.Collections.Generic;

using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;

namespace ART.Forms
{
    /// <summary>
    /// Mark controller for controlling poly ruler annotations 
    /// </summary>
    /// <remarks>
    /// Summary:
    ///     Represents a mark controller for controlling poly ruler annotations.
    /// </remarks>
    internal class ImGearARTFormsPolyRulerController : ImGearARTFormsPolyController
    {
      /// <summary>
      /// This method was called when a mark needs to be resized.
      /// </summary>
      /// <remarks>
      /// This method was called when a mark needs to be resized.
      /// </remarks>
      /// <param name="mark">The mark to be resized.</param>
      /// <param name="point">The new point of the mark.</param>
      /// <param name="markControllerData">The ART Forms Mark Controller Data</param>
      public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
      {
        // PointId records which vertex is being dragged, so only that vertex moves and the rest of
        // the polyline keeps its shape.
        ImGearARTPolyRuler polyMark = (ImGearARTPolyRuler)mark;
        polyMark.SetPoint(markControllerData.PointId, point);
      }

      /// <summary>
      /// The override of a method that was called in order to render the preview feedback.
      /// </summary>
      /// <remarks>
      /// The override of a method that was called in order to render the preview feedback.
      /// </remarks>
      /// <param name="points">The current points that feedback shows.</param>
      /// <param name="previewData">ART forms preview data.</param>
      public override void DrawPreview(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImGearARTFormsPreviewData previewData)
      {
        // The preview is drawn as an open polyline through every point collected so far.
        Pen pen = new Pen(ImGearARTFormsMarkController.DefaultPreviewColor);

        ImGearPoint[] cPoints = ImGearARTFormsMarkController.NormalizePoints(points);
        Point[] ColorPoints = new Point[cPoints.Length];
        int Counter = 0;
        foreach (ImGearPoint p in cPoints)
        {
          ColorPoints[Counter++] = new Point(p.X, p.Y);
        }

        // DrawLines needs at least two points and throws with fewer.
        previewData.Graphics.DrawLines(pen, ColorPoints);

        pen.Dispose();
      }


      /// <summary>
      /// This method was called when a new mark needs to be created.
      /// </summary>
      /// <remarks>
      /// Summary:
      ///      Creates a new mark. 
      /// </remarks>
      /// <param name="points">The new points of the mark.</param>
      /// <param name="createData">The ART Forms Mark Controller Data</param>
      /// <returns>The return value is a new mark.</returns>
      /// <seealso cref="ImageGear.ART.ImGearARTMark"/>
      public override ImGearARTMark CreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
      {
        ImGearPoint[] polyPoints = ImGearARTFormsMarkController.NormalizePoints(points);
        ImGearResolution newResolution = new ImGearResolution();

        if (createData.Annotator.PageView.Page != null)
        {
          newResolution = new ImGearResolution(
            createData.Annotator.PageView.Page.DIB.ImageResolution.XNumerator,
            createData.Annotator.PageView.Page.DIB.ImageResolution.XDenominator,
            createData.Annotator.PageView.Page.DIB.ImageResolution.YNumerator,
            createData.Annotator.PageView.Page.DIB.ImageResolution.YDenominator,
            createData.Annotator.PageView.Page.DIB.ImageResolution.Units);
        }
        // A resolution of zero would give no usable scale, so it defaults to 300/1 DPI on both
        // axes. This only happens when both numerators are zero.
        if (newResolution.XNumerator == 0)
        {
          if (newResolution.YNumerator == 0)
          {
            newResolution.XNumerator = 300;
            newResolution.YNumerator = 300;
            newResolution.XDenominator = newResolution.YDenominator = 1;
            newResolution.Units = ImGearResolutionUnits.INCHES;
          }
        }
        // Contrary to design, image resolution sometimes has the aspect units confused
        // so fix it here
        if (newResolution.Units == ImGearResolutionUnits.CENTIMETERS)
        {
          // The resolution is recast as inches, with Y fixed at 300 and X scaled by the X/Y ratio,
          // keeping six decimal places. Example: X 100/1 and Y 50/1 give X = 600000000/1000000 =
          // 600 and Y = 300.
          newResolution.XNumerator = (int)(300000000 * ((double)newResolution.XNumerator / newResolution.XDenominator) / ((double)newResolution.YNumerator / newResolution.YDenominator));
          newResolution.XDenominator = 1000000;
          newResolution.YNumerator = 300000000;
          newResolution.YDenominator = 1000000;
          newResolution.Units = ImGearResolutionUnits.INCHES;
        }
        ImGearARTPolyRuler polyrulerTemplate = createData.Annotator.Templates.PolyRuler;
        ImGearARTPolyRuler newMark = null;
        if (createData.Annotator.PageView.Display != null)
        {
          if (createData.Annotator.PageView.Display.ARTPage != null)
          {
            if (createData.Annotator.PageView.Display.ARTPage is ImGearARTPage)
            {
              // we are in real aspect mode; do not mess with aspect settings
              if (((ImGearARTPage)createData.Annotator.PageView.Display.ARTPage).AspectKind == ImGearARTAspectKind.Real)
              {
                newMark = new ImGearARTPolyRuler(
                    polyPoints,
                    polyrulerTemplate.Color);
                newMark.AspectNumeratorX = ImGearARTMeasurementUnit.Millimeter.AspectNumerator;
                newMark.AspectDenominatorX = ImGearARTMeasurementUnit.Millimeter.AspectDenominator;
                newMark.AspectNumeratorY = ImGearARTMeasurementUnit.Millimeter.AspectNumerator;
                newMark.AspectDenominatorY = ImGearARTMeasurementUnit.Millimeter.AspectDenominator;
              }
            }
          }
        }

        // The constructor that takes a resolution is used only when the real-aspect branch above
        // did not create the mark.
        if (newMark == null)
        {
          newMark = new ImGearARTPolyRuler(
              polyPoints,
              polyrulerTemplate.Color,
              newResolution);
        }

        // Only these template properties are copied. Any other settings on the template do not
        // reach the new mark.
        newMark.EndLineLength = polyrulerTemplate.EndLineLength;
        newMark.FontDisablePPM = polyrulerTemplate.FontDisablePPM;
        newMark.FontName = polyrulerTemplate.FontName;
        newMark.FontSize = polyrulerTemplate.FontSize;
        newMark.FontStyleART = polyrulerTemplate.FontStyleART;
        newMark.Opacity = polyrulerTemplate.Opacity;
        newMark.Precision = polyrulerTemplate.Precision;
        newMark.StartLineLength = polyrulerTemplate.StartLineLength;
        newMark.Style = polyrulerTemplate.Style;
        newMark.Visible = polyrulerTemplate.Visible;
        newMark.Width = polyrulerTemplate.Width;

        return newMark;
      }
    }
}//end of namespace ART.Forms
