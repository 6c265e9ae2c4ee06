using System;
using System.Reflection;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
	/// <summary>
	/// One row of the mark property grid: 119's row, which this part's editors use under this
	/// namespace; only its error event is raised again with this part's event arguments.
	/// </summary>
	internal class PropertyItem : ImageGear.Windows.Controls.MarkPropertyGrid.PropertyItem
	{
		public PropertyItem(object instance, object value, PropertyInfo property, bool readOnly)
			: base(instance, value, property, readOnly)
		{
			base.ValueError += (sender, e) =>
			{
				if (ValueError != null)
				{
					ValueError(this, new ExceptionEventArgs(e.EventException));
				}
			};
		}

		public new event EventHandler<ExceptionEventArgs> ValueError;
	}
}
