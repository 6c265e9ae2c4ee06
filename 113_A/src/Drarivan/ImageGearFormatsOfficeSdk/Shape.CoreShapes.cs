using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Drarivan.ImageGearFormatsOfficeSdk
{
	#region [CustomShapes]

	/// <summary>
	/// Rectangle divided by two vertical lines.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Paths list:
	///	-outer path (0): **modeFill**
	/// -inner path (1): **modeNone**
	/// </para>
	/// </remarks>
	internal class VerticalDividersRectangle : DesignableCustomGeometry
	{
		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="designContext">Designing context.</param>
		/// <param name="parentTransform">Parent transform. Can be null.</param>
		/// <param name="adjustValues">List of explicit values to use as shape's adjust values. Can be null.</param>
		/// <param name="shapeDecorator">Shape decorator. Can be null.</param>
		public VerticalDividersRectangle(DesigningContext designContext, Transform parentTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, IShapeDecorator shapeDecorator)
			: base(designContext, parentTransform, adjustValues, shapeDecorator)
		{
		}

		/// <summary>
		/// Create paths and actions from explicit description stored in match activities.
		/// </summary>
		/// <param name="circulatingBindElements">Circulating bind elements.</param>
		/// <returns>List of paths of this geometry.</returns>
		protected override ICollection<GeomPath> PreparePathsList(ICollection<BindElement> circulatingBindElements)
		{
			// Guides must be registered before X() and Y() look them up by name. They are added on
			// every call of this method.
			Formula.AddGuide(StringTable.Get(3403), StringTable.Get(22860));
			Formula.AddGuide(StringTable.Get(3413), StringTable.Get(27891));

			double l = X(StringTable.Get(3550));
			double r = X(StringTable.Get(3487));
			double t = Y(StringTable.Get(3553));
			double b = Y(StringTable.Get(3556));
			double xDivider1 = X(StringTable.Get(3403));
			double xDivider2 = X(StringTable.Get(3413));

			// Text rectangle
			TextRect.Left = Formula.Evaluate(StringTable.Get(22116));
			TextRect.Top = Formula.Evaluate(StringTable.Get(3553));
			// Right and bottom are distances counted back from the shape's Width and Height.
			TextRect.Right = Width - Formula.Evaluate(StringTable.Get(3413));
			TextRect.Bottom = Height - Formula.Evaluate(StringTable.Get(3556));

			// outer path
			PathActivity outerPath = PathActivity.Create(Shape.BindingElement, StringTable.Get(27908));
			// Only the outer frame is closed. The dividers are two open segments, each started
			// with its own AddMoveTo.
			outerPath.IsClosed = true;
			outerPath.BeginPath();
			outerPath.AddMoveTo(l, t, true);
			outerPath.LineTo(r, t, true);
			outerPath.LineTo(r, b, true);
			outerPath.LineTo(l, b, true);
			outerPath.ApplyTransform(ShapeTransform);
			outerPath.EndPath();
			outerPath.Finish();

			// inner path
			PathActivity innerPath = PathActivity.Create(Shape.BindingElement, StringTable.Get(27963));
			innerPath.BeginPath();
			innerPath.AddMoveTo(xDivider1, t, true);
			innerPath.LineTo(xDivider1, b, true);
			innerPath.AddMoveTo(xDivider2, t, true);
			innerPath.LineTo(xDivider2, b, true);
			innerPath.ApplyTransform(ShapeTransform);
			innerPath.EndPath();
			innerPath.Finish();

			// Create draw paths
			GeomPath outerGeomPath = new GeomPath(outerPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
			// The path order, outer then inner, must match the indices listed in the class
			// remarks. The inner path has no fill, so the dividers are stroked only.
			GeomPath innerGeomPath = new GeomPath(innerPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);

			// Pack draw paths in the collection
			List<GeomPath> paths = new List<GeomPath>(2);
			paths.Add(outerGeomPath);
			paths.Add(innerGeomPath);

			return paths;
		}
	}

	/// <summary>
	/// Elbow connector with line ends.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Paths list:
	///	-outer path (0): **modeNone**
	/// </para>
	/// </remarks>
	internal class ElbowConnectorShape : DesignableCustomGeometry
	{
		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="designContext">Designing context.</param>
		/// <param name="parentTransform">Parent transform. Can be null.</param>
		/// <param name="adjustValues">List of explicit values to use as shape's adjust values. Can be null.</param>
		/// <param name="shapeDecorator">Shape decorator. Can be null.</param>
		public ElbowConnectorShape(DesigningContext designContext, Transform parentTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, IShapeDecorator shapeDecorator)
			: base(designContext, parentTransform, adjustValues, shapeDecorator)
		{
		}

		/// <summary>
		/// Add shape's guides to this custom geometry description.
		/// </summary>
		protected override void AddGuidesToGdList()
		{
			// This guide belongs to the adjust list, unlike the guide added in PreparePathsList.
			Formula.AddGuide(StringTable.Get(3607), StringTable.Get(5031));
		}

		/// <summary>
		/// Create paths and actions from explicit description stored in match activities.
		/// </summary>
		/// <param name="circulatingBindElements">Circulating bind elements.</param>
		/// <returns>List of paths of this geometry.</returns>
		protected override ICollection<GeomPath> PreparePathsList(ICollection<BindElement> circulatingBindElements)
		{
			// This guide sets the x position of the vertical elbow segment.
			Formula.AddGuide(StringTable.Get(3403), StringTable.Get(3676));

			double l = X(StringTable.Get(3550));
			double r = X(StringTable.Get(3487));
			double t = Y(StringTable.Get(3553));
			double b = Y(StringTable.Get(3556));
			double xDivider = X(StringTable.Get(3403));

			// outer path
			PathActivity outerPath = PathActivity.Create(Shape.BindingElement, StringTable.Get(29213));
			outerPath.BeginPath();
			outerPath.AddMoveTo(l, t, true);
			outerPath.LineTo(xDivider, t, true);
			outerPath.LineTo(xDivider, b, true);
			outerPath.LineTo(r, b, true);
			outerPath.ApplyTransform(ShapeTransform);
			outerPath.EndPath();
			outerPath.Finish();

			// Add line ends
			BindElement lineEnd = CreateHeadEnd(new Point(l, t), new Point(xDivider, t));
			if (lineEnd != null)
				circulatingBindElements.Add(lineEnd);

			lineEnd = CreateTailEnd(new Point(xDivider, b), new Point(r, b));
			if (lineEnd != null)
				circulatingBindElements.Add(lineEnd);

			// Create draw paths
			GeomPath outerGeomPath = new GeomPath(outerPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);

			// Pack draw paths in the collection
			List<GeomPath> paths = new List<GeomPath>(1);
			paths.Add(outerGeomPath);

			return paths;
		}
	}

	#endregion
}
