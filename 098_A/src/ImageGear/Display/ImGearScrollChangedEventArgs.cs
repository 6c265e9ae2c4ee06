using System;

namespace ImageGear.Display
{
	public delegate void ImGearScrollChangedEventHandler(object sender, ImGearScrollChangedEventArgs e);

	/// <summary>
	/// A change a page display asks its view to make on one scroll bar: enable it, show it, or
	/// take new scroll information.
	/// </summary>
	public class ImGearScrollChangedEventArgs : EventArgs
	{
		public ImGearScrollChangedEventArgs(ImGearScrollChangeType changeType, ImGearScrollBarType scrollBarType, ImGearScrollInfo scrollInformation, bool state, bool redraw)
		{
			ScrollChangeType = changeType;
			ScrollBarType = scrollBarType;
			ScrollInformation = scrollInformation;
			IsEnabled = state;
			IsVisible = state;
			Redraw = redraw;
		}

		public ImGearScrollChangeType ScrollChangeType { get; private set; }

		public ImGearScrollBarType ScrollBarType { get; private set; }

		public ImGearScrollInfo ScrollInformation { get; private set; }

		public bool IsEnabled { get; private set; }

		public bool IsVisible { get; private set; }

		public bool Redraw { get; private set; }
	}
}
