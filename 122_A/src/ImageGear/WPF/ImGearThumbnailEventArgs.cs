namespace ImageGear.WPF
{
	using System.Windows;
	using ImageGear.Core;
	using ImageGear.Windows.Forms;

	public delegate void ImGearThumbnailItemEventHandler(object sender, ImGearThumbnailItemEventArgs e);

	public delegate void ImGearThumbnailBeforeLoadEventHandler(object sender, ImGearThumbnailBeforeLoadEventArgs e);

	public delegate void ImGearThumbnailAfterLoadEventHandler(object sender, ImGearThumbnailAfterLoadEventArgs e);

	/// <summary>
	/// The item a routed ImGearThumbnailCtl event is about.
	/// </summary>
	public class ImGearThumbnailItemEventArgs : RoutedEventArgs
	{
		public readonly ImGearThumbnailItem Item;

		public ImGearThumbnailItemEventArgs(RoutedEvent routedEvent, ImGearThumbnailItem item) : base(routedEvent)
		{
			this.Item = item;
		}
	}

	/// <summary>
	/// The file selection (or page) and page index about to be loaded; Skip leaves it out.
	/// </summary>
	public class ImGearThumbnailBeforeLoadEventArgs : RoutedEventArgs
	{
		public readonly ImGearLoadingSelection Source;
		public readonly ImGearPage Page;
		public readonly int PageIndex;
		public bool Skip;

		public ImGearThumbnailBeforeLoadEventArgs(RoutedEvent routedEvent, ImGearLoadingSelection source, ImGearPage page, int pageIndex, bool skip) : base(routedEvent)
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
	public class ImGearThumbnailAfterLoadEventArgs : RoutedEventArgs
	{
		public readonly ImGearPage Page;
		public bool Skip;

		public ImGearThumbnailAfterLoadEventArgs(RoutedEvent routedEvent, ImGearPage page, bool skip) : base(routedEvent)
		{
			this.Page = page;
			this.Skip = skip;
		}
	}
}
