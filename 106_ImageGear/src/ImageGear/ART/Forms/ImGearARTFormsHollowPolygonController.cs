/*
 * Builds a hollow polygon mark from every tracked point and draws its outline preview while points
 * are being tracked. On resize, one vertex at a time moves. The static Draw is internal, so other
 * code in the assembly can reuse the same preview drawing.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ImageGear.ART.Forms
{
  internal class ImGearARTFormsHollowPolygonController : ImGearARTFormsPolyController
  {
    public ImGearARTFormsHollowPolygonController() { }

    ///<inheritdoc/>
    public override ImageGear.ART.ImGearARTMark CreateMark(IEnumerable<ImageGear.Core.ImGearPoint>  points, ImGearARTFormsCreateMarkData createData)
    {
      ImageGear.Core.ImGearPoint[] imgPts = ImGearARTFormsMarkController.NormalizePoints(points);
      // The new hollow polygon is retrieved.
      // The polygon template is cloned to a new polygon.
      ImageGear.ART.ImGearARTHollowPolygon polygon =
        (ImageGear.ART.ImGearARTHollowPolygon)createData.Annotator.Templates.HollowPolygon.Clone();
      // Clears any vertices the template carries, so the polygon holds exactly the tracked points
      // in tracking order.
      polygon.RemovePoints(0, polygon.Points.Length);
      foreach (ImageGear.Core.ImGearPoint imgPt in imgPts)
      {
        polygon.AddPoint(imgPt);
      }
      // Legacy appearance mode replaces the template's border color with red.
      if (ImageGear.ART.ImGearART.IsLegacyAppearanceModeEnabled)
      {
        polygon.BorderColor = new ImageGear.Core.ImGearRGBQuad(255, 0, 0);
      }
      return polygon;
    }

    /// <summary>
    /// Draws the preview polygon.
    /// </summary>
    /// <param name="points">The tracking points.</param>
    /// <param name="previewData">The preview data.</param>
    public override void DrawPreview(IEnumerable<ImageGear.Core.ImGearPoint> points, ImGearARTFormsPreviewData previewData)
    {
      Draw(previewData.Graphics,
            NormalizePoints(points));
    }

    public override void Resize(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
    {
      ImageGear.ART.ImGearARTHollowPolygon polygon = (ImageGear.ART.ImGearARTHollowPolygon)mark;
      // PointId is used directly as the vertex index.
      polygon.SetPoint(markControllerData.PointId, point);
    }

    #region Static Methods
    static internal void Draw(Graphics graphics, ImageGear.Core.ImGearPoint[] lSegmentPts)
    {
      Pen p = new Pen(DefaultPreviewColor);
      Point[] pts = new Point[lSegmentPts.Length];
      int i = 0;
      foreach (ImageGear.Core.ImGearPoint ptCur in lSegmentPts)
      {
        pts[i++] = new Point(ptCur.X, ptCur.Y);
      }

      // With exactly two points the preview is a plain line. With more, DrawPolygon joins the last
      // point back to the first, so the preview already shows the closed outline the mark will
      // have.
      if (pts.Length == 2)
      {
        graphics.DrawLine(p, pts[0].X, pts[0].Y, pts[1].X, pts[1].Y);
      }
      else
      {
        graphics.DrawPolygon(p, pts);
      }
      p.Dispose();
    }

    #endregion
  }
}
