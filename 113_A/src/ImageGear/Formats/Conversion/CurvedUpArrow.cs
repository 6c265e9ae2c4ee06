/*
 * Builds the three render nodes of a curved arrow pointing up, in the same way as CurvedDownArrow.
 * S supplies three formulas, and R passes the RenderFormulas rows to Formula.D and reads back the
 * same coordinate keys as the downward arrow. It then traces a body, a shade and an outline, each
 * ending with WE(ShapeTransform), VE and UC. The table shares its first thirty rows with the
 * downward arrow's table but differs in later expression keys and in its final rows, and the
 * traced points differ as well.
 */
using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the curved arrow pointing up.
  /// </summary>
  internal class CurvedUpArrow : ZQC
  {
    // pairs of formula name and expression keys added before the paths are built
    private static readonly int[,] RenderFormulas =
    {
      { 5059, 9869 },
      { 5101, 5106 },
      { 5143, 9896 },
      { 5175, 5180 },
      { 5211, 5216 },
      { 5247, 5252 },
      { 28121, 28126 },
      { 5301, 28149 },
      { 5325, 5330 },
      { 5351, 5356 },
      { 5377, 5384 },
      { 5405, 5412 },
      { 4570, 28168 },
      { 5452, 28191 },
      { 5500, 5505 },
      { 5542, 12093 },
      { 4931, 28224 },
      { 5599, 28245 },
      { 5621, 5626 },
      { 5647, 5652 },
      { 5673, 5678 },
      { 6481, 28262 },
      { 3528, 28283 },
      { 12816, 28304 },
      { 5771, 5776 },
      { 5797, 5802 },
      { 4936, 28325 },
      { 12852, 28346 },
      { 5868, 5875 },
      { 10554, 28367 },
      { 3408, 28388 },
      { 4484, 28407 },
      { 5958, 5971 },
      { 6022, 28426 },
      { 5996, 28447 },
      { 6048, 6055 },
      { 6074, 28468 },
      { 4440, 6108 },
      { 28491, 28506 },
      { 6187, 28533 },
      { 6141, 6154 },
      { 28562, 28575 },
    };

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="shape">The originating shape for the rule.</param>
    /// <param name="transform">Shape transform.</param>
    /// <param name="avLst">Shape Adjustment Value List.</param>
    /// <param name="createDefaultFormulas">Creates default built-in formulas.</param>
    public CurvedUpArrow(OED shape, Transform transform, AdjustValueList avLst, SCD createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void S()
    {
      // These three calls are identical to those in CurvedDownArrow.S.
      Formula.D(WLD.B(3607), WLD.B(5012));
      Formula.D(WLD.B(3637), WLD.B(5031));
      Formula.D(WLD.B(5050), WLD.B(5012));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<OHD> R(ICollection<KRC> pathNodes)
    {
      // Rows go to Formula.D in array order before any read below. Every key read here other than
      // 3550, 3553, 3556 and 7777 is a first-column key of the table, so moving a read above this
      // loop would put it before the Formula.D call for its key.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.D(WLD.B(RenderFormulas[index, 0]), WLD.B(RenderFormulas[index, 1]));

      var left = V(WLD.B(3550));
      var top = W(WLD.B(3553));
      var bottom = W(WLD.B(3556));
      var arcWidth = Formula.E(WLD.B(28121));
      var arcHeight = Formula.E(WLD.B(7777));
      var x1 = V(WLD.B(4931));
      var x2 = V(WLD.B(4936));
      var x3 = V(WLD.B(3528));
      var x4 = V(WLD.B(10554));
      var x5 = V(WLD.B(12816));
      var x6 = V(WLD.B(12852));
      var y1 = W(WLD.B(3408));
      var x7 = V(WLD.B(28121));
      var x8 = V(WLD.B(5175));
      var x9 = V(WLD.B(5996));
      var y2 = W(WLD.B(6022));
      var rotation = X();
      // Read once from IsCounterClockWise and passed, or negated, as the fifth argument of each AF
      // call, alongside the shared arcWidth, arcHeight and rotation and a constant false.
      var clockwise = IsCounterClockWise;

      // filled arrow body
      var arrowPath = WED.GE(Shape.BindingElement, WLD.B(28604));
      arrowPath.IsClosed = true;
      arrowPath.UE();
      // The body starts at (x4, top) and goes straight to (x6, y1) and (x5, y1). It then takes
      // three AF steps through (x1, bottom) and (x9, y2) to (x3, y1), and ends at (x2, y1). No
      // step from (x2, y1) back to (x4, top) is listed.
      arrowPath.XC(x4, top, true);
      arrowPath.XE(x6, y1, true);
      arrowPath.XE(x5, y1, true);
      arrowPath.AF(arcWidth, arcHeight, rotation, false, clockwise, x1, bottom, true);
      arrowPath.AF(arcWidth, arcHeight, rotation, false, clockwise, x9, y2, true);
      arrowPath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x3, y1, true);
      arrowPath.XE(x2, y1, true);
      // The transform is applied only after all points are listed, and VE and UC follow in that
      // order, as for the shade and outline.
      arrowPath.WE(ShapeTransform);
      arrowPath.VE();
      arrowPath.UC();

      // shaded underside
      var shadePath = WED.GE(Shape.BindingElement, WLD.B(28633));
      shadePath.IsClosed = true;
      shadePath.UE();
      // The shade has four steps: from (x7, bottom) by AF to (left, top), straight to (x8, top),
      // then by AF to (x1, bottom). Only the last AF uses the negated flag.
      shadePath.XC(x7, bottom, true);
      shadePath.AF(arcWidth, arcHeight, rotation, false, clockwise, left, top, true);
      shadePath.XE(x8, top, true);
      shadePath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x1, bottom, true);
      shadePath.WE(ShapeTransform);
      shadePath.VE();
      shadePath.UC();

      // outline
      var outlinePath = WED.GE(Shape.BindingElement, WLD.B(28662));
      // The outline does not set IsClosed. It walks the body's points starting at (x9, y2),
      // including the step from (x2, y1) to (x4, top). It then goes from (x1, bottom) straight to
      // (x7, bottom) and along the shade's points to (x8, top). Last, it inserts an AF step to
      // (x9, y2) before the final AF step to (x1, bottom).
      outlinePath.UE();
      outlinePath.XC(x9, y2, true);
      outlinePath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x3, y1, true);
      outlinePath.XE(x2, y1, true);
      outlinePath.XE(x4, top, true);
      outlinePath.XE(x6, y1, true);
      outlinePath.XE(x5, y1, true);
      outlinePath.AF(arcWidth, arcHeight, rotation, false, clockwise, x1, bottom, true);
      outlinePath.XE(x7, bottom, true);
      outlinePath.AF(arcWidth, arcHeight, rotation, false, clockwise, left, top, true);
      outlinePath.XE(x8, top, true);
      // Both final AF steps pass the negated flag, as the shade's last step does.
      outlinePath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x9, y2, true);
      outlinePath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x1, bottom, true);
      outlinePath.WE(ShapeTransform);
      outlinePath.VE();
      outlinePath.UC();

      // The nodes come back in the order body, shade, outline, with fill modes Norm, DarkenLess
      // and None. The outline alone is built with true as its second argument.
      var nodes = new List<OHD>(3);
      nodes.Add(new OHD(arrowPath, false, PathFillModeValues.Norm));
      nodes.Add(new OHD(shadePath, false, PathFillModeValues.DarkenLess));
      nodes.Add(new OHD(outlinePath, true, PathFillModeValues.None));
      return nodes;
    }
  }
}
