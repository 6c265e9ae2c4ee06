/*
 * A move step whose extent is its end point alone, so the start it was given (the previous current
 * point) never widens the path's box.
 */
namespace A {
	internal partial class YUC {
		private class MoveToSegment : PathCommand {
			public override double Left {
				get {
					return base.EndX;
				}
			}

			public override double Top {
				get {
					return base.EndY;
				}
			}

			public override double Right {
				get {
					return base.EndX;
				}
			}

			public override double Bottom {
				get {
					return base.EndY;
				}
			}

			public MoveToSegment(double startX, double startY, double endX, double endY, bool relative) : base(relative ? WLD.B(8664) : WLD.B(2434), startX, startY, endX, endY) {
			}

			/// <summary>
			/// Copy uses this so the copy keeps the stored prefix.
			/// </summary>
			private MoveToSegment(string command, double startX, double startY, double endX, double endY) : base(command, startX, startY, endX, endY) {
			}

			public override PathCommand Copy() {
				return new MoveToSegment(base.Command, base.StartX, base.StartY, base.EndX, base.EndY);
			}
		}
	}
}
