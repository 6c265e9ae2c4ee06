namespace ImageGear.Web.UI
{
    /// <summary>Whether the page's annotations are shown only or may also be edited.</summary>
    public enum ArtEnableOption
    {
        ReadOnly,
        ReadWrite,
    }
}
