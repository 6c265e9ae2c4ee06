/*
 * Turns a DrawingML color element and its modifier children into a WPF Color. A constructor or
 * Initialize overload takes the first color child present (scheme, system, preset, hex, percentage
 * RGB or HSL). It stores a base color in m_Color, or only the scheme value for a scheme color, and
 * queues each modifier child in document order in m_Operations. GetColorCore clones the instance
 * and replays the queue on the clone's m_Color: channel, gamma, inverse, gray, shade and tint
 * steps act directly, complement, hue, saturation and luminance steps go through an HSB round
 * trip, and alpha steps run last. When no base color was set, as for scheme colors and gradient
 * fills, the result is null. The static helpers convert between RGB and an Hsb struct on a 0..255
 * scale and between sRGB and linear light, and build blends, inversions and contrast colors; the
 * CODE_ANALYSIS symbol lets the SuppressMessage attributes below take effect.
 */
#define CODE_ANALYSIS

using OpenXml = DocumentFormat.OpenXml.Drawing;
using PowerPoint = DocumentFormat.OpenXml.Presentation;
using OpenXmlWordprocessing = DocumentFormat.OpenXml.Wordprocessing;
using OpenXmlSpreadsheet = DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml;

namespace Drarivan.ImageGearOfficeSdk
{
    internal class ColorInfo
    {
        #region -- Types --

        /// <summary>
        /// Modifier kinds that InitializeOperations recognizes. GetColorCore1 sends Alpha,
        /// AlphaModulation and AlphaOffset to a deferred list, the nine hue, luminance and
        /// saturation kinds to PerformModification, and the rest to the direct color helpers.
        /// </summary>
        private enum Operation
        {
            Alpha,
            AlphaModulation,
            AlphaOffset,
            Blue,
            BlueModulation,
            BlueOffset,
            Complement,
            Gamma,
            Gray,
            Green,
            GreenModulation,
            GreenOffset,
            Hue,
            HueModulation,
            HueOffset,
            Inverse,
            InverseGamma,
            Luminance,
            LuminanceModulation,
            LuminanceOffset,
            Red,
            RedModulation,
            RedOffset,
            Saturation,
            SaturationModulation,
            SaturationOffset,
            Shade,
            Tint,
        }

        /// <summary>
        /// Hue, saturation and luminance as GetHSB fills them and GetColorFromHsb reads them, on a
        /// 0..255 scale where hue 0..255 stands for 0..360 degrees; for example pure green has hue
        /// 85, which is 120 degrees.
        /// </summary>
        public struct Hsb
            {
                public double Hue { get; set; }

                public double Saturation { get; set; }

                public double Luminance { get; set; }

                /// <summary>
                /// Switches all three components between the 0..255 scale and 0..1. False divides
                /// by 255, so 127.5 becomes 0.5, and true multiplies back. Callers divide before
                /// arithmetic that works in fractions and multiply again before GetColorFromHsb, so
                /// the two calls must stay paired. Because Hsb is a struct, only the variable the
                /// method is called on changes.
                /// </summary>
                public void Normalize(bool isDenormalize)
                {
                    if (isDenormalize == true)
                    {
                        this.Hue *= 255.0;
                        this.Saturation *= 255.0;
                        this.Luminance *= 255.0;

                    }
                    else
                    {
                        this.Hue /= 255.0;
                        this.Saturation /= 255.0;
                        this.Luminance /= 255.0;
                    }
                }
            }

        #endregion

        #region -- Fields --

        /// <summary>
        /// Base color that the modifiers act on. It stays null when the source was a scheme color,
        /// a gradient fill or had no recognized child. GetColorCore1 overwrites it step by step on
        /// the cloned instance.
        /// </summary>
        private System.Windows.Media.Color? m_Color;

        /// <summary>
        /// Scheme slot read from a scheme color child. It defaults to PhColor and is carried over
        /// by the copy constructor, but GetColorCore1 never turns it into a color.
        /// </summary>
        private OpenXml.SchemeColorValues m_SchemeColorValue =
            OpenXml.SchemeColorValues.PhColor;

        /// <summary>
        /// Modifier steps in document order, each paired with its converted value. The list is
        /// appended to and never cleared, so every InitializeOperations call adds to what is
        /// already queued.
        /// </summary>
        private readonly List<KeyValuePair<Operation, double>> m_Operations =
            new List<KeyValuePair<Operation, double>>(4);

        /// <summary>
        /// Gradient fill held only by reference, set by the GradientFill constructor and passed on
        /// by the copy constructor; it never feeds m_Color.
        /// </summary>
        private OpenXml.GradientFill m_GradientFill;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Leaves m_Color null and the queue empty; the public Initialize overloads can fill the
        /// instance afterward.
        /// </summary>
        public ColorInfo()
        {
        }

        /// <summary>
        /// Delegates to the private Initialize, which checks system, preset, hex, percentage and
        /// HSL children in that order; there is no scheme branch for Color2Type.
        /// </summary>
        public ColorInfo(OpenXml.Color2Type color)
        {
            this.Initialize(color);
        }

        /// <summary>
        /// Reads only the first present child in the order scheme, system, preset, hex, percentage,
        /// HSL, and queues that child's modifiers. A null fill, or a fill with none of these
        /// children, leaves the instance empty.
        /// </summary>
        public ColorInfo(OpenXml.SolidFill colorFill)
        {
            if (colorFill == null) return;

            if (colorFill.SchemeColor != null)
            {
                // A scheme color sets only the scheme value, so m_Color stays null and
                // GetColorCore returns null for this fill.
                this.m_SchemeColorValue = (OpenXml.SchemeColorValues)colorFill.SchemeColor.Val;
                this.InitializeOperations(colorFill.SchemeColor);
            }
            else if (colorFill.SystemColor != null)
            {
                this.m_Color = ConversionHelpers.FromSystemColor(
                    (OpenXml.SystemColorValues)colorFill.SystemColor.Val);
                this.InitializeOperations(colorFill.SystemColor);
            }
            else if (colorFill.PresetColor != null)
            {
                this.m_Color = ConversionHelpers.FromPresetColor(
                    (OpenXml.PresetColorValues)colorFill.PresetColor.Val);
                this.InitializeOperations(colorFill.PresetColor);
            }
            else if (colorFill.RgbColorModelHex != null)
            {
                this.m_Color =
                    this.GetColor(colorFill.RgbColorModelHex);
                this.InitializeOperations(colorFill.RgbColorModelHex);
            }
            else if (colorFill.RgbColorModelPercentage != null)
            {
                this.m_Color =
                    this.GetColor(colorFill.RgbColorModelPercentage);
                this.InitializeOperations(colorFill.RgbColorModelPercentage);
            }
            else if (colorFill.HslColor != null)
            {
                this.m_Color =
                    this.GetColor(colorFill.HslColor);
                this.InitializeOperations(colorFill.HslColor);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Only stores the gradient and reads none of its stops, so m_Color stays null;
        /// Initialize(GradientStop) is what reads the color of a single stop.
        /// </summary>
        public ColorInfo(OpenXml.GradientFill gradientFill)
        {
            if (gradientFill == null)
            {
                return;
            }

            this.m_GradientFill = gradientFill;
        }

        /// <summary>
        /// Same as calling Initialize(StyleMatrixReferenceType) on a new instance, so a phClr
        /// scheme color leaves the PhColor default in place.
        /// </summary>
        public ColorInfo(OpenXml.StyleMatrixReferenceType styleMatrixRef)
        {
            this.Initialize(styleMatrixRef);
        }

        /// <summary>
        /// Null leaves the instance empty. Otherwise the scheme value and the child modifiers are
        /// read, and m_Color stays null.
        /// </summary>
        public ColorInfo(OpenXml.SchemeColor schemeColor)
        {
            if (schemeColor != null)
            {
                this.m_SchemeColorValue = (OpenXml.SchemeColorValues)schemeColor.Val;
                this.InitializeOperations(schemeColor);
            }
        }

        /// <summary>
        /// ConversionHelpers.FromSystemColor supplies the base color, and the system color's own
        /// modifier children are queued after it.
        /// </summary>
        public ColorInfo(OpenXml.SystemColor systemColor)
        {
            if (systemColor != null)
            {
                this.m_Color = ConversionHelpers.FromSystemColor((OpenXml.SystemColorValues)systemColor.Val);
                this.InitializeOperations(systemColor);
            }
        }

        /// <summary>
        /// Same pattern for a preset color: ConversionHelpers.FromPresetColor gives the base, and
        /// its children become the queue.
        /// </summary>
        public ColorInfo(OpenXml.PresetColor presetColor)
        {
            if (presetColor != null)
            {
                this.m_Color = ConversionHelpers.FromPresetColor((OpenXml.PresetColorValues)presetColor.Val);
                this.InitializeOperations(presetColor);
            }
        }

        public ColorInfo(OpenXml.RgbColorModelHex rgbColorModelHex)
        {
            if (rgbColorModelHex != null)
            {
                this.m_Color = this.GetColor(rgbColorModelHex);
                this.InitializeOperations(rgbColorModelHex);
            }
        }

        public ColorInfo(OpenXml.RgbColorModelPercentage rgbColorModelPercentage)
        {
            if (rgbColorModelPercentage != null)
            {
                this.m_Color = this.GetColor(rgbColorModelPercentage);
                this.InitializeOperations(rgbColorModelPercentage);
            }
        }

        public ColorInfo(OpenXml.HslColor hslColor)
        {
            if (hslColor != null)
            {
                this.m_Color = this.GetColor(hslColor);
                this.InitializeOperations(hslColor);
            }
        }

        /// <summary>
        /// Mirrors the SolidFill constructor for a font reference: same child priority, same scheme
        /// handling, and the same empty instance when no child is present.
        /// </summary>
        public ColorInfo(OpenXml.FontReference fontColor)
        {
            if (fontColor == null) return;

            if (fontColor.SchemeColor != null)
            {
                this.m_SchemeColorValue = (OpenXml.SchemeColorValues)fontColor.SchemeColor.Val;
                this.InitializeOperations(fontColor.SchemeColor);
            }
            else if (fontColor.SystemColor != null)
            {
                this.m_Color = ConversionHelpers.FromSystemColor(
                    (OpenXml.SystemColorValues)fontColor.SystemColor.Val);
                this.InitializeOperations(fontColor.SystemColor);
            }
            else if (fontColor.PresetColor != null)
            {
                this.m_Color = ConversionHelpers.FromPresetColor(
                    (OpenXml.PresetColorValues)fontColor.PresetColor.Val);
                this.InitializeOperations(fontColor.PresetColor);
            }
            else if (fontColor.RgbColorModelHex != null)
            {
                this.m_Color =
                    this.GetColor(fontColor.RgbColorModelHex);
                this.InitializeOperations(fontColor.RgbColorModelHex);
            }
            else if (fontColor.RgbColorModelPercentage != null)
            {
                this.m_Color =
                    this.GetColor(fontColor.RgbColorModelPercentage);
                this.InitializeOperations(fontColor.RgbColorModelPercentage);
            }
            else if (fontColor.HslColor != null)
            {
                this.m_Color =
                    this.GetColor(fontColor.HslColor);
                this.InitializeOperations(fontColor.HslColor);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Copies the color information 
        /// </summary>
        public ColorInfo(OpenXml.ColorType colorType)
        {
            // Same branch order as the SolidFill constructor; the first present child wins even if
            // the element carries others.
            if (colorType == null) return;

            if (colorType.SchemeColor != null)
            {
                this.m_SchemeColorValue = (OpenXml.SchemeColorValues)colorType.SchemeColor.Val;
                this.InitializeOperations(colorType.SchemeColor);
            }
            else if (colorType.SystemColor != null)
            {
                this.m_Color = ConversionHelpers.FromSystemColor(
                    (OpenXml.SystemColorValues)colorType.SystemColor.Val);
                this.InitializeOperations(colorType.SystemColor);
            }
            else if (colorType.PresetColor != null)
            {
                this.m_Color = ConversionHelpers.FromPresetColor(
                    (OpenXml.PresetColorValues)colorType.PresetColor.Val);
                this.InitializeOperations(colorType.PresetColor);
            }
            else if (colorType.RgbColorModelHex != null)
            {
                this.m_Color =
                    this.GetColor(colorType.RgbColorModelHex);
                this.InitializeOperations(colorType.RgbColorModelHex);
            }
            else if (colorType.RgbColorModelPercentage != null)
            {
                this.m_Color =
                    this.GetColor(colorType.RgbColorModelPercentage);
                this.InitializeOperations(colorType.RgbColorModelPercentage);
            }
            else if (colorType.HslColor != null)
            {
                this.m_Color =
                    this.GetColor(colorType.HslColor);
                this.InitializeOperations(colorType.HslColor);
            }
            else
            {
                return;
            }
        }
        #endregion

        #region -- Methods --

        /// <summary>
        /// Returns one RGB channel for an HSL hue angle in degrees, using the low level n1 and high
        /// level n2 from GetColorFromHsb. It ramps from n1 to n2 over 0..60, holds n2 up to 180,
        /// ramps back down over 180..240 and holds n1 from 240 to 360.
        /// </summary>
        private static double CalculateValueFromHue(
         double n1,
         double n2,
         double angle)
        {

            // Only one wrap is applied. That covers the hue + 120 and hue - 120 calls for a hue in
            // 0..360, but an angle outside -360..720 is not brought into range.
            if (360.0 <= angle)
            {
                angle -= 360.0;
            }
            else if (0.0 > angle)
            {
                angle += 360.0;
            }

            // Example with n1 = 0 and n2 = 1: angle 30 gives 0.5, angle 120 gives 1, angle 210
            // gives 0.5 and angle 300 gives 0.
            if (angle < 60.0)
            {
                return (n1 + (n2 - n1) * angle / 60.0);
            }
            else if (angle < 180.0)
            {
                return (n2);
            }
            else if (angle < 240.0)
            {
                return (n1 + (n2 - n1) * (240.0 - angle) / 60.0);
            }

            return (n1);

        }

        /// <summary>
        /// Converts an RGB color to HSL with the max/min method, ignores alpha, and returns each
        /// component clamped to 0..255. Example: pure red (255, 0, 0) gives cMax 1, cMin 0,
        /// lightness 0.5, saturation 1 and hue 0, so the result is Hue 0, Saturation 255, Luminance
        /// 127.5.
        /// </summary>
        public static ColorInfo.Hsb GetHSB(System.Windows.Media.Color color)
        {
            double red = color.R / 255.0;
            double green = color.G / 255.0;
            double blue = color.B / 255.0;

            double hue, saturation, lightness;
            double cMax = Math.Max(red, Math.Max(green, blue));
            double cMin = Math.Min(red, Math.Min(green, blue));

            hue = 0;
            saturation = 0;
            lightness = (cMax + cMin) / 2.0;

            // Grays, where all channels are equal, skip this block and keep hue and saturation at
            // 0, which also avoids dividing by a zero delta.
            if (cMax != cMin)
            {
                double delta;

                delta = cMax - cMin;

                // At or below half lightness the spread is divided by cMax + cMin, above it by 2 -
                // cMax - cMin. For (255, 128, 128) lightness is about 0.75, and delta and 2 - cMax
                // - cMin are both about 0.498, so saturation is 1.
                saturation = lightness <= 0.5 ? (delta / (cMax + cMin)) : (delta / (2.0 - cMax - cMin));

                // The hue sector comes from the largest channel, checked red first, so ties go to
                // red and then green. The sector offset 0, 2 or 4 times 60 gives degrees;
                // green-max (0, 255, 0) gives 2 * 60 = 120.
                if (red == cMax)
                {
                    hue = (green - blue) / delta;
                }
                else if (green == cMax)
                {
                    hue = 2.0 + (blue - red) / delta;
                }
                else if (blue == cMax)
                {
                    hue = 4.0 + (red - green) / delta;
                }

                hue *= 60.0;

                // Red-max colors with blue above green give a negative angle, which is moved into
                // 0..360 here: (255, 0, 128) gives -0.502 * 60, about -30, and then about 330.
                if (hue < 0.0)
                {
                    hue += 360.0;
                }
            }

            // Hue becomes a fraction of a full turn, so all three components can be scaled to
            // 0..255 in the same way below.
            hue /= 360.0;

            // The clamp keeps each component inside 0..255; for colors read from bytes the
            // products already fall in that range.
            return new Hsb()
            {
                Hue = Math.Max(0, Math.Min(hue * 255, 255)),
                Saturation = Math.Max(0, Math.Min(saturation * 255, 255)),
                Luminance = Math.Max(0, Math.Min(lightness * 255, 255)),
            };
        }

        /// <summary>
        /// Inverse of GetHSB. It reads a 0..255 HSB, turns hue back into degrees and saturation and
        /// luminance into fractions, and builds an opaque color. The alpha of the color the HSB
        /// came from is not carried, so every result has A = 255.
        /// </summary>
        public static System.Windows.Media.Color GetColorFromHsb(Hsb hsb)
        {
            double red;
            double green;
            double blue;

            double hue = hsb.Hue / 255 * 360;
            double saturation = hsb.Saturation / 255;
            double lightness = hsb.Luminance / 255;

            // Zero saturation gives a gray in which every channel equals the lightness; Luminance
            // 127.5 yields (127, 127, 127) because the byte cast truncates 127.5.
            if (saturation == 0)
            {
                red = lightness;
                green = lightness;
                blue = lightness;
            }
            else
            {
                // n2 is the upper level and n1 = 2L - n2 the lower level around lightness L; for L
                // = 0.5 and S = 1, n2 = 1 and n1 = 0, which gives fully saturated channels.
                double n2 = lightness <= 0.5 ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
                double n1 = (2.0 * lightness - n2);

                // The three channels sample the hue curve at +120, 0 and -120 degrees. Hue 0 gives
                // red 1 (angle 120), green 0 (angle 0) and blue 0 (angle -120, wrapped to 240), so
                // (255, 0, 0) round-trips.
                red = CalculateValueFromHue(n1, n2, hue + 120);
                green = CalculateValueFromHue(n1, n2, hue);
                blue = CalculateValueFromHue(n1, n2, hue - 120);
            }

            // Each channel is clamped to 0..255 before the byte cast, so HSB values pushed out of
            // range by PerformModification end as 0 or 255.
            return new System.Windows.Media.Color()
            {
                A = 255,
                R = (byte)Math.Max(0, Math.Min(red * 255.0, 255)),
                G = (byte)Math.Max(0, Math.Min(green * 255.0, 255)),
                B = (byte)Math.Max(0, Math.Min(blue * 255.0, 255))
            };
        }

        /// <summary>
        /// Applies optional lumMod and lumOff hex strings to a hex color. Both are parsed with
        /// Convert.ToUInt32 in base 16 and divided by 255, so "BF" becomes 191 / 255, about 0.75; a
        /// string that is not hex makes Convert throw. Each step goes through GetHSB and
        /// GetColorFromHsb, so the result is opaque.
        /// </summary>
        public static System.Windows.Media.Color GetColorFromHex(HexBinaryValue color, StringValue lumMod, StringValue lumOff)
        {
            System.Windows.Media.Color retColor = OoxmlConverter.ToColor(color.Value);
            if (lumMod != null && lumMod.HasValue)
            {
                double mod = Convert.ToUInt32(lumMod.Value, 16) / 255.0;

                ColorInfo.Hsb hsb = ColorInfo.GetHSB(retColor);
                // Luminance is scaled while still on the 0..255 scale; multiplying by a fraction
                // gives the same result as on 0..1, so no Normalize pair is needed here.
                hsb.Luminance *= mod;

                retColor = ColorInfo.GetColorFromHsb(hsb);
            }

            if (lumOff != null && lumOff.HasValue)
            {
                double off = Convert.ToUInt32(lumOff.Value, 16) / 255.0;

                ColorInfo.Hsb hsb = ColorInfo.GetHSB(retColor);
                hsb.Normalize(false);

                // The offset blends luminance toward 1: the new value is L * off + (1 - off), so
                // with off = 51 / 255 = 0.2 and L = 0.5 the result is 0.1 + 0.8 = 0.9. The
                // Normalize pair around it is needed because the constant 1 - off only fits the
                // 0..1 scale.
                hsb.Luminance = (hsb.Luminance * off) + (1.0 - off);

                hsb.Normalize(true);


                retColor = ColorInfo.GetColorFromHsb(hsb);
            }
            return retColor;
        }


        /// <summary>
        /// Returns a copy made by the private copy constructor. The copy has its own operations
        /// list and base color, so work done on it does not reach this instance.
        /// </summary>
        public ColorInfo Clone()
        {
            return new ColorInfo(this);
        }

        /// <summary>
        /// Linear blend per channel between two colors, with alpha forced to 255. percentValue 0
        /// returns fromColor's channels and 1 returns toColor's; for R from 0 to 200 at 0.25 the
        /// result is 50.
        /// </summary>
        public static System.Windows.Media.Color InbetweenColor(System.Windows.Media.Color fromColor, System.Windows.Media.Color toColor, double percentValue)
        {
            //inbetween color = [Begin + (Ratio * difference)] 
            byte red = (byte)(fromColor.R + (percentValue * (toColor.R - fromColor.R)));
            // The byte cast drops the fractional part, so halfway from 0 to 255 gives 127.
            byte green = (byte)(fromColor.G + (percentValue * (toColor.G - fromColor.G)));
            byte blue = (byte)(fromColor.B + (percentValue * (toColor.B - fromColor.B)));

            return System.Windows.Media.Color.FromArgb(255, red, green, blue);
        }

        /// <summary>
        /// Returns White when the input is dark and Black when it is light, so the result contrasts
        /// with the input.
        /// </summary>
        public static System.Windows.Media.Color GetWhiteColor(System.Windows.Media.Color color)
        {
            // Perceived brightness from weighted squared channels on the 0..255 scale, with 127.5
            // as the midpoint. Pure blue gives sqrt(0.114 * 255^2), about 86, so White; yellow
            // (255, 255, 0) gives about 240, so Black.
            double luminance = Math.Sqrt(.299 * color.R * color.R + .587 * color.G * color.G + .114 * color.B * color.B);

            // With the new luma value we can decide to set the text color to either White or Black.
            return (luminance <= 127.5) ? Colors.White : Colors.Black;
        }

        /// <summary>
        /// Works on a clone because GetColorCore1 overwrites m_Color as it applies each step. This
        /// instance keeps its base color, so calling again gives the same result instead of
        /// applying the modifiers twice.
        /// </summary>
        public System.Nullable<System.Windows.Media.Color> GetColorCore()
        {
            ColorInfo ci = Clone();
            return ci.GetColorCore1();
        }

        /// <summary>
        /// XOR with 0xFF flips every bit, which equals 255 minus the channel, so 0x30 (48) becomes
        /// 0xCF (207); alpha is kept.
        /// </summary>
        public static System.Windows.Media.Color GetInvertedColor(System.Windows.Media.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, (byte)(c.R ^ 0xFF), (byte)(c.G ^ 0xFF), (byte)(c.B ^ 0xFF));
        }

        /// <summary>
        /// Darkens a color by scaling its linear-light channels. Each channel goes from sRGB to
        /// linear on 0..255, is multiplied by value and clamped, then goes back to sRGB. Example: R
        /// = 255 with value 0.5 gives linear 127.5, which returns to sRGB as about 187.
        /// </summary>
        private static System.Windows.Media.Color GetShadeColor(System.Windows.Media.Color color, double value)
        {
            double red = ToScRgb(color.R);
            double green = ToScRgb(color.G);
            double blue = ToScRgb(color.B);

            red = Math.Max(0.0, Math.Min(255.0, red * value));
            green = Math.Max(0.0, Math.Min(255.0, green * value));
            blue = Math.Max(0.0, Math.Min(255.0, blue * value));

            // Back to sRGB before the byte cast, since the channels are still linear at this
            // point.
            red = LinerToSRGB(red);
            green = LinerToSRGB(green);
            blue = LinerToSRGB(blue);

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        /// <summary>
        /// Lightens a color by blending its linear-light channels toward full intensity with
        /// channel * value + (1 - value) on the 0..1 scale, then goes back to sRGB. Example: R = 0
        /// with value 0.5 gives 0.5, which is 127.5 linear and about 187 in sRGB; value 1 leaves
        /// the channels essentially as they were.
        /// </summary>
        private static System.Windows.Media.Color GetTintColor(System.Windows.Media.Color color, double value)
        {
            double red = ToScRgb(color.R);
            double green = ToScRgb(color.G);
            double blue = ToScRgb(color.B);

            // ToScRgb returns 0..255, so the channels are brought to 0..1 before the blend adds
            // the constant 1 - value on that scale.
            red /= 255.0;
            green /= 255.0;
            blue /= 255.0;

            red = Math.Max(0.0, Math.Min(255.0, red * value + (1.0 - value)));
            green = Math.Max(0.0, Math.Min(255.0, green * value + (1.0 - value)));
            blue = Math.Max(0.0, Math.Min(255.0, blue * value + (1.0 - value)));

            // Scaled back to 0..255 because LinerToSRGB expects its input on that scale.
            red *= 255.0;
            green *= 255.0;
            blue *= 255.0;

            red = LinerToSRGB(red);
            green = LinerToSRGB(green);
            blue = LinerToSRGB(blue);

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        /// <summary>
        /// Subtracts each channel from 255 and keeps alpha, so (0, 128, 255) becomes (255, 127, 0).
        /// </summary>
        private static System.Windows.Media.Color GetInverseColor(System.Windows.Media.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, (byte)(255 - c.R), (byte)(255 - c.G), (byte)(255 - c.B));
        }

        /// <summary>
        /// Raises each normalized channel to the power 0.45, which lifts dark and mid tones while 0
        /// and 255 stay fixed; 128 becomes about 187 after truncation. Alpha is kept.
        /// </summary>
        private static System.Windows.Media.Color GetGammaColor(System.Windows.Media.Color color)
        {
            double gamma = 0.45;
            double red = Math.Pow(color.R / 255.0, gamma) * 255.0;
            double green = Math.Pow(color.G / 255.0, gamma) * 255.0;
            double blue = Math.Pow(color.B / 255.0, gamma) * 255.0;

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        /// <summary>
        /// Raises each normalized channel to the power 1 / 0.45, about 2.22, the reverse of
        /// GetGammaColor; 128 becomes about 55, while 0 and 255 stay fixed.
        /// </summary>
        private static System.Windows.Media.Color GetInverseGammaColor(System.Windows.Media.Color color)
        {
            double gamma = 1.0 / 0.45;
            double red = Math.Pow(color.R / 255.0, gamma) * 255.0;
            double green = Math.Pow(color.G / 255.0, gamma) * 255.0;
            double blue = Math.Pow(color.B / 255.0, gamma) * 255.0;

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        /// <summary>
        /// Turns a color into gray with channel weights 0.21, 0.71 and 0.07 and keeps alpha. The
        /// weights add up to 0.99, so white becomes (252, 252, 252) after truncation.
        /// </summary>
        private static System.Windows.Media.Color GetLumaColor(System.Windows.Media.Color color)
        {
            double luminance = (color.R * .21) + (color.G * .71) + (color.B * .07);

            return System.Windows.Media.Color.FromArgb(color.A, (byte)luminance, (byte)luminance, (byte)luminance);
        }

        /// <summary>
        /// Rotates the hue by 180 degrees and keeps saturation and luminance, so red (255, 0, 0)
        /// with hue 0 returns as cyan (0, 255, 255). The result comes from GetColorFromHsb, so its
        /// alpha is 255.
        /// </summary>
        private static System.Windows.Media.Color GetComplementColor(System.Windows.Media.Color color)
        {
            ColorInfo.Hsb hsb = ColorInfo.GetHSB(color); //从rgb颜色值获取HSB

            hsb.Normalize(false);

            double hue = hsb.Hue;
            hue = hue * 360;
            // Hue is in degrees here, so adding or subtracting 180 keeps it inside 0..360 without
            // a wrap.
            double calcHue = (hue < 180 ? hue + 180 : hue - 180);
            hsb.Hue = calcHue / 360;

            hsb.Normalize(true);


            return GetColorFromHsb(hsb);
        }

        /// <summary>
        /// Converts an sRGB channel on 0..255 to linear light, also on 0..255, with the sRGB
        /// transfer curve. Values up to 0.04045 are divided by 12.92; larger ones use ((v + 0.055)
        /// / 1.055)^2.4. Example: 128 gives about 0.216, or about 55. Inputs below 0 clamp to 0 and
        /// above 255 to 255.
        /// </summary>
        private static double ToScRgb(double channel)
        {
            double value = (double)channel / 0xFF;

            if (value < 0) value = 0;
            else if (value <= 0.04045)
            {
                value = value / 12.92;
            }
            else if (value <= 1)
            {
                value = Math.Pow((value + 0.055) / 1.055, 2.4);
            }
            else
            {
                value = 1;
            }

            return value * 0xFF;
        }

        /// <summary>
        /// Inverse of ToScRgb: linear 0..255 back to sRGB 0..255, with the straight segment up to
        /// 0.0031308 and 1.055 * v^(1/2.4) - 0.055 above it. Example: linear 127.5 (0.5) gives
        /// about 0.735, or about 187. Out-of-range inputs clamp to 0 or 255.
        /// </summary>
        private static double LinerToSRGB(double channel)
        {
            double value = (double)channel / 0xFF;

            if (value < 0) value = 0;
            else if (value <= 0.0031308)
            {
                value = value * 12.92;
            }
            else if (value < 1)
            {
                value = 1.055 * Math.Pow(value, 1.0 / 2.4) - 0.055;
            }
            else
            {
                value = 1;
            }

            return value * 0xFF;
        }

        /// <summary>
        /// Multiplies a channel by scalar, in linear light when isGammaScalar is true and directly
        /// otherwise, then clamps to 0..255. The RGB setters pass 0xFF, so Red 0.5 gives linear
        /// 127.5 and about 187 in sRGB. The alpha steps pass false, so Alpha 0.5 gives 127.5, cast
        /// to 127.
        /// </summary>
        private static double GetScalarRGBColor(double rgbColor, double scalar, bool isGammaScalar)
        {
            double temp = rgbColor;
            if (isGammaScalar) temp = ToScRgb(temp);
            temp *= scalar;
            if (isGammaScalar) temp = LinerToSRGB(temp);
            return Math.Max(0.0, Math.Min(255.0, temp));
        }

        /// <summary>
        /// Like GetScalarRGBColor but multiplies by 1 + scalar, so an offset moves the channel by
        /// that fraction of itself. Example: green 128 with offset 0.1 goes to linear about 55 *
        /// 1.1 = 60.6 and back to about 133; an offset of -1 gives 0.
        /// </summary>
        private static double GetModulatedRGBColor(double rgbColor, double scalar, bool isGammaModulation)
        {
            double temp = rgbColor;
            if (isGammaModulation) temp = ToScRgb(temp);
            temp *= 1.0 + scalar;
            if (isGammaModulation) temp = LinerToSRGB(temp);
            return Math.Max(0.0, Math.Min(255.0, temp));
        }

        #endregion

        #region -- Helper Methods --

        /// <summary>
        /// Walks the direct children of a color element in document order and appends one queue
        /// entry per recognized modifier; other children are skipped. Each branch ends with
        /// continue, so one element adds at most one entry. Most values go through
        /// OoxmlConverter.ToPercent; Hue and HueOffset go through ToAngle because
        /// PerformModification divides them by 360.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
           Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
           Justification = "Impossible to reduce the number of types to which it is coupled.")]
        private void InitializeOperations(OpenXmlCompositeElement colorModifier)
        {
            // Elements() yields only direct children, so deeper nesting is not read; repeated
            // modifiers are each queued and applied in turn.
            foreach (OpenXmlElement element in colorModifier.Elements())
            {
                if (element is OpenXml.Alpha)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Alpha,
                        OoxmlConverter.ToPercent((int)((OpenXml.Alpha)element).Val)));
                    continue;
                }

                if (element is OpenXml.AlphaModulation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.AlphaModulation,
                        OoxmlConverter.ToPercent((int)((OpenXml.AlphaModulation)element).Val)));
                    continue;
                }

                if (element is OpenXml.AlphaOffset)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.AlphaOffset,
                        OoxmlConverter.ToPercent((int)((OpenXml.AlphaOffset)element).Val)));
                    continue;
                }

                if (element is OpenXml.Blue)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Blue,
                        OoxmlConverter.ToPercent((int)((OpenXml.Blue)element).Val)));
                    continue;
                }

                if (element is OpenXml.BlueModulation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.BlueModulation,
                        OoxmlConverter.ToPercent((int)((OpenXml.BlueModulation)element).Val)));
                    continue;
                }

                if (element is OpenXml.BlueOffset)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.BlueOffset,
                        OoxmlConverter.ToPercent((int)((OpenXml.BlueOffset)element).Val)));
                    continue;
                }

                // Complement, Gamma, Gray, Inverse and InverseGamma carry no value, and
                // GetColorCore1 does not read the stored 1.
                if (element is OpenXml.Complement)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Complement, 1));
                    continue;
                }

                if (element is OpenXml.Gamma)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Gamma, 1));
                    continue;
                }

                if (element is OpenXml.Gray)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Gray, 1));
                    continue;
                }

                if (element is OpenXml.Green)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Green,
                        OoxmlConverter.ToPercent((int)((OpenXml.Green)element).Val)));
                    continue;
                }

                if (element is OpenXml.GreenModulation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.GreenModulation,
                        OoxmlConverter.ToPercent((int)((OpenXml.GreenModulation)element).Val)));
                    continue;
                }

                if (element is OpenXml.GreenOffset)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.GreenOffset,
                        OoxmlConverter.ToPercent((int)((OpenXml.GreenOffset)element).Val)));
                    continue;
                }

                // Hue is an absolute angle, which PerformModification divides by 360 to get the
                // fraction of a turn.
                if (element is OpenXml.Hue)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Hue,
                        OoxmlConverter.ToAngle((int)((OpenXml.Hue)element).Val)));
                    continue;
                }

                // HueModulation multiplies the hue fraction in PerformModification, so it is
                // converted with ToPercent like the other modulations rather than with ToAngle.
                if (element is OpenXml.HueModulation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.HueModulation,
                        OoxmlConverter.ToPercent((int)((OpenXml.HueModulation)element).Val)));
                    continue;
                }

                if (element is OpenXml.HueOffset)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.HueOffset,
                        OoxmlConverter.ToAngle((int)((OpenXml.HueOffset)element).Val)));
                    continue;
                }

                if (element is OpenXml.Inverse)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Inverse, 1));
                    continue;
                }

                if (element is OpenXml.InverseGamma)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.InverseGamma, 1));
                    continue;
                }

                if (element is OpenXml.Luminance)
                {
                    // The Luminance element queues its value as a fraction, which
                    // PerformModification sets as the luminance.
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Luminance,
                        OoxmlConverter.ToPercent((int)((OpenXml.Luminance)element).Val)));
                    continue;
                }

                if (element is OpenXml.LuminanceModulation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.LuminanceModulation,
                        OoxmlConverter.ToPercent((int)((OpenXml.LuminanceModulation)element).Val)));
                    continue;
                }

                if (element is OpenXml.LuminanceOffset)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.LuminanceOffset,
                        OoxmlConverter.ToPercent((int)((OpenXml.LuminanceOffset)element).Val)));
                    continue;
                }

                if (element is OpenXml.Red)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Red,
                        OoxmlConverter.ToPercent((int)((OpenXml.Red)element).Val)));
                    continue;
                }

                if (element is OpenXml.RedModulation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.RedModulation,
                        OoxmlConverter.ToPercent((int)((OpenXml.RedModulation)element).Val)));
                    continue;
                }

                if (element is OpenXml.RedOffset)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.RedOffset,
                        OoxmlConverter.ToPercent((int)((OpenXml.RedOffset)element).Val)));
                    continue;
                }

                if (element is OpenXml.Saturation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Saturation,
                        OoxmlConverter.ToPercent((int)((OpenXml.Saturation)element).Val)));
                    continue;
                }

                if (element is OpenXml.SaturationModulation)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.SaturationModulation,
                        OoxmlConverter.ToPercent((int)((OpenXml.SaturationModulation)element).Val)));
                    continue;
                }

                if (element is OpenXml.SaturationOffset)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.SaturationOffset,
                        OoxmlConverter.ToPercent((int)((OpenXml.SaturationOffset)element).Val)));
                    continue;
                }

                // Shade and Tint values become the factor that GetShadeColor and GetTintColor
                // apply in linear light.
                if (element is OpenXml.Shade)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Shade,
                        OoxmlConverter.ToPercent((int)((OpenXml.Shade)element).Val)));
                    continue;
                }

                if (element is OpenXml.Tint)
                {
                    this.m_Operations.Add(new KeyValuePair<Operation, double>(
                        Operation.Tint,
                        OoxmlConverter.ToPercent((int)((OpenXml.Tint)element).Val)));
                    continue;
                }
            }
        }

        /// <summary>
        /// Replays the queued modifiers on m_Color in list order and returns the result, or null
        /// when there is no base color. Each non-alpha step reads the current color and replaces
        /// m_Color, so later steps see earlier results. Alpha steps are collected and run after all
        /// others, in their own queue order. Because it overwrites m_Color, GetColorCore calls it
        /// on a clone.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
           Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        private System.Nullable<System.Windows.Media.Color> GetColorCore1()
        {
            if (this.m_Color == null)
            {
                return null;
            }

            //first modifier has to apply on base color: luminanace has nothing to do with alpha.
            //alpha has to be applied after all the modifiers are applied to get tranparency
            //of the resultant rendered color
            List<KeyValuePair<Operation, double>> alphaList = null;
            foreach (KeyValuePair<Operation, double> operation in this.m_Operations)
            {
                if (this.m_Color == null)
                {
                    break;
                }

                // Snapshot of the color before this step; the channel cases copy its untouched
                // channels into the new color.
                System.Windows.Media.Color tempColor = this.m_Color.Value;

                switch (operation.Key)
                {
                    case Operation.Alpha:
                    case Operation.AlphaModulation:
                    case Operation.AlphaOffset:
                        //Apply at  the end
                        if (alphaList == null) alphaList = new List<KeyValuePair<Operation, double>>();
                        alphaList.Add(operation);
                        break;

                    // Blue sets the channel to the given fraction of full intensity, measured in
                    // linear light, whatever its current value.
                    case Operation.Blue:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, tempColor.R, tempColor.G, (byte)(GetScalarRGBColor(0xFF, operation.Value, true)));
                        break;

                    case Operation.BlueModulation:
                        // BlueModulation scales the current channel in linear light; 50% of 255
                        // gives linear 127.5 and about 187 in sRGB.
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, tempColor.R, tempColor.G, (byte)(GetScalarRGBColor(tempColor.B, operation.Value, true)));
                        break;

                    // BlueOffset goes through GetModulatedRGBColor, which scales by 1 + value, so
                    // 0.1 raises the linear channel by 10% of itself rather than by a fixed
                    // amount.
                    case Operation.BlueOffset:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, tempColor.R, tempColor.G, (byte)(GetModulatedRGBColor(tempColor.B, operation.Value, true)));
                        break;

                    case Operation.Complement:
                        this.m_Color = GetComplementColor(tempColor);
                        break;

                    case Operation.Gamma:
                        this.m_Color = GetGammaColor(tempColor);
                        break;

                    case Operation.Gray:
                        this.m_Color = GetLumaColor(tempColor);
                        break;

                    case Operation.Green:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, tempColor.R, (byte)(GetScalarRGBColor(0xFF, operation.Value, true)), tempColor.B);
                        break;

                    case Operation.GreenModulation:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, tempColor.R, (byte)(GetScalarRGBColor(tempColor.G, operation.Value, true)), tempColor.B);
                        break;

                    case Operation.GreenOffset:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, tempColor.R, (byte)(GetModulatedRGBColor(tempColor.G, operation.Value, true)), tempColor.B);
                        break;

                    // These nine kinds work in HSB. PerformModification converts m_Color, changes
                    // one component and writes back an opaque color, so any alpha from the base
                    // color is reset to 255 before the deferred alpha steps run.
                    case Operation.Hue:
                    case Operation.HueModulation:
                    case Operation.HueOffset:
                    case Operation.Luminance:
                    case Operation.LuminanceModulation:
                    case Operation.LuminanceOffset:
                    case Operation.Saturation:
                    case Operation.SaturationModulation:
                    case Operation.SaturationOffset:
                        PerformModification(operation.Key, operation.Value);
                        break;

                    case Operation.Inverse:
                        this.m_Color = GetInverseColor(tempColor);
                        break;

                    case Operation.InverseGamma:
                        this.m_Color = GetInverseGammaColor(tempColor);
                        break;

                    case Operation.Red:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, (byte)(GetScalarRGBColor(0xFF, operation.Value, true)), tempColor.G, tempColor.B);
                        break;

                    case Operation.RedModulation:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, (byte)(GetScalarRGBColor(tempColor.R, operation.Value, true)), tempColor.G, tempColor.B);
                        break;

                    case Operation.RedOffset:
                        this.m_Color = System.Windows.Media.Color.FromArgb(
                            tempColor.A, (byte)(GetModulatedRGBColor(tempColor.R, operation.Value, true)), tempColor.G, tempColor.B);
                        break;

                    case Operation.Shade:
                        this.m_Color = GetShadeColor(tempColor, operation.Value);
                        break;

                    case Operation.Tint:
                        this.m_Color = GetTintColor(tempColor, operation.Value);
                        break;

                }
            }
            //the base color should have been applied all the transformations
            //apply alpha at last
            if (alphaList != null)
            {
                // Alpha steps run on the final RGB result; GetColorFromHsb always returns A = 255,
                // so running them last keeps the transparency they set.
                foreach (KeyValuePair<Operation, double> operation in alphaList)
                {
                    if (this.m_Color == null)
                    {
                        break;
                    }

                    System.Windows.Media.Color tempColor = this.m_Color.Value;

                    switch (operation.Key)
                    {
                        // Alpha sets the channel to that fraction of 255 without gamma, so 0.5
                        // gives 127; AlphaModulation scales the current alpha and AlphaOffset
                        // scales it by 1 + value, both clamped to 0..255.
                        case Operation.Alpha:
                            this.m_Color = System.Windows.Media.Color.FromArgb(
                            (byte)(GetScalarRGBColor(0xFF, operation.Value, false)), tempColor.R, tempColor.G, tempColor.B);
                            break;

                        case Operation.AlphaModulation:
                            this.m_Color = System.Windows.Media.Color.FromArgb(
                            (byte)(GetScalarRGBColor(tempColor.A, operation.Value, false)), tempColor.R, tempColor.G, tempColor.B);
                            break;

                        case Operation.AlphaOffset:
                            this.m_Color = System.Windows.Media.Color.FromArgb(
                            (byte)(GetModulatedRGBColor(tempColor.A, operation.Value, false)), tempColor.R, tempColor.G, tempColor.B);
                            break;
                    }
                }
            }

            return this.m_Color;
        }

        /// <summary>
        /// Applies one hue, luminance or saturation step: it converts m_Color with GetHSB,
        /// normalizes to 0..1, changes one component, scales back and rebuilds the color. No
        /// component is clamped here; GetColorFromHsb clamps the final channels and
        /// CalculateValueFromHue wraps the angle once. A null base color or any other operation
        /// leaves m_Color as it is.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
           Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        private void PerformModification(Operation operation, double value)
        {
            if (this.m_Color == null)
            {
                return;
            }

            ColorInfo.Hsb hsb = ColorInfo.GetHSB(this.m_Color.Value);

            hsb.Normalize(false);

            switch (operation)
            {
                case Operation.Hue:
                    // Dividing degrees by 360 gives the fraction of a turn the normalized Hsb
                    // uses; 120 gives 1/3, the hue of green.
                    hsb.Hue = value / 360.0;
                    break;

                case Operation.HueModulation:
                    hsb.Hue = hsb.Hue * value;
                    break;

                case Operation.HueOffset:
                    // An offset can push the fraction past 1: 0.9 + 180/360 = 1.4 becomes 504
                    // degrees, and all three samples at 624, 504 and 384 still land in 0..360
                    // after the single wrap.
                    hsb.Hue += value / 360.0;
                    break;

                case Operation.Luminance:
                    hsb.Luminance = value;
                    break;

                case Operation.LuminanceModulation:
                    // Modulation and offset act on the 0..1 luminance: L 0.5 with a modulation of
                    // 0.75 gives 0.375, and with an offset of 0.25 gives 0.75.
                    hsb.Luminance *= value;
                    break;

                case Operation.LuminanceOffset:
                    hsb.Luminance += value;
                    break;

                case Operation.Saturation:
                    hsb.Saturation = value;
                    break;

                case Operation.SaturationModulation:
                    // Saturation follows the same pattern; a result above 1 pushes n2 in
                    // GetColorFromHsb past 1, and the final channel clamp caps the channels at
                    // 255.
                    hsb.Saturation *= value;
                    break;

                case Operation.SaturationOffset:
                    hsb.Saturation += value;
                    break;

                default:
                    return;
            }

            // Scaled back to 0..255 because GetColorFromHsb divides by 255 itself.
            hsb.Normalize(true);

            this.m_Color = ColorInfo.GetColorFromHsb(hsb);
        }

        /// <summary>
        /// Copy constructor used by Clone. The scheme value and base color are copied, the gradient
        /// reference is shared, and the operations go into a new list so the clone's queue is
        /// separate from the original's.
        /// </summary>
        private ColorInfo(ColorInfo clone)
        {
            this.m_SchemeColorValue = clone.m_SchemeColorValue;
            this.m_Color = clone.m_Color;
            this.m_GradientFill = clone.m_GradientFill;
            this.m_Operations = new List<KeyValuePair<Operation, double>>(clone.m_Operations);
        }

        /// <summary>
        /// Private counterpart used by the Color2Type constructor. Its branches match the SolidFill
        /// constructor except for the missing scheme branch, so a Color2Type that carries only a
        /// scheme color leaves the instance empty.
        /// </summary>
        private void Initialize(OpenXml.Color2Type color)
        {
            if (color == null) return;

            if (color.SystemColor != null)
            {
                this.m_Color = ConversionHelpers.FromSystemColor(
                    (OpenXml.SystemColorValues)color.SystemColor.Val);
                this.InitializeOperations(color.SystemColor);
            }
            else if (color.PresetColor != null)
            {
                this.m_Color = ConversionHelpers.FromPresetColor(
                    (OpenXml.PresetColorValues)color.PresetColor.Val);
                this.InitializeOperations(color.PresetColor);
            }
            else if (color.RgbColorModelHex != null)
            {
                this.m_Color =
                    this.GetColor(color.RgbColorModelHex);
                this.InitializeOperations(color.RgbColorModelHex);
            }
            else if (color.RgbColorModelPercentage != null)
            {
                this.m_Color =
                    this.GetColor(color.RgbColorModelPercentage);
                this.InitializeOperations(color.RgbColorModelPercentage);
            }
            else if (color.HslColor != null)
            {
                this.m_Color =
                    this.GetColor(color.HslColor);
                this.InitializeOperations(color.HslColor);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Public, so an existing instance can be filled; on an instance that already has
        /// operations, the new modifiers are appended to them. A phClr scheme value is not stored,
        /// so the field keeps whatever scheme value the instance had, PhColor on a new instance.
        /// </summary>
        public void Initialize(OpenXml.StyleMatrixReferenceType styleMatrixRef)
        {
            if (styleMatrixRef == null) return;

            if (styleMatrixRef.SchemeColor != null)
            {
                if ((OpenXml.SchemeColorValues)styleMatrixRef.SchemeColor.Val !=
                    OpenXml.SchemeColorValues.PhColor)
                {
                    this.m_SchemeColorValue = (OpenXml.SchemeColorValues)styleMatrixRef.SchemeColor.Val;
                }
                // The modifiers of a phClr entry are still queued even though its value was
                // skipped above.
                this.InitializeOperations(styleMatrixRef.SchemeColor);
            }
            else if (styleMatrixRef.SystemColor != null)
            {
                this.m_Color = ConversionHelpers.FromSystemColor(
                    (OpenXml.SystemColorValues)styleMatrixRef.SystemColor.Val);
                this.InitializeOperations(styleMatrixRef.SystemColor);
            }
            else if (styleMatrixRef.PresetColor != null)
            {
                this.m_Color = ConversionHelpers.FromPresetColor(
                    (OpenXml.PresetColorValues)styleMatrixRef.PresetColor.Val);
                this.InitializeOperations(styleMatrixRef.PresetColor);
            }
            else if (styleMatrixRef.RgbColorModelHex != null)
            {
                this.m_Color =
                    this.GetColor(styleMatrixRef.RgbColorModelHex);
                this.InitializeOperations(styleMatrixRef.RgbColorModelHex);
            }
            else if (styleMatrixRef.RgbColorModelPercentage != null)
            {
                this.m_Color =
                    this.GetColor(styleMatrixRef.RgbColorModelPercentage);
                this.InitializeOperations(styleMatrixRef.RgbColorModelPercentage);
            }
            else if (styleMatrixRef.HslColor != null)
            {
                this.m_Color =
                    this.GetColor(styleMatrixRef.HslColor);
                this.InitializeOperations(styleMatrixRef.HslColor);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Reads one gradient stop with the same branch order and phClr handling as
        /// Initialize(StyleMatrixReferenceType). Each call appends to the same queue, so reusing
        /// one instance for two stops would combine their modifiers.
        /// </summary>
        public void Initialize(OpenXml.GradientStop gradientStop)
        {
            if (gradientStop == null)
            {
                return;
            }
            if (gradientStop.SchemeColor != null)
            {
                if ((OpenXml.SchemeColorValues)gradientStop.SchemeColor.Val !=
                    OpenXml.SchemeColorValues.PhColor)
                {
                    this.m_SchemeColorValue = (OpenXml.SchemeColorValues)gradientStop.SchemeColor.Val;
                }
                this.InitializeOperations(gradientStop.SchemeColor);
            }
            else if (gradientStop.SystemColor != null)
            {
                this.m_Color = ConversionHelpers.FromSystemColor(
                    (OpenXml.SystemColorValues)gradientStop.SystemColor.Val);
                this.InitializeOperations(gradientStop.SystemColor);
            }
            else if (gradientStop.PresetColor != null)
            {
                this.m_Color = ConversionHelpers.FromPresetColor(
                    (OpenXml.PresetColorValues)gradientStop.PresetColor.Val);
                this.InitializeOperations(gradientStop.PresetColor);
            }
            else if (gradientStop.RgbColorModelHex != null)
            {
                this.m_Color =
                    this.GetColor(gradientStop.RgbColorModelHex);
                this.InitializeOperations(gradientStop.RgbColorModelHex);
            }
            else if (gradientStop.RgbColorModelPercentage != null)
            {
                this.m_Color =
                    this.GetColor(gradientStop.RgbColorModelPercentage);
                this.InitializeOperations(gradientStop.RgbColorModelPercentage);
            }
            else if (gradientStop.HslColor != null)
            {
                this.m_Color =
                    this.GetColor(gradientStop.HslColor);
                this.InitializeOperations(gradientStop.HslColor);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// For example, a red portion of 50000 gives the linear fraction 0.5, and 100000 gives 1.
        /// </summary>
        private System.Windows.Media.Color GetColor(
            OpenXml.RgbColorModelPercentage percentColor)
        {
            // FromScRgb takes linear-light components, and its 100 alpha is clamped to fully
            // opaque; the percentage portions, in thousandths of a percent, are divided by
            // 100000 to give fractions.
            return System.Windows.Media.Color.FromScRgb(100F,
                (int)percentColor.RedPortion / 100000.0F,
                (int)percentColor.GreenPortion / 100000.0F,
                (int)percentColor.BluePortion / 100000.0F);
        }

        /// <summary>
        /// The hex value goes to OoxmlConverter.ToColor as it is; the element's modifiers are
        /// queued separately by InitializeOperations.
        /// </summary>
        private System.Windows.Media.Color GetColor(OpenXml.RgbColorModelHex hexColor)
        {
            return OoxmlConverter.ToColor(hexColor.Val);
        }

        /// <summary>
        /// Builds an Hsb on the 0..255 scale from the element's attributes and converts it; a hue
        /// attribute that ToAngle turns into 120 degrees becomes 120 / 360 * 255 = 85.
        /// </summary>
        private Color GetColor(OpenXml.HslColor hslColor)
        {
            // The HSL attribute values are converted to the 0..255 scale that GetColorFromHsb
            // expects; any missing attribute counts as 0.
            ColorInfo.Hsb ansHsl = new ColorInfo.Hsb()
            {
                Hue = OoxmlConverter.ToAngle((int)(hslColor.HueValue ?? 0)) / 360.0 * 255.0,
                Saturation = OoxmlConverter.ToPercent((int)(hslColor.SatValue ?? 0)) * 255.0,
                Luminance = OoxmlConverter.ToPercent((int)(hslColor.LumValue ?? 0)) * 255.0
            };

            // The result is opaque because GetColorFromHsb sets alpha to 255; transparency comes
            // only from queued alpha modifiers.
            return GetColorFromHsb(ansHsl);
        }
        #endregion
    }
}
