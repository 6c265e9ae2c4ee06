namespace ImageGear.Core
{
    /// <summary>The display settings a DICOM page is shown with (the DICOM part implements them).</summary>
    public interface IImGearDICOMDisplaySettings
    {
    }
}
