using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the octagon.
  /// </summary>
  internal class Octagon : ShapeRule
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
    public Octagon(Shape shape, Transform transform, AdjustValueList avLst, CreateDefaultFormulas createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void AddAdditionalFormulas()
    {
      Formula.AddAdditionalFormula(StringTable.Get(6332), StringTable.Get(24300));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<PathDataNode> GetRenderNodes(ICollection<TransformedPathNode> pathNodes)
    {
      // The formulas must be in place before any of the evaluations below refer to them.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.AddAdditionalFormula(StringTable.Get(RenderFormulas[index, 0]), StringTable.Get(RenderFormulas[index, 1]));

      var left = EvaluateX(StringTable.Get(3550));
      var right = EvaluateX(StringTable.Get(3487));
      var x1 = EvaluateX(StringTable.Get(3403));
      var x2 = EvaluateX(StringTable.Get(3413));
      var top = EvaluateY(StringTable.Get(3553));
      var bottom = EvaluateY(StringTable.Get(3556));
      // One key serves both x1 and y1, so the corner cut is the same size on both axes.
      var y1 = EvaluateY(StringTable.Get(3403));
      var y2 = EvaluateY(StringTable.Get(3418));

      // the text rectangle uses the same inset on the left and the top
      TextRect.Left = Formula.Evaluate(StringTable.Get(4598));
      TextRect.Top = Formula.Evaluate(StringTable.Get(4598));
      TextRect.Right = Width - Formula.Evaluate(StringTable.Get(4626));
      // The right and bottom insets are subtracted from Width and Height to give edge positions.
      TextRect.Bottom = Height - Formula.Evaluate(StringTable.Get(4682));

      var path = PathData.Create(Shape.BindingElement, StringTable.Get(24319));
      path.IsClosed = true;

      path.Init();
      // Eight points taken clockwise from the middle of the left edge; each corner is cut from an
      // edge point to a point on the next edge.
      path.MoveTo(left, y1, true);
      path.LineTo(x1, top, true);
      path.LineTo(x2, top, true);
      path.LineTo(right, y1, true);
      path.LineTo(right, y2, true);
      path.LineTo(x2, bottom, true);
      path.LineTo(x1, bottom, true);
      path.LineTo(left, y2, true);

      // The shape transform is applied after every point is added and before Finish, so the whole
      // outline moves as one.
      path.ApplyTransformations(ShapeTransform);

      path.Finish();
      path.FinalizeGeometry();

      var nodes = new List<PathDataNode>(1);
      // A single closed path, stroked and filled normally.
      nodes.Add(new PathDataNode(path, true, PathFillModeValues.Norm));

      return nodes;
    }
  }
}
