using System;

namespace ImageGear.WPF
{
	/// <summary>
	/// This attribute specifies the description for open and save file dialogs
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class ImGearFilterAttribute : Attribute
	{
		private string m_Filter;

		private ImGearFilterAttribute()
		{
		}

        /// <summary>
        /// Initializes a new instance of the FilterAttribute class with the specified filter string.
        /// </summary>
        /// <param name="filter">A string that represents open and save file dialog filter.</param>
		public ImGearFilterAttribute(string filter)
		{
			m_Filter = filter;
		}
	}
}
