using System;
using System.Collections.Generic;
using System.IO;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Formats;

namespace AnnotationConversion
{
    /// <summary>
    /// Reader and writer of the binary annotation format (ImGearARTSaveType.LEGACY and WANG, and
    /// the annotations kept in an image's metadata under tag 32932).
    /// A stream holds one record per page, one after another. A record is a header (the tag
    /// "ARTL", or "ARTW" for the Wang variant, the page count, meaningful in the first record
    /// only, and the length of the body) and a body: the number of marks, then per mark in
    /// drawing order its group name, its coordinates type and its MarkData (type, bounds,
    /// colours, pen, translucency flag, LOGFONT and extra font bytes, and the named values, each
    /// with the kind of value it is). Integers are little-endian, strings UTF-8 with a length.
    /// </summary>
    internal class MC
    {
        private const int HeaderSize = 12;

        private static readonly byte[] LegacyTag = { (byte)'A', (byte)'R', (byte)'T', (byte)'L' };

        private static readonly byte[] WangTag = { (byte)'A', (byte)'R', (byte)'T', (byte)'W' };

        /// <summary>
        /// The page records of a stream: their offsets (A), lengths (B) and count (C).
        /// </summary>
        internal class LC
        {
            public int[] A;

            public int[] B;

            public int C;
        }

        /// <summary>
        /// The kinds of named values a mark record holds, as they are written.
        /// </summary>
        private static readonly Type[] ValueKinds =
        {
            typeof(IntegerValue), typeof(NumericText), typeof(ByteBlockText), typeof(StringValue),
            typeof(PointList2), typeof(StyledPolylineBlock), typeof(InvertedBlock), typeof(TwoPointBlock),
            typeof(ThreePointBlock), typeof(OrientationData), typeof(PageData)
        };

        /// <summary>
        /// Whether the stream holds a binary annotation record at its position; the position is
        /// kept.
        /// </summary>
        internal static bool NB(Stream stream)
        {
            long position = stream.Position;
            byte[] tag = new byte[4];
            int read = stream.Read(tag, 0, tag.Length);
            stream.Position = position;
            return read == tag.Length && (SameTag(tag, LegacyTag) || SameTag(tag, WangTag));
        }

        /// <summary>
        /// The page records from the stream's position on, or null when no record starts there;
        /// the position is kept.
        /// </summary>
        internal static LC Y(Stream stream)
        {
            if (!NB(stream))
            {
                return null;
            }
            long position = stream.Position;
            BinaryReader reader = new BinaryReader(stream);
            LC table = new LC();
            reader.ReadBytes(4);
            table.C = reader.ReadInt32();
            table.A = new int[table.C];
            table.B = new int[table.C];
            long offset = position;
            for (int i = 0; i < table.C; i++)
            {
                stream.Position = offset + 8;
                int length = HeaderSize + reader.ReadInt32();
                table.A[i] = (int)offset;
                table.B[i] = length;
                offset += length;
            }
            stream.Position = position;
            return table;
        }

        /// <summary>
        /// Writes the page count into the header of the record at the stream's position.
        /// </summary>
        internal static void X(Stream stream, int pageCount)
        {
            stream.Position += 4;
            stream.Write(BitConverter.GetBytes(pageCount), 0, 4);
        }

        /// <summary>
        /// Writes the page as one record, counting one page, at the stream's position.
        /// </summary>
        internal void Z(ImGearARTPage artPage, Stream stream, int pageNumber, ImGearSavingModes saveMode, bool wang)
        {
            WriteRecord(artPage, stream, wang);
        }

        /// <summary>
        /// Writes the page as a stream of its own, for an image's metadata.
        /// </summary>
        internal void BB(ImGearARTPage artPage, Stream stream, object events, bool wang)
        {
            WriteRecord(artPage, stream, wang);
        }

        /// <summary>
        /// Reads the page with the given number into artPage.
        /// </summary>
        internal void U(ImGearARTPage artPage, Stream stream, int pageNumber)
        {
            LC table = Y(stream);
            if (table == null || pageNumber < 0 || pageNumber >= table.C)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, "No annotation page " + pageNumber + ".");
            }
            stream.Position = table.A[pageNumber];
            ReadRecord(artPage, stream, null);
        }

        /// <summary>
        /// Reads the first record of a stream of length bytes into artPage; encryption marks get
        /// the raster page they apply to.
        /// </summary>
        internal void W(ImGearARTPage artPage, Stream stream, int length, object events, ImGearRasterPage rasterPage)
        {
            if (!NB(stream))
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_FILE_FORMAT, "No annotation data.");
            }
            ReadRecord(artPage, stream, rasterPage);
        }

        private static bool SameTag(byte[] a, byte[] b)
        {
            return a[0] == b[0] && a[1] == b[1] && a[2] == b[2] && a[3] == b[3];
        }

        private static void WriteRecord(ImGearARTPage artPage, Stream stream, bool wang)
        {
            BinaryPageStream body = BinaryPageStream.Create();
            List<MarkEntry> entries = new List<MarkEntry>();
            foreach (MarkEntry entry in artPage.marks)
            {
                entries.Add(entry);
            }
            body.Write(entries.Count);
            foreach (MarkEntry entry in entries)
            {
                string groupName = null;
                artPage.FindEntryWithGroupByMark(entry.Mark, ref groupName);
                WriteString(body, groupName);
                body.Write((int)entry.CoordinatesType);
                MarkData data = entry.Mark.SaveData();
                data.Type = (int)StoredType(entry.Mark);
                WriteMark(body, data);
            }
            byte[] bytes = body.ToArray();
            stream.Write(wang ? WangTag : LegacyTag, 0, 4);
            stream.Write(BitConverter.GetBytes(1), 0, 4);
            stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void ReadRecord(ImGearARTPage artPage, Stream stream, ImGearRasterPage rasterPage)
        {
            byte[] header = new byte[HeaderSize];
            stream.Read(header, 0, HeaderSize);
            int length = BitConverter.ToInt32(header, 8);
            byte[] bytes = new byte[length];
            stream.Read(bytes, 0, length);
            BinaryPageStream body = BinaryPageStream.FromBytes(bytes);
            int count = body.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string groupName = ReadString(body);
                ImGearARTCoordinatesType coordinatesType = (ImGearARTCoordinatesType)body.ReadInt32();
                MarkData data = ReadMark(body);
                data.RasterPage = rasterPage;
                ImGearARTMark mark = CreateMark(data);
                // Marks of kinds this format does not keep (custom marks) are skipped.
                if (mark == null)
                {
                    continue;
                }
                // Marks go back into their groups the way the XML reader adds them.
                artPage.AddToGroupByName(new MarkEntry(mark, coordinatesType, artPage.NextMarkId()), groupName);
            }
        }

        private static void WriteMark(BinaryPageStream st, MarkData data)
        {
            st.Write(data.Type);
            st.Write(data.Bounds.Left);
            st.Write(data.Bounds.Top);
            st.Write(data.Bounds.Width);
            st.Write(data.Bounds.Height);
            WriteColor(st, data.Color);
            WriteColor(st, data.FillColor);
            WriteColor(st, data.TextColor);
            st.Write(data.Width);
            st.Write(data.Style);
            st.Write(data.Opacity);
            st.Write(data.X.A);
            WriteString(st, data.X.N);
            st.Write(data.X.Weight);
            st.Write(data.X.Italic);
            st.Write(data.X.Underline);
            st.Write(data.X.StrikeOut);
            st.Write(data.BB.Length);
            st.Write(data.BB);
            List<NamedValue> values = new List<NamedValue>();
            foreach (NamedValue value in data.Values)
            {
                if (value.Value != null && Array.IndexOf(ValueKinds, value.Value.GetType()) >= 0)
                {
                    values.Add(value);
                }
            }
            st.Write(values.Count);
            foreach (NamedValue value in values)
            {
                WriteString(st, value.Name);
                st.Write(Array.IndexOf(ValueKinds, value.Value.GetType()));
                BinaryPageStream buffer = BinaryPageStream.Create();
                value.Value.WriteTo(buffer);
                byte[] bytes = buffer.ToArray();
                st.Write(bytes.Length);
                st.Write(bytes);
            }
        }

        private static MarkData ReadMark(BinaryPageStream st)
        {
            MarkData data = new MarkData();
            data.Type = st.ReadInt32();
            data.Bounds = new ImGearRectangle(st.ReadInt32(), st.ReadInt32(), st.ReadInt32(), st.ReadInt32());
            data.Color = ReadColor(st);
            data.FillColor = ReadColor(st);
            data.TextColor = ReadColor(st);
            data.Width = st.ReadInt32();
            data.Style = st.ReadInt32();
            data.Opacity = st.ReadInt32();
            data.X.A = st.ReadInt32();
            data.X.N = ReadString(st);
            data.X.Weight = st.ReadInt32();
            data.X.Italic = (byte)st.ReadByte();
            data.X.Underline = (byte)st.ReadByte();
            data.X.StrikeOut = (byte)st.ReadByte();
            data.BB = st.ReadBytes(st.ReadInt32());
            int count = st.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = ReadString(st);
                int kind = st.ReadInt32();
                int length = st.ReadInt32();
                long end = st.Position + length;
                SerialValue value = (SerialValue)ValueKinds[kind].GetMethod("Read").Invoke(null, new object[] { st, (uint)length });
                st.Position = end;
                data.AddValue(name, value);
            }
            return data;
        }

        private static void WriteColor(BinaryPageStream st, ImGearRGBQuad color)
        {
            st.Write(color.Red);
            st.Write(color.Green);
            st.Write(color.Blue);
            st.Write(color.Reserved);
        }

        private static ImGearRGBQuad ReadColor(BinaryPageStream st)
        {
            byte[] bytes = st.ReadBytes(4);
            return new ImGearRGBQuad(bytes[0], bytes[1], bytes[2], bytes[3]);
        }

        private static void WriteString(BinaryPageStream st, string text)
        {
            if (text == null)
            {
                st.Write(-1);
                return;
            }
            byte[] bytes = Utf8Encoder.GetBytes(text);
            st.Write(bytes.Length);
            st.Write(bytes);
        }

        private static string ReadString(BinaryPageStream st)
        {
            int length = st.ReadInt32();
            return length < 0 ? null : Utf8Encoder.GetString(length, st.ReadBytes(length), 0);
        }

        /// <summary>
        /// The type a mark is stored as. The format knows rectangles, ellipses and polygons only
        /// as filled or hollow ones, by the colour they keep.
        /// </summary>
        private static ImGearARTMarkType StoredType(ImGearARTMark mark)
        {
            switch (mark.Type)
            {
            case ImGearARTMarkType.RECTANGLE:
                return ((ImGearARTRectangle)mark).FillColor != null ? ImGearARTMarkType.FILLED_RECTANGLE : ImGearARTMarkType.HOLLOW_RECTANGLE;
            case ImGearARTMarkType.ELLIPSE:
                return ((ImGearARTEllipse)mark).FillColor != null ? ImGearARTMarkType.FILLED_ELLIPSE : ImGearARTMarkType.HOLLOW_ELLIPSE;
            case ImGearARTMarkType.POLYGON:
                return ((ImGearARTPolygon)mark).FillColor != null ? ImGearARTMarkType.FILLED_POLYGON : ImGearARTMarkType.HOLLOW_POLYGON;
            default:
                return mark.Type;
            }
        }

        /// <summary>
        /// The mark a record of the given type is read back as: filled and hollow rectangles,
        /// ellipses and polygons as the marks that keep either.
        /// </summary>
        private static ImGearARTMark CreateMark(MarkData data)
        {
            switch ((ImGearARTMarkType)data.Type)
            {
            case ImGearARTMarkType.LINE: return new ImGearARTLine(data);
            case ImGearARTMarkType.ARROW: return new ImGearARTArrow(data);
            case ImGearARTMarkType.FREEHAND_LINE: return new ImGearARTFreeLine(data);
            case ImGearARTMarkType.POLYLINE: return new ImGearARTPolyline(data);
            case ImGearARTMarkType.HIGHLIGHTER: return new ImGearARTHighlighter(data);
            case ImGearARTMarkType.FILLED_RECTANGLE: return new ImGearARTRectangle(data);
            case ImGearARTMarkType.HOLLOW_RECTANGLE: return new ImGearARTRectangle(data);
            case ImGearARTMarkType.REDACTION: return new ImGearARTRedaction(data);
            case ImGearARTMarkType.FILLED_ELLIPSE: return new ImGearARTEllipse(data);
            case ImGearARTMarkType.HOLLOW_ELLIPSE: return new ImGearARTEllipse(data);
            case ImGearARTMarkType.FILLED_POLYGON: return new ImGearARTPolygon(data);
            case ImGearARTMarkType.HOLLOW_POLYGON: return new ImGearARTPolygon(data);
            case ImGearARTMarkType.TEXT: return new ImGearARTText(data);
            case ImGearARTMarkType.TYPED_TEXT: return new ImGearARTTypedText(data);
            case ImGearARTMarkType.TEXT_STAMP: return new ImGearARTTextStamp(data);
            case ImGearARTMarkType.TEXT_FROM_FILE: return new ImGearARTTextFromFile(data);
            case ImGearARTMarkType.ATTACH_A_NOTE: return new ImGearARTNote(data);
            case ImGearARTMarkType.PIN_UP_TEXT: return new ImGearARTPinUpText(data);
            case ImGearARTMarkType.CALLOUT: return new ImGearARTTextCallout(data);
            case ImGearARTMarkType.RICH_TEXT: return new ImGearARTRichText(data);
            case ImGearARTMarkType.IMAGE: return new ImGearARTImage(data);
            case ImGearARTMarkType.IMAGE_EMBEDDED: return new ImGearARTImageEmb(data);
            case ImGearARTMarkType.IMAGE_REFERENCE: return new ImGearARTImageRef(data);
            case ImGearARTMarkType.HOTSPOT: return new ImGearARTHotSpot(data);
            case ImGearARTMarkType.BUTTON: return new ImGearARTButton(data);
            case ImGearARTMarkType.ENCRYPTION: return new ImGearARTEncryption(data);
            case ImGearARTMarkType.AUDIO: return new ImGearARTAudio(data);
            case ImGearARTMarkType.POINT: return new ImGearARTPoint(data);
            case ImGearARTMarkType.CURVE: return new ImGearARTCurve(data);
            case ImGearARTMarkType.RULER: return new ImGearARTRuler(data);
            case ImGearARTMarkType.PROTRACTOR: return new ImGearARTProtractor(data);
            default: return null;
            }
        }
    }
}
