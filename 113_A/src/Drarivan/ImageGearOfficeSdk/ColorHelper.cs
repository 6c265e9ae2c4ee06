/*
 * Turns the colour forms used in spreadsheet and drawing markup into WPF colours: hex strings with
 * optional alpha attributes, spreadsheet colour elements, system and preset colour names, legacy
 * palette indexes, percentage RGB and HSL. The spreadsheet colour overload is the main entry
 * point. It picks one source by a fixed precedence, falls back to the palette or system overloads,
 * and then applies tint. Every alpha and tint adjustment works the same way: convert with
 * TSC.RGBToHSL, change the V member of the result, and convert back with TSC.HSLToRGB. Palette and
 * theme lookups read from the ExcelCore that the caller passes in.
 */
using System;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml;
using System.Windows.Media;
using System.Windows;
using SpreadsheetColor = DocumentFormat.OpenXml.Spreadsheet.Color;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using System.Diagnostics.CodeAnalysis;

namespace Drarivan.ImageGearOfficeSdk
{
    internal static partial class ColorHelper
    {
        /// <summary>
        /// Parses the hex string and then applies up to two hex-byte adjustments in turn, alpha1
        /// before alpha2, each working on the previous result; null or unset attributes leave the
        /// colour as parsed.
        /// </summary>
        public static Color GetColor(HexBinaryValue color, StringValue alpha1, StringValue alpha2)
        {
            Color result = TSC.ColorFromString(color.Value);

            if (alpha1 != null && alpha1.HasValue)
            {
                // The attribute is read as a hex byte and turned into a fraction, e.g. "80" gives
                // 128 / 255 ≈ 0.502; a string that is not hex makes Convert throw FormatException.
                double applyAlpha = Convert.ToUInt32(alpha1.Value, 16) / (double)255;

                TSC.SSC cvt = TSC.RGBToHSL(result);

                // V is scaled straight down by the fraction, so "FF" leaves it unchanged and "00"
                // makes it zero.
                cvt.V = cvt.V * applyAlpha;

                result = TSC.HSLToRGB(cvt);
            }

            if (alpha2 != null)
            {
                if (alpha2.HasValue)
                {
                    double applyAlpha = Convert.ToUInt32(alpha2.Value, 16) / (double)255;

                    TSC.SSC cvt = TSC.RGBToHSL(result);

                    // The blend runs between the two Normalize calls and adds (1 - applyAlpha)
                    // rather than a 255-based term, so "FF" leaves V unchanged and "00" sets it to
                    // 1 before Normalize(true) runs.
                    cvt.Normalize(false);

                    cvt.V = cvt.V * applyAlpha + (1 - applyAlpha);

                    cvt.Normalize(true);

                    result = TSC.HSLToRGB(cvt);
                }                
            }

            return result;
        }

        /// <summary>
        /// Applies the same blend as the second attribute of the overload above, but the amount
        /// comes as a number on a 0..255 scale rather than a hex string, e.g. 127.5 gives a factor
        /// of 0.5; a null or unset value returns the parsed colour.
        /// </summary>
        public static Color GetColor(HexBinaryValue color, DoubleValue alpha)
        {
            Color result = TSC.ColorFromString(color.Value);

            if (alpha != null)
            {
                if (alpha.HasValue)
                {
                    double applyAlpha = alpha.Value / (double)255;

                    TSC.SSC cvt = TSC.RGBToHSL(result);

                    cvt.Normalize(false);

                    cvt.V = cvt.V * applyAlpha + (1 - applyAlpha);

                    cvt.Normalize(true);

                    result = TSC.HSLToRGB(cvt);
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a spreadsheet colour element from the first source that is set, in the order
        /// Theme, Rgb, Indexed, Auto, and then applies Tint. foundColor tells the caller whether
        /// the value came from the element; when it is false the result is the default Color with
        /// all channels zero, e.g. for a null element, an element with no set source, or Auto set
        /// to false.
        /// </summary>
        public static Color GetColor(ColorType color, ExcelCore openXmlApi, out bool foundColor)
        {
            foundColor = false;
            Color result = new Color();

            if (color != null)
            {
                if (color.Theme != null && color.Theme.HasValue)
                {
                    // The theme lookup is left to ExcelCore, and a set Theme wins even when Rgb or
                    // Indexed are also present.
                    result = openXmlApi.GetColor(color.Theme.Value);
                    foundColor = true;
                }
                else if (color.Rgb != null && color.Rgb.HasValue)
                {
                    result = TSC.ColorFromString(color.Rgb.Value);
                    foundColor = true;
                }
                else if (color.Indexed != null && color.Indexed.HasValue)
                {
                    // The document's custom palette replaces the built-in one only when it is
                    // non-empty and the index is below 64 and within it. Indexes 64 and up always
                    // go to the built-in table.
                    if (openXmlApi.Settings.CustomColors != null && color.Indexed.Value < 64 && color.Indexed.Value < openXmlApi.Settings.CustomColors.Count)
                    {
                        result = openXmlApi.Settings.CustomColors[(int)color.Indexed.Value];
                    }
                    else
                    {
                        // Indexes that the custom palette does not cover go to the fixed palette
                        // overload, which maps 64, 65 and anything above to system colours.
                        result = GetColor(color.Indexed.Value);
                    }

                    foundColor = true;
                }
                else if (color.Auto != null && color.Auto.HasValue)
                {
                    // Auto takes the system Background colour and lets that overload set
                    // foundColor; Auto set to false leaves foundColor false, so no tint follows.
                    if (color.Auto.Value)
                        result = GetColor(DocumentFormat.OpenXml.Drawing.SystemColorValues.Background, out foundColor);
                }

                if (foundColor)
                {
                    // Tint is applied only to a colour that was actually found, so the default
                    // result is never tinted.
                    if (color.Tint != null && color.Tint.HasValue)
                    {
                        var tint = color.Tint.Value;

                        if (tint != 0)
                        {
                            var cvt = TSC.RGBToHSL(result);

                            if (tint < 0)
                            {
                                // Negative tint scales V down, e.g. tint -0.25 on V 200 gives 150.
                                cvt.V = cvt.V * (1 + tint);
                            }
                            else if (tint > 0)
                            {
                                // Positive tint moves V toward 255, because the added term equals
                                // 255 * tint: tint 0.4 on V 100 gives 60 + 102 = 162, and tint 1
                                // gives 255.
                                cvt.V = cvt.V * (1 - tint) + (255 - 255 * (1 - tint));
                            }

                            result = TSC.HSLToRGB(cvt);
                        }
                    }
                }                
            }

            return result;
        }

        /// <summary>
        /// Maps a drawing system colour name to the current WPF SystemColors value, or to null for
        /// any name with no case here. ButtonShadow and ThreeDDarkShadow share one colour, as do
        /// ButtonHighlight and ThreeDLight, and Window returns fixed white rather than a system
        /// colour.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static Color? GetColor(DocumentFormat.OpenXml.Drawing.SystemColorValues color)
        {
            switch (color)
            {
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ActiveBorder:
                    return SystemColors.ActiveBorderColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ActiveCaption:
                    return SystemColors.ActiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ApplicationWorkspace:
                    return SystemColors.AppWorkspaceColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Background:
                    return SystemColors.DesktopColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonFace:
                    return SystemColors.ControlColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonHighlight:
                    return SystemColors.ControlLightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonShadow:
                    return SystemColors.ControlDarkColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonText:
                    return SystemColors.ControlTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.CaptionText:
                    return SystemColors.ActiveCaptionTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GradientActiveCaption:
                    return SystemColors.GradientActiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GradientInactiveCaption:
                    return SystemColors.GradientInactiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GrayText:
                    return SystemColors.GrayTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Highlight:
                    return SystemColors.HighlightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.HighlightText:
                    return SystemColors.HighlightTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.HotLight:
                    return SystemColors.HotTrackColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveBorder:
                    return SystemColors.InactiveBorderColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveCaption:
                    return SystemColors.InactiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveCaptionText:
                    return SystemColors.InactiveCaptionTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InfoBack:
                    return SystemColors.InfoColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InfoText:
                    return SystemColors.InfoTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Menu:
                    return SystemColors.MenuColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuBar:
                    return SystemColors.MenuBarColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuHighlight:
                    return SystemColors.MenuHighlightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuText:
                    return SystemColors.MenuTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ScrollBar:
                    return SystemColors.ScrollBarColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ThreeDDarkShadow:
                    return SystemColors.ControlDarkColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ThreeDLight:
                    return SystemColors.ControlLightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Window:
                    return Colors.White;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.WindowFrame:
                    return SystemColors.WindowFrameColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.WindowText:
                    return SystemColors.WindowTextColor;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Wraps the nullable lookup for callers that need a plain Color: an unmapped name returns
        /// the default Color with foundColor false.
        /// </summary>
        public static Color GetColor(DocumentFormat.OpenXml.Drawing.SystemColorValues color, out bool foundColor)
        {
            var tmpColor = GetColor(color);

            if (!tmpColor.HasValue)
            {
                foundColor = false;
                return new Color();
            }
            else
            {
                foundColor = true;
                return tmpColor.Value;
            }
        }

        /// <summary>
        /// Maps a legacy palette index to a fixed colour string. Indexes 8 to 15 repeat the strings
        /// of 0 to 7, 64 gives the system window text colour, and 65 or any larger index falls to
        /// the default case and gives the system window colour.
        /// </summary>
        public static Color GetColor(uint index)
        {
            switch (index)
            {
                case 0:
                    return TSC.ColorFromString("FF000000");
                case 1:
                    return TSC.ColorFromString("FFFFFFFF");
                case 2:
                    return TSC.ColorFromString("FFFF0000");
                case 3:
                    return TSC.ColorFromString("FF00FF00");
                case 4:
                    return TSC.ColorFromString("FF0000FF");
                case 5:
                    return TSC.ColorFromString("FFFFFF00");
                case 6:
                    return TSC.ColorFromString("FFFF00FF");
                case 7:
                    return TSC.ColorFromString("FF00FFFF");
                case 8:
                    return TSC.ColorFromString("FF000000");
                case 9:
                    return TSC.ColorFromString("FFFFFFFF");
                case 10:
                    return TSC.ColorFromString("FFFF0000");
                case 11:
                    return TSC.ColorFromString("FF00FF00");
                case 12:
                    return TSC.ColorFromString("FF0000FF");
                case 13:
                    return TSC.ColorFromString("FFFFFF00");
                case 14:
                    return TSC.ColorFromString("FFFF00FF");
                case 15:
                    return TSC.ColorFromString("FF00FFFF");
                case 16:
                    return TSC.ColorFromString("FF800000");
                case 17:
                    return TSC.ColorFromString("FF008000");
                case 18:
                    return TSC.ColorFromString("FF000080");
                case 19:
                    return TSC.ColorFromString("FF808000");
                case 20:
                    return TSC.ColorFromString("FF800080");
                case 21:
                    return TSC.ColorFromString("FF008080");
                case 22:
                    return TSC.ColorFromString("FFC0C0C0");
                case 23:
                    return TSC.ColorFromString("FF808080");
                case 24:
                    return TSC.ColorFromString("FF9999FF");
                case 25:
                    return TSC.ColorFromString("FF993366");
                case 26:
                    return TSC.ColorFromString("FFFFFFCC");
                case 27:
                    return TSC.ColorFromString("FFCCFFFF");
                case 28:
                    return TSC.ColorFromString("FF660066");
                case 29:
                    return TSC.ColorFromString("FFFF8080");
                case 30:
                    return TSC.ColorFromString("FF0066CC");
                case 31:
                    return TSC.ColorFromString("FFCCCCFF");
                case 32:
                    return TSC.ColorFromString("FF000080");
                case 33:
                    return TSC.ColorFromString("FFFF00FF");
                case 34:
                    return TSC.ColorFromString("FFFFFF00");
                case 35:
                    return TSC.ColorFromString("FF00FFFF");
                case 36:
                    return TSC.ColorFromString("FF800080");
                case 37:
                    return TSC.ColorFromString("FF800000");
                case 38:
                    return TSC.ColorFromString("FF008080");
                case 39:
                    return TSC.ColorFromString("FF0000FF");
                case 40:
                    return TSC.ColorFromString("FF00CCFF");
                case 41:
                    return TSC.ColorFromString("FFCCFFFF");
                case 42:
                    return TSC.ColorFromString("FFCCFFCC");
                case 43:
                    return TSC.ColorFromString("FFFFFF99");
                case 44:
                    return TSC.ColorFromString("FF99CCFF");
                case 45:
                    return TSC.ColorFromString("FFFF99CC");
                case 46:
                    return TSC.ColorFromString("FFCC99FF");
                case 47:
                    return TSC.ColorFromString("FFFFCC99");
                case 48:
                    return TSC.ColorFromString("FF3366FF");
                case 49:
                    return TSC.ColorFromString("FF33CCCC");
                case 50:
                    return TSC.ColorFromString("FF99CC00");
                case 51:
                    return TSC.ColorFromString("FFFFCC00");
                case 52:
                    return TSC.ColorFromString("FFFF9900");
                case 53:
                    return TSC.ColorFromString("FFFF6600");
                case 54:
                    return TSC.ColorFromString("FF666699");
                case 55:
                    return TSC.ColorFromString("FF969696");
                case 56:
                    return TSC.ColorFromString("FF003366");
                case 57:
                    return TSC.ColorFromString("FF339966");
                case 58:
                    return TSC.ColorFromString("FF003300");
                case 59:
                    return TSC.ColorFromString("FF333300");
                case 60:
                    return TSC.ColorFromString("FF993300");
                case 61:
                    return TSC.ColorFromString("FF993366");
                case 62:
                    return TSC.ColorFromString("FF333399");
                case 63:
                    return TSC.ColorFromString("FF333333");
                case 64:
                    return SystemColors.WindowTextColor;
                case 65:
                default:
                    return SystemColors.WindowColor;
            }
        }

        public static Color? GetColor(DocumentFormat.OpenXml.Drawing.PresetColorValues color)
        {
            try
            {
                // Looks up a static property of Colors whose name equals the enum member name,
                // e.g. AliceBlue. For a name with no such property GetProperty returns null and
                // the next call throws; the catch turns that, and any other failure, into null.
                var property = typeof(Colors).GetProperty(color.ToString());
                return (Color)property.GetValue(null, null);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same wrapper pattern as the system colour overload: null becomes the default
        /// Color with foundColor false.
        /// </summary>
        public static Color GetColor(DocumentFormat.OpenXml.Drawing.PresetColorValues color, out bool foundColor)
        {
            var tmpColor = GetColor(color);
            if (!tmpColor.HasValue)
            {
                foundColor = false;
                return new Color();
            }
            else
            {
                foundColor = true;
                return tmpColor.Value;
            }
        }

        public static Color GetColor(DocumentFormat.OpenXml.Drawing.RgbColorModelPercentage color)
        {
            // Each portion is in thousandths of a percent, so 100000 maps to 1.0 and 50000 to 0.5;
            // FromScRgb takes these as scRGB channel values, with alpha fixed at fully opaque.
            return Color.FromScRgb(1.0f, ((int)color.RedPortion) / 100000f, ((int)color.GreenPortion) / 100000f, ((int)color.BluePortion) / 100000f);
        }

        public static Color GetColor(DocumentFormat.OpenXml.Drawing.RgbColorModelHex color)
        {
            // Parses the element's Val string with the same parser as the other hex inputs; this
            // overload applies no alpha or tint.
            return TSC.ColorFromString(color.Val);
        }

        /// <summary>
        /// Missing hue, saturation or luminance each default to 0. The hue in 60000ths of a degree
        /// and the saturation and luminance in thousandths of a percent are brought to the 0..255
        /// scale that HSLToRGB expects.
        /// </summary>
        public static Color GetColor(DocumentFormat.OpenXml.Drawing.HslColor color)
        {
            TSC.SSC colorHSL = new TSC.SSC();
            colorHSL.H = color.HueValue == null ? 0 : TSC.Deg(color.HueValue.Value) / 360.0 * 255.0;
            colorHSL.S = color.SatValue == null ? 0 : color.SatValue.Value / 100000.0 * 255.0;
            // For example, a LumValue of 50000 gives 127.5 and a full 100000 gives 255.
            colorHSL.V = color.LumValue == null ? 0 : color.LumValue.Value / 100000.0 * 255.0;

            return TSC.HSLToRGB(colorHSL);
        }
    }
}
