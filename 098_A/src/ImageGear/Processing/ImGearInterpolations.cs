namespace ImageGear.Processing
{
    /// <summary>How the pixels of a rotated or resized raster are sampled from the source.</summary>
    public enum ImGearInterpolations
    {
        NONE = 0,
        NEAREST_NEIGHBOR = 1,
        BILINEAR = 2,
        BICUBIC = 3,
        AVERAGE = 4,
        Replicate = NEAREST_NEIGHBOR,
        Grayscale = 5,
        PreserveBlack = 6,
    }

    /// <summary>Whether a rotation keeps the canvas (DEST_FULL) or grows it to hold the whole turned raster.</summary>
    public enum ImGearRotationModes
    {
        EXPAND = 0,
        DEST_FULL = 1,
    }
}
