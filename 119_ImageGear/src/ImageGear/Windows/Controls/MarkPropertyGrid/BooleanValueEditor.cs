/*
 * Property-grid editor offering a drop-down of the two values true and false, loaded through the
 * combo-box base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    class BooleanValueEditor : ComboBoxEditorBase
    {

        public BooleanValueEditor(PropertyGridLabel label, PropertyItem property)
            : base(label, property)
        { }

        public override void InitializeCombo()
        {
            LoadItems(new object[] { true, false });
        }
    }
}
