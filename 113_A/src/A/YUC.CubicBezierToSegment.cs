/*
 * Keeps one cubic Bézier step with its two control points, on top of the start and end held by
 * PathCommand. It hands CurveSegment a WPF BezierSegment so the curve's box is measured once at
 * construction. Offset, ApplyTransform and ToString carry both control points along with the end
 * points.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace A {
	internal partial class YUC {
		private class CubicBezierToSegment : CurveSegment {
			private double control1X;
			private double control1Y;
			private double control2X;
			private double control2Y;
			/// <summary>
			/// The relative flag only picks which of two command prefixes is stored. The
			/// coordinates are stored and measured exactly as passed.
			/// </summary>
			public CubicBezierToSegment(double startX, double startY, double control1X, double control1Y, double control2X, double control2Y, double endX, double endY, bool relative) : base(relative ? WLD.B(8680) : WLD.B(8254), startX, startY, endX, endY, new BezierSegment(new Point(control1X, control1Y), new Point(control2X, control2Y), new Point(endX, endY), isStroked: true)) {
				this.control1X = control1X;
				this.control1Y = control1Y;
				this.control2X = control2X;
				this.control2Y = control2Y;
			}

			/// <summary>
			/// Copy uses this to rebuild a step with its stored prefix, so the bounds are measured
			/// again from the current points instead of being carried over.
			/// </summary>
			private CubicBezierToSegment(string command, double startX, double startY, double control1X, double control1Y, double control2X, double control2Y, double endX, double endY) : base(command, startX, startY, endX, endY, new BezierSegment(new Point(control1X, control1Y), new Point(control2X, control2Y), new Point(endX, endY), isStroked: true)) {
				this.control1X = control1X;
				this.control1Y = control1Y;
				this.control2X = control2X;
				this.control2Y = control2Y;
			}

			/// <summary>
			/// Example: controls (1,2) and (3,4) with end (5.5,6) give the prefix followed by 1,2
			/// 3,4 5.5,6. Invariant culture keeps the decimal point a dot in every locale, and the
			/// start point is not written.
			/// </summary>
			public override string ToString() {
				string text = base.Command;
				text = text + Convert.ToString(control1X, CultureInfo.InvariantCulture);
				text += ',';
				text += Convert.ToString(control1Y, CultureInfo.InvariantCulture);
				text += ' ';
				text = text + Convert.ToString(control2X, CultureInfo.InvariantCulture);
				text += ',';
				text = text + Convert.ToString(control2Y, CultureInfo.InvariantCulture);
				text += ' ';
				text = text + Convert.ToString(base.EndX, CultureInfo.InvariantCulture);
				text += ',';
				return text + Convert.ToString(base.EndY, CultureInfo.InvariantCulture);
			}

			public override void Offset(double dx, double dy) {
				base.Offset(dx, dy);
				control1X += dx;
				control1Y += dy;
				control2X += dx;
				control2Y += dy;
			}

			/// <summary>
			/// Returns true only when the base moved start, end and bounds and both control points
			/// also transformed. If the base fails, the control points are not touched.
			/// </summary>
			public override bool ApplyTransform(Transform transform) {
				if (!base.ApplyTransform(transform)) {
					return false;
				}

				short count = 0;
				Point transformed;
				if (transform.TryTransform(new Point(control1X, control1Y), out transformed)) {
					control1X = transformed.X;
					control1Y = transformed.Y;
					count++;
				}

				if (transform.TryTransform(new Point(control2X, control2Y), out transformed)) {
					control2X = transformed.X;
					control2Y = transformed.Y;
					count++;
				}

				return count == 2;
			}

			public override PathCommand Copy() {
				return new CubicBezierToSegment(base.Command, base.StartX, base.StartY, control1X, control1Y, control2X, control2Y, base.EndX, base.EndY);
			}
		}
	}
}
