/*
 * Fills the combo box with the values of the edited property's enum type, as returned by
 * EnumHelper.GetValues.
 */
namespace ImageGear.Windows.Controls.MarkPropertyGrid {
	internal class EnumValueEditor : ComboBoxEditorBase {
		public EnumValueEditor(PropertyGridLabel label, PropertyItem property) : base(label, property) {
		}

		public override void InitializeCombo() {
			this.LoadItems(ImageGear.Windows.Controls.MarkPropertyGrid.Converters.EnumHelper.GetValues(base.Property.PropertyType));
		}
	}
}
