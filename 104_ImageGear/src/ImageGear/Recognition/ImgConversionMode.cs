namespace ImageGear.Recognition
{
    /// <summary>How the engine converts the colours of an image it loads.</summary>
    internal enum ImgConversionMode
    {
        Default = 0
    }
}
