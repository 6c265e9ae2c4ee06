namespace A
{
    /// <summary>
    /// The kind of a DomException: L for a value that does not parse, O for a request the object
    /// cannot serve (an angle or length asked for in a unit it does not convert to).
    /// </summary>
    internal enum CBE
    {
        L = 12,
        O = 15
    }
}
