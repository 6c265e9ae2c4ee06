namespace ImageGear.Core
{
    /// <summary>The order of the bytes of a number in a file.</summary>
    public enum ImGearByteOrder
    {
        LittleEndian = 0,
        BigEndian = 1,
    }
}
