using System;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	/// <summary>
	/// Picks the value editor of a property grid row. A property whose type has no editor here
	/// gets none, and the grid shows no row for it.
	/// </summary>
	internal static class EditorService
	{
		public static ValueEditorBase GetEditor(PropertyItem propertyItem, PropertyGridLabel label)
		{
			if (propertyItem == null)
			{
				throw new ArgumentNullException("propertyItem");
			}

			EditorAttribute attribute = propertyItem.GetAttribute<EditorAttribute>();
			if (attribute != null && Type.GetType(attribute.EditorTypeName) == typeof(FileNameEditor))
			{
				return new FileNameEditor(label, propertyItem);
			}

			Type propertyType = propertyItem.PropertyType;
			if (propertyType == typeof(ImGearARTMeasurementUnit))
			{
				return new MeasurementUnitValueEditor(label, propertyItem);
			}
			if (propertyType.IsEnum)
			{
				return new EnumValueEditor(label, propertyItem);
			}
			if (propertyType == typeof(int))
			{
				return new NumericSliderEditor(label, propertyItem);
			}
			if (propertyType == typeof(float) || propertyType == typeof(double))
			{
				return new FloatSliderEditor(label, propertyItem);
			}
			return null;
		}
	}
}
