/*
 * Lets a context menu act on one curve mark. Menu items bound to RH or UH are checked when their
 * parameter matches the curve's width or pen style, and other commands go to the base handler. The
 * setters write onto the curve and then call owner.JF(true).
 */
using ImageGear.ART;
using System.Windows.Controls;

namespace A {
	internal class CurveMenuHandler : MarkMenuHandler {
		private ImGearARTCurve curve;
		public CurveMenuHandler(LEF owner, ImGearARTCurve curve) : base(owner) {
			this.curve = curve;
		}
		protected override void UpdateMenuItemState(ref MenuItem menuItem) {
			if (object.ReferenceEquals(menuItem.Command, this.owner.RH)) {
				int num = this.owner.SF(menuItem.CommandParameter);
				if (num >= 0 && this.curve.Width == num) {
					menuItem.IsChecked = true;
					return;
				}
			}
			else {
				if (object.ReferenceEquals(menuItem.Command, this.owner.UH)) {
					if (menuItem.CommandParameter is ImGearARTPenStyle) {
						ImGearARTPenStyle imGearARTPenStyle = (ImGearARTPenStyle)menuItem.CommandParameter;
						if (this.curve.Style == imGearARTPenStyle) {
							menuItem.IsChecked = true;
							return;
						}
					}
				}
				else {
					base.UpdateMenuItemState(ref menuItem);
				}
			}
		}
		public override void SetWidth(int width) {
			// Negative widths are dropped without touching the curve or calling JF.
			if (width < 0) {
				return;
			}
			this.curve.Width = width;
			this.owner.JF(true);
		}
		public override void SetPenStyle(ImGearARTPenStyle style) {
			this.curve.Style = style;
			this.owner.JF(true);
		}
		public override ImGearARTMark GetMark() {
			return this.curve;
		}
	}
}
