using System.Collections.Generic;
using AdjustValueList = DocumentFormat.OpenXml.Drawing.AdjustValueList;
using PathFillModeValues = DocumentFormat.OpenXml.Drawing.PathFillModeValues;
using Transform = System.Windows.Media.Transform;

namespace ImageGear.Formats.Conversion
{
  /// <summary>
  /// Specialized shape for the curved arrow pointing down.
  /// </summary>
  internal class CurvedDownArrow : ShapeRule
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
    public CurvedDownArrow(Shape shape, Transform transform, AdjustValueList avLst, CreateDefaultFormulas createDefaultFormulas) :
      base(shape, transform, avLst, createDefaultFormulas)
    {
    }

    /// <summary>
    /// Overridable method to allow derived classes to add specific formulas.
    /// </summary>
    protected override void AddAdditionalFormulas()
    {
      Formula.AddAdditionalFormula(StringTable.Get(3607), StringTable.Get(5012));
      Formula.AddAdditionalFormula(StringTable.Get(3637), StringTable.Get(5031));
      Formula.AddAdditionalFormula(StringTable.Get(5050), StringTable.Get(5012));
    }

    /// <summary>
    /// Overridable method to calculate shape paths and create corresponding render nodes.
    /// </summary>
    /// <param name="pathNodes">Path nodes derived from the transformed paths.</param>
    /// <returns>Collection of render nodes, each respresenting one portion of the shape.</returns>
    protected override ICollection<PathDataNode> GetRenderNodes(ICollection<TransformedPathNode> pathNodes)
    {
      // These must be registered before the points below are evaluated.
      for (int index = 0; index < RenderFormulas.GetLength(0); index++)
        Formula.AddAdditionalFormula(StringTable.Get(RenderFormulas[index, 0]), StringTable.Get(RenderFormulas[index, 1]));

      var left = EvaluateX(StringTable.Get(3550));
      var top = EvaluateY(StringTable.Get(3553));
      var bottom = EvaluateY(StringTable.Get(3556));
      var arcWidth = Formula.Evaluate(StringTable.Get(28121));
      var arcHeight = Formula.Evaluate(StringTable.Get(7777));
      var x1 = EvaluateX(StringTable.Get(4931));
      var x2 = EvaluateX(StringTable.Get(4936));
      var x3 = EvaluateX(StringTable.Get(3528));
      var x4 = EvaluateX(StringTable.Get(10554));
      var x5 = EvaluateX(StringTable.Get(12816));
      var x6 = EvaluateX(StringTable.Get(12852));
      var y1 = EvaluateY(StringTable.Get(3408));
      var x7 = EvaluateX(StringTable.Get(28121));
      var x8 = EvaluateX(StringTable.Get(5175));
      var x9 = EvaluateX(StringTable.Get(5996));
      var y2 = EvaluateY(StringTable.Get(6022));
      var rotation = GetArcRotation();
      // The name says clockwise, but it holds IsCounterClockWise; the arcs below use it or its
      // inverse.
      var clockwise = IsCounterClockWise;

      // filled arrow body
      var arrowPath = PathData.Create(Shape.BindingElement, StringTable.Get(29523));
      arrowPath.IsClosed = true;
      arrowPath.Init();
      // The arrow head is at the bottom edge, at x4, which mirrors the up arrow whose head sits at
      // the top.
      arrowPath.MoveTo(x4, bottom, true);
      arrowPath.LineTo(x2, y1, true);
      arrowPath.LineTo(x3, y1, true);
      // The inverted sweep runs the inner curve up to the top edge, and the plain sweep brings the
      // outer curve back down to the head.
      arrowPath.ArcTo(arcWidth, arcHeight, rotation, false, !clockwise, x7, top, true);
      arrowPath.LineTo(x1, top, true);
      arrowPath.ArcTo(arcWidth, arcHeight, rotation, false, clockwise, x5, y1, true);
      arrowPath.LineTo(x6, y1, true);
      arrowPath.ApplyTransformations(ShapeTransform);
      arrowPath.Finish();
      arrowPath.FinalizeGeometry();

      // shaded underside
      var shadePath = PathData.Create(Shape.BindingElement, StringTable.Get(29556));
      shadePath.IsClosed = true;
      shadePath.Init();
      shadePath.MoveTo(x9, y2, true);
      shadePath.ArcTo(arcWidth, arcHeight, rotation, false, !clockwise, x8, bottom, true);
      shadePath.LineTo(left, bottom, true);
      shadePath.ArcTo(arcWidth, arcHeight, rotation, false, clockwise, x7, top, true);
      shadePath.ArcTo(arcWidth, arcHeight, rotation, false, clockwise, x9, y2, true);
      shadePath.ApplyTransformations(ShapeTransform);
      shadePath.Finish();
      shadePath.FinalizeGeometry();

      // outline
      var outlinePath = PathData.Create(Shape.BindingElement, StringTable.Get(29589));
      outlinePath.Init();
      outlinePath.MoveTo(x9, y2, true);
      outlinePath.ArcTo(arcWidth, arcHeight, rotation, false, !clockwise, x8, bottom, true);
      outlinePath.LineTo(left, bottom, true);
      outlinePath.ArcTo(arcWidth, arcHeight, rotation, false, clockwise, x7, top, true);
      outlinePath.LineTo(x1, top, true);
      outlinePath.ArcTo(arcWidth, arcHeight, rotation, false, clockwise, x5, y1, true);
      outlinePath.LineTo(x6, y1, true);
      outlinePath.LineTo(x4, bottom, true);
      outlinePath.LineTo(x2, y1, true);
      outlinePath.LineTo(x3, y1, true);
      outlinePath.ArcTo(arcWidth, arcHeight, rotation, false, !clockwise, x7, top, true);
      outlinePath.ApplyTransformations(ShapeTransform);
      outlinePath.Finish();
      outlinePath.FinalizeGeometry();

      // Body first, shade second and outline last, so the stroke lies over both fills.
      var nodes = new List<PathDataNode>(3);
      nodes.Add(new PathDataNode(arrowPath, false, PathFillModeValues.Norm));
      nodes.Add(new PathDataNode(shadePath, false, PathFillModeValues.DarkenLess));
      nodes.Add(new PathDataNode(outlinePath, true, PathFillModeValues.None));
      return nodes;
    }
  }
}
