namespace ImageGear.Web.UI
{
    /// <summary>One item bound to the thumbnail list: its document, page and captions.</summary>
    public class WidthHeight
    {
        public string DocumentIdentifier;
        public string DocumentCaption;
        public string PageNumber;
        public string PageCaption;
    }
}
