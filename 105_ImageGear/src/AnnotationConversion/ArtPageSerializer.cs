/*
 * Locates, extracts and rewrites single ARTPage elements inside an ARTDocument XML stream by line
 * and column, and converts pages and marks between object and XmlSerializer forms through
 * ArtPageConverter. FindPageLocation and FindPageLocations scan the stream with an XmlTextReader
 * and record, in RenderSlot and RenderSlotGroup values, where a page's start tag sits and where
 * the following page or the document end tag begins. ReadPageRange copies the text between those
 * points, wraps it as a one-page document and parses it through DeserializeDocumentPage. SavePage
 * serializes a page, splices it in at those points and rewrites the stream from the caller's
 * position. Both scans and ReadPageRange put the stream back at the position they started from.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Formats;

namespace AnnotationConversion
{
    /// <summary>
    /// Reads and writes annotation pages and marks as XML.
    /// </summary>
    internal class ArtPageSerializer
    {
        /// <summary>
        /// ReadPageRange places this and DocumentOpenTag before an extracted page fragment, and
        /// DocumentCloseTag after it, so the fragment parses as a complete one-page document.
        /// </summary>
        public const string XmlDeclaration = "<?xml version=\"1.0\"?>\n";
        /// <summary>
        /// Both scanners compare against this name exactly, and each match counts as one page.
        /// </summary>
        public const string PageElementName = "ARTPage";
        public const string DocumentElementName = "ARTDocument";
        public const string DocumentOpenTag = "<ARTDocument xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://tempuri.org/ARTXMLStorage.xsd\">\n";
        public const string DocumentCloseTag = "</ARTDocument>";

        /// <summary>
        /// Passed to the ArtPageConverter used when DeserializeDocumentPage parses a whole
        /// document; its single-page fallback does not receive it.
        /// </summary>
        private ImGearARTLoadEvents loadEvents;

        public ArtPageSerializer()
        {
        }

        public ImGearARTLoadEvents LoadEvents
        {
            get
            {
                return loadEvents;
            }

            set
            {
                loadEvents = value;
            }
        }

        /// <summary>
        /// Reads the page with the given index out of an XML document stream.
        /// </summary>
        public ImGearARTPage ReadPageRange(Stream stream, int pageIndex)
        {
            ImGearARTPage page = null;
            // Restored at the end, because the StreamReader below reads ahead in blocks and leaves
            // the stream past the text it returned.
            long position = stream.Position;
            // PageIndex and Column hold the page's start line and the 1-based column of its '<';
            // Row and Layer hold the same for the next page or the document end tag. Null means
            // the index is past the last page or the XML did not parse, and then null is returned.
            RenderSlot location = FindPageLocation(stream, pageIndex);
            if (location != null)
            {
                StreamReader reader = new StreamReader(stream);
                int lineNumber = 0;
                string line;
                // The XmlTextReader scan and this reader start at the same stream position, so
                // counting lines from 1 stops the loop on the line with the page's start tag.
                while ((line = reader.ReadLine()) != null)
                {
                    lineNumber++;
                    if (lineNumber >= location.PageIndex)
                    {
                        break;
                    }
                }

                string content = "";
                if (line != null)
                {
                    if (location.Column > 0)
                    {
                        // Column - 1 characters come before the '<'; e.g. for "  <ARTPage>" Column
                        // is 3 and the two spaces are dropped.
                        line = line.Remove(0, location.Column - 1);
                    }

                    if (line.Length > 0)
                    {
                        content = line + Environment.NewLine;
                    }

                    while ((line = reader.ReadLine()) != null)
                    {
                        lineNumber++;
                        // Row is 0 when no following page or end tag was found; then every
                        // remaining line is copied.
                        if (location.Row > 0 && lineNumber >= location.Row)
                        {
                            // Keeps only the text before the '<' at column Layer, leaving out the
                            // next page or the document end tag.
                            line = line.Remove(location.Layer - 1, line.Length - (location.Layer - 1));
                            content += line;
                            break;
                        }

                        content = content + line + Environment.NewLine;
                    }

                    // After rewrapping, the fragment is the only page of its document, so index 0
                    // below selects it.
                    content = XmlDeclaration + DocumentOpenTag + content + DocumentCloseTag;
                    byte[] bytes = Utf8Encoder.GetBytes(content);
                    if (bytes != null)
                    {
                        MemoryStream pageStream = new MemoryStream(bytes, false);
                        page = this.DeserializeDocumentPage(pageStream, 0);
                    }
                }
            }

            stream.Position = position;
            if (page != null)
            {
                // A page that was just loaded is flagged as having no changed marks.
                page.MarksChanged = false;
            }

            return page;
        }

        /// <summary>
        /// pageIndex is not used; the stream must hold a lone page element, not a whole document.
        /// </summary>
        public static ImGearARTPage DeserializePage(Stream stream, int pageIndex)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTPageXML));
            ImGearARTPageXML pageXml = (ImGearARTPageXML)serializer.Deserialize(stream);
            ImGearARTPage page = new ArtPageConverter().PageFromXml(pageXml);
            return page;
        }

        public ImGearARTMark DeserializeMark(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTMarkObjectXML));
            ImGearARTMarkObjectXML markXml = (ImGearARTMarkObjectXML)serializer.Deserialize(stream);
            // MarkFromXml yields an entry, and only its mark is returned.
            MarkEntry entry = new ArtPageConverter().MarkFromXml(markXml);
            return entry.Mark;
        }

        /// <summary>
        /// Writes a page to a stream, overwriting it or appending, inserting or replacing one page in it.
        /// </summary>
        public void SavePage(ImGearARTPage page, Stream stream, ImGearSavingModes savingMode, int pageIndex)
        {
            // Without Export rights the method returns without writing and without throwing.
            if (page.AccessController != null)
            {
                if (!page.AccessController.IsAccessAllowed(ImGearARTAccessRights.Export))
                {
                    return;
                }
            }

            if (savingMode == ImGearSavingModes.OVERWRITE)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));
                ImGearARTDocumentXML document = ArtPageConverter.DocumentXmlFromPage(page);
                // Truncating at the current position discards what followed it before the new
                // document is written there.
                stream.SetLength(stream.Position);
                serializer.Serialize(stream, document);
                return;
            }

            // Everything from here to the end of the stream is read, rebuilt in memory and written
            // back, so the stream must support reading, writing, seeking and SetLength.
            long startPosition = stream.Position;
            RenderSlotGroup locations = this.FindPageLocations(stream, pageIndex);
            if (locations != null)
            {
                try
                {
                    RenderSlot head = new RenderSlot();
                    RenderSlot tail = new RenderSlot();
                    if (savingMode == ImGearSavingModes.REPLACE && locations.Tertiary != null)
                    {
                        head.PageIndex = 1;
                        head.Column = 1;
                        head.Row = locations.Tertiary.PageIndex;
                        head.Layer = locations.Tertiary.Column;
                        tail.PageIndex = locations.Tertiary.Row;
                        tail.Column = locations.Tertiary.Layer;
                    }
                    else if (savingMode == ImGearSavingModes.INSERT && locations.Tertiary != null)
                    {
                        // INSERT resumes at the target page itself, so the new page goes in front
                        // of it and the target moves one index later.
                        head.PageIndex = 1;
                        head.Column = 1;
                        head.Row = locations.Tertiary.PageIndex;
                        head.Layer = locations.Tertiary.Column;
                        tail.PageIndex = locations.Tertiary.PageIndex;
                        tail.Column = locations.Tertiary.Column;
                    }
                    else if (savingMode == ImGearSavingModes.REPLACE || savingMode == ImGearSavingModes.INSERT || savingMode == ImGearSavingModes.APPEND)
                    {
                        // For APPEND, or when pageIndex is past the last page, both points are the
                        // '<' of the document end tag, so the page goes after the last one. In a
                        // document with no pages it goes straight before </ARTDocument>.
                        head.PageIndex = 1;
                        head.Column = 1;
                        head.Row = locations.Secondary.Row;
                        head.Layer = locations.Secondary.Layer;
                        tail.PageIndex = locations.Secondary.Row;
                        tail.Column = locations.Secondary.Layer;
                    }

                    StreamReader reader = new StreamReader(stream);
                    int lineNumber = 0;
                    string line;
                    string splitLine = "";
                    string content = "";
                    // Copies whole lines up to the head line, then keeps that line only up to
                    // column head.Layer; the full line stays in splitLine in case the tail begins
                    // on it.
                    while ((line = reader.ReadLine()) != null)
                    {
                        lineNumber++;
                        if (lineNumber >= head.Row)
                        {
                            splitLine = line;
                            line = line.Remove(head.Layer - 1, line.Length - (head.Layer - 1));
                            content += line;
                            break;
                        }

                        content = content + line + Environment.NewLine;
                    }

                    MemoryStream pageStream = new MemoryStream();
                    WritePageXml(page, pageStream);
                    pageStream.Position = 0L;
                    StreamReader pageReader = new StreamReader(pageStream);
                    // Two lines of the serialized page are read and dropped. If the second one
                    // existed, StringTable entry 1870 goes in front of the lines that follow it.
                    line = pageReader.ReadLine();
                    line = pageReader.ReadLine();
                    bool isEmpty = true;
                    string pageContent = "";
                    if (line != null)
                    {
                        pageContent += StringTable.GetString(1870);
                        while ((line = pageReader.ReadLine()) != null)
                        {
                            pageContent = pageContent + line + Environment.NewLine;
                            isEmpty = false;
                        }
                    }

                    // When nothing follows those two lines, StringTable entry 1891 becomes the
                    // whole page text.
                    if (isEmpty)
                    {
                        pageContent = StringTable.GetString(1891);
                    }

                    content += pageContent;
                    // When the tail lies on a later line, lines up to it are skipped and the tail
                    // line is kept from its '<' onward. For REPLACE the skipped lines are the old
                    // page.
                    if (lineNumber < tail.PageIndex)
                    {
                        while (lineNumber < tail.PageIndex && (line = reader.ReadLine()) != null)
                        {
                            lineNumber++;
                        }

                        if (line != null)
                        {
                            splitLine = line.Remove(0, tail.Column - 1);
                        }
                    }
                    else
                    {
                        // With the tail on the head's line, the saved line is kept from the head's
                        // cut to its end.
                        splitLine = splitLine.Remove(0, head.Layer - 1);
                    }

                    content = content + splitLine + Environment.NewLine;
                    while ((line = reader.ReadLine()) != null)
                    {
                        content = content + line + Environment.NewLine;
                    }

                    byte[] bytes = Utf8Encoder.GetBytes(content);
                    if (bytes != null)
                    {
                        // Written back from the caller's position, over the old text.
                        stream.Position = startPosition;
                        stream.Write(bytes, 0, bytes.Length);
                    }

                    // Truncating here stops a rebuilt text that is shorter than the old one from
                    // leaving old bytes after it.
                    stream.SetLength(stream.Position);
                }
                catch (Exception)
                {
                    // The position is restored before rethrowing, but bytes already written stay
                    // in the stream.
                    stream.Position = startPosition;
                    throw;
                }
            }
            else
            {
                // With no page positions available, a complete new document is written from the
                // starting point, replacing whatever followed it.
                stream.Position = startPosition;
                stream.SetLength(stream.Position);
                XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));
                ImGearARTDocumentXML document = ArtPageConverter.DocumentXmlFromPage(page);
                serializer.Serialize(stream, document);
            }
        }

        /// <summary>
        /// SavePage splices this output in after dropping its first two lines.
        /// </summary>
        public static void WritePageXml(ImGearARTPage page, Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTPageXML));
            ImGearARTPageXML pageXml = ArtPageConverter.PageXmlFromPage(page);
            serializer.Serialize(stream, pageXml);
        }

        public void WriteMarkXml(ImGearARTMark mark, Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTMarkObjectXML));
            ImGearARTMarkObjectXML markXml = ArtPageConverter.MarkObjectXmlFromMark(mark);
            serializer.Serialize(stream, markXml);
        }

        /// <summary>
        /// Parses the stream as a whole document first. A pageIndex past the last page falls back
        /// to page 0, and a document with no pages returns null without trying the fallback.
        /// </summary>
        private ImGearARTPage DeserializeDocumentPage(Stream stream, int pageIndex)
        {
            ImGearARTPage page = null;
            bool failed = false;
            long position = stream.Position;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));
                ImGearARTDocumentXML document = (ImGearARTDocumentXML)serializer.Deserialize(stream);
                if (document != null && document.ARTPage.Length > 0)
                {
                    int index = 0;
                    if (document.ARTPage.Length > pageIndex)
                    {
                        index = pageIndex;
                    }

                    ArtPageConverter converter = new ArtPageConverter();
                    converter.LoadEvents = LoadEvents;
                    page = converter.PageFromXml(document.ARTPage[index]);
                }
            }
            catch (Exception)
            {
                // Any failure, including a document whose page array is null, leads to a second
                // try as a lone page.
                failed = true;
            }

            if (failed)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTPageXML));
                    // Rewound because the first try already consumed part of the stream.
                    stream.Position = position;
                    ImGearARTPageXML pageXml = (ImGearARTPageXML)serializer.Deserialize(stream);
                    page = new ArtPageConverter().PageFromXml(pageXml);
                }
                catch (Exception)
                {
                }
            }

            // Null when both tries failed.
            return page;
        }

        /// <summary>
        /// Used by ReadPageRange. It scans for the target page and stops at the next page's start
        /// tag or at the document end tag.
        /// </summary>
        private static RenderSlot FindPageLocation(Stream stream, int pageIndex)
        {
            long position = stream.Position;
            RenderSlot location = null;
            int pageCount = 0;
            try
            {
                XmlTextReader reader = new XmlTextReader(stream);
                // With no resolver, no external DTD or entity is fetched while scanning.
                reader.XmlResolver = null;
                IXmlLineInfo lineInfo = reader;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == PageElementName)
                        {
                            if (pageCount == pageIndex)
                            {
                                location = new RenderSlot();
                                location.PageIndex = lineInfo.LineNumber;
                                // For a start tag, LinePosition points at the element name, one
                                // column past '<'.
                                location.Column = lineInfo.LinePosition - 1;
                            }
                            else if (pageCount == pageIndex + 1)
                            {
                                location.Row = lineInfo.LineNumber;
                                location.Layer = lineInfo.LinePosition - 1;
                                break;
                            }

                            // Skipping the page's subtree keeps its nested elements out of the
                            // scan and moves the reader past the page's end tag.
                            SkipPageContents(reader);
                            pageCount++;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (reader.Name == DocumentElementName && location != null)
                        {
                            location.Row = lineInfo.LineNumber;
                            // For an end tag, LinePosition is two columns past '<' because of
                            // "</", hence the -2.
                            location.Layer = lineInfo.LinePosition - 2;
                            break;
                        }
                    }
                }

                // A Row of 0 means the stream ended before another page or an end tag. Handle then
                // keeps the position the reader had reached in the underlying stream.
                if (location != null && location.Row == 0)
                {
                    location.Handle = stream.Position;
                }
            }
            catch (Exception)
            {
                // Malformed XML yields null, which ReadPageRange treats as no page.
                location = null;
            }

            stream.Position = position;
            return location;
        }

        /// <summary>
        /// Used by SavePage. Primary runs from the first page to the second, and Tertiary from the
        /// target page to the next page or the end tag. Secondary runs from the last page to the
        /// end tag.
        /// </summary>
        private RenderSlotGroup FindPageLocations(Stream stream, int pageIndex)
        {
            RenderSlotGroup locations = new RenderSlotGroup();
            long position = stream.Position;
            int pageCount = 0;
            try
            {
                XmlTextReader reader = new XmlTextReader(stream);
                reader.XmlResolver = null;
                IXmlLineInfo lineInfo = reader;
                RenderSlot lastPage = new RenderSlot();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == PageElementName)
                        {
                            if (locations.Primary == null)
                            {
                                locations.Primary = new RenderSlot();
                                locations.Primary.PageIndex = lineInfo.LineNumber;
                                locations.Primary.Column = lineInfo.LinePosition - 1;
                            }

                            if (pageCount == 1)
                            {
                                locations.Primary.Row = lineInfo.LineNumber;
                                locations.Primary.Layer = lineInfo.LinePosition - 2;
                            }

                            if (pageCount == pageIndex)
                            {
                                locations.Tertiary = new RenderSlot();
                                locations.Tertiary.PageIndex = lineInfo.LineNumber;
                                locations.Tertiary.Column = lineInfo.LinePosition - 1;
                            }

                            if (pageCount == pageIndex + 1)
                            {
                                locations.Tertiary.Row = lineInfo.LineNumber;
                                locations.Tertiary.Layer = lineInfo.LinePosition - 1;
                            }

                            // Overwritten for each page, so after the loop it holds the last
                            // page's start; its Column takes LinePosition unchanged.
                            lastPage.PageIndex = lineInfo.LineNumber;
                            lastPage.Column = lineInfo.LinePosition;
                            SkipPageContents(reader);
                            pageCount++;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == DocumentElementName)
                    {
                        if (lastPage != null)
                        {
                            lastPage.Row = lineInfo.LineNumber;
                            lastPage.Layer = lineInfo.LinePosition - 2;
                        }

                        // Tertiary's end is set here only when the target is the last page:
                        // Tertiary exists, no next page set its Row, and exactly pageIndex + 1
                        // pages were seen.
                        if (locations.Tertiary == null || locations.Tertiary.Row != 0 || pageCount != pageIndex + 1)
                        {
                            break;
                        }

                        locations.Tertiary.Row = lineInfo.LineNumber;
                        locations.Tertiary.Layer = lineInfo.LinePosition - 2;
                        break;
                    }
                }

                // Handle keeps the stream position when the document end tag was never reached.
                if (lastPage != null && lastPage.Row == 0)
                {
                    lastPage.Handle = stream.Position;
                }

                // Secondary is set even for a document with no pages, where only the end tag was
                // recorded.
                locations.Secondary = lastPage;
            }
            catch (Exception)
            {
                // Null makes SavePage write a complete new document instead of splicing.
                locations = null;
            }

            stream.Position = position;
            return locations;
        }

        /// <summary>
        /// Reads on to the page's end tag, so the caller's next Read lands on whatever follows
        /// the page, even with no whitespace in between.
        /// </summary>
        private static void SkipPageContents(XmlReader reader)
        {
            // Example: for a page at depth 1, its children are read at depth 2 and the loop stops
            // on its end tag, back at depth 1. An empty <ARTPage/> has no end tag, so nothing is
            // read.
            int depth = reader.Depth;
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.Depth > depth)
                {
                }
            }
        }
    }
}
