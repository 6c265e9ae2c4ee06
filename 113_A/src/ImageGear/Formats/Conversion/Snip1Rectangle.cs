using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the rectangle with a single snipped corner.
  /// </summary>
  internal class Snip1Rectangle : DrawingShapeRule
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
    public Snip1Rectangle(DrawingShape shape, Transform transform, AdjustValueList avLst, DrawingDefaultFormulas createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void AddAdditionalFormulas()
    {
      Formula.AddAdditionalFormula(StringTable.Get(6332), StringTable.Get(9429));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<DrawingPathNode> GetRenderNodes(ICollection<DrawingTransformedPath> pathNodes)
    {
      // Must run before the evaluations that refer to these names.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.AddAdditionalFormula(StringTable.Get(RenderFormulas[index, 0]), StringTable.Get(RenderFormulas[index, 1]));

      var left = EvaluateX(StringTable.Get(3550));
      var right = EvaluateX(StringTable.Get(3487));
      var top = EvaluateY(StringTable.Get(3553));
      var bottom = EvaluateY(StringTable.Get(3556));
      var x1 = EvaluateX(StringTable.Get(3403));
      // The cut runs from (x1, top) to (right, y1), so only the top-right corner is removed.
      var y1 = EvaluateY(StringTable.Get(3993));

      // The left and bottom text edges use the shape's own left and bottom with no inset, and only
      // the top and right are pulled in.
      TextRect.Left = Formula.Evaluate(StringTable.Get(3550));
      TextRect.Top = Formula.Evaluate(StringTable.Get(4654));
      TextRect.Right = Width - Formula.Evaluate(StringTable.Get(4626));
      TextRect.Bottom = Height - Formula.Evaluate(StringTable.Get(3556));

      var path = DrawingPathData.Create(Shape.BindingElement, StringTable.Get(29643));
      path.IsClosed = true;

      path.Init();
      // A five-point outline, with the cut corner replacing the usual top-right point.
      path.MoveTo(left, top, true);
      path.LineTo(x1, top, true);
      path.LineTo(right, y1, true);
      path.LineTo(right, bottom, true);
      path.LineTo(left, bottom, true);

      path.ApplyTransformations(ShapeTransform);

      path.Finish();
      path.FinalizeGeometry();

      var nodes = new List<DrawingPathNode>(1);
      // A single closed path, stroked and filled normally.
      nodes.Add(new DrawingPathNode(path, true, PathFillModeValues.Norm));

      return nodes;
    }
  }
}
