using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
	internal class ShapeWithSymmetricMarginDrawer : PGeBaseShapeDrawer
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="ShapeWithSymmetricMarginDrawer"/>.
		/// </summary>
		public ShapeWithSymmetricMarginDrawer(PGeTopLevelShape input, System.Windows.Media.Transform transform,
			AdjustValueList adjustcontainer, PGeShapeDrawingContext pctr)
			: base(input, transform, adjustcontainer, pctr)
		{
		}

		protected override System.Collections.Generic.ICollection<PGePathConstructor> GetConstructors(ICollection<PGeShapeVertex> vertices)
		{
			// Both values must be defined before the lengths below read them.
			this.Formula.Define(WLD.B(3408), WLD.B(18790));
			this.Formula.Define(WLD.B(3403), WLD.B(3511));

			double x3550 = this.GetLength(WLD.B(3550));
			double x3487 = this.GetLength(WLD.B(3487));
			double y3553 = this.GetLengthInDouble(WLD.B(3553));
			double y3556 = this.GetLengthInDouble(WLD.B(3556));
			double x3403 = this.GetLength(WLD.B(3403));
			double y3408 = this.GetLengthInDouble(WLD.B(3408));
			// The text rectangle follows the outline's edges, with right and bottom measured from
			// the far sides.
			this.TextRect.Left = this.Formula.GetValue(WLD.B(3550));
			this.TextRect.Top = this.Formula.GetValue(WLD.B(21178));
			this.TextRect.Right = this.Width - this.Formula.GetValue(WLD.B(3487));
			this.TextRect.Bottom = this.Height - this.Formula.GetValue(WLD.B(3556));

			PGeDrawingPath pwd = PGeDrawingPath.Create(this.Shape.BindingElement, WLD.B(21185));
			pwd.IsClosed = true;
			pwd.BeginFigure();
			// The figure has five points; the outline is not a plain rectangle, as one corner is
			// cut between its first two points.
			pwd.MoveTo(x3550, y3408, true);
			pwd.LineTo(x3403, y3553, true);
			pwd.LineTo(x3487, y3553, true);
			pwd.LineTo(x3487, y3556, true);
			pwd.LineTo(x3550, y3556, true);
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
