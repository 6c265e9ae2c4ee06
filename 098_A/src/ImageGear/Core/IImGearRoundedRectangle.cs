namespace ImageGear.Core
{
    /// <summary>A rectangle from LeftTop to RightBottom whose corners are quarter circles of Radius.</summary>
    public interface IImGearRoundedRectangle : IImGearShape
    {
        ImGearPoint LeftTop { get; set; }

        ImGearPoint RightBottom { get; set; }

        int Radius { get; set; }
    }
}
