/*
 * Static helpers that convert document-format strings and integers into WPF values and map WPF
 * font, capital and flow-direction values back to strings from WLD.B. Numbers are parsed with the
 * invariant culture and throw on malformed text, while D turns parse failures into null. K snaps a
 * value to a step grid and L clamps it to a range; no member keeps state between calls.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Vml;

namespace A
{
    internal static class JDD
    {
        /// <summary>
        /// Dividing an EMU length by this gives pixels: 914400 / 9525 = 96 px.
        /// </summary>
        public const int A = 9525; // EMUs per pixel (matches 96 DPI).
        /// <summary>
        /// 1 pt is 96/72 ≈ 1.333 px, so 12 pt becomes 16 px.
        /// </summary>
        public static readonly double B = 96.0 / 72.0; // Pixels per point (matches 96 DPI).

        /// <summary>
        /// Halves the parsed number and then scales points to pixels: "24" → 12 → 16 px.
        /// Non-numeric text throws FormatException.
        /// </summary>
        public static double C(string value)
        {
            double d = System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            return (d / 2.0) * B;
        }

        /// <summary>
        /// Malformed or unsupported tags yield null instead of an exception, so callers must check
        /// for null.
        /// </summary>
        public static System.Windows.Markup.XmlLanguage D(string value)
        {
            try
            {
                return new System.Windows.Markup.XmlLanguageConverter().ConvertFromInvariantString(value) as System.Windows.Markup.XmlLanguage;
            }
            catch (System.ArgumentException)
            {
                return null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// Invariant culture means the decimal separator is always '.', whatever the machine
        /// locale; bad text throws FormatException.
        /// </summary>
        public static double E(string value)
        {
            return System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Integer parsing allows no fraction, so "1.5" throws FormatException.
        /// </summary>
        public static int F(string value)
        {
            return System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 50000 → 0.5, 100000 → 1.0.
        /// </summary>
        public static double G(int value)
        {
            return value / 100000.0;
        }

        /// <summary>
        /// 5400000 → 90, 60000 → 1.
        /// </summary>
        public static double H(int value)
        {
            return value / 60000.0;
        }

        /// <summary>
        /// Tries the paths in order: null or empty gives opaque black, a case-insensitive match of
        /// WLD.B(723) gives fully transparent black, text starting with WLD.B(8330) goes to WPF's
        /// ColorConverter, and anything else is read as hexadecimal RGB.
        /// </summary>
        public static System.Windows.Media.Color I(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new System.Windows.Media.Color
                {
                    A = byte.MaxValue,
                    R = 0x00,
                    G = 0x00,
                    B = 0x00                    
                };
            }

            if (string.Compare(value, WLD.B(723), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return new System.Windows.Media.Color
                {
                    A = byte.MinValue,
                    R = 0x00,
                    G = 0x00,
                    B = 0x00
                };
            }

            if (value.StartsWith(WLD.B(8330), StringComparison.Ordinal))
            {
                return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(value);
            }

            // Non-hex text throws FormatException. Only the low 24 bits are used and alpha is
            // forced to 255: "FF8000" → R 255, G 128, B 0.
            uint c = System.Convert.ToUInt32(value, 16);
            return new System.Windows.Media.Color
            {
                A = byte.MaxValue,
                R = (byte)((c & 0xff0000) >> 16),
                G = (byte)((c & 0x00ff00) >> 8),
                B = (byte)((c & 0x0000ff)),                
            };
        }

        /// <summary>
        /// Without the converter the result is the WLD.B(8330) prefix followed by R, G and B, each
        /// formatted with WLD.B(10703), so alpha is never written on that path.
        /// </summary>
        public static string J(System.Windows.Media.Color color, bool useConverter)
        {
            if (useConverter)
            {
                return new System.ComponentModel.TypeConverter().ConvertToString(color);
            }

            return WLD.B(8330) +
                color.R.ToString(WLD.B(10703), System.Globalization.CultureInfo.InvariantCulture) +
                color.G.ToString(WLD.B(10703), System.Globalization.CultureInfo.InvariantCulture) +
                color.B.ToString(WLD.B(10703), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits the source on WLD.B(794), drops empty pieces and rejoins the rest as quoted names
        /// separated by commas: names a and b become 'a','b'.
        /// </summary>
        public static string J(System.Windows.Media.FontFamily fontFamily)
        {
            string s = string.Empty;
            string[] sources = fontFamily.Source.Split(new string[] { WLD.B(794) }, StringSplitOptions.RemoveEmptyEntries);
            if (sources == null || sources.Length == 0)
            {
                return s;
            }

            for (int i = 0; i < sources.Length; i++)
            {
                s += "'" + sources[i] + "'";
                if (i < sources.Length - 1)
                {
                    s += ",";
                }
            }

            return s;
        }

        /// <summary>
        /// Stretches that match none of the predefined values fall through to WLD.B(10944), the
        /// same fallback the style, weight and direction mappers use.
        /// </summary>
        public static string J(System.Windows.FontStretch stretch)
        {
            if (stretch == System.Windows.FontStretches.Normal)
            {
                return WLD.B(10708);
            }

            if (stretch == System.Windows.FontStretches.Condensed)
            {
                return WLD.B(10721);
            }

            if (stretch == System.Windows.FontStretches.Expanded)
            {
                return WLD.B(10740);
            }

            if (stretch == System.Windows.FontStretches.ExtraCondensed)
            {
                return WLD.B(10757);
            }

            if (stretch == System.Windows.FontStretches.ExtraExpanded)
            {
                return WLD.B(10788);
            }

            if (stretch == System.Windows.FontStretches.Medium)
            {
                return WLD.B(10817);
            }

            if (stretch == System.Windows.FontStretches.SemiCondensed)
            {
                return WLD.B(10828);
            }

            if (stretch == System.Windows.FontStretches.SemiExpanded)
            {
                return WLD.B(10857);
            }

            if (stretch == System.Windows.FontStretches.UltraCondensed)
            {
                return WLD.B(10884);
            }

            if (stretch == System.Windows.FontStretches.UltraExpanded)
            {
                return WLD.B(10915);
            }

            return WLD.B(10944);
        }

        public static string J(System.Windows.FontStyle style)
        {
            if (style == System.Windows.FontStyles.Normal)
            {
                return WLD.B(10708);
            }

            if (style == System.Windows.FontStyles.Italic)
            {
                return WLD.B(10959);
            }

            if (style == System.Windows.FontStyles.Oblique)
            {
                return WLD.B(10972);
            }

            return WLD.B(10944);
        }

        /// <summary>
        /// Aliased weights with equal values (Normal/Regular, Black/Heavy, SemiBold/DemiBold and
        /// the like) share one string, and custom numeric weights get WLD.B(10944).
        /// </summary>
        public static string J(System.Windows.FontWeight weight)
        {
            if (weight == System.Windows.FontWeights.Normal || weight == System.Windows.FontWeights.Regular)
            {
                return WLD.B(10708);
            }

            if (weight == System.Windows.FontWeights.Bold)
            {
                return WLD.B(10987);
            }

            if (weight == System.Windows.FontWeights.ExtraBlack || weight == System.Windows.FontWeights.UltraBlack)
            {
                return WLD.B(10996);
            }

            if (weight == System.Windows.FontWeights.Black || weight == System.Windows.FontWeights.Heavy)
            {
                return WLD.B(11003);
            }

            if (weight == System.Windows.FontWeights.ExtraBold || weight == System.Windows.FontWeights.UltraBold)
            {
                return WLD.B(11010);
            }

            if (weight == System.Windows.FontWeights.SemiBold || weight == System.Windows.FontWeights.DemiBold)
            {
                return WLD.B(11017);
            }

            if (weight == System.Windows.FontWeights.Medium)
            {
                return WLD.B(11024);
            }

            if (weight == System.Windows.FontWeights.Light)
            {
                return WLD.B(11031);
            }

            if (weight == System.Windows.FontWeights.ExtraLight || weight == System.Windows.FontWeights.UltraLight)
            {
                return WLD.B(11038);
            }

            if (weight == System.Windows.FontWeights.Thin)
            {
                return WLD.B(11045);
            }

            return WLD.B(10944);
        }

        /// <summary>
        /// Only SmallCaps gets its own string; every other value maps to the normal string
        /// WLD.B(10708).
        /// </summary>
        public static string J(System.Windows.FontCapitals capitals)
        {
            switch (capitals)
            {
                case System.Windows.FontCapitals.SmallCaps:
                    return WLD.B(11052);

                default:
                    return WLD.B(10708);
            }
        }

        public static string J(System.Windows.FlowDirection direction)
        {
            switch (direction)
            {
                case System.Windows.FlowDirection.LeftToRight:
                    return WLD.B(11073);

                case System.Windows.FlowDirection.RightToLeft:
                    return WLD.B(11080);

                default:
                    return WLD.B(10944);
            }
        }

        /// <summary>
        /// K(7, 5, true) → ceiling(1.4)·5 = 10 and K(7, 5, false) → 5. A zero step returns the
        /// value unchanged instead of dividing by zero, and a negative step reverses the rounding
        /// direction.
        /// </summary>
        public static double K(double value, double step, bool roundUp)
        {
            if (step == 0)
            {
                return value;
            }

            return (roundUp ? System.Math.Ceiling(value / step) : System.Math.Floor(value / step)) * step;
        }

        /// <summary>
        /// L(0, 12, 10) → 10. NaN passes through unchanged because both comparisons are false.
        /// </summary>
        public static double L(double min, double value, double max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }
    }
}
