using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    internal partial class EED
    {
        /// <summary>
        /// Applies the character properties of a run (or a list level's default run properties):
        /// the attributes it sets replace the current ones, a fill replaces the current colour, and
        /// the fonts it names replace the current fonts.
        /// </summary>
        public void V(TextCharacterPropertiesType properties)
        {
            if (properties == null)
                return;

            if (properties.Bold != null)
                this.IsBold = properties.Bold.Value;
            if (properties.Italic != null)
                this.IsItalic = properties.Italic.Value;
            if (properties.Strike != null)
                this.Strike = properties.Strike.Value;
            if (properties.Underline != null)
                this.Underline = properties.Underline.Value;
            // Sizes are in hundredths of a point, so 1800 is 18 points.
            if (properties.FontSize != null)
                this.FontSize = properties.FontSize.Value / 100.0;
            if (properties.Kerning != null)
                this.Kerning = (uint)properties.Kerning.Value;
            // The baseline shift is in thousandths of a percent; only its sign is used for sub- and
            // superscript.
            if (properties.Baseline != null)
                this.Baseline = properties.Baseline.Value / 1000.0;
            if (properties.Capital != null)
                this.Cap = properties.Capital.Value;

            foreach (OpenXmlElement child in properties.Elements())
            {
                if (child is SolidFill solid)
                {
                    this.solidFill = solid;
                    this.color = null;
                    this.gradientFill = null;
                }
                else if (child is GradientFill gradient)
                {
                    this.gradientFill = gradient;
                    this.color = null;
                    this.solidFill = null;
                }
                else if (child is UnderlineFill fill)
                    this.underlineFill = fill;
                else if (child is LatinFont latin)
                    this.latinFont = latin;
                else if (child is EastAsianFont eastAsian)
                    this.eastAsianFont = eastAsian;
                else if (child is ComplexScriptFont complexScript)
                    this.complexScriptFont = complexScript;
                else if (child is SymbolFont symbol)
                    this.symbolFont = symbol;
                else if (child is HyperlinkOnClick)
                    this.IsHyperlink = true;
            }
        }
    }
}
