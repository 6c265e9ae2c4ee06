namespace A
{
    /// <summary>
    /// The state of the parser's element reader (its K, read through MC): B after a reset and while
    /// elements follow, A or C when a run of elements ends, D when a value was replaced by a placeholder.
    /// </summary>
    internal enum MEC
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3
    }
}
