/*
 * Abstract base of every path step. It holds the start point, the end point and the command
 * prefix, writes the prefix plus the end as text, and moves both points through Offset or a WPF
 * Transform. Subclasses supply their extent through Left, Top, Right and Bottom, and a Copy that
 * also serves ICloneable. The point setters are private, so only the constructor, Offset and
 * ApplyTransform change the points.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace A {
	internal partial class YUC {
		private abstract class PathCommand : ICloneable {
			private double startX;
			private double startY;
			private double endX;
			private double endY;
			private string command;
			public abstract double Left { get; }
			public abstract double Top { get; }
			public abstract double Right { get; }
			public abstract double Bottom { get; }
			protected PathCommand(string command, double startX, double startY, double endX, double endY) {
				Command = command;
				StartX = startX;
				StartY = startY;
				EndX = endX;
				EndY = endY;
			}

			public double StartX {
				get => startX;
				private set => startX = value;
			}

			public double StartY {
				get => startY;
				private set => startY = value;
			}

			public double EndX {
				get => endX;
				private set => endX = value;
			}

			public double EndY {
				get => endY;
				private set => endY = value;
			}

			protected string Command {
				get => command;
				private set => command = value;
			}

			/// <summary>
			/// Example: end (3.5,-2) yields the prefix directly followed by 3.5,-2, with no
			/// separator in between.
			/// </summary>
			public override string ToString() {
				string text = Command;
				text += Convert.ToString(EndX, CultureInfo.InvariantCulture);
				text += ',';
				return text + Convert.ToString(EndY, CultureInfo.InvariantCulture);
			}

			public virtual void Offset(double dx, double dy) {
				StartX += dx;
				StartY += dy;
				EndX += dx;
				EndY += dy;
			}

			/// <summary>
			/// A null transform returns false and changes nothing. Otherwise each point that
			/// transforms is updated, and true is returned only if both did.
			/// </summary>
			public virtual bool ApplyTransform(Transform transform) {
				if (transform == null) {
					return false;
				}

				short count = 0;
				Point transformed;
				if (transform.TryTransform(new Point(StartX, StartY), out transformed)) {
					StartX = transformed.X;
					StartY = transformed.Y;
					count++;
				}

				if (transform.TryTransform(new Point(EndX, EndY), out transformed)) {
					EndX = transformed.X;
					EndY = transformed.Y;
					count++;
				}

				return count == 2;
			}

			public abstract PathCommand Copy();

			object ICloneable.Clone() {
				return Copy();
			}
		}
	}
}
