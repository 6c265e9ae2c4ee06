namespace ImageGear.Windows.Forms
{
	using System.IO;
	using System.Windows.Forms;
	using ImageGear.Core;
	using ImageGear.Formats;

	/// <summary>
	/// A step around a page load: it tells which streams it handles, asks its questions before
	/// the load, checks the loaded page, and undoes what it set.
	/// </summary>
	internal interface IIGLoadingAdjuster
	{
		bool IsSuitable(Stream pageStore, ImGearLoadOptions options);

		void Configure(Stream pageStore);

		DialogResult PreLoadRun(IWin32Window owner);

		DialogResult PostLoadRun(IWin32Window owner, ImGearPage page);

		void Cleanup();
	}

	/// <summary>
	/// How a camera raw image is loaded: processed as usual, with white balance and tone to
	/// adjust by hand, or unprocessed.
	/// </summary>
	internal enum IGRawImageLoadingModes
	{
		Regular,
		Adjust,
		Raw
	}

	/// <summary>
	/// Asks how a camera raw image is loaded. The camera raw filter's first control parameter
	/// turns its processing on, the next ones its white balance and tone; Adjust shows them to
	/// edit. The values are put back after the load.
	/// </summary>
	internal class IGRawImageAdjuster : IIGLoadingAdjuster
	{
		private IImGearFormat filter;
		private object[] savedValues;

		public bool IsSuitable(Stream pageStore, ImGearLoadOptions options)
		{
			long position = pageStore.Position;
			IImGearFormat format = ImGearFileFormats.Detect(pageStore);
			pageStore.Position = position;
			return format != null && format.ID == ImGearFormats.CameraRaw && format.Parameters != null && format.Parameters.Count > 0;
		}

		public void Configure(Stream pageStore)
		{
			long position = pageStore.Position;
			filter = ImGearFileFormats.Detect(pageStore);
			pageStore.Position = position;
			savedValues = new object[filter.Parameters.Count];
			for (int i = 0; i < savedValues.Length; i++)
				savedValues[i] = filter.Parameters[i].Value;
		}

		public DialogResult PreLoadRun(IWin32Window owner)
		{
			using (IGRawImageLoadingModesBox box = new IGRawImageLoadingModesBox(IGRawImageLoadingModes.Regular))
			{
				DialogResult result = box.ShowDialog(owner);
				if (DialogResult.OK != result)
					return result;
				filter.Parameters[0].Value = box.Choice != IGRawImageLoadingModes.Raw;
				if (box.Choice == IGRawImageLoadingModes.Adjust)
				{
					using (IGControlParamsBox paramsBox = new IGControlParamsBox(ImGearFormats.CameraRaw))
					{
						paramsBox.ShowDialog(owner);
					}
				}
				return result;
			}
		}

		public DialogResult PostLoadRun(IWin32Window owner, ImGearPage page)
		{
			return page == null ? DialogResult.Cancel : DialogResult.OK;
		}

		public void Cleanup()
		{
			if (filter == null)
				return;
			for (int i = 0; i < savedValues.Length; i++)
				filter.Parameters[i].Value = savedValues[i];
			filter = null;
		}
	} // class IGRawImageAdjuster
} // namespace ImageGear.Windows.Forms
