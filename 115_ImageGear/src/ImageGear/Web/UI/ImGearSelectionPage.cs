namespace ImageGear.Web.UI
{
    /// <summary>A selected page of the thumbnail list: its document and page number.</summary>
    public class ImGearSelectionPage
    {
        public string DocumentIdentifier { get; set; }

        public int PageNumber { get; set; }
    }
}
