namespace ImageGear.Formats.TIF
{
    /// <summary>The values of the TIFF PlanarConfiguration tag (284).</summary>
    public enum ImGearTIFFPlanarConfig : ushort
    {
        Chunky = 1,
        Planar = 2,
    }
}
