using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the rectangle with both corners of one side snipped.
  /// </summary>
  internal class Snip2SameRectangle : ShapeRule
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
    public Snip2SameRectangle(Shape shape, Transform transform, AdjustValueList avLst, CreateDefaultFormulas createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void AddAdditionalFormulas()
    {
      Formula.AddAdditionalFormula(StringTable.Get(3607), StringTable.Get(9429));
      Formula.AddAdditionalFormula(StringTable.Get(3637), StringTable.Get(9418));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<PathDataNode> GetRenderNodes(ICollection<TransformedPathNode> pathNodes)
    {
      // These must be registered before the evaluations below, since the point formulas refer to
      // them.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.AddAdditionalFormula(StringTable.Get(RenderFormulas[index, 0]), StringTable.Get(RenderFormulas[index, 1]));

      var left = EvaluateX(StringTable.Get(3550));
      var right = EvaluateX(StringTable.Get(3487));
      var top = EvaluateY(StringTable.Get(3553));
      var bottom = EvaluateY(StringTable.Get(3556));
      var x1 = EvaluateX(StringTable.Get(27450));
      var x2 = EvaluateX(StringTable.Get(27457));
      // y1 comes from the same key as x1, so the top snip cuts the same distance across and down.
      var y1 = EvaluateY(StringTable.Get(27450));
      var y2 = EvaluateY(StringTable.Get(27520));
      var x3 = EvaluateX(StringTable.Get(27485));
      var x4 = EvaluateX(StringTable.Get(27492));

      TextRect.Left = Formula.Evaluate(StringTable.Get(4598));
      // The top text inset uses its own formula and is not the same as the left one.
      TextRect.Top = Formula.Evaluate(StringTable.Get(4654));
      TextRect.Right = Width - Formula.Evaluate(StringTable.Get(4626));
      TextRect.Bottom = Height - Formula.Evaluate(StringTable.Get(4682));

      var path = PathData.Create(Shape.BindingElement, StringTable.Get(27640));
      path.IsClosed = true;

      path.Init();
      // The top snips run from x1/x2 down to y1, and the bottom ones from x3/x4 up to y2, so each
      // pair of corners can be cut to its own size.
      path.MoveTo(x1, top, true);
      path.LineTo(x2, top, true);
      path.LineTo(right, y1, true);
      path.LineTo(right, y2, true);
      path.LineTo(x4, bottom, true);
      path.LineTo(x3, bottom, true);
      path.LineTo(left, y2, true);
      path.LineTo(left, y1, true);

      path.ApplyTransformations(ShapeTransform);

      path.Finish();
      path.FinalizeGeometry();

      var nodes = new List<PathDataNode>(1);
      nodes.Add(new PathDataNode(path, true, PathFillModeValues.Norm));

      // A single closed path, stroked and filled normally.
      return nodes;
    }
  }
}
