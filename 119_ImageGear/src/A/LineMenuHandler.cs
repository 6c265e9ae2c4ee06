/*
 * Lets a context menu act on one line mark. Items bound to RH are compared with Width, SH with
 * StartHeadType, TH with EndHeadType and UH with Style. An item is checked when its parameter
 * equals the line's current value, and any other command falls to the base handler. Each setter
 * writes one property of the line and then calls owner.JF(true).
 */
using ImageGear.ART;
using ImageGear.Core;

namespace A {
	internal class LineMenuHandler : MarkMenuHandler {
		private ImGearARTLine line;
		public LineMenuHandler(LEF owner, ImGearARTLine line) : base(owner) {
			this.line = line;
		}
		protected override void UpdateMenuItemState(ref System.Windows.Controls.MenuItem menuItem) {
			if (object.ReferenceEquals(menuItem.Command, this.owner.RH)) {
				// Only a match sets IsChecked; a mismatch, or a negative result from SF, leaves
				// the item as it was.
				int num = this.owner.SF(menuItem.CommandParameter);
				if (num >= 0 && this.line.Width == num) {
					menuItem.IsChecked = true;
					return;
				}
			}
			else {
				// SH and TH both carry ImGearARTLineHeadType parameters, so the bound command
				// alone decides whether the start or the end head is compared.
				if (object.ReferenceEquals(menuItem.Command, this.owner.SH)) {
					if (menuItem.CommandParameter is ImGearARTLineHeadType) {
						ImGearARTLineHeadType imGearARTLineHeadType = (ImGearARTLineHeadType)menuItem.CommandParameter;
						if (this.line.StartHeadType == imGearARTLineHeadType) {
							menuItem.IsChecked = true;
							return;
						}
					}
				}
				else {
					if (object.ReferenceEquals(menuItem.Command, this.owner.TH)) {
						if (menuItem.CommandParameter is ImGearARTLineHeadType) {
							ImGearARTLineHeadType imGearARTLineHeadType2 = (ImGearARTLineHeadType)menuItem.CommandParameter;
							if (this.line.EndHeadType == imGearARTLineHeadType2) {
								menuItem.IsChecked = true;
								return;
							}
						}
					}
					else {
						if (object.ReferenceEquals(menuItem.Command, this.owner.UH)) {
							if (menuItem.CommandParameter is ImGearARTPenStyle) {
								ImGearARTPenStyle imGearARTPenStyle = (ImGearARTPenStyle)menuItem.CommandParameter;
								if (this.line.Style == imGearARTPenStyle) {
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
			}
		}
		public override void SetWidth(int width) {
			// Negative widths return early, leaving the line unchanged and JF uncalled.
			if (width < 0) {
				return;
			}
			this.line.Width = width;
			this.owner.JF(true);
		}
		public override void SetStartHeadType(ImGearARTLineHeadType headType) {
			this.line.StartHeadType = headType;
			this.owner.JF(true);
		}
		public override void SetEndHeadType(ImGearARTLineHeadType headType) {
			this.line.EndHeadType = headType;
			this.owner.JF(true);
		}
		public override void SetPenStyle(ImGearARTPenStyle style) {
			this.line.Style = style;
			this.owner.JF(true);
		}
		public override ImGearARTMark GetMark() {
			return this.line;
		}
	}
}
