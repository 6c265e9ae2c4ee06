namespace A
{
    /// <summary>An image quality of the engine.</summary>
    internal enum XZE
    {
    }
}
