namespace ImageGear.Windows.Forms
{
	using ImageGear.Formats;

	/// <summary>
	/// A file chosen to load pages from, with the format it is read in.
	/// </summary>
	public class ImGearLoadingSelection
	{
		public readonly ImGearFile File;
		public readonly ImGearFormats Format;

		public ImGearLoadingSelection(ImGearFile file, ImGearFormats format)
		{
			this.File = file;
			this.Format = format;
		}
	}

	/// <summary>
	/// A loading selection that also names the page chosen in the file.
	/// </summary>
	public class ImGearLoadingSelectionEx : ImGearLoadingSelection
	{
		public readonly int PageIndex;

		public ImGearLoadingSelectionEx(ImGearFile file, ImGearFormats format, int pageIndex)
			: base(file, format)
		{
			this.PageIndex = pageIndex;
		}
	}
}
