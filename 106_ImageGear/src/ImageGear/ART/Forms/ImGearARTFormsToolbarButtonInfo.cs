namespace ImageGear.ART.Forms
{
    /// <summary>The toolbar button a custom mark controller asks for; null (the default) asks for none.</summary>
    public class ImGearARTFormsToolbarButtonInfo
    {
    }
}
