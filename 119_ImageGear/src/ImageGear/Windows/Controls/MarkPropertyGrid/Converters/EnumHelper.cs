using System;
using System.Collections.Generic;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
	/// <summary>
	/// Lists and wraps enum values for the combo box editors.
	/// </summary>
	internal static class EnumHelper
	{
		public static List<EnumWrapper> GetValues(Type enumType)
		{
			List<EnumWrapper> values = new List<EnumWrapper>();
			foreach (object value in Enum.GetValues(enumType))
			{
				values.Add(new EnumWrapper { Name = value.ToString(), Value = value });
			}
			return values;
		}

		public static EnumWrapper GetValueWrapped(object value)
		{
			return value == null ? null : new EnumWrapper { Name = value.ToString(), Value = value };
		}
	}
}
