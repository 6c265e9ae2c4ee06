namespace ImageGear.Formats.PDF
{
    /// <summary>A page content object that carries a graphic state, such as an element whose opacity is set.</summary>
    public abstract class ImGearPDEGraphicsObject : ImGearPDEObject
    {
    }
}
