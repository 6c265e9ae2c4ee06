namespace ImageGear.Recognition
{
    /// <summary>How the engine makes a loaded image black and white.</summary>
    internal enum ImgBinarizeMode
    {
        Auto = 0
    }
}
