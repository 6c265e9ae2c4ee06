/*
 * Keeps the PageView's menu check marks in step with the current display settings, and lazily
 * creates the page display objects that annotation support needs. Menu items are matched by their
 * command, and the availability check runs the setup at most once, caching whether it succeeded.
 */
namespace ImageGear.Windows.Controls
{
	using System.Windows.Controls;
	using ImageGear.Display;
	using ImageGear.ART;

	/// <summary>
	/// <para>Represents the Page View control to display pages converted to images and/or manage annotations.</para>
	/// </summary>
	public partial class PageView : Control
		, IImGearScrollableView
		, IImGearCommandManager
	{
		/// <summary>
		/// This method itself only ever sets IsChecked to true; the zoom and fit-mode branches
		/// leave an item that does not match as it was.
		/// </summary>
		internal void SetMenuItemState(ref MenuItem item)
		{
			if (item.Command == SetAntialiasCommand)
			{
				PF(ref item);
				if (Display.AntiAliasing.Method == ImGearAliasModes.UseAntialiasing
					|| Display.ColorAntiAliasing.Method == ImGearColorAliasModes.UseOptimalColorWithAntialiasing)
				{
					item.IsChecked = true;
				}
			}
			else if (item.Command == SetResampleCommand)
			{
				PF(ref item);
				if (Display.Resampling.Method == ImGearResampleModes.UseResampling)
				{
					item.IsChecked = true;
				}
			}
			else if (item.Command == ZoomCommand)
			{
				int zoom = SF(item.CommandParameter);

				if (zoom > 0)
				{
					ImGearZoomInfo zInfo = Display.GetZoomInfo(this);
					int zoomValue = zoom;

					// Adding 0.5 before the int cast rounds the zoom percentage: a horizontal
					// value of 1.254 gives 125.9, which truncates to 125 and checks the 125 item;
					// a zoom that is not fixed never matches.
					if (zInfo.Horizontal.Fixed && ((int)(zInfo.Horizontal.Value * 100.0 + 0.5) == zoomValue))
					{
						item.IsChecked = true;
					}
				}
			}
			else if (item.Command == SetFitModeCommand)
			{
				if (item.CommandParameter is ImGearFitModes)
				{
					ImGearFitModes fitMode = (ImGearFitModes)item.CommandParameter;
					ImGearZoomInfo zInfo = Display.GetZoomInfo(this);
					// A fit mode is checked only while horizontal zoom is not fixed, so a zoom
					// item and a fit-mode item are never both checked.
					if (!zInfo.Horizontal.Fixed)
					{
						if (Display.Layout.FitMode == fitMode)
						{
							item.IsChecked = true;
						}
					}
				}
			}
			else if(item.Command == SetImageGearScalingCommand)
			{
				PF(ref item);
				if(ImageScaleSettings is ImGearNativeDisplayScaleSettings)
				{
					item.IsChecked =true;
				}
			}
			else if (item.Command == SetWPFScalingCommand)
			{
				PF(ref item);
				if (ImageScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					item.IsChecked = true;
				}
			}
		}

		private void InitializeDisplay()
		{
			L = new global::A.VDF(this);
			M = new global::A.KEF(L);

			J = new ImGearPresentationPageDisplay();
			J.ARTPage = new ImGearARTPage();
		}

		/// <summary>
		/// Determines whether annotations are available for PageView widget.
		/// </summary>
		public bool AnnotationsAreAvailable()
		{
			// An exception from setup is swallowed and recorded as unavailable; because the
			// attempt is marked done either way, a failed setup is not retried and later calls
			// return the cached result.
			if (!O)
			{
				try
				{
					InitializeDisplay();
					N = true;
				}
				catch
				{
					N = false;
				}
				O = true;
			}
			return N;
		}
	}
}
