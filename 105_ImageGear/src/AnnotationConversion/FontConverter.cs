/*
 * Converts the font attributes of a NotateXpress XML font into ImageGear ART values: a trimmed
 * face name, a height and a set of style flags. GetFontHeight uses GetFontFace and the
 * UnitConverter DPI pair when a negative height has to go through world-to-font conversion.
 */
using System;
using ImageGear.ART.NotateXpress.Xml;
using ImageGear.ART;

namespace AnnotationConversion
{
    class FontConverter
    {
        static internal string GetFontFace(Font font)
        {
            return font.Value.Trim();
        }

        static internal float GetFontHeight(Font font)
        {
            int height;
            // A Height that is missing or isn't an integer falls back to 1.
            if (!int.TryParse(font.Height, out height))
            {
                height = 1;
            }
            // A negative height is converted with WorldSizeToFont using the trimmed face and the
            // source and target DPI; a non-negative one is returned as is, e.g. "12" gives 12.
            if (height < 0)
            {
                return ImGearART.WorldSizeToFont(
                    FontConverter.GetFontFace(font),
                    height,
                    UnitConverter.SourceDpi,
                    UnitConverter.TargetDpi);
            }
            return height;
        }

        static internal ImGearARTFontStyles GetFontStyles(Font font)
        {
            ImGearARTFontStyles styles = ImGearARTFontStyles.Regular;
            int weight = 400;
            // If Weight doesn't parse, TryParse sets weight to 0, so Bold is never added; only
            // values above 600, such as 700, give Bold.
            bool parsed = int.TryParse(font.Weight, out weight);
            if (weight > 600)
            {
                styles |= ImGearARTFontStyles.Bold;
            }
            // Any value other than exactly "0", including null or empty, turns the flag on.
            if (font.Italic != "0")
            {
                styles |= ImGearARTFontStyles.Italic;
            }
            if (font.StrikeOut != "0")
            {
                styles |= ImGearARTFontStyles.Strikeout;
            }
            if (font.UnderLine != "0")
            {
                styles |= ImGearARTFontStyles.Underline;
            }
            return styles;
        }
    }
}
