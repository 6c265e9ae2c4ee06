namespace A
{
    /// <summary>How the data set's elements give their VR (DEC.RDC.A): A explicit, B implicit, C not known yet.</summary>
    internal enum QEC
    {
        A = 0,
        B = 1,
        C = 2
    }
}
