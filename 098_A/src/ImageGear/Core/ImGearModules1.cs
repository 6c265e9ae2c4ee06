namespace ImageGear.Core
{
    /// <summary>The modules within a group of ImGearModules that a licence check is made for.</summary>
    public enum ImGearModules1
    {
        DICOM = 1,
    }
}
