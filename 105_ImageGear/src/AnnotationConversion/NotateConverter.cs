/*
 * Static helpers turn NotateXpress annotation XML values into ImageGear ART values: hex colors,
 * numeric strings, style enums, encoded raster images and measurement units. Each method converts
 * on its own; the only shared state is the static MeasurementTable read by ApplyRulerScale. Enum
 * values no switch lists fall back to a fixed default instead of throwing, while malformed hex
 * colors or base64 text fail with the exceptions of the parse calls.
 */
using System;
using ImageGear.ART.NotateXpress.Xml;
using ImageGear.ART;
using ImageGear.Core;
using IG = ImageGear;

namespace AnnotationConversion
{
    class NotateConverter
    {
        /// <summary>
        /// Maps each Measurement to the NamedRange that ApplyRulerScale reads; it is only read in
        /// this class.
        /// </summary>
        static MeasurementTable measurements = new MeasurementTable();

        static internal IImGearRGBQuad ParseColor(string hex)
        {
            // Reads the first six characters as RR, GG and BB hex pairs, e.g. "FF8000" gives red
            // 255, green 128, blue 0; a shorter string throws from Substring, and characters after
            // the sixth are ignored.
            System.Globalization.NumberStyles style = System.Globalization.NumberStyles.HexNumber;
            return new ImGearRGBQuad
            {
                Red = byte.Parse(hex.Substring(0, 2), style),
                Green = byte.Parse(hex.Substring(2, 2), style),
                Blue = byte.Parse(hex.Substring(4, 2), style)
            };
        }

        static internal ImGearARTBorder CreateBorder(string color, string width)
        {
            ImGearARTBorder border = new ImGearARTBorder(
                NotateConverter.ParseColor(color),
                ParseIntOrDefault(width));
            return border;
        }

        static internal int ParseIntOrDefault(string value)
        {
            int result;
            // Null, empty or non-numeric input gives 1, so a border with width "" is 1 wide.
            if (!int.TryParse(value, out result))
            {
                result = 1;
            }
            return result;
        }

        static internal int GetBackOpacity(BackStyle style)
        {
            // Only Translucent gives half opacity, 127; Opaque, Transparent and any other value
            // give full 255.
            switch (style)
            {
                case BackStyle.Opaque: return 255;
                case BackStyle.Translucent: return 127;
                case BackStyle.Transparent: return 255;
            }
            return 255;
        }

        static internal int GetPenFillOpacity(PenFillStyle style)
        {
            // Translucent and Invert give 127 and Opaque 255; any other style gives 0, fully
            // transparent.
            switch (style)
            {
                case PenFillStyle.Opaque: return 255;
                case PenFillStyle.Translucent: return 127;
                case PenFillStyle.Invert: return 127;
            }
            return 0;
        }

        static internal ImGearRasterPage LoadRasterPage(string encoded, string password)
        {
            byte[] data = Convert.FromBase64String(encoded);
            // Decryption runs on the decoded bytes and must come before the copy, because the
            // stream is filled from data afterwards.
            LayerPasswordHelper.Decrypt(data, password);
            // The stream is backed by a buffer of the same length; Position is reset to 0 after
            // writing so LoadPage reads from the start, and page index 0 is loaded and cast to a
            // raster page.
            byte[] buffer = new byte[data.Length];
            BinaryPageStream stream = BinaryPageStream.FromBytes(buffer);
			stream.Write(data, 0, data.Length);
            stream.Position = 0;
            ImGearRasterPage page = (ImGearRasterPage)IG.Formats.ImGearFileFormats.LoadPage(stream, 0);
            return page;
        }

        static internal void ApplyRulerScale(ImGearARTRuler ruler, Measurement measurement, bool showLabel, bool useLabel, IImGearResolution resolution)
        {
            NamedRange range = null;
            // A unit with no entry in the table leaves the ruler untouched, label included.
            if (measurements.TryGetValue(measurement, out range))
            {
                // For pixels both axes take range.Index over range.Length directly; other units go
                // through PageResolution with the image resolution, whose BaseWidth and BaseHeight
                // become numerators and DpiX and DpiY denominators, so X and Y can scale
                // differently.
                if (measurement == Measurement.Pixels)
                {
                    ruler.AspectNumeratorX =
                        ruler.AspectNumeratorY =
                        range.Index;

                    ruler.AspectDenominatorX =
                        ruler.AspectDenominatorY =
                        range.Length;
                }
                else
                {
                    PageResolution pageResolution = new PageResolution();
                    pageResolution.Resolution = resolution;
                    pageResolution.PageState = range;
                    pageResolution.Update();
                    ruler.AspectNumeratorX = pageResolution.BaseWidth;
                    ruler.AspectNumeratorY = pageResolution.BaseHeight;
                    ruler.AspectDenominatorX = pageResolution.DpiX;
                    ruler.AspectDenominatorY = pageResolution.DpiY;
                }
                // With showLabel false the label is cleared; otherwise useLabel picks range.Label
                // over range.Name.
                if (showLabel)
                {
                    if (useLabel)
                    {
                        ruler.Label = range.Label;
                    }
                    else
                    {
                        ruler.Label = range.Name;
                    }
                }
                else
                {
                    ruler.Label = "";
                }
            }
        }

        static internal ImGearARTLineHeadType ConvertLineHead(LineEndStyle style, out int length, out int angle)
        {
            // Listed styles get length 20 and angle 45, except reverse arrows at 135 and Butt, a
            // 90-degree slash; an unlisted style returns NONE with both outputs 0.
            angle = length = 45;
            length = 20;
            switch (style)
            {
                case LineEndStyle.Arrow: return ImGearARTLineHeadType.POINTER;
                case LineEndStyle.ClosedArrow: return ImGearARTLineHeadType.OPEN;
                case LineEndStyle.ReverseArrow: angle = 135; return ImGearARTLineHeadType.POINTER;
                case LineEndStyle.ReverseClosedArrow: angle = 135; return ImGearARTLineHeadType.OPEN;
                case LineEndStyle.Butt: angle = 90; return ImGearARTLineHeadType.SLASH;
                case LineEndStyle.Circle: return ImGearARTLineHeadType.CIRCLE;
                case LineEndStyle.Diamond: return ImGearARTLineHeadType.DIAMOND;
                case LineEndStyle.Slash: return ImGearARTLineHeadType.SLASH;
                case LineEndStyle.Square: return ImGearARTLineHeadType.SQUARE;
            }
            angle = length = 0;
            return ImGearARTLineHeadType.NONE;
        }

        static internal ImGearARTPenStyle ConvertPenStyle(PenStyle style)
        {
            // An unlisted pen style is drawn solid.
            switch (style)
            {
                case PenStyle.Solid: return ImGearARTPenStyle.SOLID;
                case PenStyle.Dash: return ImGearARTPenStyle.DASH;
                case PenStyle.Dot: return ImGearARTPenStyle.DOT;
                case PenStyle.DashDot: return ImGearARTPenStyle.DASHDOT;
                case PenStyle.DashDotDot: return ImGearARTPenStyle.DASHDOTDOT;
            }
            return ImGearARTPenStyle.SOLID;
        }

        static internal IG.Display.ImGearAlignmentHModes ConvertJustification(TextJustification justification)
        {
            // An unlisted justification is left-aligned.
            switch (justification)
            {
                case TextJustification.LeftJustify: return IG.Display.ImGearAlignmentHModes.Left;
                case TextJustification.CenterJustify: return IG.Display.ImGearAlignmentHModes.Center;
                case TextJustification.RightJustify: return IG.Display.ImGearAlignmentHModes.Right;
            }
            return IG.Display.ImGearAlignmentHModes.Left;
        }

        static internal IG.Core.ImGearOrientationModes ConvertOrientation(TextOrientation orientation)
        {
            // Each of the four listed orientations maps to its own corner mode; any other value
            // gives LEFT_TOP, which none of the four use.
            switch (orientation)
            {
                case TextOrientation.Item0: return IG.Core.ImGearOrientationModes.TOP_LEFT;
                case TextOrientation.Item2700: return IG.Core.ImGearOrientationModes.RIGHT_TOP;
                case TextOrientation.Item1800: return IG.Core.ImGearOrientationModes.BOTTOM_RIGHT;
                case TextOrientation.Item900: return IG.Core.ImGearOrientationModes.LEFT_BOTTOM;
            }
            return IG.Core.ImGearOrientationModes.LEFT_TOP;
        }
    }
}
