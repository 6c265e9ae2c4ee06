using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTMarkMoveEventArgs.
	/// </summary>
	public delegate void ImGearARTMarkMoveEventHandler(object sender, ImGearARTMarkMoveEventArgs e);
}
