namespace ImageGear.Formats.TIF
{
    /// <summary>The values of the TIFF Orientation tag (274): where row 0 and column 0 lie.</summary>
    public enum ImGearTIFFOrientation : ushort
    {
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4,
        LeftTop = 5,
        RightTop = 6,
        RightBottom = 7,
        LeftBottom = 8,
    }
}
