using System;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Checks the engine applies to a zone.
    /// </summary>
    [Flags]
    public enum ImGearRecZoneCheckingFlags
    {
    }
}
