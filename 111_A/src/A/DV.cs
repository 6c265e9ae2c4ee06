namespace A
{
    /// <summary>Sizes and ranges: G rounds value up to a multiple of step, E clamps value to min..max.</summary>
    internal static class DV
    {
        public static int G(int value, int step)
        {
            return (value + step - 1) / step * step;
        }

        public static int E(int min, int value, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
