using ImageGear.Core;

namespace ImageGear.Processing
{
    /// <summary>Changes one pixel; processing hands it every pixel of an area in turn.</summary>
    public interface IImGearPixelProcessor
    {
        void ProcessPixel(ImGearPixel pixel);
    }
}
