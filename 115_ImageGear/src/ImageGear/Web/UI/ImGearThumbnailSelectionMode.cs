namespace ImageGear.Web.UI
{
    /// <summary>Whether one or several thumbnails may be selected.</summary>
    public enum ImGearThumbnailSelectionMode
    {
        Single,
        Multiple,
    }
}
