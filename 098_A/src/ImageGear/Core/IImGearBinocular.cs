namespace ImageGear.Core
{
    /// <summary>A binocular outline: two ellipses side by side.</summary>
    public interface IImGearBinocular : IImGearShape
    {
    }
}
