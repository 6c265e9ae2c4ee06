/*
 * Exposes the label and property item a value editor works on.
 */
namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	internal interface IPropertyValueEditor
	{
		PropertyGridLabel Label { get; }
		PropertyItem Property { get; }
	}
}
