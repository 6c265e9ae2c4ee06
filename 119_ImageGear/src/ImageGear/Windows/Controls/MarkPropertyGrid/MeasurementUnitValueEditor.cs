/*
 * Combo-box editor that lists measurement units, adding each ImGearARTMeasurementUnit from the
 * Values of an A.MeasurementUnitNames instance in the order that collection yields them.
 */
using ImageGear.ART;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    internal class MeasurementUnitValueEditor : ComboBoxEditorBase
    {
        public MeasurementUnitValueEditor(PropertyGridLabel label, PropertyItem property) : base(label, property) { }

        public override void InitializeCombo()
        {
            A.MeasurementUnitNames units = new A.MeasurementUnitNames();
            foreach (ImGearARTMeasurementUnit item in units.Values)
            {
                int num = this.cbo.Items.Add(item);
            }
        }
    }
}
