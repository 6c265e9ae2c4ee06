namespace ImageGear.Web.UI
{
    /// <summary>Whether one or several thumbnails can be selected.</summary>
    public enum ImGearThumbnailSelectionMode
    {
        Single,
        Multiple,
    }
}
