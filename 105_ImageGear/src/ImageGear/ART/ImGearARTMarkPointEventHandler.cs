using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTMarkPointEventArgs.
	/// </summary>
	public delegate void ImGearARTMarkPointEventHandler(object sender, ImGearARTMarkPointEventArgs e);
}
