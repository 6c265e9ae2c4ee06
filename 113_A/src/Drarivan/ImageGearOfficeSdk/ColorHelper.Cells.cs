using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows.Media;
using SpreadsheetColor = DocumentFormat.OpenXml.Spreadsheet.Color;
using Color = System.Windows.Media.Color;

namespace Drarivan.ImageGearOfficeSdk
{
    /// <summary>
    /// The cell styles' colours (moved out of ColorHelper.cs with the Excel layout, whose style
    /// LPC and element base OPC they set).
    /// </summary>
    internal static partial class ColorHelper
    {
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static Brush GetBrush(SpreadsheetColor color, LPC orgResult, ExcelCore openXmlApi)
        {
            Brush brush = null;

            bool foundColor = false;
            Color convertedColor = new Color();

            // Background color.
            if (color != null)
                convertedColor = GetColor(color, openXmlApi, out foundColor);

            // Set the background color.
            if (foundColor)
            {
                orgResult.Setters.Add(XFD.G(PPC.O, brush = new SolidColorBrush(convertedColor)));
            }

            return brush;
        }

        /// <summary>
        /// Only PatternFill is read. A Fill without one adds nothing to the style.
        /// </summary>
        public static void GetBrush<T>(Fill fill, LPC orgResult, ExcelCore openXmlApi) where T : OPC
        {
            PatternFill patternFill = fill.PatternFill;

            if (patternFill == null)
                return;

            bool foundBG = false;
            Color backgroundColor = new Color();

            // Background color.
            backgroundColor = GetColor(patternFill.BackgroundColor, openXmlApi, out foundBG);

            bool foundFG = false;
            Color foregroundColor = new Color();

            // Foreground color.         
            foregroundColor = GetColor(patternFill.ForegroundColor, openXmlApi, out foundFG);

            // When PatternType is absent, no Background setter is added, even if colors were
            // resolved.
            if (patternFill.PatternType != null && patternFill.PatternType.HasValue)
            {               
                Brush brush = null;

                switch (patternFill.PatternType.Value)
                {
                    // With no pattern, the background color is used, and only if it resolved.
                    case PatternValues.None:
                        if (foundBG)                     
                            brush = new SolidColorBrush(backgroundColor);
                        break;
                    // A solid fill paints with the foreground color, not the background color.
                    case PatternValues.Solid:
                        if (foundFG)
                            brush = new SolidColorBrush(foregroundColor);
                        break;
                    // All other patterns leave the brush null, so no Background setter is added
                    // for them.
                    case PatternValues.MediumGray:
                        break;
                    case PatternValues.DarkGray:
                        break;
                    case PatternValues.LightGray:
                        break;
                    case PatternValues.DarkHorizontal:
                        break;
                    case PatternValues.DarkVertical:
                        break;
                    case PatternValues.DarkDown:
                        break;
                    case PatternValues.DarkUp:
                        break;
                    case PatternValues.DarkGrid:
                        break;
                    case PatternValues.DarkTrellis:
                        break;
                    case PatternValues.LightHorizontal:
                        break;
                    case PatternValues.LightVertical:
                        break;
                    case PatternValues.LightDown:
                        break;
                    case PatternValues.LightUp:
                        break;
                    case PatternValues.LightGrid:
                        break;
                    case PatternValues.LightTrellis:
                        break;
                    case PatternValues.Gray125:
                        break;
                    case PatternValues.Gray0625:
                        break;
                    default:
                        break;
                }

                if (brush != null)
                    orgResult.Setters.Add(XFD.G<T>(PPC.I, brush));
            }
        }
    }
}
