using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Handles the events that carry an ImGearARTPropertyChangedEventArgs.
	/// </summary>
	public delegate void ARTPropertyChangedEventHandler(object sender, ImGearARTPropertyChangedEventArgs e);
}
