using System;

namespace ImageGear.Display
{
	/// <summary>
	/// How the page display fits a page into its device rectangle.
	/// </summary>
	public enum ImGearFitModes
	{
		ActualSize,
		FIT_TO_WINDOW,
		FIT_TO_WIDTH,
		FIT_TO_HEIGHT,
		// The name the WPF display's export fits the page to its canvas by.
		AlwaysFit = FIT_TO_WINDOW,
		// The name the WPF popup-text renderer fits its icon by.
		igfmFitToViewIfSmaller = FIT_TO_WINDOW,
		// The names the WPF page view (118) uses: no fit keeps the actual size, overage fits the
		// width, shortage the height.
		ImGearNone = ActualSize,
		NoFit = ActualSize,
		ImGearBestFit = FIT_TO_WINDOW,
		IG_FIT_ALLREGION = FIT_TO_WINDOW,
		ImGearFitToOverage = FIT_TO_WIDTH,
		ImGearFitToShortage = FIT_TO_HEIGHT
	}
}
