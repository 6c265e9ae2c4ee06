namespace ImageGear.Core
{
    /// <summary>The quarter turns a raster can be rotated by, clockwise.</summary>
    public enum ImGearRotationValues
    {
        VALUE_90 = 90,
        VALUE_180 = 180,
        VALUE_270 = 270,
    }

    /// <summary>The directions a raster can be mirrored in.</summary>
    public enum ImGearFlipModes
    {
        HORIZONTAL = 0,
        VERTICAL = 1,
    }
}
