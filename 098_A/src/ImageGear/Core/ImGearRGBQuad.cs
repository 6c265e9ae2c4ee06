using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A palette entry or colour: red, green, blue and a reserved byte.
    /// </summary>
    public interface IImGearRGBQuad
    {
        byte Red { get; set; }

        byte Green { get; set; }

        byte Blue { get; set; }

        byte Reserved { get; set; }
    }

    [Serializable]
    public struct ImGearRGBQuad : IImGearRGBQuad
    {
        private byte red;
        private byte green;
        private byte blue;
        private byte reserved;

        public ImGearRGBQuad(int red, int green, int blue)
            : this(red, green, blue, 0)
        {
        }

        /// <summary>A grey: red, green and blue all set to value.</summary>
        public ImGearRGBQuad(int value)
            : this(value, value, value, 0)
        {
        }

        public ImGearRGBQuad(IImGearRGBQuad quad)
            : this(quad.Red, quad.Green, quad.Blue, quad.Reserved)
        {
        }

        public ImGearRGBQuad(int red, int green, int blue, int reserved)
        {
            this.red = (byte)red;
            this.green = (byte)green;
            this.blue = (byte)blue;
            this.reserved = (byte)reserved;
        }

        public byte Red
        {
            get { return red; }
            set { red = value; }
        }

        public byte Green
        {
            get { return green; }
            set { green = value; }
        }

        public byte Blue
        {
            get { return blue; }
            set { blue = value; }
        }

        public byte Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }
    }
}
