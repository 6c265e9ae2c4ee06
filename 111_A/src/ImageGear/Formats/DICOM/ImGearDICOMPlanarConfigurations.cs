namespace ImageGear.Formats.DICOM
{
    /// <summary>The DICOM planar configurations (0028,0006) of colour pixel data.</summary>
    public enum ImGearDICOMPlanarConfigurations
    {
        PIXEL_BY_PIXEL = 0,
        PLANE_BY_PLANE = 1
    }
}
