/*
 * Declares internal enums and an interface. ETC is a flags set, so style and alignment bits
 * combine, e.g. Bold | AlignCenter = 1 + 64 = 65. NPC exposes a length and creates a WPF TextRun.
 */
using System;

namespace Drarivan.ImagXpressSdk
{
    internal enum DBD
    {
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J
    }

    [Flags]
    internal enum ETC
    {
        None = 0,
        Bold = 1,
        Italic = 1 << 1,
        Underline = 1 << 2,
        Subscript = 1 << 3,
        Superscript = 1 << 4,
        AlignLeft = 1 << 5,
        AlignCenter = 1 << 6,
        AlignRight = 1 << 7,
        AlignBottom = 1 << 9,
        AlignMiddle = 1 << 10,
    }

    internal enum TUC
    {
        A,
        B,
        C
    }


    internal interface NPC
    {
        int Length { get; }
        System.Windows.Media.TextFormatting.TextRun CreateTextRun();
    }
}
