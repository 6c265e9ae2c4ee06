namespace A
{
    /// <summary>How letters are handed to the engine.</summary>
    internal enum ZZE
    {
        A = 0
    }
}
