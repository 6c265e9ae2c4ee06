namespace A
{
    /// <summary>
    /// Values of the office colour attributes: A is the automatic colour, which takes no theme
    /// colour.
    /// </summary>
    internal static class AXC
    {
        public const string A = "auto";
    }
}
