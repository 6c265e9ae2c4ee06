/*
 * Lets a context menu act on one ellipse mark, whose width and pen style live on an optional
 * Border. Items bound to RH or UH are checked against that border, and other commands go to the
 * base handler. When no border exists, the setters create one with RGB 0,0,0, then write to it and
 * call owner.JF(true).
 */
using ImageGear.ART;
using ImageGear.Core;
using System.Windows.Controls;

namespace A {
	internal class EllipseMenuHandler : MarkMenuHandler {
		private ImGearARTEllipse ellipse;
		public EllipseMenuHandler(LEF owner, ImGearARTEllipse ellipse) : base(owner) {
			this.ellipse = ellipse;
		}
		protected override void UpdateMenuItemState(ref MenuItem menuItem) {
			if (object.ReferenceEquals(menuItem.Command, this.owner.RH)) {
				int num = this.owner.SF(menuItem.CommandParameter);
				if (num >= 0) {
					if (this.ellipse.Border != null) {
						if (this.ellipse.Border.Width == num) {
							menuItem.IsChecked = true;
							return;
						}
					}
					else {
						if (num == 0) {
							menuItem.IsChecked = true;
							return;
						}
					}
				}
			}
			else {
				if (object.ReferenceEquals(menuItem.Command, this.owner.UH)) {
					if (menuItem.CommandParameter is ImGearARTPenStyle) {
						ImGearARTPenStyle imGearARTPenStyle = (ImGearARTPenStyle)menuItem.CommandParameter;
						if (this.ellipse.Border != null && this.ellipse.Border.Style == imGearARTPenStyle) {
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
			if (width < 0) {
				return;
			}
			if (this.ellipse.Border == null) {
				this.ellipse.Border = new ImGearARTBorder(new ImGearRGBQuad(0,0, 0), 0);
			}
			this.ellipse.Border.Width = width;
			this.owner.JF(true);
		}
		public override void SetPenStyle(ImGearARTPenStyle style) {
			if (this.ellipse.Border == null) {
				// Here the new border gets width 1, not the 0 that SetWidth uses, so a style
				// chosen first comes with a nonzero width.
				this.ellipse.Border = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0), 1);
			}
			this.ellipse.Border.Style = style;
			this.owner.JF(true);
		}
		public override ImGearARTMark GetMark() {
			return this.ellipse;
		}
	}
}
