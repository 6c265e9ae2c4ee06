namespace A
{
    /// <summary>
    /// A lens-flare setting (TWE's presets): the brightness A of the main flare's glow and B of
    /// the ghosts and rings, the main flare C, the ghosts D, the rings E, and whether the flares
    /// are hexagons (F) rather than discs.
    /// </summary>
    internal class SWE
    {
        public double A;

        public double B;

        public QWE C;

        public QWE[] D;

        public RWE[] E;

        public bool F;
    }
}
