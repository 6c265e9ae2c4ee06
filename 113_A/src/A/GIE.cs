namespace A
{
    /// <summary>
    /// The settings of a page document (OIE): its margins M, null when the page has none.
    /// </summary>
    internal abstract class GIE
    {
        public NDE M { get; set; }
    }
}
