namespace A
{
    /// <summary>An image compression of the engine.</summary>
    internal enum WZE
    {
    }
}
