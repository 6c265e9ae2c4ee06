using System;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.Common;

namespace ImageGear.Processing
{
    /// <summary>
    /// The steps that turn camera raw samples into a picture: the black level taken off (C), the
    /// white of the scene found from the camera's neutral (CalculateWhitePoint), the matrix from
    /// camera colours to sRGB (CalculateCameraToRGBMatrix), and the tone and sRGB gamma curves.
    /// The colour matrices take XYZ to camera colours; a camera calibrated under two illuminants
    /// has its matrix interpolated by the inverse colour temperature of the white.
    /// </summary>
    public sealed class ImGearCameraRawProcessing
    {
        private static readonly double[,] XYZToSRGB = new double[,]
        {
            { 3.2404542, -1.5371385, -0.4985314 },
            { -0.9692660, 1.8760108, 0.0415560 },
            { 0.0556434, -0.2040259, 1.0572252 }
        };

        private static readonly ImGearDoublePoint D50 = new ImGearDoublePoint(0.3457, 0.3585);
        private static readonly ImGearDoublePoint D65 = new ImGearDoublePoint(0.3127, 0.3290);

        private ImGearCameraRawProcessing()
        {
        }

        /// <summary>
        /// Takes the black levels off the samples of the one-channel page inside area: the repeat
        /// pattern A from the area's corner, plus B of the column and C of the row; no sample
        /// goes below 0.
        /// </summary>
        internal static void C(ImGearRasterPage page, UQB.GQ levels, ImGearRectangle area)
        {
            ImGearDIB dib = page.DIB;
            int bottom = Math.Min(area.Bottom, dib.Height);
            int right = Math.Min(area.Right, dib.Width);
            for (int y = Math.Max(0, area.Top); y < bottom; y++)
            {
                int row = y - area.Top;
                ImGearArrayRef raster = dib.GetRaster(y);
                for (int x = Math.Max(0, area.Left); x < right; x++)
                {
                    int column = x - area.Left;
                    int black = 0;
                    if (levels.A != null)
                    {
                        black += levels.A[row % levels.A.GetLength(0), column % levels.A.GetLength(1)];
                    }
                    if (levels.B != null && column < levels.B.Length)
                    {
                        black += levels.B[column];
                    }
                    if (levels.C != null && row < levels.C.Length)
                    {
                        black += levels.C[row];
                    }
                    int index = raster.Offset + x * dib.ChannelCount;
                    long value = ImGearRasterProcessing.Sample(raster, index, dib.Signed) - black;
                    SK.R(raster.Content, index, (int)Math.Max(0L, value));
                }
            }
        }

        /// <summary>
        /// The chromaticity of the white whose camera colour is neutral: starting from D50, the
        /// matrix of the white's temperature takes the neutral back to XYZ until the white holds.
        /// </summary>
        internal static ImGearDoublePoint CalculateWhitePoint(IGDoubleMatrix colorMatrix1, ImGearIlluminant illuminant1,
            IGDoubleMatrix colorMatrix2, ImGearIlluminant illuminant2, double[] neutral)
        {
            double[,] column = new double[neutral.Length, 1];
            for (int i = 0; i < neutral.Length; i++)
            {
                column[i, 0] = neutral[i];
            }
            IGDoubleMatrix camera = new IGDoubleMatrix(column);
            ImGearDoublePoint white = D50;
            for (int pass = 0; pass < 30; pass++)
            {
                IGDoubleMatrix matrix = Interpolate(colorMatrix1, illuminant1, colorMatrix2, illuminant2, white);
                double[,] xyz = (matrix.PseudoInverse() * camera).GetValues();
                double sum = xyz[0, 0] + xyz[1, 0] + xyz[2, 0];
                if (sum <= 0.0)
                {
                    break;
                }
                ImGearDoublePoint next = new ImGearDoublePoint(xyz[0, 0] / sum, xyz[1, 0] / sum);
                bool settled = Math.Abs(next.X - white.X) + Math.Abs(next.Y - white.Y) < 1e-7;
                white = next;
                if (settled)
                {
                    break;
                }
            }
            return white;
        }

        /// <summary>
        /// The matrix from camera colours to linear sRGB for a scene lit by white: camera to XYZ
        /// (the inverse of the interpolated colour matrix), the white adapted to D65, XYZ to
        /// sRGB; scaled so that the camera's neutral of that white, at its largest channel 1,
        /// comes out as sRGB white.
        /// </summary>
        internal static double[,] CalculateCameraToRGBMatrix(IGDoubleMatrix colorMatrix1, ImGearIlluminant illuminant1,
            IGDoubleMatrix colorMatrix2, ImGearIlluminant illuminant2, ImGearDoublePoint white)
        {
            IGDoubleMatrix xyzToCamera = Interpolate(colorMatrix1, illuminant1, colorMatrix2, illuminant2, white);
            IGDoubleMatrix result = new IGDoubleMatrix(XYZToSRGB) * LT.H(D65, white) * xyzToCamera.PseudoInverse();
            double[,] neutral = (xyzToCamera * new IGDoubleMatrix(new double[,] { { white.X / white.Y }, { 1.0 }, { (1.0 - white.X - white.Y) / white.Y } })).GetValues();
            double largest = 0.0;
            for (int i = 0; i < neutral.GetLength(0); i++)
            {
                largest = Math.Max(largest, neutral[i, 0]);
            }
            double[,] values = result.GetValues();
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    values[i, j] *= largest;
                }
            }
            return values;
        }

        /// <summary>
        /// The tone curve of a depth-bit page: the exposure raised by baselineExposure stops,
        /// then a logarithmic curve whose strength is toneFactor lifts the shadows.
        /// </summary>
        public static ImGearLUT BuildToneLUT(int depth, double toneFactor, double baselineExposure)
        {
            ImGearFullLUT lut = new ImGearFullLUT(depth, false, depth, false);
            int max = (1 << depth) - 1;
            double exposure = Math.Pow(2.0, baselineExposure);
            for (int input = 0; input <= max; input++)
            {
                double value = Math.Min(1.0, (double)input / max * exposure);
                if (toneFactor > 0.0)
                {
                    value = Math.Log(1.0 + toneFactor * value) / Math.Log(1.0 + toneFactor);
                }
                lut[input] = (int)(value * max + 0.5);
            }
            return lut;
        }

        /// <summary>The sRGB transfer curve of a depth-bit page, linear samples in, encoded out.</summary>
        public static ImGearLUT BuildSRGBGammaLUT(int depth)
        {
            ImGearFullLUT lut = new ImGearFullLUT(depth, false, depth, false);
            int max = (1 << depth) - 1;
            for (int input = 0; input <= max; input++)
            {
                double value = (double)input / max;
                value = value <= 0.0031308 ? 12.92 * value : 1.055 * Math.Pow(value, 1.0 / 2.4) - 0.055;
                lut[input] = (int)(value * max + 0.5);
            }
            return lut;
        }

        /// <summary>The tone curve, then the sRGB gamma, applied to the three colour channels of raster.</summary>
        internal static void ApplyToneCurve(ImGearRasterPage raster, double toneFactor, double baselineExposure)
        {
            ImGearLUT toneLUT = ImGearCameraRawProcessing.BuildToneLUT(16, toneFactor, baselineExposure);
            ImGearLUT gammaLUT = ImGearCameraRawProcessing.BuildSRGBGammaLUT(16);
            ImGearLUT curveLUT = toneLUT.Concatenate(gammaLUT);
            ImGearMultichannelLUT multipleLUT = new ImGearMultichannelLUT(3);
            for (int i = 0; i < 3; i++)
            {
                multipleLUT[i] = curveLUT;
            }
            ImGearRasterProcessing.TransformWithLUT(raster, multipleLUT);
        }

        /// <summary>
        /// The colour matrix for white: the first alone when there is no second, else the mix of
        /// both by the inverse colour temperature of white between those of their illuminants.
        /// </summary>
        private static IGDoubleMatrix Interpolate(IGDoubleMatrix colorMatrix1, ImGearIlluminant illuminant1,
            IGDoubleMatrix colorMatrix2, ImGearIlluminant illuminant2, ImGearDoublePoint white)
        {
            if (colorMatrix2 == null)
            {
                return colorMatrix1;
            }
            double inverse1 = 1.0 / Temperature(illuminant1);
            double inverse2 = 1.0 / Temperature(illuminant2);
            double weight = inverse1 == inverse2 ? 1.0 : (1.0 / Temperature(white) - inverse2) / (inverse1 - inverse2);
            weight = Math.Max(0.0, Math.Min(1.0, weight));
            double[,] first = colorMatrix1.GetValues();
            double[,] second = colorMatrix2.GetValues();
            for (int i = 0; i < first.GetLength(0); i++)
            {
                for (int j = 0; j < first.GetLength(1); j++)
                {
                    first[i, j] = weight * first[i, j] + (1.0 - weight) * second[i, j];
                }
            }
            return new IGDoubleMatrix(first);
        }

        /// <summary>The correlated colour temperature of a chromaticity (McCamy's approximation).</summary>
        private static double Temperature(ImGearDoublePoint white)
        {
            double n = (white.X - 0.3320) / (0.1858 - white.Y);
            return 449.0 * n * n * n + 3525.0 * n * n + 6823.3 * n + 5520.33;
        }

        /// <summary>The colour temperature of an illuminant; an unknown one counts as daylight.</summary>
        private static double Temperature(ImGearIlluminant illuminant)
        {
            switch (illuminant)
            {
                case ImGearIlluminant.STANDARD_LIGHT_A:
                case ImGearIlluminant.TUNGSTEN:
                    return 2856.0;
                case ImGearIlluminant.ISO_STUDIO_TUNGSTEN:
                    return 3200.0;
                case ImGearIlluminant.WHITE_FLUORESCENT:
                    return 3450.0;
                case ImGearIlluminant.FLUORESCENT:
                case ImGearIlluminant.COOL_WHITE_FLUORESCENT:
                    return 4150.0;
                case ImGearIlluminant.STANDARD_LIGHT_B:
                    return 4874.0;
                case ImGearIlluminant.DAY_WHITE_FLUORESCENT:
                    return 5050.0;
                case ImGearIlluminant.D50:
                    return 5003.0;
                case ImGearIlluminant.D55:
                    return 5503.0;
                case ImGearIlluminant.DAYLIGHT_FLUORESCENT:
                case ImGearIlluminant.D65:
                case ImGearIlluminant.CLOUDY_WEATHER:
                    return 6504.0;
                case ImGearIlluminant.STANDARD_LIGHT_C:
                    return 6774.0;
                case ImGearIlluminant.D75:
                case ImGearIlluminant.SHADE:
                    return 7504.0;
                default:
                    return 5500.0;
            }
        }
    }
}
