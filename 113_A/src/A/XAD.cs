/*
 * Static conversion helpers that turn spreadsheet-style numbers and strings into WPF values and
 * back. They cover unit scaling, column-width-to-pixel rounding, gradient endpoints derived from
 * an angle, hex color parsing and formatting, and lowercase keywords for font and flow settings.
 * For color adjustment, O turns a Color into hue, saturation and lightness held in a WAD on a
 * 0–255 scale, and P turns a WAD back into an opaque Color. S and T scale a single 0–255 channel
 * and can do so on gamma-expanded values through the Q and R pair. The class holds no mutable
 * state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;

namespace A
{
    internal static class XAD
    {
        public const int A = 9525;
        /// <summary>
        /// 96/72 ≈ 1.3333; E multiplies point values by this factor.
        /// </summary>
        public static readonly double B = (double)96 / (double)72;

        /// <summary>
        /// Multiplies in double before dividing, so large longs do not overflow; for example 914400
        /// gives 96.0.
        /// </summary>
        public static double C(long emus) => 96d * emus / 914400d;
        /// <summary>
        /// Divides as double so fractions are kept; for example 5400000 gives 90.0 and 30000 gives
        /// 0.5.
        /// </summary>
        public static double D(int angle) => angle / (double)60000;
        /// <summary>
        /// Parses with the invariant culture, so "10.5" reads the same under any locale. For
        /// example "24" becomes 12 points, and 12 × 96/72 = 16.0. Non-numeric text throws.
        /// </summary>
        public static double E(string halfPoints)
        {
            var points = Convert.ToDouble(halfPoints, CultureInfo.InvariantCulture) / 2;
            return points * B;
        }
        /// <summary>
        /// Returns null instead of throwing when the converter rejects the tag with
        /// ArgumentException or NotSupportedException; any other exception still propagates.
        /// </summary>
        public static XmlLanguage F(string language)
        {
            XmlLanguageConverter converter;

            try
            {
                converter = new XmlLanguageConverter();
                return converter.ConvertFromInvariantString(language) as XmlLanguage;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses 7.0 as the maximum digit width.
        /// </summary>
        public static int G(double columnWidth, bool fromCharacters) => G(columnWidth, 7.0, fromCharacters);

        /// <summary>
        /// Traced with 8.43 characters and digit width 7 from characters: (8.43×7+5)/7×256 =
        /// 2340.94, truncated to 2340, and 2340/256 = 9.140625. Then (2340 + trunc(128/7) = 18) /
        /// 256 × 7 = 64.48, truncated to 64 pixels. With fromCharacters false, columnWidth goes
        /// straight to the second step.
        /// </summary>
        public static int G(double columnWidth, double maxDigitWidth, bool fromCharacters)
        {
            int pixels = 0;
            double width = columnWidth;

            if (fromCharacters)
            {
                // Truncating to a multiple of 1/256 makes the second step start from a whole count
                // of 256ths.
                width = Math.Truncate((columnWidth * maxDigitWidth + 5) / maxDigitWidth * 256) / 256;
            }
            pixels = Convert.ToInt32(Math.Truncate((256 * width + Math.Truncate(128 / maxDigitWidth)) / 256 * maxDigitWidth));
            return pixels;
        }

        public static double H(string value) => Convert.ToDouble(value, CultureInfo.InvariantCulture);
        public static int I(string value) => Convert.ToInt32(value, CultureInfo.InvariantCulture);
        /// <summary>
        /// Places the start and end on a circle of radius 0.5, moves them into the unit square and
        /// flips y so that 0 is the top edge, rounding each to two decimals. For example angle 0
        /// gives (0, 0.5) to (1, 0.5), and angle 90 gives (0.5, 0) to (0.5, 1).
        /// </summary>
        public static void J(double angle, out double startX, out double startY, out double endX, out double endY)
        {
            var origin = new Point(0, 0);
            var startAngle = (180 - angle) * Math.PI / 180;
            var endAngle = (360 - angle) * Math.PI / 180;
            var x1 = 0.5 * Math.Cos(startAngle) + origin.X;
            var y1 = 0.5 * Math.Sin(startAngle) + origin.Y;
            var x2 = 0.5 * Math.Cos(endAngle) + origin.X;
            var y2 = 0.5 * Math.Sin(endAngle) + origin.Y;
            startX = Math.Round(x1 + 0.5, 2);
            startY = 1.0 - Math.Round(y1 + 0.5, 2);
            endX = Math.Round(x2 + 0.5, 2);
            endY = 1.0 - Math.Round(y2 + 0.5, 2);
        }

        /// <summary>
        /// Returns endpoints as fractions of the box, so that the line at the given angle spans the
        /// whole width × height rectangle.
        /// </summary>
        public static void J(double angle, double width, double height, out double startX, out double startY, out double endX, out double endY)
        {
            double sin, cos;
            double[] projections;
            double min, max;
            sin = Math.Sin(angle * Math.PI / 180);
            cos = Math.Cos(angle * Math.PI / 180);
            // Each entry projects one box corner, (0,0), (w,0), (0,h) or (w,h), onto the direction
            // (cos, −sin); min and max mark where the box starts and ends along that line.
            projections = new[] { 0, width * cos, height * -sin, width * cos + height * -sin };
            min = Math.Min(Math.Min(projections[0], projections[1]), Math.Min(projections[2], projections[3]));
            max = Math.Max(Math.Max(projections[0], projections[1]), Math.Max(projections[2], projections[3]));
            startX = min * cos;
            startY = min * -sin;
            endX = max * cos;
            endY = max * -sin;
            // Flips y against the height, then normalizes. For example angle 0 with a 100×50 box
            // gives (0, 1) to (1, 1). A zero width or height yields infinity or NaN.
            startY = height - startY;
            endY = height - endY;
            startX = startX / width;
            startY = startY / height;
            endX = endX / width;
            endY = endY / height;
        }

        /// <summary>
        /// For example 50000 gives 0.5.
        /// </summary>
        public static double K(int value) => value / 100000.0;
        /// <summary>
        /// For example 127000 gives 10.0.
        /// </summary>
        public static double L(int emus) => emus / 12700.0;

        /// <summary>
        /// Null or empty text gives opaque black.
        /// </summary>
        public static Color M(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new Color
                {
                    A = 255,
                    R = 0,
                    G = 0,
                    B = 0
                };
            }

            // Text starting with "#" goes to WPF's ColorConverter, which keeps any alpha it
            // parses; unparseable text throws.
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                return (Color)ColorConverter.ConvertFromString(value);
            }

            // Hex without "#", for example "FF8000", gives R 255, G 128, B 0. Alpha is always
            // forced to 255 and bits above the low 24 are dropped. Non-hex text or more than eight
            // digits throws.
            var rgb = Convert.ToUInt32(value, 16);

            return new Color
            {
                A = 255,
                R = (byte)((rgb >> 16) & 255),
                G = (byte)((rgb >> 8) & 255),
                B = (byte)((rgb >> 0) & 255)
            };
        }

        /// <summary>
        /// The non-converter path writes only R, G and B as uppercase two-digit hex and drops
        /// alpha; for example A=128, R=255, G=128, B=0 gives "#FF8000".
        /// </summary>
        public static string N(Color color, bool useConverter)
        {
            if (useConverter)
            {
                return new System.ComponentModel.TypeConverter().ConvertToString(color);
            }

            var hex = "#" + color.R.ToString("X2", CultureInfo.InvariantCulture);
            hex += color.G.ToString("X2", CultureInfo.InvariantCulture);
            hex += color.B.ToString("X2", CultureInfo.InvariantCulture);
            return hex;
        }
        /// <summary>
        /// Splits the family source on commas, single-quotes each name and rejoins with commas,
        /// keeping any spaces. For example "Arial,, Meiryo" gives "'Arial',' Meiryo'", and an empty
        /// source gives "".
        /// </summary>
        public static string N(FontFamily family)
        {
            var result = string.Empty;
            var names = family.Source.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (names == null || names.Length == 0)
            {
                return result;
            }
            for (var i = 0; i < names.Length; i++)
            {
                result += '\'' + names[i] + '\'';
                if (i < names.Length - 1)
                {
                    result += ',';
                }
            }

            return result;
        }
        /// <summary>
        /// Returns CSS-style lowercase hyphenated keywords; a stretch not matched here gives an
        /// empty string.
        /// </summary>
        public static string N(FontStretch stretch)
        {
            if (stretch == FontStretches.Normal)
            {
                return "normal";
            }
            if (stretch == FontStretches.Condensed)
            {
                return "condensed";
            }
            if (stretch == FontStretches.Expanded)
            {
                return "expanded";
            }
            if (stretch == FontStretches.ExtraCondensed)
            {
                return "extra-condensed";
            }
            if (stretch == FontStretches.ExtraExpanded)
            {
                return "extra-expanded";
            }
            if (stretch == FontStretches.Medium)
            {
                return "medium";
            }
            if (stretch == FontStretches.SemiCondensed)
            {
                return "semi-condensed";
            }
            if (stretch == FontStretches.SemiExpanded)
            {
                return "semi-expanded";
            }
            if (stretch == FontStretches.UltraCondensed)
            {
                return "ultra-condensed";
            }
            if (stretch == FontStretches.UltraExpanded)
            {
                return "ultra-expanded";
            }
            return string.Empty;
        }
        public static string N(FontStyle style)
        {
            if (style == FontStyles.Normal)
            {
                return "normal";
            }
            if (style == FontStyles.Italic)
            {
                return "italic";
            }
            if (style == FontStyles.Oblique)
            {
                return "oblique";
            }
            return string.Empty;
        }
        /// <summary>
        /// Paired synonyms share one keyword, for example ExtraBlack and UltraBlack both give
        /// "black". Tests run top to bottom and the first match wins; any unmatched weight gives
        /// "".
        /// </summary>
        public static string N(FontWeight weight)
        {
            if ((weight == FontWeights.Normal) || (weight == FontWeights.Regular))
            {
                return "normal";
            }
            if (weight == FontWeights.Bold)
            {
                return "bold";
            }
            if ((weight == FontWeights.ExtraBlack) || (weight == FontWeights.UltraBlack))
            {
                return "black";
            }
            if ((weight == FontWeights.Black) || (weight == FontWeights.Heavy))
            {
                return "heavy";
            }
            if ((weight == FontWeights.ExtraBold) || (weight == FontWeights.UltraBold))
            {
                return "extra-bold";
            }
            if ((weight == FontWeights.SemiBold) || (weight == FontWeights.DemiBold))
            {
                return "semi-bold";
            }
            if (weight == FontWeights.Medium)
            {
                return "medium";
            }
            if (weight == FontWeights.Light)
            {
                return "light";
            }
            if ((weight == FontWeights.ExtraLight) || (weight == FontWeights.UltraLight))
            {
                return "extra-light";
            }
            if (weight == FontWeights.Thin)
            {
                return "thin";
            }
            return string.Empty;
        }

        /// <summary>
        /// Every value other than SmallCaps gives "normal".
        /// </summary>
        public static string N(FontCapitals capitals)
        {
            switch (capitals)
            {
            case FontCapitals.SmallCaps:
                return "small-caps";
            default:
                return "normal";
            }
        }
        /// <summary>
        /// Values other than the two directions give an empty string.
        /// </summary>
        public static string N(FlowDirection direction)
        {
            switch (direction)
            {
            case FlowDirection.LeftToRight:
                return "ltr";
            case FlowDirection.RightToLeft:
                return "rtl";
            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// Holds hue, saturation and lightness in D, E and F, normally each scaled to 0–255.
        /// </summary>
        internal struct WAD
        {
            public double D { get; set; }

            public double E { get; set; }

            public double F { get; set; }

            /// <summary>
            /// Switches all three fields between the 0–255 and 0–1 scales, for example 127.5 ↔ 0.5.
            /// Calling it twice in the same direction scales twice.
            /// </summary>
            public void G(bool denormalize)
            {
                if (denormalize)
                {
                    // 正規化された値を 0 - 255 の値に戻す
                    this.D *= 255.0;
                    this.E *= 255.0;
                    this.F *= 255.0;
                }
                else
                {
                    // 0 - 255 の値を 0 - 1.0 の間に正規化
                    this.D /= 255.0;
                    this.E /= 255.0;
                    this.F /= 255.0;
                }
            }
        }

        /// <summary>
        /// Alpha is ignored. Pure red (255,0,0) gives D 0, E 255, F 127.5, and pure blue gives D
        /// 170 (240° of 360).
        /// </summary>
        public static WAD O(Color color)
        {
            // 0.0 - 1.0 の間で正規化
            var r = (double)color.R / 255.0;
            var g = (double)color.G / 255.0;
            var b = (double)color.B / 255.0;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));

            double h, s, l;
            h = 0.0;
            s = 0.0;
            l = (max + min) / 2.0;
            // When max equals min the color is a gray, so hue and saturation stay 0 and delta is
            // never zero below.
            if (max != min)
            {
                var delta = max - min;
                // Saturation divides by a different denominator above half lightness, which keeps
                // the result in 0–1.
                s = (l <= 0.5) ? delta / (max + min) : delta / (2.0 - max - min);

                if (r == max)
                {
                    h = (g - b) / delta;
                }
                else if (g == max)
                {
                    h = 2.0 + (b - r) / delta;
                }
                else if (b == max)
                {
                    h = 4.0 + (r - g) / delta;
                }
                // Hue comes out in sixths of the circle and is scaled to degrees here. A negative
                // result wraps around, for example magenta's −60 becomes 300.
                h *= 60.0;
                if (h < 0.0)
                {
                    h = h + 360.0;
                }
            }

            // Hue becomes a fraction of the circle; each result is clamped into 0–255.
            h /= 360.0;
            return new WAD
            {
                D = Math.Max(0.0, Math.Min(h * 255.0, 255.0)),
                E = Math.Max(0.0, Math.Min(s * 255.0, 255.0)),
                F = Math.Max(0.0, Math.Min(l * 255.0, 255.0))
            };
        }

        /// <summary>
        /// Inverse of O; alpha is always 255. D 0, E 255, F 127.5 gives back (255,0,0).
        /// </summary>
        public static Color P(WAD hsl)
        {
            double r, g, b;

            var h = hsl.D / 255.0 * 360.0;
            var s = hsl.E / 255.0;
            var l = hsl.F / 255.0;

            // Zero saturation gives a gray, with all channels equal to the lightness.
            if (s == 0)
            {
                var gray = l;
                b = gray;
                g = gray;
                r = gray;
            }
            else
            {
                // t2 is the upper and t1 the lower channel level. With s=1 and l=0.5, t2=1 and
                // t1=0.
                var t2 = (l <= 0.5) ? l * (1.0 + s) : l + s - l * s;
                var t1 = 2.0 * l - t2;
                r = HueToComponent(t1, t2, h + 120.0);
                g = HueToComponent(t1, t2, h);
                b = HueToComponent(t1, t2, h - 120.0);
            }
            // Casting to byte truncates, so 0.5 × 255 = 127.5 becomes 127.
            return new Color
            {
                A = 255,
                R = (byte)Math.Max(0.0, Math.Min(r * 255.0, 255.0)),
                G = (byte)Math.Max(0.0, Math.Min(g * 255.0, 255.0)),
                B = (byte)Math.Max(0.0, Math.Min(b * 255.0, 255.0))
            };
        }

        /// <summary>
        /// Wraps hue into 0–360 with a single adjustment, which is enough for the h±120 inputs from
        /// P. The result rises from t1 to t2 over 0–60, holds t2 until 180, falls back over 180–240
        /// and stays at t1 beyond that.
        /// </summary>
        private static double HueToComponent(double t1, double t2, double hue)
        {
            if (360d <= hue)
            {
                hue -= 360d;
            }
            else if (0d > hue)
            {
                hue += 360d;
            }
            if (hue < 60d)
            {
                return t1 + (t2 - t1) * hue / 60d;
            }
            if (hue < 180d)
            {
                return t2;
            }
            if (hue < 240d)
            {
                return t1 + (t2 - t1) * (240d - hue) / 60d;
            }
            return t1;
        }

        /// <summary>
        /// Converts a 0–255 channel to linear light using a linear segment below 0.04045 and a 2.4
        /// power above it, clamping inputs outside 0–255. For example 128 gives about 55.
        /// </summary>
        public static double Q(double value)
        {
            var c = value / 255.0;
            if (c < 0.0)
            {
                c = 0.0;
            }
            else if (c <= 0.04045)
            {
                c /= 12.92;
            }
            else if (c <= 1.0)
            {
                c = Math.Pow((c + 0.055) / 1.055, 2.4);
            }
            else
            {
                c = 1.0;
            }
            return c * 255.0;
        }

        /// <summary>
        /// Inverse of Q: a linear segment below 0.0031308 and a 1/2.4 power above it, so about 55
        /// maps back to about 128.
        /// </summary>
        public static double R(double value)
        {
            var c = value / 255.0;
            if (c < 0.0)
            {
                c = 0.0;
            }
            else if (c <= 0.0031308)
            {
                c *= 12.92;
            }
            else if (c < 1.0)
            {
                c = 1.055 * Math.Pow(c, 1 / 2.4) - 0.055;
            }
            else
            {
                c = 1.0;
            }
            return c * 255.0;
        }

        /// <summary>
        /// Multiplies the channel by factor, on linear values when gammaCorrect is set, and clamps
        /// to 0–255. For example 200 with factor 1.5 gives 300, clamped to 255.
        /// </summary>
        public static double S(double value, double factor, bool gammaCorrect)
        {
            var result = value;
            if (gammaCorrect)
            {
                result = Q(result);
            }
            result = result * factor;
            if (gammaCorrect)
            {
                result = R(result);
            }
            return Math.Max(0.0, Math.Min(255.0, result));
        }

        /// <summary>
        /// Scales by 1+offset, so 100 with offset 0.2 gives 120, and an offset of −1 gives 0.
        /// </summary>
        public static double T(double value, double offset, bool gammaCorrect)
        {
            var result = value;
            if (gammaCorrect)
            {
                result = Q(result);
            }
            result = result * (1 + offset);
            if (gammaCorrect)
            {
                result = R(result);
            }
            return Math.Max(0.0, Math.Min(255.0, result));
        }

        /// <summary>
        /// Snaps to a multiple of step, for example 17 with step 5 gives 15 rounding down or 20
        /// rounding up. A zero step returns the value unchanged.
        /// </summary>
        public static double U(double value, double step, bool roundUp)
        {
            var result = value;
            if (step == 0.0)
            {
                return value;
            }
            if (!roundUp)
            {
                result = Math.Floor(value / step) * step;
            }
            else
            {
                result = Math.Ceiling(value / step) * step;
            }
            return result;
        }
        /// <summary>
        /// Clamps value into min..max with the arguments in that order. For example (0, 300, 255)
        /// gives 255. A NaN value fails both comparisons and is returned as NaN.
        /// </summary>
        public static double V(double min, double value, double max)
        {
            var result = min;
            if (value < min)
            {
                result = min;
            }
            else if (value > max)
            {
                result = max;
            }
            else
            {
                result = value;
            }
            return result;
        }
    }
}
