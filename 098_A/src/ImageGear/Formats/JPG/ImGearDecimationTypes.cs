namespace ImageGear.Formats.JPG
{
    /// <summary>
    /// How the JPEG filter subsamples colour: each name gives the horizontal (H) and vertical (V)
    /// sampling factors of the first component, and of the other two where they differ from 1.
    /// </summary>
    public enum ImGearDecimationTypes
    {
        H1V1 = 0,
        H2V1 = 1,
        H1V2 = 2,
        H2V2 = 3,
        H222V2 = 4,
        H4V2 = 5,
        H2V4 = 6,
        H4V1 = 7,
        H1V4 = 8,
        H422V1 = 9,
        H1V422 = 10,
        H422V422 = 11,
    }
}
