/*
 * Static entry points that build a new ImageScrambler from the image, key and region, run one
 * scramble or unscramble, and return the same image object changed in place.
 */
namespace A
{
    using IG = ImageGear.Core;

    internal sealed class ScrambleOperations
    {
        public ScrambleOperations() { }

        public static IG.ImGearDIB Scramble(IG.ImGearDIB image, string key, IG.ImGearRectangle region)
        {
            var scrambler = new ImageScrambler(image, key, region);
            return scrambler.Scramble();
        }

        public static IG.ImGearDIB Unscramble(IG.ImGearDIB image, string key, IG.ImGearRectangle region)
        {
            var scrambler = new ImageScrambler(image, key, region);
            return scrambler.Unscramble();
        }

    }
}
