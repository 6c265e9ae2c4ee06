namespace ImageGear.Recognition
{
    /// <summary>How the engine scales an image it loads.</summary>
    internal enum ImgScaleMode
    {
        None = 0
    }
}
