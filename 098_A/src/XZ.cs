namespace A
{
    /// <summary>
    /// A connected region found by the edge detector: A pixels, id B, C segments, parent region
    /// D (0 for a root), first segment E and last segment F of its segment chain.
    /// </summary>
    internal struct XZ
    {
        public int A;
        public int B;
        public int C;
        public int D;
        public int E;
        public int F;
    }

    /// <summary>A run of a region: row A, first column B, length C, next segment D.</summary>
    internal struct WZ
    {
        public int A;
        public int B;
        public int C;
        public int D;
    }
}
