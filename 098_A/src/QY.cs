namespace A
{
    /// <summary>A rotation of a page: C the angle in degrees, D whether the page is resized to hold the result.</summary>
    internal sealed class QY
    {
        public double C;
        public bool D;
    }
}
