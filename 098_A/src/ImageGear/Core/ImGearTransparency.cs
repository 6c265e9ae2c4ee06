using System;

namespace ImageGear.Core
{
    /// <summary>The colour of a page that is shown as transparent.</summary>
    [Serializable]
    public class ImGearTransparency : ICloneable
    {
        private ImGearRGBQuad displayColor;

        public ImGearTransparency(int red, int green, int blue)
        {
            displayColor = new ImGearRGBQuad(red, green, blue);
        }

        public ImGearRGBQuad DisplayColor
        {
            get { return displayColor; }
            set { displayColor = value; }
        }

        public object Clone()
        {
            return new ImGearTransparency(displayColor.Red, displayColor.Green, displayColor.Blue);
        }
    }
}
