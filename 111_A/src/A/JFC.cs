namespace A
{
    /// <summary>
    /// The string table as the waveform page LDC names it: another version's name of StringTable,
    /// whose entries come back as their number.
    /// </summary>
    internal static class JFC
    {
        internal static string B(int offset)
        {
            return StringTable.Get(offset);
        }
    }
}
