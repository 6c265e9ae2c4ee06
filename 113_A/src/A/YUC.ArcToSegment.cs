using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace A {
	internal partial class YUC {
		private partial class ArcToSegment : CurveSegment {
			private double radiusX;
			private double radiusY;
			private double rotationAngle;
			private bool isLargeArc;
			private bool sweepFlag;
			/// <summary>
			/// A set sweep flag maps to clockwise in WPF. This decides which way the arc
			/// bounds are measured, so it must stay matched with the flag written by ToString.
			/// </summary>
			private ArcToSegment(string command, double startX, double startY, double radiusX, double radiusY, double rotationAngle, bool isLargeArc, bool sweepFlag, double endX, double endY) : base(command, startX, startY, endX, endY, new ArcSegment(new Point(endX, endY), new Size(radiusX, radiusY), rotationAngle, isLargeArc, sweepFlag ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, isStroked: true)) {
				this.radiusX = radiusX;
				this.radiusY = radiusY;
				this.rotationAngle = rotationAngle;
				this.isLargeArc = isLargeArc;
				this.sweepFlag = sweepFlag;
			}

			public override string ToString() {
				string text = base.Command;
				text = text + Convert.ToString(radiusX, CultureInfo.InvariantCulture);
				text += ',';
				text += Convert.ToString(radiusY, CultureInfo.InvariantCulture);
				text += ' ';
				text = text + Convert.ToString(rotationAngle, CultureInfo.InvariantCulture);
				text += ' ';
				// Flags are written as 1 or 0, never as true or false.
				text += (isLargeArc ? '1' : '0');
				text += ',';
				text += (sweepFlag ? '1' : '0');
				text += ' ';
				text = text + Convert.ToString(base.EndX, CultureInfo.InvariantCulture);
				text += ',';
				return text + Convert.ToString(base.EndY, CultureInfo.InvariantCulture);
			}

			/// <summary>
			/// Only a pure rotation or scale also updates the arc's angle or radii. Any other
			/// transform moves the end points and the cached box but leaves the radii and angle
			/// unchanged.
			/// </summary>
			public override bool ApplyTransform(Transform transform) {
				if (!base.ApplyTransform(transform)) {
					return false;
				}

				RotateTransform rotateTransform = transform as RotateTransform;
				if (rotateTransform != null) {
					rotationAngle += rotateTransform.Angle;
				}
				else {
					ScaleTransform scaleTransform = transform as ScaleTransform;
					if (scaleTransform != null) {
						// Example: radii 10,5 scaled by 2,3 become 20,15. No radius is changed by
						// a rotation.
						radiusX *= scaleTransform.ScaleX;
						radiusY *= scaleTransform.ScaleY;
					}
				}

				return true;
			}

			public override PathCommand Copy() {
				return new ArcToSegment(base.Command, base.StartX, base.StartY, radiusX, radiusY, rotationAngle, isLargeArc, sweepFlag, base.EndX, base.EndY);
			}
		}
	}
}
