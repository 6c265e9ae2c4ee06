namespace ImageGear.Core
{
    /// <summary>Conversions between numbers and their bytes in a given byte order.</summary>
    public static class ImGearUtils
    {
        /// <summary>The unsigned 32-bit number held in four bytes at the offset.</summary>
        public static uint ByteArrayToUInt32(byte[] data, int offset, ImGearByteOrder byteOrder)
        {
            if (byteOrder == ImGearByteOrder.BigEndian)
            {
                return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
            }
            return (uint)(data[offset + 3] << 24 | data[offset + 2] << 16 | data[offset + 1] << 8 | data[offset]);
        }

        /// <summary>Writes the unsigned 32-bit number as four bytes at the offset.</summary>
        public static void UInt32ToByteArray(uint value, byte[] data, int offset, ImGearByteOrder byteOrder)
        {
            for (int i = 0; i < 4; i++)
            {
                int shift = byteOrder == ImGearByteOrder.BigEndian ? 24 - 8 * i : 8 * i;
                data[offset + i] = (byte)(value >> shift);
            }
        }
    }
}
