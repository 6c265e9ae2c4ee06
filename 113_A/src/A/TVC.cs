namespace A
{
    /// <summary>
    /// The kind of a chart axis (VVC.Type), written from its callers: A a category axis, whose
    /// points stand at their index; B a value axis, whose major steps split into five minor ones.
    /// </summary>
    internal enum TVC
    {
        A,
        B,
    }
}
