using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the octagon.
  /// </summary>
  internal class Octagon : OQC
  {
    // pairs of formula name and expression keys added before the path is built
    private static readonly int[,] RenderFormulas =
    {
      { 1993, 14761 },
      { 3403, 6414 },
      { 3413, 6443 },
      { 3418, 21122 },
      { 4598, 12286 },
      { 4626, 9709 },
      { 4682, 9728 },
    };

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="shape">The originating shape for the rule.</param>
    /// <param name="transform">Shape transform.</param>
    /// <param name="avLst">Shape Adjustment Value List.</param>
    /// <param name="createDefaultFormulas">Creates default built-in formulas.</param>
    public Octagon(ESC shape, Transform transform, AdjustValueList avLst, SCD createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void S()
    {
      Formula.D(WLD.B(6332), WLD.B(24300));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<VKD> R(ICollection<OPC> pathNodes)
    {
      // The formulas must be in place before any of the evaluations below refer to them.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.D(WLD.B(RenderFormulas[index, 0]), WLD.B(RenderFormulas[index, 1]));

      var left = V(WLD.B(3550));
      var right = V(WLD.B(3487));
      var x1 = V(WLD.B(3403));
      var x2 = V(WLD.B(3413));
      var top = W(WLD.B(3553));
      var bottom = W(WLD.B(3556));
      // One key serves both x1 and y1, so the corner cut is the same size on both axes.
      var y1 = W(WLD.B(3403));
      var y2 = W(WLD.B(3418));

      // the text rectangle uses the same inset on the left and the top
      T.Left = Formula.E(WLD.B(4598));
      T.Top = Formula.E(WLD.B(4598));
      T.Right = Width - Formula.E(WLD.B(4626));
      // The right and bottom insets are subtracted from Width and Height to give edge positions.
      T.Bottom = Height - Formula.E(WLD.B(4682));

      var path = YUC.AG(Shape.BindingElement, WLD.B(24319));
      path.IsClosed = true;

      path.IH();
      // Eight points taken clockwise from the middle of the left edge; each corner is cut from an
      // edge point to a point on the next edge.
      path.CE(left, y1, true);
      path.LH(x1, top, true);
      path.LH(x2, top, true);
      path.LH(right, y1, true);
      path.LH(right, y2, true);
      path.LH(x2, bottom, true);
      path.LH(x1, bottom, true);
      path.LH(left, y2, true);

      // The shape transform is applied after every point is added and before Finish, so the whole
      // outline moves as one.
      path.KH(ShapeTransform);

      path.JH();
      path.ZD();

      var nodes = new List<VKD>(1);
      // A single closed path, stroked and filled normally.
      nodes.Add(new VKD(path, true, PathFillModeValues.Norm));

      return nodes;
    }
  }
}
