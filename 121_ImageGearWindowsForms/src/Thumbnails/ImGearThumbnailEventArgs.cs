namespace ImageGear.Windows.Forms.Thumbnails
{
	using System;
	using ImageGear.Core;

	public delegate void ImGearThumbnailItemEventHandler(object sender, ImGearThumbnailItemEventArgs e);

	public delegate void ImGearThumbnailBeforeLoadEventHandler(object sender, ImGearThumbnailBeforeLoadEventArgs e);

	public delegate void ImGearThumbnailAfterLoadEventHandler(object sender, ImGearThumbnailAfterLoadEventArgs e);

	/// <summary>
	/// The item an ImGearThumbnailCtl event is about.
	/// </summary>
	public class ImGearThumbnailItemEventArgs : EventArgs
	{
		public readonly ImGearThumbnailItem Item;

		public ImGearThumbnailItemEventArgs(ImGearThumbnailItem item)
		{
			this.Item = item;
		}
	}

	/// <summary>
	/// The file selection (or page) and page index about to be loaded; Skip leaves it out.
	/// </summary>
	public class ImGearThumbnailBeforeLoadEventArgs : EventArgs
	{
		public readonly ImGearLoadingSelection Source;
		public readonly ImGearPage Page;
		public readonly int PageIndex;
		public bool Skip;

		public ImGearThumbnailBeforeLoadEventArgs(ImGearLoadingSelection source, ImGearPage page, int pageIndex, bool skip)
		{
			this.Source = source;
			this.Page = page;
			this.PageIndex = pageIndex;
			this.Skip = skip;
		}
	}

	/// <summary>
	/// The page just loaded; Skip keeps its item off the list.
	/// </summary>
	public class ImGearThumbnailAfterLoadEventArgs : EventArgs
	{
		public readonly ImGearPage Page;
		public bool Skip;

		public ImGearThumbnailAfterLoadEventArgs(ImGearPage page, bool skip)
		{
			this.Page = page;
			this.Skip = skip;
		}
	}
}
