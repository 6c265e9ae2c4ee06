using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTMarkFlipEventArgs.
	/// </summary>
	public delegate void ImGearARTMarkFlipEventHandler(object sender, ImGearARTMarkFlipEventArgs e);
}
