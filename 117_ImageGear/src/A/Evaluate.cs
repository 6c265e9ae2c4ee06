namespace A
{
    /// <summary>The event ids the SQL document writer logs under.</summary>
    internal enum Evaluate
    {
        Information = 0,
        SimpleException = 2,
    }
}
