using System;

namespace ImageGear.Core
{
    /// <summary>A LUT for each channel of an RGB page: channel 0 red, 1 green, 2 blue.</summary>
    [Serializable]
    public class ImGearRGBLUT : ImGearMultichannelLUT
    {
        public ImGearRGBLUT(ImGearLUT redLUT, ImGearLUT greenLUT, ImGearLUT blueLUT)
            : base(3)
        {
            this[0] = redLUT;
            this[1] = greenLUT;
            this[2] = blueLUT;
        }

        public ImGearLUT RedLUT
        {
            get { return this[0]; }
        }

        public ImGearLUT GreenLUT
        {
            get { return this[1]; }
        }

        public ImGearLUT BlueLUT
        {
            get { return this[2]; }
        }
    }
}
