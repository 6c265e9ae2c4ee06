/*
 * A property grid value editor that fills its combo box with every measurement unit from a freshly
 * built MeasurementUnitCollection, in the order of its Values.
 */
using System.Windows;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	internal class MeasurementUnitValueEditor : ComboBoxEditorBase
	{
		public MeasurementUnitValueEditor(PropertyGridLabel label, PropertyItem property)
			: base(label, property)
		{

		}

		public override void InitializeCombo()
		{
			MeasurementUnitCollection _measurementUnits = new MeasurementUnitCollection();
			foreach(ImGearARTMeasurementUnit unit in _measurementUnits.Values)
			{
				cbo.Items.Add(unit);
			}
		}
	}
}
