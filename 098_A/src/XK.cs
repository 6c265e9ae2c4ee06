namespace A
{
    /// <summary>The range of the samples of a depth.</summary>
    internal sealed class XK
    {
        public readonly uint A;

        private XK(uint maximum)
        {
            A = maximum;
        }

        public static XK E(int bitsPerChannel)
        {
            return new XK(EH.C[bitsPerChannel]);
        }
    }
}
