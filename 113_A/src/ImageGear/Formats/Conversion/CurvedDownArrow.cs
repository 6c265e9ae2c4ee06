/*
 * Builds the three render nodes of a curved arrow pointing down. S supplies three extra formulas.
 * R then passes every row of RenderFormulas to Formula.D, reads coordinates back through V, W and
 * Formula.E, and traces a body, a shaded part and an outline from those values. Each path goes
 * through the same closing sequence of WE(ShapeTransform), VE and UC. The returned list keeps the
 * order body, shade, outline, and pairs each path with an OpenXml PathFillModeValues fill mode.
 */
using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the curved arrow pointing down.
  /// </summary>
  internal class CurvedDownArrow : ZQC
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
      { 3408, 29421 },
      { 4484, 28407 },
      { 5958, 5971 },
      { 6022, 29440 },
      { 5996, 28447 },
      { 6048, 6055 },
      { 6074, 28468 },
      { 3921, 29461 },
      { 28562, 29492 },
      { 4440, 25086 },
      { 6141, 25115 },
    };

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="shape">The originating shape for the rule.</param>
    /// <param name="transform">Shape transform.</param>
    /// <param name="avLst">Shape Adjustment Value List.</param>
    /// <param name="createDefaultFormulas">Creates default built-in formulas.</param>
    public CurvedDownArrow(OED shape, Transform transform, AdjustValueList avLst, SCD createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void S()
    {
      // The first and third calls use the same expression key, 5012, under two different name
      // keys.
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
      // Rows are handed to Formula.D in array order before any value is read below. Apart from
      // 3550, 3553, 3556 and 7777, every key read in this method is a first-column key of the
      // table, so moving a read above this loop would put it before the Formula.D call for its
      // key.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.D(WLD.B(RenderFormulas[index, 0]), WLD.B(RenderFormulas[index, 1]));

      var left = V(WLD.B(3550));
      var top = W(WLD.B(3553));
      var bottom = W(WLD.B(3556));
      // Key 28121 is read twice: here through Formula.E, and again for x7 through V. Every AF call
      // in this method receives the same arcWidth, arcHeight and rotation.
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
      // The flag is read once from IsCounterClockWise. Each AF call below passes it, or its
      // negation, as the fifth argument, always with false as the fourth.
      var clockwise = IsCounterClockWise;

      // filled arrow body
      var arrowPath = WED.GE(Shape.BindingElement, WLD.B(29523));
      // The body starts at (x4, bottom) and runs through (x2, y1) and (x3, y1). It takes an AF
      // step to (x7, top), a straight step to (x1, top), another AF step to (x5, y1), and ends at
      // (x6, y1). Its point list has no step from (x6, y1) back to (x4, bottom).
      arrowPath.IsClosed = true;
      arrowPath.UE();
      arrowPath.XC(x4, bottom, true);
      arrowPath.XE(x2, y1, true);
      arrowPath.XE(x3, y1, true);
      arrowPath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x7, top, true);
      arrowPath.XE(x1, top, true);
      arrowPath.AF(arcWidth, arcHeight, rotation, false, clockwise, x5, y1, true);
      arrowPath.XE(x6, y1, true);
      // The ShapeTransform is passed only after the last point is listed, and VE and UC follow in
      // that order, the same sequence as in the other two paths.
      arrowPath.WE(ShapeTransform);
      arrowPath.VE();
      arrowPath.UC();

      // shaded underside
      var shadePath = WED.GE(Shape.BindingElement, WLD.B(29556));
      // The shade starts at (x9, y2), passes through (x8, bottom), (left, bottom) and (x7, top),
      // and its last AF step returns to (x9, y2).
      shadePath.IsClosed = true;
      shadePath.UE();
      shadePath.XC(x9, y2, true);
      shadePath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x8, bottom, true);
      shadePath.XE(left, bottom, true);
      shadePath.AF(arcWidth, arcHeight, rotation, false, clockwise, x7, top, true);
      shadePath.AF(arcWidth, arcHeight, rotation, false, clockwise, x9, y2, true);
      shadePath.WE(ShapeTransform);
      shadePath.VE();
      shadePath.UC();

      // outline
      var outlinePath = WED.GE(Shape.BindingElement, WLD.B(29589));
      // Unlike the other two paths, the outline never sets IsClosed. It repeats the shade's points
      // from (x9, y2) up to (x7, top), then the body's points starting at (x1, top), including an
      // explicit step from (x6, y1) to (x4, bottom). It ends with the body's AF step back to (x7,
      // top).
      outlinePath.UE();
      outlinePath.XC(x9, y2, true);
      // Each AF step here keeps the same fifth argument as the step to the same point in the shade
      // or body path.
      outlinePath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x8, bottom, true);
      outlinePath.XE(left, bottom, true);
      outlinePath.AF(arcWidth, arcHeight, rotation, false, clockwise, x7, top, true);
      outlinePath.XE(x1, top, true);
      outlinePath.AF(arcWidth, arcHeight, rotation, false, clockwise, x5, y1, true);
      outlinePath.XE(x6, y1, true);
      outlinePath.XE(x4, bottom, true);
      outlinePath.XE(x2, y1, true);
      outlinePath.XE(x3, y1, true);
      outlinePath.AF(arcWidth, arcHeight, rotation, false, !clockwise, x7, top, true);
      outlinePath.WE(ShapeTransform);
      outlinePath.VE();
      outlinePath.UC();

      // Capacity 3 matches the three nodes added. Only the outline is built with true as its
      // second argument. Norm, DarkenLess and None are the DrawingML fill modes for a normal fill,
      // a slightly darkened fill and no fill.
      var nodes = new List<OHD>(3);
      nodes.Add(new OHD(arrowPath, false, PathFillModeValues.Norm));
      nodes.Add(new OHD(shadePath, false, PathFillModeValues.DarkenLess));
      nodes.Add(new OHD(outlinePath, true, PathFillModeValues.None));
      return nodes;
    }
  }
}
