namespace A
{
    /// <summary>The sign of FFTW's exponent: forward -1, backward +1.</summary>
    internal enum IXE
    {
        A = -1,
        B = 1,
    }
}
