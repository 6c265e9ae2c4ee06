/*
 * Builds the geometry for a plain rectangle from four guide values: one closed, normally filled
 * path through the four corners.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace A
{
internal class JED : ZQC
  {
    public JED(
      OED shape,
      Transform transform,
      DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues,
      SCD geometry)
      : base(shape, transform, adjustValues, geometry)
    {
    }

    protected override ICollection<OHD> R(ICollection<KRC> A)
    {
      double left = this.V(WLD.B(3550));
      double right = this.V(WLD.B(3487));
      double top = this.W(WLD.B(3553));
      double bottom = this.W(WLD.B(3556));
      // The corners are visited clockwise from the top left, and ShapeTransform is applied after
      // the last one.
      WED wed = WED.GE(this.Shape.BindingElement, WLD.B(10670));
      wed.IsClosed = true;
      wed.UE();
      wed.XC(left, top, true);
      wed.XE(right, top, true);
      wed.XE(right, bottom, true);
      wed.XE(left, bottom, true);
      wed.WE(this.ShapeTransform);
      wed.VE();
      wed.UC();
      OHD path = new OHD(wed, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
      return (ICollection<OHD>) new List<OHD>(1)
      {
        path
      };
    }
  }
}
