using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTMarkRotateEventArgs.
	/// </summary>
	public delegate void ImGearARTMarkRotateEventHandler(object sender, ImGearARTMarkRotateEventArgs e);
}
