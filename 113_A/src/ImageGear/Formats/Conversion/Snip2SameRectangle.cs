using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the rectangle with both corners of one side snipped.
  /// </summary>
  internal class Snip2SameRectangle : OQC
  {
    // pairs of formula name and expression keys added before the path is built
    private static readonly int[,] RenderFormulas =
    {
      { 5143, 9448 },
      { 5101, 9481 },
      { 27450, 5180 },
      { 27457, 27464 },
      { 27485, 5216 },
      { 27492, 27499 },
      { 27520, 27527 },
      { 2413, 27548 },
      { 6481, 27573 },
      { 4598, 9690 },
      { 4626, 9709 },
      { 4654, 27598 },
      { 4682, 27619 },
    };

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="shape">The originating shape for the rule.</param>
    /// <param name="transform">Shape transform.</param>
    /// <param name="avLst">Shape Adjustment Value List.</param>
    /// <param name="createDefaultFormulas">Creates default built-in formulas.</param>
    public Snip2SameRectangle(ESC shape, Transform transform, AdjustValueList avLst, SCD createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void S()
    {
      Formula.D(WLD.B(3607), WLD.B(9429));
      Formula.D(WLD.B(3637), WLD.B(9418));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<VKD> R(ICollection<OPC> pathNodes)
    {
      // These must be registered before the evaluations below, since the point formulas refer to
      // them.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.D(WLD.B(RenderFormulas[index, 0]), WLD.B(RenderFormulas[index, 1]));

      var left = V(WLD.B(3550));
      var right = V(WLD.B(3487));
      var top = W(WLD.B(3553));
      var bottom = W(WLD.B(3556));
      var x1 = V(WLD.B(27450));
      var x2 = V(WLD.B(27457));
      // y1 comes from the same key as x1, so the top snip cuts the same distance across and down.
      var y1 = W(WLD.B(27450));
      var y2 = W(WLD.B(27520));
      var x3 = V(WLD.B(27485));
      var x4 = V(WLD.B(27492));

      T.Left = Formula.E(WLD.B(4598));
      // The top text inset uses its own formula and is not the same as the left one.
      T.Top = Formula.E(WLD.B(4654));
      T.Right = Width - Formula.E(WLD.B(4626));
      T.Bottom = Height - Formula.E(WLD.B(4682));

      var path = YUC.AG(Shape.BindingElement, WLD.B(27640));
      path.IsClosed = true;

      path.IH();
      // The top snips run from x1/x2 down to y1, and the bottom ones from x3/x4 up to y2, so each
      // pair of corners can be cut to its own size.
      path.CE(x1, top, true);
      path.LH(x2, top, true);
      path.LH(right, y1, true);
      path.LH(right, y2, true);
      path.LH(x4, bottom, true);
      path.LH(x3, bottom, true);
      path.LH(left, y2, true);
      path.LH(left, y1, true);

      path.KH(ShapeTransform);

      path.JH();
      path.ZD();

      var nodes = new List<VKD>(1);
      nodes.Add(new VKD(path, true, PathFillModeValues.Norm));

      // A single closed path, stroked and filled normally.
      return nodes;
    }
  }
}
