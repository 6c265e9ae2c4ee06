using System;

namespace ImageGear.Display
{
	/// <summary>
	/// The range, page and position of one scroll bar; Horizontal and Vertical hold those of
	/// each scroll bar of a view.
	/// </summary>
	public class ImGearScrollInfo
	{
		public ImGearScrollComponentInfo Horizontal;

		public ImGearScrollComponentInfo Vertical;

		public int Min { get; set; }

		public int Max { get; set; }

		public int Page { get; set; }

		public int Pos { get; set; }
	}
}
