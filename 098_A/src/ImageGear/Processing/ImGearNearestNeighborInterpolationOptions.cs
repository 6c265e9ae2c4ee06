namespace ImageGear.Processing
{
    /// <summary>
    /// Options of a nearest-neighbour resize, which copies existing samples (and palette entries).
    /// </summary>
    public class ImGearNearestNeighborInterpolationOptions : ImGearInterpolationOptions
    {
        public ImGearNearestNeighborInterpolationOptions()
            : base(ImGearInterpolations.NEAREST_NEIGHBOR)
        {
        }
    }
}
