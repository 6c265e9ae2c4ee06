namespace ImageGear.Formats.DICOM
{
    /// <summary>The planes of a slice stack that multi-planar reconstruction shows.</summary>
    public enum ImGearMprViewType
    {
        Axial = 0,
        Coronal = 1,
        Sagittal = 2,

        // The names the WinForms MPR controllers (108_A) use.
        ImGearMprViewTypeAxial = Axial,
        ImGearMprViewTypeCoronal = Coronal,
        ImGearMprViewTypeSagittal = Sagittal
    }
}
