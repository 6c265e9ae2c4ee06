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
	internal class VerticalDividersRectangle : OQC
	{
		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="designContext">Designing context.</param>
		/// <param name="parentTransform">Parent transform. Can be null.</param>
		/// <param name="adjustValues">List of explicit values to use as shape's adjust values. Can be null.</param>
		/// <param name="shapeDecorator">Shape decorator. Can be null.</param>
		public VerticalDividersRectangle(ESC designContext, Transform parentTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD shapeDecorator)
			: base(designContext, parentTransform, adjustValues, shapeDecorator)
		{
		}

		/// <summary>
		/// Create paths and actions from explicit description stored in match activities.
		/// </summary>
		/// <param name="circulatingBindElements">Circulating bind elements.</param>
		/// <returns>List of paths of this geometry.</returns>
		protected override ICollection<VKD> R(ICollection<OPC> circulatingBindElements)
		{
			// Guides must be registered before V() and W() look them up by name. They are added on
			// every call of this method.
			Formula.D(WLD.B(3403), WLD.B(22860));
			Formula.D(WLD.B(3413), WLD.B(27891));

			double l = V(WLD.B(3550));
			double r = V(WLD.B(3487));
			double t = W(WLD.B(3553));
			double b = W(WLD.B(3556));
			double xDivider1 = V(WLD.B(3403));
			double xDivider2 = V(WLD.B(3413));

			// Text rectangle
			T.Left = Formula.E(WLD.B(22116));
			T.Top = Formula.E(WLD.B(3553));
			// Right and bottom are distances counted back from the shape's Width and Height.
			T.Right = Width - Formula.E(WLD.B(3413));
			T.Bottom = Height - Formula.E(WLD.B(3556));

			// outer path
			YUC outerPath = YUC.AG(Shape.BindingElement, WLD.B(27908));
			// Only the outer frame is closed. The dividers are two open segments, each started
			// with its own AddMoveTo.
			outerPath.IsClosed = true;
			outerPath.IH();
			outerPath.CE(l, t, true);
			outerPath.LH(r, t, true);
			outerPath.LH(r, b, true);
			outerPath.LH(l, b, true);
			outerPath.KH(ShapeTransform);
			outerPath.JH();
			outerPath.ZD();

			// inner path
			YUC innerPath = YUC.AG(Shape.BindingElement, WLD.B(27963));
			innerPath.IH();
			innerPath.CE(xDivider1, t, true);
			innerPath.LH(xDivider1, b, true);
			innerPath.CE(xDivider2, t, true);
			innerPath.LH(xDivider2, b, true);
			innerPath.KH(ShapeTransform);
			innerPath.JH();
			innerPath.ZD();

			// Create draw paths
			VKD outerGeomPath = new VKD(outerPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
			// The path order, outer then inner, must match the indices listed in the class
			// remarks. The inner path has no fill, so the dividers are stroked only.
			VKD innerGeomPath = new VKD(innerPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);

			// Pack draw paths in the collection
			List<VKD> paths = new List<VKD>(2);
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
	internal class ElbowConnectorShape : OQC
	{
		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="designContext">Designing context.</param>
		/// <param name="parentTransform">Parent transform. Can be null.</param>
		/// <param name="adjustValues">List of explicit values to use as shape's adjust values. Can be null.</param>
		/// <param name="shapeDecorator">Shape decorator. Can be null.</param>
		public ElbowConnectorShape(ESC designContext, Transform parentTransform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD shapeDecorator)
			: base(designContext, parentTransform, adjustValues, shapeDecorator)
		{
		}

		/// <summary>
		/// Add shape's guides to this custom geometry description.
		/// </summary>
		protected override void S()
		{
			// This guide belongs to the adjust list, unlike the guide added in R.
			Formula.D(WLD.B(3607), WLD.B(5031));
		}

		/// <summary>
		/// Create paths and actions from explicit description stored in match activities.
		/// </summary>
		/// <param name="circulatingBindElements">Circulating bind elements.</param>
		/// <returns>List of paths of this geometry.</returns>
		protected override ICollection<VKD> R(ICollection<OPC> circulatingBindElements)
		{
			// This guide sets the x position of the vertical elbow segment.
			Formula.D(WLD.B(3403), WLD.B(3676));

			double l = V(WLD.B(3550));
			double r = V(WLD.B(3487));
			double t = W(WLD.B(3553));
			double b = W(WLD.B(3556));
			double xDivider = V(WLD.B(3403));

			// outer path
			YUC outerPath = YUC.AG(Shape.BindingElement, WLD.B(29213));
			outerPath.IH();
			outerPath.CE(l, t, true);
			outerPath.LH(xDivider, t, true);
			outerPath.LH(xDivider, b, true);
			outerPath.LH(r, b, true);
			outerPath.KH(ShapeTransform);
			outerPath.JH();
			outerPath.ZD();

			// Add line ends
			OPC lineEnd = BB(new Point(l, t), new Point(xDivider, t));
			if (lineEnd != null)
				circulatingBindElements.Add(lineEnd);

			lineEnd = CB(new Point(xDivider, b), new Point(r, b));
			if (lineEnd != null)
				circulatingBindElements.Add(lineEnd);

			// Create draw paths
			VKD outerGeomPath = new VKD(outerPath, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.None);

			// Pack draw paths in the collection
			List<VKD> paths = new List<VKD>(1);
			paths.Add(outerGeomPath);

			return paths;
		}
	}

	#endregion
}
