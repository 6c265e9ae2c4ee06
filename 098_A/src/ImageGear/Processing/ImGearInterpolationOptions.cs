namespace ImageGear.Processing
{
    /// <summary>The interpolation a resize or rotation uses (C).</summary>
    public class ImGearInterpolationOptions
    {
        public ImGearInterpolations C;

        public ImGearInterpolationOptions(ImGearInterpolations interpolation)
        {
            C = interpolation;
        }

        public static ImGearInterpolationOptions GetDefault(ImGearInterpolations interpolation)
        {
            return new ImGearInterpolationOptions(interpolation);
        }
    }
}

namespace ImageGear.Processing
{
    /// <summary>Bilinear interpolation with the sharpness of its filter.</summary>
    public class ImGearBilinearInterpolationOptions : ImGearInterpolationOptions
    {
        public double Sharpness;

        public ImGearBilinearInterpolationOptions()
            : base(ImGearInterpolations.BILINEAR)
        {
        }
    }

    /// <summary>
    /// Bicubic interpolation with the sharpness of its filter and the least horizontal (H) and
    /// vertical (I) scale factors; 0 leaves a factor to the sizes.
    /// </summary>
    public class ImGearBicubicInterpolationOptions : ImGearInterpolationOptions
    {
        public double Sharpness;
        public double H;
        public double I;

        public ImGearBicubicInterpolationOptions()
            : base(ImGearInterpolations.BICUBIC)
        {
        }
    }
}
