namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// An item of a thumbnail list that stands for a page by its caption and page number only;
    /// the list shows its caption.
    /// </summary>
    public class ImGearThumbnailPageExtension
    {
        public string Caption { get; set; }

        public int PageNumber { get; set; }
    }
}
