namespace ImageGear.Formats.PDF
{
    /// <summary>The document context content is turned into objects in.</summary>
    public class ImGearPDEContext : ImGearPDFObject
    {
    }
}
