namespace ImageGear.Windows.Forms.Thumbnails
{
	/// <summary>
	/// How ImGearThumbnailCtl orders its items: not at all, by title, or by the SortComparer.
	/// </summary>
	public enum ImGearSortOptions
	{
		None,
		TitleAscending,
		TitleDescending,
		UserSort
	}

	/// <summary>
	/// Whether items can be dragged out of ImGearThumbnailCtl, dropped on it, both or neither.
	/// </summary>
	public enum ImGearDragDropOptions
	{
		None,
		Drag,
		Drop,
		Both
	}

	/// <summary>
	/// What a change of the control's settings asks its items to redraw.
	/// </summary>
	internal enum ItemUpdateOptions
	{
		LayoutOnly,
		ColorsOnly
	}

	/// <summary>
	/// The thumbnail list of a document's or a folder's pages.
	/// </summary>
	public interface IImGearThumbnailCtl
	{
		int Count { get; }

		ImGearThumbnailItem Item(int index);

		void PageAppend(ImageGear.Core.ImGearPage pageToAppend, string name);

		void DocumentAppend(ImageGear.Core.ImGearDocument documentToAppend, string name);

		void FileAppend(ImGearLoadingSelection loadSelection);

		void DirectoryAppend(string directory, string filters);

		void DeleteItem(ImGearThumbnailItem item);

		void DeleteAllItems();
	}

	/// <summary>
	/// The scrolling panel the items of ImGearThumbnailCtl lie on; it tells whether its vertical
	/// scroll bar is shown.
	/// </summary>
	internal class ThumbPanel : System.Windows.Forms.Panel
	{
		public ThumbPanel()
		{
			this.DoubleBuffered = true;
		}

		public new bool VScroll
		{
			get { return base.VScroll; }
		}
	}
}
