using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Provides data for the page's mark events: the mark added, removed, changed or selected.
	/// </summary>
	public class ImGearARTMarkEventArgs : EventArgs
	{
		public ImGearARTMarkEventArgs(ImGearARTMark mark)
		{
			Mark = mark;
		}

		public ImGearARTMark Mark { get; private set; }
	}
}
