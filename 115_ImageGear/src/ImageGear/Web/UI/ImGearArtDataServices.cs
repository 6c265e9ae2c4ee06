namespace ImageGear.Web.UI
{
    /// <summary>Where the thumbnail list reads annotations from: the service's annotation routes.</summary>
    public enum ImGearArtDataServices
    {
        ArtDataService,
    }
}
