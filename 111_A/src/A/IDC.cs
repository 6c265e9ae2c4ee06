namespace A
{
    /// <summary>
    /// The settings of the waveform page LDC, from its control parameters: RC and TC numbers,
    /// SC a switch, UC and VC names.
    /// </summary>
    internal class IDC : CY
    {
        public int RC;
        public bool SC;
        public string UC;
        public int TC;
        public string VC;
    }
}
