/*
 * Deflate writer factory: B reports the Deflate strip codec type, and A builds a TUB compressor
 * with a new GTB.FTB as its encoder.
 */
namespace A {
internal class OUB : GTB.DTB
{
    public override GTB.ETB A(ImageGear.Core.ImGearDIB image, GTB.WSB settings, FH writer, FX format, EQ encoder)
    {
        return new TUB(image, settings, new GTB.FTB(), format);
    }
    public override GTB.StripCodecType B
    {
        get {
            return GTB.StripCodecType.Deflate;
        }
    }
}
}
