namespace ImageGear.Formats.PDF
{
    /// <summary>The base of the page content objects: content, elements, colour spaces.</summary>
    public abstract class ImGearPDEObject : ImGearPDFObject
    {
    }
}
