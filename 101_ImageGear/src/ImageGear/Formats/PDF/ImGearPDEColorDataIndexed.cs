namespace ImageGear.Formats.PDF
{
    /// <summary>What an indexed colour space is made of: its base space, highest index and lookup table.</summary>
    public class ImGearPDEColorDataIndexed
    {
        public ImGearPDEColorSpace BaseColorSpace;

        public int HiVal;

        public byte[] LookUp;
    }
}
