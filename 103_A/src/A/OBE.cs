namespace A
{
    /// <summary>
    /// The settings of the metafile filter (PBE): OC, the size in pixels of the pages it loads,
    /// taken from its control parameter.
    /// </summary>
    internal class OBE : CY
    {
        public int OC;
    }
}
