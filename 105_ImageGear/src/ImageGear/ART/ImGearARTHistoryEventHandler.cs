using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTHistoryEventArgs.
	/// </summary>
	public delegate void ImGearARTHistoryEventHandler(object sender, ImGearARTHistoryEventArgs e);
}
