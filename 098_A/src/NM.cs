using ImageGear.Core;

namespace A
{
    /// <summary>Makes the converter (RM) between two colour spaces of given depths.</summary>
    internal static class NM
    {
        /// <summary>Conversion settings; B asks for profiles to be used.</summary>
        public struct LM
        {
            public bool B;
        }

        public static RM D(ImGearColorSpace source, object palette, int[] sourceDepths, ImGearColorSpace target, int[] targetDepths, LM options, RM.PM profiles)
        {
            RM.QM format = new RM.QM(WN.J(SK.Q(OP.M(sourceDepths), 0)), OP.M(sourceDepths));
            return new RM(PixelConverter.Create(format, source, palette, target), sourceDepths.Length, targetDepths.Length);
        }

        /// <summary>The converter from a page's pixels into target, eight bits a channel (RGB or RGBA).</summary>
        public static RM D(ImGearRasterPage page, ImGearColorSpace target)
        {
            int[] depths = new int[target.Value == ImGearColorSpaceIDs.RGBA ? 4 : 3];
            for (int i = 0; i < depths.Length; i++)
            {
                depths[i] = 8;
            }
            ImGearDIB dib = page.DIB;
            return D(dib.ColorSpace, dib.Palette, dib.ChannelDepths, target, depths, default(LM), default(RM.PM));
        }
    }
}
