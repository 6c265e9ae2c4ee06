namespace ImageGear.Web.UI
{
    /// <summary>One bound item of the thumbnail list, as its data fields give it.</summary>
    internal class WidthHeight
    {
        internal string DocumentIdentifier;
        internal string DocumentCaption;
        internal string PageNumber;
        internal string PageCaption;
    }
}
