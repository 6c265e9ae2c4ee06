namespace A
{
    /// <summary>An image file format of the engine.</summary>
    internal enum VZE
    {
    }
}
