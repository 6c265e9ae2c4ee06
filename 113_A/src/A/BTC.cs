namespace A
{
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Drawing;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Media;

	/// <summary>
	/// Represents a preset shape geometry that is made up of three paths.
	/// </summary>
	internal class BTC : ZQC
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BTC"/> class.
		/// </summary>
		/// <param name="shape">The owner shape.</param>
		/// <param name="shapeTransform">The shape's transformation.</param>
		/// <param name="avList">The list of adjustment values.</param>
		/// <param name="renderInfo">Rendering information.</param>
		public BTC(OED shape, System.Windows.Media.Transform shapeTransform, AdjustValueList avList, SCD renderInfo)
			: base(shape, shapeTransform, avList, renderInfo)
		{
		}

		/// <summary>
		/// Returns a collection of paths that make up a shape of the preset type.
		/// </summary>
		/// <param name="preCalc">The list of precalculated formula values.</param>
		/// <returns>A <see cref="ICollection{T}"/> containing all the formula paths.</returns>
		protected override ICollection<OHD> R(ICollection<KRC> preCalc)
		{
			Formula.D(WLD.B(3408), WLD.B(12324));
			Formula.D(WLD.B(3418), WLD.B(12357));
			Formula.D(WLD.B(4987), WLD.B(12388));
			Formula.D(WLD.B(4992), WLD.B(12421));
			Formula.D(WLD.B(5719), WLD.B(12452));
			Formula.D(WLD.B(5894), WLD.B(12485));
			Formula.D(WLD.B(5745), WLD.B(12518));
			Formula.D(WLD.B(5842), WLD.B(12551));
			Formula.D(WLD.B(12584), WLD.B(12589));
			Formula.D(WLD.B(3403), WLD.B(12622));
			Formula.D(WLD.B(3413), WLD.B(12653));
			Formula.D(WLD.B(4931), WLD.B(12686));
			Formula.D(WLD.B(4936), WLD.B(12717));
			Formula.D(WLD.B(3528), WLD.B(12750));
			Formula.D(WLD.B(10554), WLD.B(12783));
			Formula.D(WLD.B(12816), WLD.B(12821));
			Formula.D(WLD.B(12852), WLD.B(12857));

			double x0 = V(WLD.B(3550));
			double x1 = V(WLD.B(3487));
			double x2 = V(WLD.B(3403));
			double x3 = V(WLD.B(3413));
			double x4 = V(WLD.B(4931));
			double x5 = V(WLD.B(3528));
			double x6 = V(WLD.B(10554));
			double x7 = V(WLD.B(12816));
			double x8 = V(WLD.B(12852));

			double y0 = W(WLD.B(3553));
			double y1 = W(WLD.B(3408));
			double y2 = W(WLD.B(3418));
			double y3 = W(WLD.B(4987));
			double y4 = W(WLD.B(4992));
			double y5 = W(WLD.B(5719));
			double y6 = W(WLD.B(5894));
			double y7 = W(WLD.B(5745));
			double y8 = W(WLD.B(5842));
			double y9 = W(WLD.B(12584));

			T.Left = Formula.E(WLD.B(3550));
			T.Top = Formula.E(WLD.B(3418));
			T.Right = Width - Formula.E(WLD.B(3528));
			T.Bottom = Height - Formula.E(WLD.B(5842));

			// This is the outline of the whole shape.
			WED outline = WED.GE(Shape.BindingElement, WLD.B(12890));
			outline.IsClosed = true;
			/* Begin */
			outline.UE();
			outline.XC(x5, y1, true);
			outline.YE(x4, y1, x4, y3, x0, y8, true);
			outline.XE(x0, y2, true);
			outline.XE(x2, y2, true);
			outline.XE(x2, y4, true);
			outline.XE(x7, y4, true);
			outline.XE(x7, y0, true);
			outline.XE(x1, y0, true);
			outline.XE(x1, y7, true);
			outline.YE(x8, y7, x3, y9, x3, y9, true);
			outline.XE(x3, y5, true);
			outline.YE(x6, y5, x5, y6, x5, y6, true);
			outline.WE(ShapeTransform);
			outline.VE();
			outline.UC();

			// This is the outline of the first part of the shape.
			WED outlineUpper = WED.GE(Shape.BindingElement, WLD.B(12937));
			outlineUpper.IsClosed = true;
			/* Begin */
			outlineUpper.UE();
			outlineUpper.XC(x0, y2, true);
			outlineUpper.XE(x5, y2, true);
			outlineUpper.XE(x5, y1, true);
			outlineUpper.YE(x4, y1, x4, y3, x0, y8, true);
			outlineUpper.WE(ShapeTransform);
			outlineUpper.VE();
			outlineUpper.UC();

			// This is the outline of the second part of the shape, made up of two subpaths.
			WED outlineLower = WED.GE(Shape.BindingElement, WLD.B(12984));
			outlineLower.UE();
			outlineLower.XC(x2, y2, true);
			outlineLower.XE(x2, y4, true);
			outlineLower.XE(x3, y4, true);
			outlineLower.XE(x3, y5, true);
			outlineLower.YE(x6, y5, x5, y6, x5, y6, true);
			outlineLower.XC(x7, y4, true);
			outlineLower.XE(x7, y0, true);
			outlineLower.XE(x1, y0, true);
			outlineLower.XE(x1, y7, true);
			outlineLower.YE(x8, y7, x3, y9, x3, y9, true);
			outlineLower.WE(ShapeTransform);
			outlineLower.VE();
			outlineLower.UC();

			OHD outlinePath = new OHD(outline, false, PathFillModeValues.Norm);
			OHD outlineUpperPath = new OHD(outlineUpper, true, PathFillModeValues.None);
			OHD outlineLowerPath = new OHD(outlineLower, true, PathFillModeValues.None);

			List<OHD> paths = new List<OHD>(3);
			paths.Add(outlinePath);
			paths.Add(outlineUpperPath);
			paths.Add(outlineLowerPath);
			return paths;
		}
	}
}
