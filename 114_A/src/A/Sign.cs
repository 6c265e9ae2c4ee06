/*
 * Two signs whose values, -1 and 1, can serve as multipliers.
 */
namespace A
{
    internal enum Sign
    {
        Negative = -1,
        Positive = 1
    }
}
