namespace ImageGear.Formats
{
    /// <summary>
    /// The thumbnail a filter writes beside the page: its size (none when either side is 0) and
    /// whether it is stored compressed.
    /// </summary>
    public class ImGearThumbnailSaveOptions
    {
        public ImGearThumbnailSaveOptions()
        {
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool Compressed { get; set; }
    }
}
