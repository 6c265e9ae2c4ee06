namespace A
{
    /// <summary>
    /// The direction of a transform: A is forward, B is inverse. RYE hands the numeric value to
    /// the FFT, where 0 takes the negative exponent.
    /// </summary>
    internal enum PYE
    {
        A = 0,
        B = 1,
    }
}
