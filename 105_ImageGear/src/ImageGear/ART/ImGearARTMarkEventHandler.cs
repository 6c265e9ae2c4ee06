using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTMarkEventArgs.
	/// </summary>
	public delegate void ImGearARTMarkEventHandler(object sender, ImGearARTMarkEventArgs e);
}
