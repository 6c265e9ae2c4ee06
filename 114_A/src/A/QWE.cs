namespace A
{
    /// <summary>
    /// One flare of a lens-flare setting (TWE): its colour A (red, green, blue from 0 to 1), its
    /// radius B in hundreds of the page's half diagonal, its place C on the line from the flare
    /// centre (0) through the page centre (1), and its profile's base D, factor E and exponent F.
    /// </summary>
    internal struct QWE
    {
        public double[] A;

        public double B;

        public double C;

        public double D;

        public double E;

        public double F;
    }
}
