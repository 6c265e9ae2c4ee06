using System;
using System.Windows.Media.TextFormatting;

namespace A
{
    /// <summary>
    /// Represents the source of text to be rendered
    /// </summary>
    internal class DDD : TextSource
    {
        /// <summary>
        /// Stays null until the Formatter setter runs; GetTextRun dereferences it without a check.
        /// </summary>
        private XHD formatter;
        private PowerPointCore textRuns;

        /// <summary>
        /// Initialize a new instance of the <see cref="DDD"/> class
        /// </summary>
        /// <param name="textRuns"></param>
        public DDD(PowerPointCore textRuns)
        {
            this.textRuns = textRuns;
        }

        /// <summary>
        /// Write-only; it must be assigned before the text formatter first asks for a run.
        /// </summary>
        public XHD Formatter
        {
            set
            {
                formatter = value;
            }
        }

        /// <summary>
        /// Returns the text run based on the character index
        /// </summary>
        /// <param name="textSourceCharacterIndex"></param>
        /// <returns></returns>
        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            // Run lookup is handed to the formatter together with the run collection given at
            // construction.
            return formatter.DD(textSourceCharacterIndex, textRuns);
        }

        /// <summary>
        /// Returns a range of text from the cache.
        /// </summary>
        /// <param name="textSourceCharacterIndexLimit"></param>
        /// <returns></returns>
        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            // Preceding-text queries are not supported; any caller that needs them gets an
            // exception.
            throw new NotImplementedException(WLD.B(1932));
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            throw new NotImplementedException(WLD.B(1932));
        }
    }
}
