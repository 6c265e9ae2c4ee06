using System;
using ImageGear.Core;

namespace ImageGear.ART
{
	/// <summary>
	/// Provides data for the point events of poly marks: the point added or changed and its mark.
	/// </summary>
	public class ImGearARTMarkPointEventArgs : ImGearARTMarkEventArgs
	{
		public ImGearARTMarkPointEventArgs(ImGearPoint point, ImGearARTMark mark)
			: base(mark)
		{
			Point = point;
		}

		public ImGearPoint Point { get; private set; }
	}
}
