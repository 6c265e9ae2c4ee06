using DocumentFormat.OpenXml.Spreadsheet;
using ImageGear.Formats.Office.Spreadsheets;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using Color = System.Windows.Media.Color;

namespace A
{
    /// <summary>
    /// Gives the cell's text to the WPF text formatter. Item must be set before any call, or
    /// GetTextRun fails on the null item.
    /// </summary>
    /// <remarks>
    /// The Word map's measure source of a single run (PLD under the PowerPoint map), which the
    /// formatter DocumentFormatter's J formats; it stood as a second CellTextSource (the built one
    /// is the Excel map's) and is renamed so both build.
    /// </remarks>
    internal class RunTextSource : TextSource
    {
        // Methods

        public RunTextSource()
            : base()
        {
        }

        public MKD Item
        {
            set
            {
                this.item = value;
            }
        }

        /// <summary>
        /// Everything from the index to the end of the text is returned as one run with one style.
        /// Any index at or past the end gives the paragraph end, of length 1.
        /// </summary>
        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            if (textSourceCharacterIndex < this.item.Text.Length)
            {
                return new RTC(this.item.Text, textSourceCharacterIndex, this.item.Text.Length - textSourceCharacterIndex, new SpecificTextProperties(this.item.Style), this.item);
            }
            return new TextEndOfParagraph(1);
        }

        /// <summary>
        /// Always reports that there is no preceding text, so the formatter gets no context from
        /// before the index limit.
        /// </summary>
        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            CultureSpecificCharacterBufferRange a = new CultureSpecificCharacterBufferRange(CultureInfo.CurrentCulture, default(CharacterBufferRange));
            TextSpan<CultureSpecificCharacterBufferRange> b = new TextSpan<CultureSpecificCharacterBufferRange>(0, a);
            return b;
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            throw new NotImplementedException(WLD.B(1932));
        }

        // Fields

        private MKD item;
    }
}
