namespace A
{
    /// <summary>
    /// Page margins in pixels; an edge left unset is 0.
    /// </summary>
    internal class NDE
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public double Gutter { get; set; }
    }
}
