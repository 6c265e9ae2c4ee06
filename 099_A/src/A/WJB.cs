/*
 * Plain field record of four unsigned 16-bit values, A through D.
 */
namespace A
{
    internal struct WJB
    {
        // Fields
        public ushort A;
        public ushort B;
        public ushort C;
        public ushort D;
    }
}
