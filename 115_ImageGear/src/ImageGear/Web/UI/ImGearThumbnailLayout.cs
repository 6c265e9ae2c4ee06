namespace ImageGear.Web.UI
{
    /// <summary>The direction the thumbnail list scrolls in.</summary>
    public enum ImGearThumbnailLayout
    {
        VerticalScrollDirection,
        HorizontalScrollDirection,
    }
}
