using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class ShapeWithSymmetricMarginOnlyDrawer : PGeBaseShapeDrawer
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="ShapeWithSymmetricMarginOnlyDrawer"/>.
		/// </summary>
		public ShapeWithSymmetricMarginOnlyDrawer(PGeTopLevelShape input, System.Windows.Media.Transform transform,
			AdjustValueList adjustcontainer, PGeShapeDrawingContext pctr)
			: base(input, transform, adjustcontainer, pctr)
		{
		}

		protected override void DefineShapeFormulas()
		{
			// Defined once with the shape formulas so the value is ready before GetConstructors
			// runs.
			this.Formula.Define(WLD.B(6332), WLD.B(9429));
		}

		protected override System.Collections.Generic.ICollection<PGePathConstructor> GetConstructors(ICollection<PGeShapeVertex> vertices)
		{
			// These definitions must precede the GetLength and GetValue calls below, which read
			// the values they store.
			this.Formula.Define(WLD.B(1993), WLD.B(14761));
			this.Formula.Define(WLD.B(3403), WLD.B(6414));
			this.Formula.Define(WLD.B(3413), WLD.B(6443));
			this.Formula.Define(WLD.B(3418), WLD.B(21122));
			this.Formula.Define(WLD.B(4598), WLD.B(21141));
			this.Formula.Define(WLD.B(4626), WLD.B(9709));
			this.Formula.Define(WLD.B(4682), WLD.B(9728));

			double x3550 = this.GetLength(WLD.B(3550));
			double x3487 = this.GetLength(WLD.B(3487));
			double y3553 = this.GetLengthInDouble(WLD.B(3553));
			double y3556 = this.GetLengthInDouble(WLD.B(3556));
			double x3403 = this.GetLength(WLD.B(3403));
			double y3403 = this.GetLengthInDouble(WLD.B(3403));
			double x3413 = this.GetLength(WLD.B(3413));
			double y3418 = this.GetLengthInDouble(WLD.B(3418));
			// The text rectangle is inset by the computed margins, with left and top sharing one
			// value.
			this.TextRect.Left = this.TextRect.Top = this.Formula.GetValue(WLD.B(4598));
			this.TextRect.Right = this.Width - this.Formula.GetValue(WLD.B(4626));
			this.TextRect.Bottom = this.Height - this.Formula.GetValue(WLD.B(4682));

			PGeDrawingPath pwd = PGeDrawingPath.Create(this.Shape.BindingElement, WLD.B(16245));

			pwd.IsClosed = true;
			pwd.BeginFigure();
			// The outline is four straight sides joined by quadratic curves whose control points
			// sit at the bounding corners, rounding each corner.
			pwd.MoveTo(x3550, y3403, true);
			pwd.QuadBezierTo(x3550, y3553, x3403, y3553, true);
			pwd.LineTo(x3413, y3553, true);
			pwd.QuadBezierTo(x3487, y3553, x3487, y3403, true);
			pwd.LineTo(x3487, y3418, true);
			pwd.QuadBezierTo(x3487, y3556, x3413, y3556, true);
			pwd.LineTo(x3403, y3556, true);
			pwd.QuadBezierTo(x3550, y3556, x3550, y3418, true);
			// The transform is applied before the figure is closed, so all points are already in
			// their final place.
			bool bFillMode = pwd.ApplyTransform(this.ShapeTransform);
			pwd.EndFigure();
			pwd.Complete();

			PGePathConstructor constructor0 = new PGePathConstructor(pwd, true, PathFillModeValues.Norm);

			System.Collections.Generic.List<PGePathConstructor> constructors =
				new System.Collections.Generic.List<PGePathConstructor>(1);
			constructors.Add(constructor0);

			return constructors;
		}
	}
}
