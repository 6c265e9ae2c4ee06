/*
 * Exposes the label and property item that a value editor is bound to.
 */
using System.Windows.Controls;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    interface IPropertyValueEditor
    {
        PropertyGridLabel Label { get; }
        PropertyItem Property { get; }
    }
}
