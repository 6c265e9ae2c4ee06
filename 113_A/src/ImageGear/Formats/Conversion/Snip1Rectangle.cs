using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the rectangle with a single snipped corner.
  /// </summary>
  internal class Snip1Rectangle : ZQC
  {
    // pairs of formula name and expression keys added before the path is built
    private static readonly int[,] RenderFormulas =
    {
      { 1993, 14761 },
      { 3993, 6414 },
      { 3403, 12246 },
      { 4654, 29622 },
      { 4626, 12267 },
    };

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="shape">The originating shape for the rule.</param>
    /// <param name="transform">Shape transform.</param>
    /// <param name="avLst">Shape Adjustment Value List.</param>
    /// <param name="createDefaultFormulas">Creates default built-in formulas.</param>
    public Snip1Rectangle(OED shape, Transform transform, AdjustValueList avLst, SCD createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void S()
    {
      Formula.D(WLD.B(6332), WLD.B(9429));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<OHD> R(ICollection<KRC> pathNodes)
    {
      // Must run before the evaluations that refer to these names.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.D(WLD.B(RenderFormulas[index, 0]), WLD.B(RenderFormulas[index, 1]));

      var left = V(WLD.B(3550));
      var right = V(WLD.B(3487));
      var top = W(WLD.B(3553));
      var bottom = W(WLD.B(3556));
      var x1 = V(WLD.B(3403));
      // The cut runs from (x1, top) to (right, y1), so only the top-right corner is removed.
      var y1 = W(WLD.B(3993));

      // The left and bottom text edges use the shape's own left and bottom with no inset, and only
      // the top and right are pulled in.
      T.Left = Formula.E(WLD.B(3550));
      T.Top = Formula.E(WLD.B(4654));
      T.Right = Width - Formula.E(WLD.B(4626));
      T.Bottom = Height - Formula.E(WLD.B(3556));

      var path = WED.GE(Shape.BindingElement, WLD.B(29643));
      path.IsClosed = true;

      path.UE();
      // A five-point outline, with the cut corner replacing the usual top-right point.
      path.XC(left, top, true);
      path.XE(x1, top, true);
      path.XE(right, y1, true);
      path.XE(right, bottom, true);
      path.XE(left, bottom, true);

      path.WE(ShapeTransform);

      path.VE();
      path.UC();

      var nodes = new List<OHD>(1);
      // A single closed path, stroked and filled normally.
      nodes.Add(new OHD(path, true, PathFillModeValues.Norm));

      return nodes;
    }
  }
}
