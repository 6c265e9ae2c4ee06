/*
 * Builds the geometry for a straight line shape: one unfilled path from the end point to the start
 * point, plus any extra shapes that BB and CB produce for those two points.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace A
{
internal class HED : ZQC
  {
    public HED(
      OED shape,
      Transform transform,
      DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues,
      SCD geometry)
      : base(shape, transform, adjustValues, geometry)
    {
    }

    protected override ICollection<OHD> R(ICollection<KRC> A)
    {
      WED wed = WED.GE(this.Shape.BindingElement, WLD.B(29242));
      wed.UE();
      wed.XC(this.EndX, this.EndY, true);
      wed.XE(this.StartX, this.StartY, true);
      wed.WE(this.ShapeTransform);
      wed.VE();
      wed.UC();
      Point end = new Point(this.EndX, this.EndY);
      Point start = new Point(this.StartX, this.StartY);
      // BB and CB both receive the end point before the start point, and a null result adds
      // nothing to A.
      KRC krc = this.BB(end, start);
      if (krc != null)
        A.Add(krc);
      krc = this.CB(end, start);
      if (krc != null)
        A.Add(krc);
      OHD path = new OHD(wed, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);
      return (ICollection<OHD>) new List<OHD>(1)
      {
        path
      };
    }
  }
}
