namespace ImageGear.Web.UI
{
    /// <summary>Which scroll bars the page view shows.</summary>
    public enum ScrollBars
    {
        Auto,
        Both,
        None,
    }
}
