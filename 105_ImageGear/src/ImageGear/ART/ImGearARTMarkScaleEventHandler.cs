using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTMarkScaleEventArgs.
	/// </summary>
	public delegate void ImGearARTMarkScaleEventHandler(object sender, ImGearARTMarkScaleEventArgs e);
}
