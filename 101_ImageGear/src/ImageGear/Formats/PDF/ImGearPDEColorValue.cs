namespace ImageGear.Formats.PDF
{
    /// <summary>A colour in a colour space's components.</summary>
    public class ImGearPDEColorValue
    {
        internal PDEColorValueData _value = new PDEColorValueData();
    }
}
