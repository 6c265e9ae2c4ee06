/*
 * Base for curved steps that need more than their end points for an extent. The exact box of the
 * drawn curve comes from a frozen WPF PathGeometry built once in the constructor. Offset later
 * only shifts that box and ApplyTransform replaces it with the transformed box; the curve is never
 * measured again.
 */
using System.Windows;
using System.Windows.Media;

namespace A {
	internal partial class YUC {
		private abstract class CurveSegment : PathCommand {
			private RZC bounds;
			public override double Left {
				get {
					return bounds.X;
				}
			}

			public override double Top {
				get {
					return bounds.Y;
				}
			}

			public override double Right {
				get {
					return bounds.X + bounds.Width;
				}
			}

			public override double Bottom {
				get {
					return bounds.Y + bounds.Height;
				}
			}

			protected CurveSegment(string command, double startX, double startY, double endX, double endY, PathSegment segment) : base(command, startX, startY, endX, endY) {
				PathFigure pathFigure = new PathFigure();
				pathFigure.StartPoint = new Point(startX, startY);
				pathFigure.Segments.Add(segment);
				PathGeometry pathGeometry = new PathGeometry();
				pathGeometry.Figures.Add(pathFigure);
				pathGeometry.Freeze();
				// Geometry.Bounds is the box of the curve itself, so it need not reach out to
				// control points that lie off the curve.
				Rect geometryBounds = pathGeometry.Bounds;
				bounds = new RZC(geometryBounds.X, geometryBounds.Y, geometryBounds.Width, geometryBounds.Height);
			}

			public override void Offset(double dx, double dy) {
				base.Offset(dx, dy);
				bounds.X += dx;
				bounds.Y += dy;
			}

			public override bool ApplyTransform(Transform transform) {
				if (!base.ApplyTransform(transform)) {
					return false;
				}

				// TransformBounds gives the axis-aligned box around the transformed rectangle, so
				// after a rotation this box can be larger than the rotated curve. An empty result
				// leaves the old bounds in place.
				Rect transformed = transform.TransformBounds(new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
				if (!transformed.IsEmpty) {
					bounds = new RZC(transformed.X, transformed.Y, transformed.Width, transformed.Height);
				}

				return true;
			}
		}
	}
}
