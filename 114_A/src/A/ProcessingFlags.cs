/*
 * Seven single-bit flags, Bit0 to Bit6, that may be combined; None is zero.
 */
namespace A
{
    [System.Flags]
    internal enum ProcessingFlags : uint
    {
        None = 0,
        Bit0 = 1U << 0,
        Bit1 = 1U << 1,
        Bit2 = 1U << 2,
        Bit3 = 1U << 3,
        Bit4 = 1U << 4,
        Bit5 = 1U << 5,
        Bit6 = 1U << 6
    };
}
