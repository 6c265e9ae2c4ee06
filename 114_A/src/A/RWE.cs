namespace A
{
    /// <summary>
    /// One ring of a lens-flare setting (TWE): its outer radius A and its width C in hundreds of
    /// the page's half diagonal, its place B on the flare's line and its intensity D.
    /// </summary>
    internal struct RWE
    {
        public double A;

        public double B;

        public double C;

        public double D;
    }
}
