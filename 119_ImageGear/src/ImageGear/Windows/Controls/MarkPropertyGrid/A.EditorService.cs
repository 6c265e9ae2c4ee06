/*
 * Picks the value editor for a property in the mark property grid. An EditorAttribute naming
 * FileNameEditor wins. Otherwise the editor is chosen from the property's name and then its type,
 * retrying with each base type while no editor has been found.
 */
using ImageGear.Windows.Controls.MarkPropertyGrid;
using System;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
	internal static class EditorService {
		public static ValueEditorBase GetEditor(PropertyItem propertyItem, PropertyGridLabel label) {
			if (propertyItem == null) {
				throw new ArgumentNullException(A.JGF.B(1498));
			}

			EditorAttribute attribute = propertyItem.GetAttribute<EditorAttribute>();
			if (attribute != null) {
				// Type.GetType returns null for a name it cannot resolve, and any resolved type
				// other than FileNameEditor is ignored, so both cases fall through to the
				// type-based choice.
				Type editorType = Type.GetType(attribute.EditorTypeName);
				if (editorType != null) {
					if (editorType == typeof(FileNameEditor)) {
						return new FileNameEditor(label, propertyItem);
					}
				}
			}

			Type propertyType = propertyItem.PropertyType;
			ValueEditorBase editorBase = GetEditor(propertyType, label, propertyItem);
			while (editorBase == null && propertyType.BaseType != null) {
				propertyType = propertyType.BaseType;

				editorBase = GetEditor(propertyType, label, propertyItem);
			}
			return editorBase;
		}

		public static ValueEditorBase GetEditor(Type propertyType, PropertyGridLabel label, PropertyItem property) {
			// The name test runs before any type test, so these two properties get
			// MeasurementUnitValueEditor whatever their type.
			if (property.Name == A.JGF.B(1523) || property.Name == A.JGF.B(1556)) {
				return new MeasurementUnitValueEditor(label, property);
			}

			if (typeof(System.Windows.Media.Color).IsAssignableFrom(propertyType)) {
				return new ColorEditor(label, property);
			}
			if (typeof(bool).IsAssignableFrom(propertyType)) {
				return new BooleanValueEditor(label, property);
			}
			if (typeof(Enum).IsAssignableFrom(propertyType)) {
				return new EnumValueEditor(label, property);
			}
			if (typeof(int).IsAssignableFrom(propertyType)) {
				return new NumericSliderEditor(label, property);
			}
			if (typeof(string).IsAssignableFrom(propertyType)) {
				return new StringValueEditor(label, property);
			}
			if (typeof(float).IsAssignableFrom(propertyType)) {
				return new FloatSliderEditor(label, property);
			}
			if (typeof(double).IsAssignableFrom(propertyType)) {
				return new FloatSliderEditor(label, property);
			}
			// Order matters: value types not caught above, such as long, fall to a
			// StringValueEditor, as do reference types through the final return.
			if (typeof(ValueType).IsAssignableFrom(propertyType)) {
				return new StringValueEditor(label, property);
			}
			return new StringValueEditor(label, property);
		}
	}
}
