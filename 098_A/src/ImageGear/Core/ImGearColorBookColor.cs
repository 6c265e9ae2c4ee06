namespace ImageGear.Core
{
    /// <summary>
    /// One colour of a colour book: its value in the book's colour space.
    /// </summary>
    public class ImGearColorBookColor
    {
        private ImGearPixel color;

        public ImGearColorBookColor(ImGearColorSpace colorSpace, ImGearPixel color)
        {
            this.ColorSpace = colorSpace;
            this.color = color.Clone();
        }

        public ImGearColorSpace ColorSpace { get; private set; }

        public ImGearPixel GetColorValueCopy()
        {
            return color.Clone();
        }
    }
}
