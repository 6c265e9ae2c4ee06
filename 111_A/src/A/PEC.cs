namespace A
{
    /// <summary>The byte order of the data set (DEC.RDC.B): A not known yet, B little endian, C big endian.</summary>
    internal enum PEC
    {
        A = 0,
        B = 1,
        C = 2
    }
}
