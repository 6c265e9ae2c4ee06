using System;

namespace ImageGear.Display
{
	/// <summary>
	/// The direction of a coordinate conversion between image and device space.
	/// </summary>
	public enum ImGearCoordConvModes
	{
		IMAGE_TO_DEVICE,
		DEVICE_TO_IMAGE,
		IMAGE_TO_CLIENT,
		CLIENT_TO_IMAGE,
		PageToDisplay,
		DisplayToPage,
		PageToControl,
		CoordToPixMap = IMAGE_TO_DEVICE,
		CoordFromPixMap = DEVICE_TO_IMAGE,
		ImageToDevice = IMAGE_TO_DEVICE,
		DeviceToImage = DEVICE_TO_IMAGE,
		// The names the WPF page view (118) uses: its display is the device.
		ImageToDisplay = IMAGE_TO_DEVICE,
		DisplayToImage = DEVICE_TO_IMAGE
	}
}
