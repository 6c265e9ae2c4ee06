using System;

namespace ImageGear.Core
{
    /// <summary>
    /// An orientation of a page.
    /// </summary>
    public interface IImGearOrientation
    {
        ImGearOrientationModes Value { get; set; }
    }
}
