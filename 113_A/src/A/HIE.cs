namespace A
{
    /// <summary>
    /// The settings of a page of a fixed size, in pixels (1/96 inch).
    /// </summary>
    internal class HIE : GIE
    {
        public HIE(double width, double height, object units)
            : base(width, height)
        {
        }
    }
}
