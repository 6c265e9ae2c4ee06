using System;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Font attributes of a recognised letter.
    /// </summary>
    [Flags]
    public enum ImGearRecFontFlags
    {
        BOLD = 0x1,
        ITALIC = 0x2
    }
}
