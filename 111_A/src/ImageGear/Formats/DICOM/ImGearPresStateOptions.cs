using System;

namespace ImageGear.Formats.DICOM
{
    /// <summary>
    /// Option flags for how ImGearDICOM loads and prepares presentation state metadata.
    /// </summary>
    [Flags]
    public enum ImGearPresStateOptions
    {
        /// <summary>No options.</summary>
        None = 0,
    }
}
