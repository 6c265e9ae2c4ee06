/*
 * Wraps one text line as a run element. The constructor copies the line's text into the run's
 * binding element, attaches that element under the line's element and registers the run in the
 * line's content. NumberOfGlyph and ToTextRun read straight from the line rather than from the
 * run.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media.TextFormatting;
using System.IO.Packaging;
using ImageGear.Formats.Office.SpreadsheetML;
using ImageGear.Core.Internal;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;


namespace ImageGear.Formats.Office.Wordprocessing
{
    internal class W_Run : OPC, IRun
    {
        private OOXmlTextLine textLine;

        public W_Run(OXmlDocument doc, OOXmlTextLine textLine)
            : base(doc)
        {
            BindingElement.InnerText = textLine.Text;

            this.SetAttribute<string>("RunAttributeName", "RunAttributeValue");
            this.textLine = textLine;
            this.textLine.BindingElement.AppendChild(BindingElement);
            this.textLine.Content.Add(this);
        }

        #region "Properties"
        public int NumberOfGlyph
        {
            get { return textLine.NumberOfGlyph; }
        }

        #region IRun Members

        /// <summary>
        /// Returns null, so a run is never copied into another container.
        /// </summary>
        public override OPC GetCopy(OPCContainer container)
        {
            return null;
        }

        public TextRun ToTextRun(UC_Document ucDocument)
        {
            // The run covers the whole line text, from index 0 for its full length.
            return new O_Run(textLine.Text, 0, textLine.Text.Length, new NumberSubstitutionUC(textLine.Style, ucDocument), textLine);
        }

        #endregion
        #endregion
        #region "Methods"

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, @"VPos={0}, Height={1},X={2},Y={3},text={4}", VPos, Height, BoundingBox.X, BoundingBox.Y, BindingElement.InnerText);
        }
        #endregion

    }


}
