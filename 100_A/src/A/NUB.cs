/*
 * Deflate reader factory: B reports the Deflate strip codec type, and A builds a QUB decoder over
 * image, settings and reader.
 */
namespace A {
internal class NUB : GTB.ATB
{
    public override GTB.BTB A(ImageGear.Core.ImGearDIB image, GTB.WSB settings, FH reader, CH options)
    {
        return new QUB(image, settings, reader);
    }
    public override GTB.StripCodecType B
    {
        get {
            return GTB.StripCodecType.Deflate;
        }
    }
}
}
