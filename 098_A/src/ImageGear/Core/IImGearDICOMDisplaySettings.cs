namespace ImageGear.Core
{
    /// <summary>The display settings a DICOM page is shown with (the DICOM part implements them).</summary>
    public interface IImGearDICOMDisplaySettings
    {
        /// <summary>True when the page is shown with its grey levels inverted.</summary>
        bool Inverted { get; }

        /// <summary>The lookup table the page's grey levels are shown through.</summary>
        ImGearLUT DisplaySummaryLUT { get; }

        /// <summary>Raised when the lookup table the page is shown through changes.</summary>
        event System.EventHandler DisplaySummaryLUTUpdated;

        /// <summary>A copy of the settings.</summary>
        IImGearDICOMDisplaySettings Clone();
    }
}
