namespace ImageGear.Core
{
    /// <summary>An ellipse inscribed in the box from LeftTop to RightBottom, a shape to build a vignette mask from.</summary>
    public struct ImGearEllipse : IImGearShape
    {
        public ImGearPoint LeftTop { get; set; }

        public ImGearPoint RightBottom { get; set; }
    }
}
