using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.DrawLightInternal
{
  // Preset shape built from three paths.
  internal class TenPointStarShape : BaseShape
  {
    public TenPointStarShape(IHost host, System.Windows.Media.Transform transform, AdjustValueList pAdjustValues, OriginalSize size)
      : base(host, transform, pAdjustValues, size)
    {
    }
    /// <summary>
    /// The adjust value is defined first because later guides read it by name.
    /// </summary>
    protected override void SetAdjustValues()
    {
      Formula.Add("adj", "val 8000");
      Formula.Add("a", "pin 2286 adj 10800");
      Formula.Add("2a", "val 8000");
    }
    /// <summary>
    /// Guides are added on every call, and their order matters because each one may use earlier
    /// names.
    /// </summary>
    protected override ICollection<CanvasDrawing> BuildPolygons(ICollection<Polygon> polys)
    {
      Formula.Add("swAng", "val 60000");
      Formula.Add("t", "+- 10800 0 2a");
      Formula.Add("tSwAng", "+- 0 0 swAng");
      Formula.Add("x1i", "*/ hc 3 5");
      Formula.Add("y1i", "*/ vc 3 5");
      Formula.Add("dx1", "cos 10800 2a");
      Formula.Add("dy1", "sin 10800 2a");
      Formula.Add("x2i", "cos cd2 tSwAng");
      Formula.Add("y2i", "sin wd2 tSwAng");
      Formula.Add("rw", "+- wd2 0 x2i");
      Formula.Add("rh", "+- 0 hd2 y2i");
      Formula.Add("x1o", "*/ hc 9 10");
      Formula.Add("y_1o", "*/ vc 9 10");
      Formula.Add("it", "+- t 0 swAng");
      Formula.Add("x2o", "cos wd2 it");
      Formula.Add("y2o", "sin hd2 it");
      Formula.Add("rox", "+- wd2 0 x2o");
      Formula.Add("roy", "+- 0 hd2 y2o");
      Formula.Add("il", "+- t 0 cd8");
      Formula.Add("ir", "+- t cd8 0");
      Formula.Add("xAd", "cos x1i il");
      Formula.Add("yAd", "sin y1i il");
      Formula.Add("xAu", "cos wd2 ir");
      Formula.Add("yAu", "sin hd2 ir");
      Formula.Add("wtAd", "+- wd2 xAd 0");
      Formula.Add("htAd", "+- 0 hd2 yAd");
      Formula.Add("wtAu", "+- wd2 xAu 0");
      Formula.Add("htAu", "+- 0 hd2 yAu");
      Formula.Add("htAu2", "+- 0 xAu hd2");
      Formula.Add("hc2", "*/ hc 2 1");
      Formula.Add("g31", "val 0");
      Formula.Add("g32", "val 0");
      Formula.Add("g33", "val 0");
      Formula.Add("g34", "val 0");
      Formula.Add("g35", "val 0");
      Formula.Add("g36", "val 0");
      Formula.Add("g37", "val 0");
      Formula.Add("g38", "val 0");
      Formula.Add("g39", "val 0");
      Formula.Add("g40", "val 0");
      Formula.Add("g41", "val 0");
      Formula.Add("g42", "val 0");

      double hc = GetShapeX("hc");
      double wd2 = GetShapeX("wd2");
      double vc = GetShapeY("vc");
      double hd2 = GetShapeY("hd2");
      double radiusX = Formula.GetValueOf("dy1");
      double radiusY = Formula.GetValueOf("h");
      double rox = GetShapeX("rox");
      double wtAu = GetShapeX("wtAu");
      double xAu = GetShapeX("xAu");
      double hc2 = GetShapeX("hc2");
      double yAu = GetShapeX("yAu");
      double htAu = GetShapeX("htAu");
      double g31 = GetShapeY("g31");
      double dy1 = GetShapeX("dy1");
      double x1i = GetShapeX("x1i");
      double g35 = GetShapeX("g35");
      double g34 = GetShapeY("g34");
      double rotation = GetZeroX();

      // The outer path is filled and not stroked.
      PathSegmentsCollection outer = PathSegmentsCollection.FromNode(Shape.BindingElement, "OuterPath");
      outer.IsClosed = true;
      outer.BeginAdding();
      outer.StartFigure(hc2, vc, true);
      outer.AddLineTo(htAu, g31, true);
      outer.AddLineTo(yAu, g31, true);
      outer.AddArcTo(radiusX, radiusY, rotation, false, IsCounterClockWise, rox, hd2, true);
      outer.AddArcTo(radiusX, radiusY, rotation, false, IsCounterClockWise, g35, g34, true);
      outer.AddArcTo(radiusX, radiusY, rotation, false, !IsCounterClockWise, xAu, g31, true);
      outer.AddLineTo(wtAu, g31, true);
      outer.ScaleTo(ShapeTransform);
      outer.EndAdding();
      outer.Flush();

      PathSegmentsCollection shadow = PathSegmentsCollection.FromNode(Shape.BindingElement, "ShadowPath");
      shadow.IsClosed = true;
      shadow.BeginAdding();
      shadow.StartFigure(dy1, hd2, true);
      shadow.AddArcTo(radiusX, radiusY, rotation, false, IsCounterClockWise, hc, vc, true);
      shadow.AddLineTo(x1i, vc, true);
      shadow.AddArcTo(radiusX, radiusY, rotation, false, !IsCounterClockWise, rox, hd2, true);
      shadow.ScaleTo(ShapeTransform);
      shadow.EndAdding();
      shadow.Flush();

      PathSegmentsCollection inner = PathSegmentsCollection.FromNode(Shape.BindingElement, "InnerPath");
      inner.BeginAdding();
      inner.StartFigure(g35, g34, true);
      inner.AddArcTo(radiusX, radiusY, rotation, false, !IsCounterClockWise, xAu, g31, true);
      inner.AddLineTo(wtAu, g31, true);
      inner.AddLineTo(hc2, vc, true);
      inner.AddLineTo(htAu, g31, true);
      inner.AddLineTo(yAu, g31, true);
      inner.AddArcTo(radiusX, radiusY, rotation, false, IsCounterClockWise, rox, hd2, true);
      inner.AddLineTo(dy1, hd2, true);
      inner.AddArcTo(radiusX, radiusY, rotation, false, IsCounterClockWise, hc, vc, true);
      inner.AddLineTo(x1i, vc, true);
      inner.AddArcTo(radiusX, radiusY, rotation, false, !IsCounterClockWise, g35, g34, true);
      inner.AddArcTo(radiusX, radiusY, rotation, false, !IsCounterClockWise, rox, hd2, true);
      inner.ScaleTo(ShapeTransform);
      inner.EndAdding();
      inner.Flush();

      CanvasDrawing outerDrawing = new CanvasDrawing(outer, false, PathFillModeValues.Norm);
      // The shadow is filled with the darker-less mode and not stroked. It is listed after the
      // outer path so it draws above it.
      CanvasDrawing innerDrawing = new CanvasDrawing(shadow, false, PathFillModeValues.DarkenLess);
      // The inner path is stroked only, with no fill, and is listed last so its outline draws on
      // top.
      CanvasDrawing centerDrawing = new CanvasDrawing(inner, true, PathFillModeValues.None);

      List<CanvasDrawing> list = new List<CanvasDrawing>(3);
      list.Add(outerDrawing);
      list.Add(innerDrawing);
      list.Add(centerDrawing);
      return list;
    }
  }
}
