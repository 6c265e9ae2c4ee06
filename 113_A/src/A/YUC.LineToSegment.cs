/*
 * A straight step whose extent is the box spanned by its start and end. For example, start (5,2)
 * and end (1,8) give Left 1, Top 2, Right 5 and Bottom 8.
 */
using System;

namespace A {
	internal partial class YUC {
		private class LineToSegment : PathCommand {
			public override double Left {
				get {
					return Math.Min(base.StartX, base.EndX);
				}
			}

			public override double Top {
				get {
					return Math.Min(base.StartY, base.EndY);
				}
			}

			public override double Right {
				get {
					return Math.Max(base.StartX, base.EndX);
				}
			}

			public override double Bottom {
				get {
					return Math.Max(base.StartY, base.EndY);
				}
			}

			/// <summary>
			/// The relative flag only selects the stored prefix; the coordinates are kept as
			/// passed.
			/// </summary>
			public LineToSegment(double startX, double startY, double endX, double endY, bool relative) : base(relative ? WLD.B(8688) : WLD.B(3550), startX, startY, endX, endY) {
			}

			private LineToSegment(string command, double startX, double startY, double endX, double endY) : base(command, startX, startY, endX, endY) {
			}

			public override PathCommand Copy() {
				return new LineToSegment(base.Command, base.StartX, base.StartY, base.EndX, base.EndY);
			}
		}
	}
}
