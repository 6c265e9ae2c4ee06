namespace ImageGear.Processing
{
    /// <summary>How ImGearRasterProcessing.Merge puts the samples of one page into another.</summary>
    public enum ImGearMergeModes
    {
        ImGearMergeOr = 0,
    }
}
