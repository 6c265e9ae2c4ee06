/*
 * A combo-box editor whose items are the values EnumHelper.GetValues returns for the edited
 * property's type, loaded when InitializeCombo runs.
 */
using System.Windows.Controls;
using ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	internal class EnumValueEditor : ComboBoxEditorBase
	{
		public EnumValueEditor(PropertyGridLabel label, PropertyItem property)
			: base(label, property)
		{ }


		public override void InitializeCombo()
		{
			LoadItems(EnumHelper.GetValues(Property.PropertyType));
		}
	}
}
