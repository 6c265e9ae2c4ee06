/*
 * Builds the geometry for a rectangle with its bottom-right corner folded over. R registers the
 * shape's formulas, reads guide positions and sets the text rectangle. It returns four paths: a
 * filled body with the corner cut off, a darkened fold triangle, and two unfilled outlines of the
 * fold and the body.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace A
{
internal class IED : ZQC
  {
    public IED(
      OED shape,
      Transform transform,
      DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues,
      SCD geometry)
      : base(shape, transform, adjustValues, geometry)
    {
    }

    protected override void S()
    {
      this.Formula.D(WLD.B(6332), WLD.B(9429));
    }

    protected override ICollection<OHD> R(ICollection<KRC> A)
    {
      // All formulas are registered before V or W reads any guide below.
      this.Formula.D(WLD.B(1993), WLD.B(14761));
      this.Formula.D(WLD.B(4095), WLD.B(6414));
      this.Formula.D(WLD.B(4027), WLD.B(14792));
      this.Formula.D(WLD.B(3403), WLD.B(14813));
      this.Formula.D(WLD.B(3413), WLD.B(14834));
      this.Formula.D(WLD.B(3418), WLD.B(14857));
      this.Formula.D(WLD.B(3408), WLD.B(14878));
      double left = this.V(WLD.B(3550));
      double right = this.V(WLD.B(3487));
      double top = this.W(WLD.B(3553));
      double bottom = this.W(WLD.B(3556));
      double foldX = this.V(WLD.B(3403));
      double cornerX = this.V(WLD.B(3413));
      double cornerY = this.W(WLD.B(3408));
      double foldY = this.W(WLD.B(3418));
      // The text insets come from the same guide names: left and top directly, right and bottom as
      // distances back from Width and Height. The bottom edge uses the same guide as foldY.
      this.T.Left = this.Formula.E(WLD.B(3550));
      this.T.Top = this.Formula.E(WLD.B(3553));
      this.T.Right = this.Width - this.Formula.E(WLD.B(3487));
      this.T.Bottom = this.Height - this.Formula.E(WLD.B(3418));
      // Every path follows the same sequence: create it, start it, move with XC, add lines with
      // XE, apply ShapeTransform, then call VE and UC.
      WED wed1 = WED.GE(this.Shape.BindingElement, WLD.B(14901));
      wed1.IsClosed = true;
      wed1.UE();
      wed1.XC(left, top, true);
      wed1.XE(right, top, true);
      // The body steps from (right, foldY) to (foldX, bottom), cutting off the corner that the
      // fold covers.
      wed1.XE(right, foldY, true);
      wed1.XE(foldX, bottom, true);
      wed1.XE(left, bottom, true);
      wed1.WE(this.ShapeTransform);
      wed1.VE();
      wed1.UC();
      WED wed2 = WED.GE(this.Shape.BindingElement, WLD.B(14928));
      wed2.IsClosed = true;
      wed2.UE();
      wed2.XC(foldX, bottom, true);
      wed2.XE(cornerX, cornerY, true);
      wed2.XE(right, foldY, true);
      wed2.WE(this.ShapeTransform);
      wed2.VE();
      wed2.UC();
      // This open outline and the next path share one name string. The next one traces the body
      // from the fold around to the top right.
      WED wed3 = WED.GE(this.Shape.BindingElement, WLD.B(14955));
      wed3.UE();
      wed3.XC(foldX, bottom, true);
      wed3.XE(cornerX, cornerY, true);
      wed3.XE(right, foldY, true);
      wed3.WE(this.ShapeTransform);
      wed3.VE();
      wed3.UC();
      WED wed4 = WED.GE(this.Shape.BindingElement, WLD.B(14955));
      wed4.IsClosed = true;
      wed4.UE();
      wed4.XC(foldX, bottom, true);
      wed4.XE(left, bottom, true);
      wed4.XE(left, top, true);
      wed4.XE(right, top, true);
      wed4.XE(right, foldY, true);
      wed4.WE(this.ShapeTransform);
      wed4.VE();
      wed4.UC();
      // The two filled paths come first in the list, followed by the two unfilled outlines.
      return (ICollection<OHD>) new List<OHD>(4)
      {
        new OHD(wed1, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm),
        new OHD(wed2, false, DocumentFormat.OpenXml.Drawing.PathFillModeValues.DarkenLess),
        new OHD(wed3, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None),
        new OHD(wed4, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None)
      };
    }
  }
}
