namespace ImageGear.Core
{
    /// <summary>
    /// A shape that the processing effects build a transparency mask from (a rectangle, an
    /// ellipse, a rounded rectangle, a binocular); the mask builder tells them apart by type.
    /// </summary>
    public interface IImGearShape
    {
    }
}
