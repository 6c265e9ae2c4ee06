/*
 * Draws a custom geometry shape from DrawingML shape guides, a text rectangle and a path list. The
 * constructor registers each named guide with Formula, and R then evaluates the shape size and the
 * text rectangle and builds one OHD per path. BuildPath walks a path's commands and converts each
 * coordinate through GetX and GetY. Those use the per-path scale that R stores in _scaleX and
 * _scaleY just before calling BuildPath, so the fields hold the right values only during that
 * call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.DrawLightInternal
{
  // First custom shape.
  internal class PathShape : ZQC
  {
    private readonly Rectangle _pTextRect;
    private readonly PathList _pPathList;
    /// <summary>
    /// Ratio of the shape's w to the current path's own width; R sets it for each path before
    /// BuildPath reads it through GetX.
    /// </summary>
    private double _scaleX;
    private double _scaleY;

    public PathShape(OED host, System.Windows.Media.Transform transform, ShapeGuideList pShapeGuides, AdjustValueList pAdjustValues, Rectangle pTextRect, PathList pPathList, SCD size)
      : base(host, transform, pAdjustValues, size)
    {
      _pTextRect = pTextRect;
      _pPathList = pPathList;
      // Guides are registered in document order; a guide missing its name or its formula is
      // skipped rather than failing.
      if (pShapeGuides != null)
      {
        foreach (OpenXmlElement pElement in pShapeGuides.Elements())
        {
          ShapeGuide pGuide = pElement as ShapeGuide;
          if (pGuide != null && pGuide.Name != null && pGuide.Formula != null)
            Formula.D(pGuide.Name.Value, pGuide.Formula.Value);
        }
      }
    }
    /// <summary>
    /// Returns null when there is no path list or when the evaluated w or h is not positive, so an
    /// empty or zero-sized shape yields no drawings.
    /// </summary>
    protected override ICollection<OHD> R(ICollection<KRC> polys)
    {
      if (_pPathList == null)
        return null;

      double w = Formula.E("w"); 
      double h = Formula.E("h");
      if (w <= 0 || h <= 0)
        return null;

      // The text rectangle uses shape coordinates, so it is not scaled.
      if (_pTextRect != null)
      {
        if (_pTextRect.Left != null)
          T.Left = Formula.E(_pTextRect.Left.Value);

        if (_pTextRect.Top != null)
          T.Top = Formula.E(_pTextRect.Top.Value);

        if (_pTextRect.Right != null)
          T.Right = Formula.E(_pTextRect.Right.Value);

        if (_pTextRect.Bottom != null)
          T.Bottom = Formula.E(_pTextRect.Bottom.Value);
      }

      List<OHD> ps = new List<OHD>(2);
      foreach (OpenXmlElement pPathNode in _pPathList.Elements())
      {
        DocumentFormat.OpenXml.Drawing.Path pPath = pPathNode as DocumentFormat.OpenXml.Drawing.Path;
        if (pPath == null)
          continue;

        // A path without its own width or height uses the shape's, which gives a scale of 1.
        // Example: shape w 200 and path width 100 give _scaleX 2, so a path x of 50 maps to StartX
        // + 100.
        double pathW = pPath.Width == null ? w : pPath.Width.Value;
        double pathH = pPath.Height == null ? h : pPath.Height.Value;

        _scaleX = w / pathW;
        _scaleY = h / pathH;
        // Stroke defaults to true and fill to Norm when the path omits them.
        ps.Add(new OHD(BuildPath(pPath), pPath.Stroke == null ? true : pPath.Stroke.Value, pPath.Fill == null ? PathFillModeValues.Norm : pPath.Fill.Value));
      }
      return ps;
    }
    /// <summary>
    /// Collects only Point children, in document order, so callers can check that the count matches
    /// what the command needs.
    /// </summary>
    private static IList<DocumentFormat.OpenXml.Drawing.Point> GetPoints(OpenXmlCompositeElement pComposite)
    {
      List<DocumentFormat.OpenXml.Drawing.Point> list = new List<DocumentFormat.OpenXml.Drawing.Point>(3);
      foreach (OpenXmlElement pPoint in pComposite.Elements())
      {
        DocumentFormat.OpenXml.Drawing.Point point = pPoint as DocumentFormat.OpenXml.Drawing.Point;
        if (point != null)
          list.Add(point);
      }
      return list;
    }
    /// <summary>
    /// Evaluates a coordinate guide or literal, scales it into shape units and offsets it by the
    /// shape's start.
    /// </summary>
    private double GetX(string pStr)
    {
      return StartX + (_scaleX * Formula.E(pStr));
    }
    private double GetY(string pStr)
    {
      return StartY + (_scaleY * Formula.E(pStr));
    }
    private WED BuildPath(DocumentFormat.OpenXml.Drawing.Path pPath)
    {
      WED collection = WED.GE(Shape.BindingElement, "CustomPath");
      // Read once per path and passed unchanged to every arc command.
      double _0X = X();
      foreach (OpenXmlElement pNode in pPath.Elements())
      {
        MoveTo moveTo = pNode as MoveTo;
        if (moveTo != null)
        {
          double x = GetX(moveTo.Point.X);
          double y = GetY(moveTo.Point.Y);
          collection.XC(x, y, true);
          continue;
        }

        LineTo lineTo = pNode as LineTo;
        if (lineTo != null)
        {
          double x = GetX(lineTo.Point.X);
          double y = GetY(lineTo.Point.Y);
          collection.XE(x, y, true);
          continue;
        }

        QuadraticBezierCurveTo qb = pNode as QuadraticBezierCurveTo;
        if (qb != null)
        {
          IList<DocumentFormat.OpenXml.Drawing.Point> points = GetPoints(qb);
          // A quadratic curve needs exactly two points and a cubic one three; with any other count
          // the command is dropped and the path continues.
          if (points.Count == 2)
          {
            double x1 = GetX(points[0].X);
            double y1 = GetY(points[0].Y);
            double x2 = GetX(points[1].X);
            double y2 = GetY(points[1].Y);
            collection.ZE(x1, y1, x2, y2, true);
          }
          continue;
        }

        CubicBezierCurveTo cubeBeziear = pNode as CubicBezierCurveTo;
        if (cubeBeziear != null)
        {
          IList<DocumentFormat.OpenXml.Drawing.Point> points = GetPoints(cubeBeziear);
          if (points.Count == 3)
          {
            double x1 = GetX(points[0].X);
            double y1 = GetY(points[0].Y);
            double x2 = GetX(points[1].X);
            double y2 = GetY(points[1].Y);
            double x3 = GetX(points[2].X);
            double y3 = GetY(points[2].Y);
            collection.YE(x1, y1, x2, y2, x3, y3, true);
          }
          continue;
        }

        ArcTo pArc = pNode as ArcTo;
        if (pArc != null)
        {
          // Horizontal and vertical axis of ellipse.
          double a = _scaleX * Formula.E(pArc.WidthRadius);
          double b = _scaleY * Formula.E(pArc.HeightRadius);

          // Rotation angle and angle span.
          double rotationAngle = Formula.E(pArc.StartAngle);
          double angleSpan = Formula.E(pArc.SwingAngle);

          // Get ending point.
          double endAngle = rotationAngle + angleSpan;
          double x, y;
          AB(endAngle, a, b, out x, out y); // Destination point.
          collection.AF(a, b, _0X, System.Math.Abs(angleSpan) > 180.0, angleSpan >= 0.0, x, y, true);

          continue;
        }

        CloseShapePath pCloseShape = pNode as CloseShapePath;
        if (pCloseShape != null)
        {
          // Closing applies to the whole collection, wherever the close command appears in the
          // path.
          collection.IsClosed = true;
          continue;
        }
      }
      // After all commands, the collection gets the shape transform, then VE and UC are called in
      // this order before it is returned.
      collection.WE(ShapeTransform); // Scale to scale shape.
      collection.VE();
      collection.UC();
      return collection;
    }
  }
}
