using System;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Makeup of a recognised letter.
    /// </summary>
    [Flags]
    public enum ImGearRecMakeupInfo : ushort
    {
        BOLD = 0x1,
        ITALIC = 0x2,
        UNDERTEXT = 0x4,
        UNDERDOT = 0x8,
        UNDERSPACE = 0x10,
        STRIKETHRU = 0x20,
        SUPERSCRIPT = 0x40,
        SUBSCRIPT = 0x80,
        FRAMED = 0x100
    }
}
