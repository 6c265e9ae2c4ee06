/*
 * Event data that carries one ImGearARTMark, which internal code can replace through its setter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	internal class CreateMarkEventArgs : EventArgs
	{
		internal ImGearARTMark Mark { get; set; }

		internal CreateMarkEventArgs(ImGearARTMark mark)
		{
			Mark = mark;
		}
	}
}
