using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using ImageGear.ART.XML;
using ImageGear.Web;
using ADF = ImageGear.Web.Services.TraceEx;

namespace A
{
    #region --- IDF ---
    /// <summary>
    /// Text encoding helpers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class IDF
    {
        #region --- Helpers (General) ---

        /// <summary>
        /// TokenEncodes a string.
        /// </summary>
        /// <param name="text">Text to encode.</param>
        /// <returns>Encoded text.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string A(string text)
        {
            // Null or empty input gives an empty string rather than the encoding of an empty
            // buffer.
            if (String.IsNullOrEmpty(text))
            {
                return String.Empty;
            }
            string result;
            // Each char is split into its low byte and then its high byte, which is the UTF-16
            // little-endian layout; for example "A" (0x0041) gives the bytes 41 00.
            byte[] bytes = new byte[text.Length * 2];
            for (int i = 0; i < text.Length; i++)
            {
                bytes[i * 2] = (byte)(text[i] % 256);
                bytes[(i * 2) + 1] = (byte)(text[i] / 256);
            }
            // UrlTokenEncode gives Base64 with '-' and '_' in place of '+' and '/', followed by a
            // digit for the padding count, so the result can go into a URL.
            result = HttpServerUtility.UrlTokenEncode(bytes);
            return result;
        }

        /// <summary>
        /// TokenDecodes a string.
        /// </summary>
        /// <param name="text">Text to decode.</param>
        /// <returns>Decoded text.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string B(string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return String.Empty;
            }
            // Reverses A: each pair of bytes is joined back into one char as low + high * 256.
            byte[] bytes = HttpServerUtility.UrlTokenDecode(text);
            StringBuilder sa = new StringBuilder(bytes.Length / 2);
            // The loop stops before a lone trailing byte, so a buffer of odd length loses its last
            // byte.
            for (int i = 0; i < (bytes.Length - 1); i += 2)
            {
                sa.Append((char)(bytes[i] + (bytes[i + 1] * 256)));
            }
            return sa.ToString();
        }

        internal static string C(string text)
        {
            // Produces a JSON string literal with its surrounding quotes; for example a"b followed
            // by a newline becomes "a\"b\n".
            StringBuilder sb = new StringBuilder();
            StringBuilder dummy = sb.Append("\"");

            foreach (char c in text)
            {
                switch (c)
                {
                    case '"':
                        dummy = sb.Append("\\\"");
                        break;

                    case '\\':
                        dummy = sb.Append("\\\\");
                        break;

                    case '\b':
                        sb.Append("\\b");
                        break;

                    case '\f':
                        sb.Append("\\f");
                        break;

                    case '\n':
                        dummy = sb.Append("\\n");
                        break;

                    case '\r':
                        sb.Append("\\r");
                        break;

                    case '\t':
                        sb.Append("\\t");
                        break;

                    default:
                        int i = (int)c;
                        if (i < 32 || i > 127)
                        {
                            dummy = sb.AppendFormat("\\u{0:X04}", i);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            dummy = sb.Append("\"");
            return sb.ToString();
        }

        internal static byte[] D(byte[] data)
        {
            // The bytes are read as ASCII Base64 text and then decoded; text that is not valid
            // Base64 throws a FormatException.
            string s = System.Text.Encoding.ASCII.GetString(data);
            byte[] result = System.Convert.FromBase64String(s);
            return result;
        }


        ////////////////////////////////////
        // The B64 encoding/decoding

        /// <summary>
        /// Convert a Base 64 string into a byte array.
        /// </summary>
        /// <param name="text">Base 64 string.</param>
        /// <returns>Converted bytes.</returns>
        internal static byte[] E(string text)
        {
            // Null or empty text gives null rather than an empty array, so callers must check for
            // null.
            if (String.IsNullOrEmpty(text))
            {
                return null;
            }
            byte[] result = System.Convert.FromBase64String(text);
            return result;
        }

        /// <summary>
        /// Convert a byte array into a Base 64 string.
        /// </summary>
        /// <param name="values">Byte array.</param>
        /// <returns>Converted string.</returns>
        internal static string F(byte[] values)
        {
            // Standard Base64 with '+', '/' and '=' padding, unlike the URL-safe token form used
            // by A.
            string result = System.Convert.ToBase64String(values);
            return result;
        }
        #endregion
    }
    #endregion //IDF

    #region --- ArtMarkConverter ---
    /// <summary>
    /// Holds only static members; the private constructor below prevents instances.
    /// </summary>
    internal class ArtMarkConverter
    {
        #region --- Fields ---
        private const string DefaultGroupName = "Drarivan ASP.NET Art Group";
        private const string DefaultGroupDescription = "Generated by ASP.NET";
        #endregion

        #region --- Constructors/Destructors ---
        private ArtMarkConverter()
        {
        }
        #endregion

        #region --- Methods ---
        #region --- Public ---
        /// <summary>
        /// Returns null when the document has no pages; otherwise it returns the marks that
        /// LoadListOfMarks extracts for the given page index.
        /// </summary>
        internal static List<AnnotationMark> ReadPage(Stream stream, int page)
        {
            List<AnnotationMark> ObRetVal = null;
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));
            // This throws on malformed XML, because there is no try here, unlike ReadDocument. As
            // there, characters are not checked, so the "\0" ZOrder of an empty page reads back.
            ImGearARTDocumentXML doc = (ImGearARTDocumentXML)serializer.Deserialize(new XmlTextReader(stream) { Normalization = false });

            if (doc.ARTPage.Length > 0)
            {
                ObRetVal = AnnotationMark.LoadListOfMarks(doc, page);
            }

            return ObRetVal;
        }

        /// <summary>
        /// Returns null for a null or empty stream and for any read or deserialization error; the
        /// error text goes to ADF.D().F with 100 instead of being thrown.
        /// </summary>
        internal static ImGearARTDocumentXML ReadDocument(Stream stream)
        {
            ImGearARTDocumentXML xmlObj = null;

            try
            {
                if (stream != null)
                {
                    // Length needs a seekable stream; a stream that cannot seek throws here, lands
                    // in the catch below and yields null.
                    if (stream.Length > 0)
                    {
                        XmlTextReader reader = new XmlTextReader(stream);

                        // Keeps only significant whitespace and turns off character checking; the
                        // null XmlResolver stops external entities and DTDs from being fetched.
                        reader.WhitespaceHandling = WhitespaceHandling.Significant;
                        reader.Normalization = false;
                        reader.XmlResolver = null;

                        XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));
                        xmlObj = (ImGearARTDocumentXML)serializer.Deserialize(reader);
                    }
                }
            }
            catch (Exception Ex)
            {
                string ErrMsg = String.Format(CultureInfo.InvariantCulture, "Error deserializing the annotation stream: {0}", Ex.Message);
                ADF debugobj = ADF.D();
                debugobj.F(100, ErrMsg);
            }

            return xmlObj;
        }

        /// <summary>
        /// Never throws. It returns the JSON for the page, or the literal text "Error get
        /// annotation." when the document is null, has no pages or the conversion fails, so callers
        /// must compare against that text to detect errors.
        /// </summary>
        internal static string E(ImGearARTDocumentXML document, int page)
        {
            string ObRetVal = "Error get annotation.";

            try
            {
                List<AnnotationMark> AnnoGATFPageList = null;
                if (document != null)
                {
                    ImGearARTDocumentXML doc = document;
                    if (doc.ARTPage.Length > 0)
                    {
                    #region "main"
                        AnnoGATFPageList = AnnotationMark.LoadListOfMarks(doc, page);
                        // ToJson can return its own error text, and that text is passed through
                        // here unchanged.
                        return (ToJson(AnnoGATFPageList));
                    }
                    #endregion
                }
            }
            catch (Exception Ex)
            {
                string ErrMsg = String.Format(CultureInfo.InvariantCulture, "TDF.GetAnnotation, error requesting annotation: {0}", Ex.Message);
                ADF debugobj = ADF.D();
                debugobj.F(100, ErrMsg);
            }

            return ObRetVal;
        }

        /// <summary>
        /// Builds {"a": [ ... ]} with one entry per non-null mark; GetMarkJsonStrings opens each
        /// entry and this method closes it. A null list, an empty list or any exception gives
        /// "Error setting annotation." instead.
        /// </summary>
        internal static string ToJson(List<AnnotationMark> marks)
        {
            string ObRetVal = "Error setting annotation.";
            try
            {
                if (marks != null)
                {
                    if (marks.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder("{\"a\": [");
                        StringBuilder dummy = sb.Append("\n");

                        foreach (AnnotationMark mark in marks)
                        {
                            if (mark != null)
                            {
                                StringBuilder dummy2 = sb.Append("  ");
                                mark.GetMarkJsonStrings(ref sb);
                                // The mark opens its object and this closes it; every entry is
                                // followed by ",\n".
                                StringBuilder dummy3 = sb.Append("},\n");
                            }
                        }
                        // Remove trailing comma
                        if (sb[sb.Length - 2] == ',')
                        {
                            // Each entry ends with "},\n", so the last comma sits two chars from
                            // the end and the newline stays; two marks end as "...}\n]}". If every
                            // mark was null, that position holds '[' and the result is {"a":
                            // [\n]}.
                            sb.Remove(sb.Length - 2, 1);
                        }
                        sb.Append("]}");
                        return sb.ToString();
                    }
                }
            }
            catch (Exception Ex)
            {
                string ErrMsg = String.Format(CultureInfo.InvariantCulture, "TDF.SetAnnotation, error writing annotation: {0}", Ex.Message);
                ADF debugobj = ADF.D();
                debugobj.F(100, ErrMsg);
                return ObRetVal;
            }
            return ObRetVal;
        }
        /// <summary>
        /// Puts the given raw mark objects in place of one page and writes the whole document to
        /// output; when DDF.J() is false, the document is written back unchanged.
        /// </summary>
        internal static void WritePage(List<ImGearARTMarkObjectXML> marks, Stream output, int page, ImGearARTDocumentXML document)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));

            if (DDF.J())
            {
                // H makes index page valid and can create the document when it was null; ref
                // ensures the new instance is the one serialized below.
                H(ref document, page);
                ImGearARTPageXML artPage = J(marks);
                document.ARTPage[page] = artPage;
            }

            // Rewinding and truncating first keeps a shorter document from leaving old bytes at
            // the end, so output must be both seekable and writable.
            output.Seek(0, System.IO.SeekOrigin.Begin);
            output.SetLength(0);
            serializer.Serialize(output, document);
        }

        /// <summary>
        /// Works like the overload above, but builds the page with I, which throws on an
        /// unsupported mark type before output is touched.
        /// </summary>
        internal static void WritePage(List<AnnotationMark> marks, Stream output, int page, ImGearARTDocumentXML document)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));

            if (DDF.J())
            {
                H(ref document, page);
                ImGearARTPageXML artPage = I(marks);
                document.ARTPage[page] = artPage;
            }

            output.Seek(0, System.IO.SeekOrigin.Begin);
            output.SetLength(0);
            serializer.Serialize(output, document);
        }

        /// <summary>
        /// Works like the overload above, but first sizes the page array to cover lastPage too, so
        /// pages up to lastPage have slots even when an earlier page is written.
        /// </summary>
        internal static void WritePage(List<AnnotationMark> marks, Stream output, int page, int lastPage, ImGearARTDocumentXML document)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ImGearARTDocumentXML));

            if (DDF.J())
            {
                // Protect against too small an array
                if (lastPage >= page)
                {
                    // Growing to the larger of the two indexes means that page 1 with lastPage 4
                    // gives at least five slots, while page 6 with lastPage 4 gives at least
                    // seven.
                    H(ref document, lastPage);
                }
                else
                {
                    H(ref document, page);
                }
                ImGearARTPageXML artPage = I(marks);
                document.ARTPage[page] = artPage;
            }

            output.Seek(0, System.IO.SeekOrigin.Begin);
            output.SetLength(0);
            serializer.Serialize(output, document);
        }

        /// <summary>
        /// Makes sure the document exists, has an ARTPage array and has a valid index page. A null
        /// document becomes a new one with a single null slot, and a short array is copied into one
        /// of length page + 1.
        /// </summary>
        internal static void H(ref ImGearARTDocumentXML document, int page)
        {
            if (document == null)
            {
                document = new ImGearARTDocumentXML();
                document.ARTPage = new ImGearARTPageXML[1];
            }
            else if (document.ARTPage == null)
            {
                document.ARTPage = new ImGearARTPageXML[1];
            }

            if (document.ARTPage.Length <= page)
            {
                int OrigLength = document.ARTPage.Length;
                ImGearARTPageXML[] NewPages = new ImGearARTPageXML[page + 1];
                if (OrigLength > 0)
                {
                    document.ARTPage.CopyTo(NewPages, 0);
                }
                document.ARTPage = NewPages;
                // Slots from the old length up to page - 1 get empty placeholder pages from
                // I(null), while slot page stays null for the caller to fill. For example, length
                // 2 and page 4 give length 5, with slots 2 and 3 filled.
                for (int i = OrigLength; i < page; i++)
                {
                    document.ARTPage[i] = I(null);
                }
            }
        }

        /// <summary>
        /// Builds a page with a single group named "Annotation Marks" that holds each mark's XML
        /// object, plus a ZOrder string of their IDs and an orientation of 1.
        /// </summary>
        internal static ImGearARTPageXML I(List<AnnotationMark> marks)
        {
            ImGearARTPageXML page = new ImGearARTPageXML();
            // set the unknown props.
            page.ARTGroup = new ImGearARTGroupXML[1];
            ImGearARTGroupXML group = new ImGearARTGroupXML();
            group.Name = "Annotation Marks";
            group.Description = "JDF auto-generated";
            string ZOrder = String.Empty;

            if (marks != null)
            {
                if (marks.Count > 0)
                {
                    group.Objects = new ImGearARTMarkObjectXML[marks.Count];
                    for (int i = 0; i < marks.Count; i++)
                    {
                        Type dataType = marks[i].GetType();
                        // Compares exact runtime types, so even a subclass of an allowed mark is
                        // rejected and the whole call throws.
                        if (
                            dataType == typeof(EllipseMark) ||
                            dataType == typeof(LineMark) ||
                            dataType == typeof(PolygonMark) ||
                            dataType == typeof(PolyLineMark) ||
                            dataType == typeof(RectangleMark) ||
                            dataType == typeof(TextMark)
                            )
                        {
                        }
                        else
                        {
                            throw new Exception("Mark type not supported.");
                        }

                        ImGearARTMarkObjectXML annotation = marks[i].GetMarkObjectXmlObject();

                        // A zero ID takes the list index: IDs 5, 0, 7 become 5, 1, 7 and ZOrder
                        // becomes "5,1,7," with a trailing comma. A zero at index 0 stays 0.
                        if (annotation.ID == 0)
                        {
                            annotation.ID = i;
                        }

                        group.Objects[i] = annotation;
                        ZOrder = ZOrder + annotation.ID.ToString(CultureInfo.InvariantCulture) + ",";
                    }
                }
                else
                {
                    // An empty or null list still writes one reserved object (an empty ellipse item) with ID 0 and
                    // ZOrder "\0", so the group is never empty.
                    group.Objects = new ImGearARTMarkObjectXML[1];
                    ImGearARTMarkObjectXML mark = new ImGearARTMarkObjectXML();

                    mark.CoordinatesType = 1;
                    mark.ItemElementName = ItemChoiceType.RESERVED;
                    mark.ID = 0;
                    mark.Item = new ImGearARTEllipseXML();

                    group.Objects[0] = mark;
                    ZOrder = "\0";
                }
            }
            else
            {
                group.Objects = new ImGearARTMarkObjectXML[1];
                ImGearARTMarkObjectXML mark = new ImGearARTMarkObjectXML();

                mark.CoordinatesType = 1;
                mark.ItemElementName = ItemChoiceType.RESERVED;
                mark.ID = 0;
                mark.Item = new ImGearARTEllipseXML();

                group.Objects[0] = mark;
                ZOrder = "\0";
            }

            page.ZOrder = ZOrder;
            page.Orientation = 1;

            page.ARTGroup[0] = group;
            return page;
        }

        /// <summary>
        /// Uses the same page layout as I, but takes the XML mark objects as they are, with no type
        /// check, and writes index-based IDs straight into the caller's objects whenever their ID
        /// is 0.
        /// </summary>
        internal static ImGearARTPageXML J(List<ImGearARTMarkObjectXML> marks)
        {
            ImGearARTPageXML page = new ImGearARTPageXML();
            // set the unknown props.
            page.ARTGroup = new ImGearARTGroupXML[1];
            ImGearARTGroupXML group = new ImGearARTGroupXML();
            group.Name = "Annotation Marks";
            group.Description = "JDF auto-generated";
            string ZOrder = String.Empty;

            if (marks != null)
            {
                if (marks.Count > 0)
                {
                    group.Objects = new ImGearARTMarkObjectXML[marks.Count];
                    for (int i = 0; i < marks.Count; i++)
                    {
                        if (marks[i].ID == 0)
                        {
                            marks[i].ID = i;
                        }

                        group.Objects[i] = marks[i];
                        ZOrder = ZOrder + marks[i].ID.ToString(CultureInfo.InvariantCulture) + ",";
                    }
                }
                else
                {
                    group.Objects = new ImGearARTMarkObjectXML[1];
                    ImGearARTMarkObjectXML mark = new ImGearARTMarkObjectXML();

                    mark.CoordinatesType = 1;
                    mark.ItemElementName = ItemChoiceType.RESERVED;
                    mark.ID = 0;
                    mark.Item = new ImGearARTEllipseXML();

                    group.Objects[0] = mark;
                    ZOrder = "\0";
                }
            }
            else
            {
                // A null list is handled exactly like an empty one.
                group.Objects = new ImGearARTMarkObjectXML[1];
                ImGearARTMarkObjectXML mark = new ImGearARTMarkObjectXML();

                mark.CoordinatesType = 1;
                mark.ItemElementName = ItemChoiceType.RESERVED;
                mark.ID = 0;
                mark.Item = new ImGearARTEllipseXML();

                group.Objects[0] = mark;
                ZOrder = "\0";
            }

            page.ZOrder = ZOrder;
            page.Orientation = 1;

            page.ARTGroup[0] = group;
            return page;
        }

        /// <summary>
        /// Flattens the non-null objects of every group into one new list, group by group in array
        /// order; a null page gives an empty list.
        /// </summary>
        internal static List<ImGearARTMarkObjectXML> GetMarks(ImGearARTPageXML page)
        {
            List<ImGearARTMarkObjectXML> marks = new List<ImGearARTMarkObjectXML>();
            if (page == null)
            {
                return marks;
            }
            foreach (var groups in page.ARTGroup)
            {
                if (groups.Objects != null)
                {
                    foreach (var o in groups.Objects)
                    {
                        if (o != null)
                        {
                            marks.Add(o);
                        }
                    }
                }
            }
            return marks;
        }

        /// <summary>
        /// Returns the highest ID, or -1 when the ordering rule is broken. IDs 0, 3, 5 give 5 and
        /// IDs 3, 0, 4 give 4, while 3, 3 or 0, 0 give -1; an empty list gives 0.
        /// </summary>
        internal static int GetMarkCount(List<ImGearARTMarkObjectXML> marks)
        {
            int MaxEntry = 0;
            bool FoundZeroEntry = false;

            // Find the maximum ID in the list; IDs must ascend, with at most one zero entry
            foreach (ImGearARTMarkObjectXML m in marks)
            {
                if (MaxEntry < m.ID)
                {
                    MaxEntry = m.ID;
                }
                else if (m.ID == 0 && !FoundZeroEntry)
                {
                    FoundZeroEntry = true;
                }
                else
                {
                    return -1;
                }
            }

            return MaxEntry;
        }

        /// <summary>
        /// Appends each new mark with a fresh ID, counting up from lastID, or from the highest
        /// existing ID when lastID is 0, and returns the last ID handed out. For example, existing
        /// IDs 1 and 2, lastID 0 and two new marks give IDs 3 and 4 and return 4.
        /// </summary>
        internal static int AddMarks(ref List<ImGearARTMarkObjectXML> marks, List<AnnotationMark> newMarks, int lastID)
        {
            int ReturnID = lastID;

            // With no new marks it returns -1 and leaves marks untouched.
            if (newMarks == null || newMarks.Count < 1)
            {
                return -1;
            }
            if (lastID == 0 && marks != null)
            {
                ReturnID = GetMarkCount(marks);
            }
            if (marks == null)
            {
                // Because marks is passed by ref, a null list is replaced by a new one that the
                // caller receives.
                marks = new List<ImGearARTMarkObjectXML>();
            }

            foreach (AnnotationMark Mark in newMarks)
            {
                ImGearARTMarkObjectXML m = Mark.GetMarkObjectXmlObject();
                // Every new mark must arrive with ID 0. The first one that does not makes the call
                // return -1, and the new marks before it stay appended.
                if (m.ID == 0)
                {
                    m.ID = ++ReturnID;
                    marks.Add(m);
                }
                else
                {
                    return -1;
                }
            }
            return ReturnID;
        }

        /// <summary>
        /// Replaces existing marks in place, matched by ID, with the XML objects of the updated
        /// marks; the list keeps its order and its length.
        /// </summary>
        internal static bool EditMarks(List<ImGearARTMarkObjectXML> marks, List<AnnotationMark> updatedMarks)
        {
            bool updated = false;

            if (marks == null || marks.Count == 0)
            {
                return updated;
            }
            if (updatedMarks == null || updatedMarks.Count == 0)
            {
                return updated;
            }

            // Build up a dictionary of the indexes of the existing marks
            SortedList<int, int> IndexList = new SortedList<int, int>();
            for (int i = 0; i < marks.Count; i++)
            {
                // SortedList.Add throws on a repeated key, so the existing marks must all have
                // distinct IDs.
                IndexList.Add(marks[i].ID, i);
            }

            foreach (AnnotationMark Mark in updatedMarks)
            {
                updated = false;
                ImGearARTMarkObjectXML m = Mark.GetMarkObjectXmlObject();
                if (!IndexList.ContainsKey(m.ID))
                {
                    // Processing stops at the first ID that is not found and the result is false,
                    // although replacements made before it remain; true means every updated mark
                    // was found.
                    break;
                }
                marks[IndexList[m.ID]] = m;
                updated = true;
            }

            return updated;
        }

        internal static bool DeleteMarks(List<ImGearARTMarkObjectXML> marks, List<int> ids)
        {
            bool deleted = false;

            SortedList<int, ImGearARTMarkObjectXML> MarkList = new SortedList<int, ImGearARTMarkObjectXML>();
            for (int i = 0; i < marks.Count; i++)
            {
                // As in EditMarks, a repeated ID among the existing marks makes Add throw.
                MarkList.Add(marks[i].ID, marks[i]);
            }

            for (int i = 0; i < ids.Count; i++)
            {
                deleted = false;
                // Stops at the first unknown ID and returns false, keeping any deletions made
                // before it; an empty ids list also returns false.
                if (!MarkList.ContainsKey(ids[i]))
                {
                    break;
                }
                // Removes the entry by object reference, using the instance found through its ID.
                marks.Remove(MarkList[ids[i]]);
                deleted = true;
            }

            return deleted;
        }

        internal static string ConvertRGBTostring(byte red, byte green, byte blue)
        {
            // Gives two lower-case hex digits per channel; for example 255, 0, 16 becomes
            // "#ff0010".
            return String.Format(CultureInfo.InvariantCulture, "#{0:x2}{1:x2}{2:x2}", red, green, blue);
        }

        internal static byte[] GetRGBFromHTML(string color)
        {
            // The result has four bytes: red, green, blue, and a fourth that is always left at 0.
            // Null or empty input returns all zeros.
            byte[] OutColorBytes = new byte[4];
            string red = "00";
            string green = "00";
            string blue = "00";
            int ColorSchemaLength = 0;

            if (string.IsNullOrEmpty(color))
            {
                return OutColorBytes;
            }

            // Trim off and make sure everything is lowercase
            color = color.Trim();
            color = color.ToLower(CultureInfo.InvariantCulture);

            // Remove the '#' or '0x'
            if (color.StartsWith("#", StringComparison.Ordinal))
            {
                color = color.Remove(0, 1);
            }
            else if (color.StartsWith("0x", StringComparison.Ordinal))
            {
                color = color.Remove(0, 2);
            }

            // Eight digits use only the first six, as rrggbb, and the next check is a separate if,
            // so its else branches leave that case alone. Four digits are read as ggbb with red 0,
            // two digits as bb alone, and any other length leaves all three at 0. So "#FF8000"
            // gives 255, 128, 0 and "0x80ff" gives 0, 128, 255.
            ColorSchemaLength = color.Length;
            if (ColorSchemaLength == 8)
            {
                red = color.Substring(0, 2);
                green = color.Substring(2, 2);
                blue = color.Substring(4, 2);
            }
            if (ColorSchemaLength == 6)
            {
                red = color.Substring(0, 2);
                green = color.Substring(2, 2);
                blue = color.Substring(4, 2);
            }
            else if (ColorSchemaLength == 4)
            {
                green = color.Substring(0, 2);
                blue = color.Substring(2, 2);
            }
            else if (ColorSchemaLength == 2)
            {
                blue = color.Substring(0, 2);
            }

            // Fill in the data.
            Byte.TryParse(red, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out OutColorBytes[0]);
            // TryParse leaves 0 in the byte when a pair is not valid hex, such as "zz".
            Byte.TryParse(green, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out OutColorBytes[1]);
            Byte.TryParse(blue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out OutColorBytes[2]);
            return OutColorBytes;
        }

        /// <summary>
        /// Reads the whole annotation stream and converts the given page to JSON, or to one of the
        /// error texts from E and ToJson. When debugobj.K(SourceLevels.Information) is true, the
        /// result is also passed to debugobj.I with a prefix.
        /// </summary>
        internal static string R(Stream stream, int page)
        {
            ImGearARTDocumentXML doc = ReadDocument(stream);
            string json = E(doc, page);
            ADF debugobj = ADF.D();
            
            if (debugobj.K(SourceLevels.Information))
            {
                string DebugMessage = "ImageGear._get_marks(returned data): " + json;
                debugobj.I(DebugMessage);
            }
            
            return json;
        }
        #endregion
        #region --- Private ---

        /// <summary>
        /// Moves position past spaces, tabs, LF and CR, stopping at the first other char or at the
        /// end; a position already past the end is left as it is.
        /// </summary>
        internal static void S(char[] chars, ref int position)
        {
            while (position < chars.Length)
            {
                if (" \t\n\r".IndexOf(chars[position]) == -1)
                {
                    break;
                }
                position++;
            }
        }

        internal static string T(string text, ref int start)
        {
            if (String.IsNullOrEmpty(text))
            {
                return String.Empty;
            }
            StringBuilder sb = new StringBuilder("\"");
            int len = text.Length;
            for (int i = start; i < len; ++i)
            {
                char c = text[i];

                if (c == '"')
                {
                    StringBuilder dummy = sb.Append("\\\"");
                }
                else if (c == '\\')
                {
                    StringBuilder dummy2 = sb.Append("\\\\");
                }
                else if (c == '\n')
                {
                    StringBuilder dummy3 = sb.Append("\\n");
                }
                else if (c == '\r')
                {
                    StringBuilder dummy4 = sb.Append("\\r");
                }
                else if (c == '\t')
                {
                    StringBuilder dummy5 = sb.Append("\\t");
                }
                else if (c == '\b')
                {
                    StringBuilder dummy6 = sb.Append("\\b");
                }
                else if (c == '\f')
                {
                    StringBuilder dummy7 = sb.Append("\\f");
                }
                else
                {
                    System.Int32 x = System.Convert.ToInt32(c);
                    if (x >= 32 && x <= 126)
                    {
                        StringBuilder dummy8 = sb.Append(c);
                    }
                    else
                    {
                        sb.Append("\\u" + System.Convert.ToString(x, 16).PadLeft(4, '0'));
                    }
                }
            }
            sb.Append("\"");
            return sb.ToString();
        }

        /// <summary>
        /// Reads one JSON string literal at position, after optional whitespace, and returns its
        /// unescaped content, leaving position just past the closing quote; it returns null when
        /// the text ends first. For the text  "a\"b" , from position 0, the whitespace ends at 2
        /// and the call returns a"b with position 8.
        /// </summary>
        internal static string ParseJsonString(string text, ref int position)
        {
            string completed = string.Empty;
            S(text.ToCharArray(), ref position);
            var remaining = text;
            // The char at position is consumed without being checked; it is expected to be the
            // opening quote.
            var c = remaining[position++];
            var complete = false;
            
            while (!complete) {
                if (position == text.Length )
                    break;
                var next = remaining[position++];
                if (next == '"') 
                {
                    complete = true;
                    break;
                } 
                if (next == '\\') 
                {
                    if (position == text.Length )
                        break;
                    var escapeStart = remaining[position++];
                    // Recognized escapes map to their chars; any other char after a backslash is
                    // dropped from the result.
                    if (escapeStart == '"') 
                        completed += '"';
                    else if (escapeStart == '\\') 
                        completed += '\\';
                    else if (escapeStart == '/') 
                        completed += '/';
                    else if (escapeStart == 'n') 
                        completed += '\n';
                    else if (escapeStart == 'r') 
                        completed += '\r';
                    else if (escapeStart == 't') 
                        completed += '\t';
                    else if (escapeStart == 'b') 
                        completed += '\b';
                    else if (escapeStart == 'f') 
                        completed += '\f';
                    else if (escapeStart == 'u') 
                    {
                        var remainingLength = text.Length - position;
                        if (remainingLength < 4)
                            break;
                        var unicodeChars = new char[4];
                        Array.Copy(text.ToCharArray(), position, unicodeChars, 0, 4);
                        var codePoint = uint.Parse(new string(unicodeChars),
                                                   NumberStyles.HexNumber,
                                                   CultureInfo.InvariantCulture);
                        completed += char.ConvertFromUtf32((int)codePoint);
                        position += 4;
                    }
                }
                else
                    completed += next;

                c = next;
            }
            if (!complete) {
                return null;
            }
            return completed;
        }


        #endregion
        #endregion
    }
    #endregion
}
