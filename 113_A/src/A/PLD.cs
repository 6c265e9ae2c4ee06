/*
 * Feeds a single text block to the WPF text formatter. The TextBlock setter chooses the VHD whose
 * text and style are served. GetTextRun then gives the formatter one run from the requested index
 * to the end of that text, followed by an end-of-paragraph marker. The document passed at
 * construction goes into each run's DCD properties object.
 */
namespace A
{
    /// <summary>
    /// A viewer-specific implementation of <see cref="System.Windows.Media.TextFormatting.TextSource"/>.
    /// </summary>
    internal class PLD : System.Windows.Media.TextFormatting.TextSource
    {
        /// <summary>
        /// Must be assigned through TextBlock before the formatter calls GetTextRun, which reads
        /// its Text and Style.
        /// </summary>
        private VHD textBlock;
        private PowerPointCore document;

        /// <summary>
        /// Constructor: default.
        /// </summary>
        public PLD(PowerPointCore office)
        {
            this.document = office;
        }

        /// <summary>
        /// Sets the text block to be measured.
        /// </summary>
        public VHD TextBlock
        {
            set { this.textBlock = value; }
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override System.Windows.Media.TextFormatting.TextRun GetTextRun(int textSourceCharacterIndex)
        {
            // For a text of length 10, index 4 gives one VFD run of 6 characters, and index 10 or
            // more gives a one-character paragraph end that stops the formatter.
            if (textSourceCharacterIndex < this.textBlock.Text.Length)
                return new VFD(this.textBlock.Text, textSourceCharacterIndex, this.textBlock.Text.Length - textSourceCharacterIndex, new DCD(this.textBlock.Style, this.document), this.textBlock);
            else
                return new System.Windows.Media.TextFormatting.TextEndOfParagraph(1);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            // Preceding-text and effect index lookups are not served by this source; both throw
            // NotSupportedException.
            throw new System.NotSupportedException(WLD.B(1932));
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            throw new System.NotSupportedException(WLD.B(1932));
        }
    }
}
