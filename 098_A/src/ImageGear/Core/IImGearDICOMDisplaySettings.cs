namespace ImageGear.Core
{
    /// <summary>The display settings a DICOM page is shown with (the DICOM part implements them).</summary>
    public interface IImGearDICOMDisplaySettings
    {
        /// <summary>True when the page is shown with its grey levels inverted.</summary>
        bool Inverted { get; }

        /// <summary>A copy of the settings.</summary>
        IImGearDICOMDisplaySettings Clone();
    }
}
