namespace ImageGear.Processing
{
    /// <summary>The ways a raster's colours can be reduced to a palette.</summary>
    public enum ImGearReductionMethods
    {
        BAYER = 0,
        BITONAL = 1,
        DIFFUSE = 2,
        HALFTONE = 3,
        MEDIAN = 4,
        OCTREE = 5,
        POPULARITY = 6,
        SCALE = 7,
    }

    /// <summary>Whether a contrast operation works on the palette or on the pixels; AUTO picks one.</summary>
    public enum ImGearContrastModes
    {
        AUTO = 0,
        PALETTE = 1,
        PIXEL = 2,
        /// <summary>The name the effects (114) use for PIXEL.</summary>
        BrightnessLevel = PIXEL,
    }
}
