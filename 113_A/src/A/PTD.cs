namespace A
{
    /// <summary>
    /// The page dimension a length attribute (STD) is measured against.
    /// </summary>
    internal enum PTD
    {
        PageHeight = 0,
        PageWidth = 1,
    }
}
