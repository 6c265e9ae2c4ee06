namespace A
{
    /// <summary>
    /// The settings of a page of a fixed size, in pixels (1/96 inch).
    /// </summary>
    internal class HIE : GIE
    {
        public HIE(double width, double height, object units)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; private set; }

        public double Height { get; private set; }
    }
}
