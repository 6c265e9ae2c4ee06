namespace A
{
    /// <summary>The file format a user dictionary is saved in.</summary>
    internal enum AAF
    {
        A = 0, B = 1, C = 2
    }
}
