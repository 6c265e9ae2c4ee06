/*
 * Lets a context menu act on one image mark. Items bound to WH are checked when their
 * ImGearOrientationModes parameter equals the image's Orientation, and items bound to XH when
 * their ImGearFitModes parameter equals its FitMode. Any other command goes to the base handler.
 * SetOrientation and SetFitMode write the value onto the image and then call owner.JF(true).
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;

namespace A {
	internal class ImageMenuHandler : MarkMenuHandler {
		private ImGearARTImage image;
		public ImageMenuHandler(LEF owner, ImGearARTImage image) : base(owner) {
			this.image = image;
		}
		protected override void UpdateMenuItemState(ref System.Windows.Controls.MenuItem menuItem) {
			if (object.ReferenceEquals(menuItem.Command, this.owner.WH)) {
				// A parameter of another type, null included, fails the is test and leaves
				// IsChecked unchanged.
				if (menuItem.CommandParameter is ImGearOrientationModes) {
					ImGearOrientationModes imGearOrientationModes = (ImGearOrientationModes)menuItem.CommandParameter;
					if (this.image.Orientation == imGearOrientationModes) {
						menuItem.IsChecked = true;
						return;
					}
				}
			}
			else {
				if (object.ReferenceEquals(menuItem.Command, this.owner.XH)) {
					if (menuItem.CommandParameter is ImGearFitModes) {
						ImGearFitModes imGearFitModes = (ImGearFitModes)menuItem.CommandParameter;
						if (this.image.FitMode == imGearFitModes) {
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
		public override void SetOrientation(ImGearOrientationModes orientation) {
			this.image.Orientation = orientation;
			this.owner.JF(true);
		}
		public override void SetFitMode(ImGearFitModes fitMode) {
			this.image.FitMode = fitMode;
			this.owner.JF(true);
		}
		public override ImGearARTMark GetMark() {
			return this.image;
		}
	}
}
