namespace ImageGear.Web.UI
{
    /// <summary>A page selected in the thumbnail list.</summary>
    public class ImGearSelectionPage
    {
        public string DocumentIdentifier;
        public int PageNumber;
    }
}
