using System;

namespace ImageGear.Display
{
	/// <summary>
	/// The range, page, position and mode of one scroll bar of a view.
	/// </summary>
	public struct ImGearScrollComponentInfo
	{
		public int Min { get; set; }

		public int Max { get; set; }

		public int Page { get; set; }

		public int Pos { get; set; }

		public ImGearScrollBarModes Mode { get; set; }
	}
}
