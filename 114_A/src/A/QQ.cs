using ImageGear.Core;

namespace A
{
    /// <summary>The 16-bit forms of PQ.</summary>
    internal static class QQ
    {
        public static void A(ushort[] pixels, int offset, ushort[] rgb)
        {
            System.Array.Copy(pixels, offset, rgb, 0, 3);
        }

        public static void B(ushort[] rgb, ushort[] pixels, int offset)
        {
            System.Array.Copy(rgb, 0, pixels, offset, 3);
        }

        /// <summary>
        /// Converts count YPcPr pixels of channelCount samples from offset on into packed RGB in
        /// rgb (NYE's rows), through the core's YCbCr converter.
        /// </summary>
        public static void A(ushort[] pixels, int offset, ushort[] rgb, int channelCount, int count)
        {
            PixelConverter.Create(new RM.QM(WN.J(pixels), 16), new ImGearColorSpace(ImGearColorSpaceIDs.YPcPr), null, new ImGearColorSpace(ImGearColorSpaceIDs.RGB))
                .Convert(new ImGearArrayRef(pixels, offset), channelCount, new ImGearArrayRef(rgb, 0), 3, count);
        }

        /// <summary>Converts count packed RGB pixels back into the YPcPr row.</summary>
        public static void B(ushort[] rgb, ushort[] pixels, int offset, int channelCount, int count)
        {
            PixelConverter.Create(new RM.QM(WN.J(pixels), 16), new ImGearColorSpace(ImGearColorSpaceIDs.RGB), null, new ImGearColorSpace(ImGearColorSpaceIDs.YPcPr))
                .Convert(new ImGearArrayRef(rgb, 0), 3, new ImGearArrayRef(pixels, offset), channelCount, count);
        }
    }
}
