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
    }
}
