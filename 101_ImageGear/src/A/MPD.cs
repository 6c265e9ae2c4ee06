/*
 * Parses a character map written in PostScript syntax into a CND. V pulls tokens from ReadToken
 * one at a time and keeps the previous token, because each begin keyword takes its entry count
 * from the integer before it and UseCMap takes the map name from the name before it. Inside each
 * block V reads the entries itself and hands codes, text and CIDs to the CND, while a name token
 * sets a header property from the token after it. ReadToken returns ints, doubles, strings, byte
 * arrays from hex, lists, dictionaries, KPD names and LPD keywords, or null at end of stream. The
 * byte helpers treat arrays as big-endian counters when ranges are expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace A
{
    class MPD
    {
        /// <summary>
        /// Keyword and key texts come from JRD.B; tokens are matched against them with ordinal
        /// string equality.
        /// </summary>
        static string BeginCodespaceRange = JRD.B(24049);
        static string BeginBfChar = JRD.B(24088);
        static string BeginBfRange = JRD.B(24111);
        static string BeginCidChar = JRD.B(24136);
        static string BeginCidRange = JRD.B(24161);
        static string UseCMap = JRD.B(24188);
        static string EndCodespaceRange = JRD.B(24203);
        static string EndBfChar = JRD.B(24238);
        static string EndBfRange = JRD.B(24257);
        static string EndCidChar = JRD.B(24278);
        static string EndCidRange = JRD.B(24299);
        static string WModeKey = JRD.B(24322);
        static string CMapNameKey = JRD.B(24333);
        static string CMapVersionKey = JRD.B(24350);
        static string CMapTypeKey = JRD.B(24373);
        static string RegistryKey = JRD.B(14201);
        static string OrderingKey = JRD.B(14184);
        static string SupplementKey = JRD.B(24390);
        static string DictionaryEnd = JRD.B(24411);
        static string ArrayEnd = JRD.B(24416);

        /// <summary>
        /// Scratch space reused by every hex-string token, so one token decodes to at most 512
        /// bytes; the result is copied out before the next token reuses it.
        /// </summary>
        byte[] hexBuffer = new byte[512];

        /// <summary>
        /// Reads tokens until ReadToken returns null. The stream must be seekable, because number
        /// tokens step back one byte. directory is used only to locate files named by UseCMap.
        /// </summary>
        public CND V(string directory, Stream stream)
        {
            Stream input = stream;
            CND cmap = new CND();
            object previous = null;
            object token = null;
            while ((token = ReadToken(input)) != null)
            {
                if (token is LPD)
                {
                    LPD keyword = (LPD)token;
                    // The name token held in previous names the file; a previous token of any
                    // other type fails the cast.
                    if (keyword.Value.Equals(MPD.UseCMap))
                    {
                        KPD usedName = (KPD)previous;
                        // The path is resolved inside directory, and the referenced file is parsed
                        // with the same directory, so nested references resolve against the same
                        // folder before the result is passed to cmap.X.
                        using (Stream usedStream = new FileStream(ResolveUsedCMapPath(directory, usedName.Value), FileMode.Open, FileAccess.Read))
                        {
                            if (usedStream == null)
                            {
                                throw new IOException(JRD.B(23112) + usedName.Value);
                            }
                            CND usedCMap = V(directory, usedStream);
                            cmap.X(usedCMap);
                        }
                    }
                    else if (keyword.Value.Equals(MPD.BeginCodespaceRange))
                    {
                        // The block count is the integer read just before the keyword; any other
                        // token type there fails the unboxing cast.
                        int count = (int)previous;
                        for (int i = 0; i < count; i++)
                        {
                            object next = ReadToken(input);
                            if (next is LPD)
                            {
                                // The end keyword may stop the block before count entries are
                                // read; any other keyword in entry position throws.
                                if (((LPD)next).Value.Equals(MPD.EndCodespaceRange))
                                {
                                    break;
                                }
                                else
                                {
                                    throw new IOException(JRD.B(23203) + ((LPD)next).Value);
                                }
                            }
                            // Each entry is two hex strings, the start code and then the end code.
                            byte[] start = (byte[])next;
                            byte[] end = (byte[])ReadToken(input);
                            AND range = new AND();
                            range.Start = start;
                            range.End = end;
                            cmap.W(range);
                        }
                    }
                    else if (keyword.Value.Equals(MPD.BeginBfChar))
                    {
                        int count = (int)previous;
                        for (int i = 0; i < count; i++)
                        {
                            object next = ReadToken(input);
                            if (next is LPD)
                            {
                                if (((LPD)next).Value.Equals(MPD.EndBfChar))
                                {
                                    break;
                                }
                                else
                                {
                                    throw new IOException(JRD.B(23318) + ((LPD)next).Value);
                                }
                            }
                            byte[] code = (byte[])next;
                            // A hex destination is decoded by ToText, while a name destination
                            // passes its text unchanged.
                            object destination = ReadToken(input);
                            if (destination is byte[])
                            {
                                byte[] bytes = (byte[])destination;
                                string text = ToText(bytes);
                                cmap.T(code, text);
                            }
                            else if (destination is KPD)
                            {
                                cmap.T(code, ((KPD)destination).Value);
                            }
                            else
                            {
                                throw new IOException(JRD.B(23417) + destination);
                            }
                        }
                    }
                    else if (keyword.Value.Equals(MPD.BeginBfRange))
                    {
                        int count = (int)previous;
                        for (int i = 0; i < count; i++)
                        {
                            object next = ReadToken(input);
                            if (next is LPD)
                            {
                                if (((LPD)next).Value.Equals(MPD.EndBfRange))
                                {
                                    break;
                                }
                                else
                                {
                                    throw new IOException(JRD.B(23561) + ((LPD)next).Value);
                                }
                            }
                            // Each entry is a low code, a high code, and then either one hex
                            // string or an array of hex strings.
                            byte[] low = (byte[])next;
                            byte[] high = (byte[])ReadToken(input);
                            next = ReadToken(input);
                            List<byte[]> destinations = null;
                            byte[] destination = null;
                            // With an array, each code in the range takes the next element, and
                            // once the list runs out the last element keeps being used; with a
                            // single string, that string is incremented for each code.
                            if (next is List<object>)
                            {
                                destinations = ((List<object>)next).ConvertAll(item => (byte[])item);
                                destination = destinations[0];
                            }
                            else
                            {
                                destination = (byte[])(next);
                            }
                            string text = null;
                            int index = 0;
                            bool done = false;
                            while (!done)
                            {
                                // The check comes before mapping, so the high code itself is still
                                // mapped. Example: <20> <22> <0041> maps 20, 21 and 22 to the
                                // texts of 0041, 0042 and 0043. If low starts above high, only low
                                // is mapped.
                                if (Compare(low, high) >= 0)
                                {
                                    done = true;
                                }
                                text = ToText(destination);
                                cmap.T(low, text);

                                // low and destination are changed in place; each is a new array
                                // built by ReadToken for its own token.
                                Increment(low);
                                if (destinations == null)
                                {
                                    Increment(destination);
                                }
                                else
                                {
                                    index = index + 1;
                                    if (index < destinations.Count)
                                    {
                                        destination = destinations[index];
                                    }
                                }
                            }
                        }
                    }
                    else if (keyword.Value.Equals(MPD.BeginCidChar))
                    {
                        int count = (int)previous;
                        for (int i = 0; i < count; i++)
                        {
                            object next = ReadToken(input);
                            if (next is LPD)
                            {
                                if (((LPD)next).Value.Equals(MPD.EndCidChar))
                                {
                                    break;
                                }
                                else
                                {
                                    throw new IOException(JRD.B(23664) + ((LPD)next).Value);
                                }
                            }
                            byte[] code = (byte[])next;
                            // The CID is the integer token after the code; the code's decoded
                            // text, not its bytes, is passed to cmap.U.
                            int cid = (int)ReadToken(input);
                            string text = ToText(code);
                            cmap.U(cid, text);
                        }
                    }
                    else if (keyword.Value.Equals(MPD.BeginCidRange))
                    {
                        int count = (int)previous;
                        for (int i = 0; i < count; i++)
                        {
                            object next = ReadToken(input);
                            if (next is LPD)
                            {
                                if (((LPD)next).Value.Equals(MPD.EndCidRange))
                                {
                                    break;
                                }
                                else
                                {
                                    throw new IOException(JRD.B(23765) + ((LPD)next).Value);
                                }
                            }

                            byte[] low = (byte[])next;
                            int lowValue = ToInt(low);
                            byte[] high = (byte[])ReadToken(input);
                            int highValue = ToInt(high);
                            int cid = (int)ReadToken(input);
                            // Codes of up to two bytes go to cmap.V as one char range built from
                            // their ToInt values, with the starting CID.
                            if (low.Length <= 2 && high.Length <= 2)
                            {
                                cmap.V((char)lowValue, (char)highValue, cid);
                            }
                            else
                            {

                                // Longer codes are expanded one CID at a time: lastCid is cid plus
                                // the distance between the ToInt values, and low is incremented
                                // after each mapping.
                                int lastCid = cid + highValue - lowValue;
                                while (cid <= lastCid)
                                {
                                    string text = ToText(low);
                                    cmap.U(cid++, text);
                                    Increment(low);
                                }
                            }
                        }
                    }
                }
                else if (token is KPD)
                {
                    // Each recognized key consumes the next token; a value of the wrong type is
                    // read and dropped, and the property stays unchanged.
                    KPD name = (KPD)token;
                    if (WModeKey.Equals(name.Value))
                    {
                        object value = ReadToken(input);
                        if (value is int)
                        {
                            cmap.WMode = (int)value;
                        }
                    }
                    else if (CMapNameKey.Equals(name.Value))
                    {
                        object value = ReadToken(input);
                        if (value is KPD)
                        {
                            cmap.Name = ((KPD)value).Value;
                        }
                    }
                    else if (CMapVersionKey.Equals(name.Value))
                    {
                        // An integer version is stored as text; a value such as 1.0 parses as a
                        // double, matches neither branch and is ignored.
                        object value = ReadToken(input);
                        if (value is int)
                        {
                            cmap.Version = ((int)value).ToString();
                        }
                        else if (value is string)
                        {
                            cmap.Version = (string)value;
                        }
                    }
                    else if (CMapTypeKey.Equals(name.Value))
                    {
                        object value = ReadToken(input);
                        if (value is int)
                        {
                            cmap.Type = (int)value;
                        }
                    }
                    else if (MPD.RegistryKey.Equals(name.Value))
                    {
                        // Registry and Ordering accept only string tokens, which come from
                        // parenthesized text or from comments.
                        object value = ReadToken(input);
                        if (value is string)
                        {
                            cmap.Registry = (string)value;
                        }
                    }
                    else if (MPD.OrderingKey.Equals(name.Value))
                    {
                        object value = ReadToken(input);
                        if (value is string)
                        {
                            cmap.Ordering = (string)value;
                        }
                    }
                    else if (SupplementKey.Equals(name.Value))
                    {
                        object value = ReadToken(input);
                        if (value is int)
                        {
                            cmap.Supplement = (int)value;
                        }
                    }
                }
                // Every top-level token, keywords and names included, becomes previous; entries
                // read inside a block never do.
                previous = token;
            }
            return cmap;
        }

        /// <summary>
        /// Each case consumes exactly its own token, except numbers, which step back over the byte
        /// that ended them.
        /// </summary>
        private object ReadToken(Stream stream)
        {
            object result = null;
            int nextByte;

            int c = stream.ReadByte();
            // Tab, space, CR and LF are skipped before a token, although tab does not end a name
            // or keyword once one has started.
            while (c == 9 || c == 32 || c == 13 || c == 10)
            {
                nextByte = stream.ReadByte();
                c = nextByte;
            }
            switch (c)
            {
                case -1:
                    {
                        break;
                    }
                // Comment: returns a string that starts with the percent sign and runs to the line
                // end; the CR or LF is consumed, and an LF after a CR is skipped as whitespace on
                // the next call.
                case 37:
                    {
                        StringBuilder comment;
                        comment = new StringBuilder();
                        comment.Append((char)c);
                        ReadToLineEnd(stream, comment);
                        result = comment.ToString();
                        break;
                    }
                // Literal string: every byte up to the next closing parenthesis, or end of stream,
                // becomes one char, and the parenthesis is consumed.
                case 40:
                    {
                        StringBuilder text;
                        text = new StringBuilder();
                        int current;
                        current = stream.ReadByte();
                        while (current != -1 && current != 41)
                        {
                            text.Append((char)current);
                            int following;
                            following = stream.ReadByte();
                            current = following;
                        }
                        result = text.ToString();
                        break;
                    }
                // Only a doubled '>' is valid here and yields the DictionaryEnd text; a lone '>'
                // throws, since hex strings consume their own closing '>'.
                case 62:
                    {
                        int following;
                        following = stream.ReadByte();
                        if (following == 62)
                        {
                            result = DictionaryEnd;
                            break;
                        }
                        else
                        {
                            throw new IOException(JRD.B(23870));
                        }
                    }
                case 93:
                    {
                        result = ArrayEnd;
                        break;
                    }
                // Array: collects tokens until the ArrayEnd text or end of stream; nested arrays
                // and dictionaries are read recursively.
                case 91:
                    {
                        List<object> items;
                        items = new List<object>();
                        for (object item = ReadToken(stream); item != null; item = ReadToken(stream))
                        {
                            if (item is string)
                            {
                                if (((string)item).Equals(ArrayEnd))
                                {
                                    break;
                                }
                            }
                            items.Add(item);
                        }
                        result = items;
                        break;
                    }
                case 60:
                    {
                        int current;
                        current = stream.ReadByte();
                        // Dictionary: keys must be name tokens, and the first token that is not a
                        // KPD ends the dictionary without being stored. A repeated key makes
                        // Dictionary.Add throw.
                        if (current == 60)
                        {
                            Dictionary<string, object> dictionary;
                            dictionary = new Dictionary<string, object>();
                            object key = ReadToken(stream);
                            while (key is KPD && !key.Equals(DictionaryEnd))
                            {
                                object value = ReadToken(stream);
                                dictionary.Add(((KPD)key).Value, value);
                                key = ReadToken(stream);
                            }
                            result = dictionary;
                            break;
                        }
                        // Hex string: a digit weighted by 16 starts a new byte, and the next digit
                        // adds to it. Example: <ABC> gives AB then C0, so an odd digit count
                        // leaves a high nibble; <> gives an empty array.
                        int multiplier = 16;
                        int index = -1;
                        while (current != -1 && current != 62)
                        {
                            int digit = 0;
                            if (current >= 48 && current <= 57)
                            {
                                digit = current - 48;
                            }
                            else if (current >= 65 && current <= 70)
                            {
                                digit = 10 + current - 65;
                            }
                            else if (current >= 97 && current <= 102)
                            {
                                digit = 10 + current - 97;
                            }
                            else
                            {
                                // Only spaces may appear between digits; a tab, a line break or
                                // any other character throws.
                                if (current == 32)
                                {
                                    current = stream.ReadByte();
                                    continue;
                                }
                                else
                                {
                                    throw new IOException(JRD.B(23951) + (char)current + JRD.B(2337) + current);
                                }
                            }
                            digit *= multiplier;
                            if (multiplier == 16)
                            {
                                index++;
                                hexBuffer[index] = 0;
                                multiplier = 1;
                            }
                            else
                            {
                                multiplier = 16;
                            }
                            hexBuffer[index] += (byte)digit;
                            current = stream.ReadByte();
                        }
                        byte[] bytes = new byte[index + 1];
                        Array.Copy(hexBuffer, 0, bytes, 0, index + 1);
                        result = bytes;
                        break;
                    }
                case 47:
                    {
                        // Name: characters after the slash up to a space, CR, LF or end of stream;
                        // the ending delimiter is consumed.
                        StringBuilder name = new StringBuilder();
                        int current = stream.ReadByte();
                        while (!IsDelimiter(current))
                        {
                            name.Append((char)current);
                            current = stream.ReadByte();
                        }
                        result = new KPD(name.ToString());
                        break;
                    }
                // Number: a leading digit, then more digits and dots. A leading minus sign is not
                // handled here; 45 falls through to the keyword case.
                case 48:
                case 49:
                case 50:
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                case 56:
                case 57:
                    {
                        StringBuilder number = new StringBuilder();
                        number.Append((char)c);
                        c = stream.ReadByte();
                        while (!IsDelimiter(c) && (Char.IsDigit((char)c) || c == (char)'.'))
                        {
                            number.Append((char)c);
                            c = stream.ReadByte();
                        }
                        if (c != -1)
                        {
                            // Steps back so the byte that ended the number is read as the start of
                            // the next token.
                            stream.Seek(-1, SeekOrigin.Current);
                        }
                        string numberText = number.ToString();
                        // Any dot gives a double, as with 12.5; otherwise the text is parsed as an
                        // int, as with 12.
                        if (numberText.IndexOf('.') >= 0)
                        {
                            result = double.Parse(numberText, (IFormatProvider)CultureInfo.InvariantCulture);
                            break;
                        }
                        result = int.Parse(numberText, (IFormatProvider)CultureInfo.InvariantCulture);
                        break;
                    }
                case 38:
                case 39:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 58:
                case 59:
                case 61:
                case 92:
                default:
                    {
                        // Keyword: any other byte plus everything up to the next space, CR, LF or
                        // end of stream, so punctuation stays part of the word.
                        StringBuilder keyword = new StringBuilder();
                        keyword.Append((char)c);
                        c = stream.ReadByte();
                        while (!IsDelimiter(c))
                        {
                            keyword.Append((char)c);
                            c = stream.ReadByte();
                        }
                        result = new LPD(keyword.ToString());
                        break;
                    }
            }
            return result;
        }

        private static string ResolveUsedCMapPath(string directory, string name)
        {
            // An empty or null directory means the current directory. The trailing separator stops
            // a sibling folder whose name merely begins with the base name from passing the prefix
            // test.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(Path.Combine(baseFull, name));
            // Names that climb out with .. or that give a rooted path elsewhere resolve outside
            // the base and throw the same error text as a missing map.
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(JRD.B(23112) + name);
            }
            return full;
        }

        private void ReadToLineEnd(Stream stream, StringBuilder builder)
        {
            // Stops at CR, LF or end of stream and consumes that byte without appending it.
            int c = stream.ReadByte();
            while (c != -1 && c != 13 && c != 10)
            {
                builder.Append((char)c);
                c = stream.ReadByte();
            }
        }

        private bool IsDelimiter(int c)
        {
            // Tab is not listed, so inside names and keywords a tab is kept as an ordinary
            // character.
            return (c == -1) || c == 32 || c == 13 || c == 10;
        }

        private void Increment(byte[] bytes)
        {
            Increment(bytes, bytes.Length - 1);
        }

        /// <summary>
        /// Adds one to a big-endian byte array, carrying leftward. Example: {0x00, 0xFF} becomes
        /// {0x01, 0x00}. Byte 0 never carries, so {0xFF} becomes {0x00}.
        /// </summary>
        private void Increment(byte[] bytes, int position)
        {
            if (position > 0 && (bytes[position] + 256) % 256 == 255)
            {
                bytes[position] = 0;
                Increment(bytes, position - 1);
            }
            else
            {
                bytes[position] = (byte)(bytes[position] + 1);
            }
        }

        private int ToInt(byte[] bytes)
        {
            // One byte gives its own value, and exactly two give a big-endian value, as <0102>
            // gives 258; longer arrays yield only the first byte, and an empty array throws.
            int value = (bytes[0] + 256) % 256;
            if (bytes.Length == 2)
            {
                value <<= 8;
                value += (bytes[1] + 256) % 256;
            }
            return value;
        }

        private string ToText(byte[] bytes)
        {
            string text = null;
            // A single byte is decoded through the encoding named by JRD.B(24028), going through
            // UTF-8; longer arrays are read as big-endian UTF-16, two bytes per char.
            if (bytes.Length == 1)
            {
                byte[] converted = Encoding.Convert(Encoding.GetEncoding(JRD.B(24028)), Encoding.UTF8, bytes);
                text = Encoding.UTF8.GetString(converted);
            }
            else
            {
                text = Encoding.BigEndianUnicode.GetString(bytes);
            }
            return text;
        }

        private int Compare(byte[] first, byte[] second)
        {
            // Compares over the length of first only. Returns -1 only when first is smaller at the
            // first differing byte; equal arrays give 1, which the BfRange loop treats as having
            // reached the end.
            int result = 1;
            int length = first.Length;
            for (int i = 0; i < length; i++)
            {
                if (first[i] != second[i])
                {
                    if ((first[i] + 256) % 256 < (second[i] + 256) % 256)
                    {
                        result = -1;
                        break;
                    }
                    else
                    {
                        result = 1;
                        break;
                    }
                }
            }
            return result;
        }
    }
}
