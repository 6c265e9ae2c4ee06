using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// A display of a page; InternalUseOnly hands back the display object behind it.
	/// </summary>
	public interface IImGearPageDisplay
	{
		ImGearPage Page { get; set; }

		ImGearAnnotationPage ARTPage { get; set; }

		IImGearOrientation Orientation { get; }

		IImGearLayout Layout { get; }

		IImGearBackground Background { get; }

		object InternalUseOnly();

		// What the WPF page view (118) copies from its display to its magnifier.
		ImGearMultichannelLUT LUT { get; set; }

		IImGearResample Resampling { get; }

		IImGearAntiAlias AntiAliasing { get; }

		IImGearColorAntiAlias ColorAntiAliasing { get; }

		void UpdateScrollFrom(IImGearScrollableView view, ImGearScrollInfo scrollInfo);
	}
}
