/*
 * Builds a curve mark from all tracked points and draws the live preview as a smooth curve through
 * them. On resize, the single vertex whose index the controller data holds in PointId is moved.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ImageGear.ART.Forms
{
  class ImGearARTFormsCurveController : ImGearARTFormsPolyController
  {
    public ImGearARTFormsCurveController() { }

    ///<inheritdoc/>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      ImageGear.ART.ImGearARTCurve curve =
        (ImageGear.ART.ImGearARTCurve)createData.Annotator.Templates.Curve.Clone();
      // The cloned template may already hold points, so they are removed before the tracked points
      // are appended in tracking order.
      curve.RemovePoints(0, curve.Points.Length);
      for (int i = 0; i < imgPts.Length; i++)
      {
        curve.AddPoint(imgPts[i]);
      }
      return curve;
    }

    ///<inheritdoc/>
    public override void DrawPreview(IEnumerable<ImageGear.Core.ImGearPoint> points, ImGearARTFormsPreviewData previewData)
    {
      Draw(previewData.Graphics, ImGearARTFormsMarkController.NormalizePoints(points));
    }

    ///<inheritdoc/>
    public override void Resize(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
    {
      ImageGear.ART.ImGearARTCurve curve = (ImageGear.ART.ImGearARTCurve)mark;
      // PointId indexes the curve's vertices directly.
      curve.SetPoint(markControllerData.PointId, point);
    }

    #region Static Methods
    static private void Draw(Graphics graphics, ImageGear.Core.ImGearPoint[] segmentPts)
    {
      // The pen uses the shared preview color and is disposed after drawing. The points are copied
      // into a Point array because Graphics.DrawCurve takes that type.
      Pen p = new Pen(DefaultPreviewColor);
      Point[] pts = new Point[segmentPts.Length];
      int i = 0;
      foreach (ImageGear.Core.ImGearPoint ptCur in segmentPts)
      {
        pts[i++] = new Point(ptCur.X, ptCur.Y);
      }
      graphics.DrawCurve(p, pts);
      p.Dispose();
    }
    #endregion
  }
}
