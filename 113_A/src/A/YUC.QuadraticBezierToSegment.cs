/*
 * A quadratic Bézier step with a single control point. CurveSegment measures the curve's box at
 * construction from a WPF QuadraticBezierSegment, and Offset, ApplyTransform and ToString move or
 * write the control point together with the start and end.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace A {
	internal partial class YUC {
		private class QuadraticBezierToSegment : CurveSegment {
			private double controlX;
			private double controlY;
			/// <summary>
			/// The relative flag only picks the stored prefix; all coordinates are stored and
			/// measured as passed.
			/// </summary>
			public QuadraticBezierToSegment(double startX, double startY, double controlX, double controlY, double endX, double endY, bool relative) : base(relative ? WLD.B(15633) : WLD.B(15630), startX, startY, endX, endY, new QuadraticBezierSegment(new Point(controlX, controlY), new Point(endX, endY), isStroked: true)) {
				this.controlX = controlX;
				this.controlY = controlY;
			}

			private QuadraticBezierToSegment(string command, double startX, double startY, double controlX, double controlY, double endX, double endY) : base(command, startX, startY, endX, endY, new QuadraticBezierSegment(new Point(controlX, controlY), new Point(endX, endY), isStroked: true)) {
				this.controlX = controlX;
				this.controlY = controlY;
			}

			/// <summary>
			/// Example: control (2,4) and end (6,0) give the prefix followed by 2,4 6,0.
			/// </summary>
			public override string ToString() {
				string text = base.Command;
				text = text + Convert.ToString(controlX, CultureInfo.InvariantCulture);
				text += ',';
				text += Convert.ToString(controlY, CultureInfo.InvariantCulture);
				text += ' ';
				text = text + Convert.ToString(base.EndX, CultureInfo.InvariantCulture);
				text += ',';
				return text + Convert.ToString(base.EndY, CultureInfo.InvariantCulture);
			}

			public override void Offset(double dx, double dy) {
				base.Offset(dx, dy);
				controlX += dx;
				controlY += dy;
			}

			/// <summary>
			/// Succeeds only when the base moved both end points and the control point also
			/// transformed. If the base fails, the control point is left as it was.
			/// </summary>
			public override bool ApplyTransform(Transform transform) {
				if (!base.ApplyTransform(transform)) {
					return false;
				}

				if (transform.TryTransform(new Point(controlX, controlY), out var result)) {
					controlX = result.X;
					controlY = result.Y;
					return true;
				}

				return false;
			}

			public override PathCommand Copy() {
				return new QuadraticBezierToSegment(base.Command, base.StartX, base.StartY, controlX, controlY, base.EndX, base.EndY);
			}
		}
	}
}
