/*
 * Supplies text runs to WPF line formatting by forwarding each character-index request to the GWC
 * set through C, passing along the ExcelCore received at construction.
 */
using System.Windows.Media.TextFormatting;
using System.Windows;

namespace A
{
    internal class ABD : TextSource
    {
        private GWC runProvider;
        private ExcelCore properties;

        public ABD(ExcelCore properties) => this.properties = properties;

        public GWC C
        {
            // C must be assigned before formatting asks for runs, because GetTextRun calls HE on
            // this field with no null check.
            set => this.runProvider = value;
        }

        public override TextRun GetTextRun(int textSourceCharacterIndex) => this.runProvider.HE(textSourceCharacterIndex, this.properties);

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            throw new System.NotImplementedException("1");
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            throw new System.NotImplementedException("1");
        }
    }
}
