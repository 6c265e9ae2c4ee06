using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The colour of an 8-bit pixel that is not plain RGB as red, green and blue, and back (TWE's
    /// blends). The lens flare's verifier lets only RGB pages through, so such a pixel is RGB with
    /// alpha or another flag, and its first three samples are its red, green and blue.
    /// </summary>
    internal static class PQ
    {
        public static void A(byte[] pixels, int offset, byte[] rgb)
        {
            System.Array.Copy(pixels, offset, rgb, 0, 3);
        }

        public static void B(byte[] rgb, byte[] pixels, int offset)
        {
            System.Array.Copy(rgb, 0, pixels, offset, 3);
        }

        /// <summary>
        /// Converts count YPcPr pixels of channelCount samples from offset on into packed RGB in
        /// rgb (NYE's rows), through the core's YCbCr converter.
        /// </summary>
        public static void A(byte[] pixels, int offset, byte[] rgb, int channelCount, int count)
        {
            PixelConverter.Create(new RM.QM(WN.J(pixels), 8), new ImGearColorSpace(ImGearColorSpaceIDs.YPcPr), null, new ImGearColorSpace(ImGearColorSpaceIDs.RGB))
                .Convert(new ImGearArrayRef(pixels, offset), channelCount, new ImGearArrayRef(rgb, 0), 3, count);
        }

        /// <summary>Converts count packed RGB pixels back into the YPcPr row.</summary>
        public static void B(byte[] rgb, byte[] pixels, int offset, int channelCount, int count)
        {
            PixelConverter.Create(new RM.QM(WN.J(pixels), 8), new ImGearColorSpace(ImGearColorSpaceIDs.RGB), null, new ImGearColorSpace(ImGearColorSpaceIDs.YPcPr))
                .Convert(new ImGearArrayRef(rgb, 0), 3, new ImGearArrayRef(pixels, offset), channelCount, count);
        }
    }
}
