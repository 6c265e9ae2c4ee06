/*
 * Feeds one cell's text to WPF text formatting: the Content setter supplies the text and style,
 * and each GetTextRun call returns the rest of that text as a single run or ends the paragraph.
 */
using System;
using System.Windows.Media.TextFormatting;

namespace A
{
    internal class CellTextSource : TextSource
    {
        private OZC content;
        private ExcelCore context;
        public CellTextSource(ExcelCore context)
        {
            this.context = context;
        }
        public OZC Content
        {
            set
            {
                this.content = value;
            }
        }
        /// <summary>
        /// Content must be set before this is called. For the text "abc", index 1 gives one run
        /// over the two characters from position 1 to the end, and index 3 or more gives the
        /// paragraph end.
        /// </summary>
        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            if (textSourceCharacterIndex < this.content.Text.Length)
            {
                return new ExcelCharacters(this.content.Text, textSourceCharacterIndex, this.content.Text.Length - textSourceCharacterIndex, new QUC(this.content.Style, this.context), this.content);
            }
            return new TextEndOfParagraph(1);
        }
        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }
        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }
    }
}
