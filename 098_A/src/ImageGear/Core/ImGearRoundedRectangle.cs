namespace ImageGear.Core
{
    /// <summary>A rounded rectangle, a shape to build a vignette mask from.</summary>
    public struct ImGearRoundedRectangle : IImGearRoundedRectangle
    {
        public ImGearPoint LeftTop { get; set; }

        public ImGearPoint RightBottom { get; set; }

        public int Radius { get; set; }
    }
}
