/*
 * Builds a preset shape as three path collections from a fixed list of guide formulas. S supplies
 * the default adj guide. R first defines every guide in order, because formulas such as t use 2a,
 * which uses a, which uses adj. R then reads the needed values and builds the outer, shadow and
 * inner paths with the same radii, rotation and arc direction flag, returning them in that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.DrawLightInternal
{
  // Preset shape built from three paths.
  internal class TenPointStarShape : ZQC
  {
    public TenPointStarShape(OED host, System.Windows.Media.Transform transform, AdjustValueList pAdjustValues, SCD size)
      : base(host, transform, pAdjustValues, size)
    {
    }
    protected override void S()
    {
      // Supplies only a default for adj, which R reads through the guide a.
      Formula.D("adj", "val 8000");
    }
    protected override ICollection<OHD> R(ICollection<KRC> polys)
    {
      // All guides are defined again on each call to R, before any of them is read.
      Formula.D("a", "pin 2286 adj 10800");
      Formula.D("2a", "val a");
      Formula.D("swAng", "val 60000");
      Formula.D("t", "+- 10800 0 2a");
      Formula.D("tSwAng", "+- 0 0 swAng");
      Formula.D("x1i", "*/ hc 3 5");
      Formula.D("y1i", "*/ vc 3 5");
      Formula.D("dx1", "cos 10800 2a");
      Formula.D("dy1", "sin 10800 2a");
      Formula.D("x2i", "cos cd2 tSwAng");
      Formula.D("y2i", "sin wd2 tSwAng");
      Formula.D("rw", "+- wd2 0 x2i");
      Formula.D("rh", "+- 0 hd2 y2i");
      Formula.D("x1o", "*/ hc 9 10");
      Formula.D("y_1o", "*/ vc 9 10");
      Formula.D("it", "+- t 0 swAng");
      Formula.D("x2o", "cos wd2 it");
      Formula.D("y2o", "sin hd2 it");
      Formula.D("rox", "+- wd2 0 x2o");
      Formula.D("roy", "+- 0 hd2 y2o");
      Formula.D("il", "+- t 0 cd8");
      Formula.D("ir", "+- t cd8 0");
      Formula.D("xAd", "cos x1i il");
      Formula.D("yAd", "sin y1i il");
      Formula.D("xAu", "cos wd2 ir");
      Formula.D("yAu", "sin hd2 ir");
      Formula.D("wtAd", "+- wd2 xAd 0");
      Formula.D("htAd", "+- 0 hd2 yAd");
      Formula.D("wtAu", "+- wd2 xAu 0");
      Formula.D("htAu", "+- 0 hd2 yAu");
      Formula.D("htAu2", "+- 0 xAu hd2");
      Formula.D("hc2", "*/ hc 2 1");
      // g31 to g42 are each defined as 0; g31, g34 and g35 are read below as coordinates.
      Formula.D("g31", "val 0");
      Formula.D("g32", "val 0");
      Formula.D("g33", "val 0");
      Formula.D("g34", "val 0");
      Formula.D("g35", "val 0");
      Formula.D("g36", "val 0");
      Formula.D("g37", "val 0");
      Formula.D("g38", "val 0");
      Formula.D("g39", "val 0");
      Formula.D("g40", "val 0");
      Formula.D("g41", "val 0");
      Formula.D("g42", "val 0");

      // Values are read by name through V or W. radiusX comes from dy1 and radiusY from h by
      // direct evaluation, and these radii and the rotation are reused by every arc in all three
      // paths.
      double hc = V("hc");
      double wd2 = V("wd2");
      double vc = W("vc");
      double hd2 = W("hd2");
      double radiusX = Formula.E("dy1");
      double radiusY = Formula.E("h");
      double rox = V("rox");
      double wtAu = V("wtAu");
      double xAu = V("xAu");
      double hc2 = V("hc2");
      double yAu = V("yAu");
      double htAu = V("htAu");
      double g31 = W("g31");
      double dy1 = V("dy1");
      double x1i = V("x1i");
      double g35 = V("g35");
      double g34 = W("g34");
      double rotation = X();

      // Each path follows the same order: created, closed flag set, UE, a start through XC,
      // segments through XE and AF, then WE with the shape transform, VE and UC.
      WED outer = WED.GE(Shape.BindingElement, "OuterPath");
      outer.IsClosed = true;
      outer.UE();
      outer.XC(hc2, vc, true);
      outer.XE(htAu, g31, true);
      outer.XE(yAu, g31, true);
      outer.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, rox, hd2, true);
      outer.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, g35, g34, true);
      // Some arcs pass IsCounterClockWise and others its negation, so flipping that flag reverses
      // each arc while keeping the pairs opposite to each other.
      outer.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, xAu, g31, true);
      outer.XE(wtAu, g31, true);
      outer.WE(ShapeTransform);
      outer.VE();
      outer.UC();

      WED shadow = WED.GE(Shape.BindingElement, "ShadowPath");
      shadow.IsClosed = true;
      shadow.UE();
      shadow.XC(dy1, hd2, true);
      shadow.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, hc, vc, true);
      shadow.XE(x1i, vc, true);
      shadow.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, rox, hd2, true);
      shadow.WE(ShapeTransform);
      shadow.VE();
      shadow.UC();

      // Unlike the other two, the inner path is not marked closed. Starting from g35,g34, it
      // passes through every point of the outer and shadow paths.
      WED inner = WED.GE(Shape.BindingElement, "InnerPath");
      inner.UE();
      inner.XC(g35, g34, true);
      inner.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, xAu, g31, true);
      inner.XE(wtAu, g31, true);
      inner.XE(hc2, vc, true);
      inner.XE(htAu, g31, true);
      inner.XE(yAu, g31, true);
      inner.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, rox, hd2, true);
      inner.XE(dy1, hd2, true);
      inner.AF(radiusX, radiusY, rotation, false, IsCounterClockWise, hc, vc, true);
      inner.XE(x1i, vc, true);
      inner.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, g35, g34, true);
      inner.AF(radiusX, radiusY, rotation, false, !IsCounterClockWise, rox, hd2, true);
      inner.WE(ShapeTransform);
      inner.VE();
      inner.UC();

      // In the position where PathShape passes a path's stroke flag, outer and shadow get false,
      // with Norm and DarkenLess fill. Only inner gets true, and its fill is None.
      OHD outerDrawing = new OHD(outer, false, PathFillModeValues.Norm);
      OHD innerDrawing = new OHD(shadow, false, PathFillModeValues.DarkenLess);
      OHD centerDrawing = new OHD(inner, true, PathFillModeValues.None);

      List<OHD> list = new List<OHD>(3);
      list.Add(outerDrawing);
      list.Add(innerDrawing);
      list.Add(centerDrawing);
      return list;
    }
  }
}
