namespace A
{
    /// <summary>
    /// A point of a drawing, such as a path's pen position or a chart's tick or marker: C is x and
    /// D is y.
    /// </summary>
    internal class KJE
    {
        public KJE(double x, double y)
        {
            C = x;
            D = y;
        }

        public double C { get; set; }

        public double D { get; set; }
    }
}
