namespace ImageGear.Web.UI
{
    /// <summary>Where the thumbnail list gets annotation data from.</summary>
    public enum ImGearArtDataServices
    {
        ArtDataService,
    }
}
