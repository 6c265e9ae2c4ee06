/*
 * Builds the byte payloads of PNG metadata chunks from an ImageGear metadata tree, then passes
 * each payload to CEB together with the writer, a chunk name from KBC.B and a length. The
 * top-level writers are DJB, GJB, JJB, LJB and the TJB and UJB overloads. They first require
 * PNG-format metadata, then walk the children of its tree for nodes with one PNG tag, and build
 * each payload from small helpers that each read one leaf. Most helpers check the leaf's native
 * type and the boxed data type. On a missing or mistyped value they raise ImGearWarning.D and
 * return a default. Text fields are separated by zero bytes. Compressed text goes through FIB with
 * the caller's KWB. Every method is static and they share no state, so calls need no order beyond
 * the nesting shown.
 */
using ImageGear.Core;
using ImageGear.Formats;
using System;
using System.Collections.Generic;
using System.Text;


namespace A
{
    // PNG Metadata
    internal partial class MWB : KY
    {
        /// <summary>
        /// Builds one 6-byte palette entry, which DJB uses when the sample depth is 8. The red,
        /// green, blue and alpha components each come from ZIB as a single byte. The frequency
        /// comes from AJB as a UInt16 and is passed to ZY.O at offset 4 with XY.B.
        /// </summary>
        private static byte[] BJB(ImGearMetadataTree tree)
        {
            // Indexes 0 to 3 hold the four single-byte components and indexes 4 and 5 are left for
            // the two-byte frequency, so the array length has to stay 6 for this layout.
            byte[] result = new byte[6];
            result[0] = ZIB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Red);
            result[1] = ZIB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Green);
            result[2] = ZIB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Blue);
            result[3] = ZIB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Alpha);
            UInt16 frequency = AJB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Frequency);
            ZY.O(frequency, result, 4, XY.B);
            return result;
        }

        /// <summary>
        /// Builds one palette entry for any depth other than 8: five two-byte values (R, G, B, A,
        /// frequency), 10 bytes in total, each written through ZY.O in byte order XY.B.
        /// </summary>
        private static byte[] CJB(ImGearMetadataTree tree)
        {
            // The offsets 0, 2, 4, 6 and 8 step by two, so each of the five values gets two bytes
            // and the entry ends at byte 10. Each value is read through AJB.
            byte[] result = new byte[10];
            UInt16 component = AJB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Red);
            ZY.O(component, result, 0, XY.B);
            component = AJB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Green);
            ZY.O(component, result, 2, XY.B);
            component = AJB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Blue);
            ZY.O(component, result, 4, XY.B);
            component = AJB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Alpha);
            ZY.O(component, result, 6, XY.B);
            component = AJB(tree, ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Frequency);
            ZY.O(component, result, 8, XY.B);
            return result;
        }

        /// <summary>
        /// Writes one chunk for each suggested-palette tree under a PNG head. The payload is the
        /// palette name cut to at most PK characters, a zero byte, the sample depth byte, then one
        /// entry per Entry child. Entries take 6 bytes at depth 8 (BJB) and 10 bytes at any other
        /// depth (CJB). A null head, a non-PNG head, or a child that is not a tree writes nothing.
        /// A palette whose name XIB returns as null is also skipped.
        /// </summary>
        private static void DJB(DWB writer, ImGearMetadataHead head)
        {
            if (head != null)
            {
                if (head.Format == ImGearMetadataFormats.PNG && head.Child != null)
                {
                    if (head.Child is ImGearMetadataTree)
                    {
                        ImGearMetadataTree tagSetMetadata = (ImGearMetadataTree)head.Child;
                        foreach (ImGearMetadataNode node in tagSetMetadata.Children)
                        {
                            // Each matching palette tree produces its own chunk, so a tree holding
                            // two suggested palettes yields two chunks.
                            if (node is ImGearMetadataTree && node.Tag == (int)ImGearPNGTagIDs.PNG_TAG_SuggestedPalette)
                            {
                                List<byte> paletteData = new List<byte>();
                                ImGearMetadataTree paletteTag = (ImGearMetadataTree)node;
                                // The name leaf from L goes to XIB unchecked. Only a null text
                                // from XIB skips this palette; a non-null name always leads to a
                                // chunk being written.
                                ImGearMetadataLeaf node2 = paletteTag.Children.L(ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Name_string);

                                string text = XIB(node2);
                                if (text != null)
                                {
                                    // The check is on the string length in characters, before
                                    // NQ.A. For example, a name of PK + 3 characters loses its
                                    // last 3.
                                    if (text.Length > PK)
                                    {
                                        text = text.Substring(0, PK);
                                    }
                                    paletteData.AddRange(NQ.A(text));
                                    // This zero byte ends the name field, so the depth byte always
                                    // directly follows it.
                                    paletteData.Add(0);

                                    node2 = paletteTag.Children.L(ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_SampleDepth_uint8);
                                    byte sampleDepth = YIB(node2);
                                    // A depth of 0 from YIB adds neither the depth byte nor any
                                    // entries. The chunk is still written, holding only the name
                                    // and its zero byte.
                                    if (sampleDepth > 0)
                                    {
                                        paletteData.Add(sampleDepth);
                                        // Only depth 8 uses the short entries. For example, 3
                                        // entries add 18 bytes at depth 8 and 30 bytes at depth
                                        // 16.
                                        if (sampleDepth == 8)
                                        {
                                            // Entries are appended in child order. The tag test
                                            // skips the name and depth leaves and any other
                                            // children.
                                            foreach (ImGearMetadataNode node3 in paletteTag.Children)
                                            {
                                                if (node3 is ImGearMetadataTree && node3.Tag == (int)ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Entry)
                                                {
                                                    paletteData.AddRange(BJB((ImGearMetadataTree)node3));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            foreach (ImGearMetadataNode node3 in paletteTag.Children)
                                            {
                                                if (node3 is ImGearMetadataTree && node3.Tag == (int)ImGearPNGTagIDs.PNG_TAG_SuggestedPalette_Entry)
                                                {
                                                    paletteData.AddRange(CJB((ImGearMetadataTree)node3));
                                                }
                                            }
                                        }
                                    }

                                    byte[] chunkName = NQ.A(KBC.B(10138));
                                    // The list count equals the length of the array built from it,
                                    // so the whole payload is passed to CEB.
                                    int rc = CEB(writer, chunkName, paletteData.ToArray(), paletteData.Count);
                                }
                            }
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Returns the year for the time chunk. It starts from the current year in UTC and replaces
        /// it only with a UInt16 from a SHORT year leaf. A missing leaf and a present but mistyped
        /// leaf each raise their own warning, and both still return the current UTC year.
        /// </summary>
        private static UInt16 EJB(ImGearMetadataTree tree)
        {
            UInt16 yearLastChanged;

            DateTime dbgRightNow = DateTime.Now;

            // ToUniversalTime makes the fallback the UTC year, which can differ from the local
            // year around the turn of the year.
            yearLastChanged = (UInt16)dbgRightNow.ToUniversalTime().Year;

            ImGearMetadataLeaf node = tree.Children.L(ImGearPNGTagIDs.PNG_TAG_tIME_Year_uint16);
            if (node != null)
            {
                // Only a SHORT leaf holding a boxed UInt16 counts. A boxed Int32 or any other type
                // falls through to the warning below.
                if (node.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)node.NativeType == ImGearNativeDataTypes.SHORT)
                {
                    if (node.Data != null)
                    {
                        if (node.Data is UInt16)
                        {
                            yearLastChanged = (UInt16)node.Data;
                            return yearLastChanged;
                        }
                    }
                }
                // Reached when the leaf exists but fails a type or null check. The method warns
                // and returns the current UTC year.
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(18629));
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(18807));
            }
            return yearLastChanged;
        }

        /// <summary>
        /// Reads a BYTE leaf and clamps it into the range minimum to maximum, warning whenever it
        /// clamps. A missing or mistyped leaf returns 1 with a warning, not the minimum. So for
        /// hour, minute and second, whose minimum is 0, a missing value becomes 1.
        /// </summary>
        private static byte FJB(ImGearMetadataTree tree, ImGearPNGTagIDs tagId, byte minimum, byte maximum)
        {
            byte result = 1;
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null)
            {
                // The data must be a boxed byte. A leaf typed BYTE but holding a boxed int fails
                // this test and gets the default of 1.
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BYTE && metadataLeaf.Data != null && metadataLeaf.Data is byte)
                {
                    result = (byte)metadataLeaf.Data;
                    // Example: a month of 0 with range 1 to 12 becomes 1, and a month of 13
                    // becomes 12. Both cases raise the same warning, KBC.B(18959).
                    if (result < minimum)
                    {
                        ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(18959));
                        result = minimum;
                    }
                    if (result > maximum)
                    {
                        ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(18959));
                        result = maximum;
                    }
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(19111));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(19267));
            }

            return result;
        }

        /// <summary>
        /// Writes a single time chunk from the LastModificationTime tree under a PNG head. The
        /// chunk name is from KBC.B(10156). Nothing is written when the head is null or not PNG,
        /// when its child is not a tree, or when the lookup below gives null.
        /// </summary>
        private static void GJB(DWB writer, ImGearMetadataHead head)
        {
            if (head != null && head.Format == ImGearMetadataFormats.PNG && head.Child != null)
            {
                if (head.Child is ImGearMetadataTree)
                {
                    ImGearMetadataTree metadataHead = (ImGearMetadataTree)head.Child;
                    // A null result from M means no modification-time tree is present, and the
                    // method writes nothing.
                    metadataHead = (ImGearMetadataTree)metadataHead.Children.M(ImGearPNGTagIDs.PNG_TAG_LastModificationTime);
                    if (metadataHead != null)
                    {
                        // The time record is 7 bytes: a 2-byte year written through ZY.O with byte
                        // order XY.B, then month, day, hour, minute and second, one byte each.
                        byte[] time = new byte[7];

                        // EJB falls back to the current UTC year, so a chunk is written even when
                        // the year leaf is missing.
                        UInt16 yearLastChanged = EJB(metadataHead);
                        ZY.O(yearLastChanged, time, 0, XY.B);

                        // Each FJB call clamps its field to a fixed range, so every byte written
                        // into time[2] to time[6] lies inside the range shown.
                        byte encoded_val1_monthLastChanged = FJB(metadataHead, ImGearPNGTagIDs.PNG_TAG_tIME_Month_uint8, 1, 12);
                        time[2] = encoded_val1_monthLastChanged;

                        byte encoded_val2_dayLastChanged = FJB(metadataHead, ImGearPNGTagIDs.PNG_TAG_tIME_Day_uint8, 1, 31);
                        time[3] = encoded_val2_dayLastChanged;

                        byte encoded_val3_hour = FJB(metadataHead, ImGearPNGTagIDs.PNG_TAG_tIME_Hour_uint8, 0, 23);
                        time[4] = encoded_val3_hour;

                        byte encoded_val4_minute = FJB(metadataHead, ImGearPNGTagIDs.PNG_TAG_tIME_Minute_uint8, 0, 59);
                        time[5] = encoded_val4_minute;

                        // Seconds allow up to 60, one more than minutes, so a value of 60 is kept
                        // rather than clamped.
                        byte encoded_val5_second = FJB(metadataHead, ImGearPNGTagIDs.PNG_TAG_tIME_Second_uint8, 0, 60);
                        time[6] = encoded_val5_second;

                        byte[] chunkName = NQ.A(KBC.B(10156));
                        int rc = CEB(writer, chunkName, time, time.Length);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Returns the bytes NQ.A gives for a STRING leaf's text. If the leaf is missing, or is not
        /// a STRING holding a String, it raises a warning and returns the bytes of the default
        /// NQ.A(KBC.B(19401)). JJB, LJB and the UJB overloads use it for keywords.
        /// </summary>
        private static byte[] HJB(ImGearMetadataTree tree, ImGearPNGTagIDs tagId)
        {
            byte[] result = NQ.A(KBC.B(19401));

            ImGearMetadataLeaf node2 = tree.Children.L(tagId);
            if (node2 != null)
            {
                if (node2.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)node2.NativeType == ImGearNativeDataTypes.STRING)
                {
                    if (node2.Data != null && node2.Data is String)
                    {
                        // Returns straight away, so the warning below is raised only when a type
                        // or null check failed.
                        result = NQ.A((String)node2.Data);
                        return result;
                    }
                }
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(19416));
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(19602));
            }
            return result;
        }

        /// <summary>
        /// Same lookup as HJB, but it returns null instead of a default. JJB and LJB use that null
        /// to skip a chunk whose text is missing or not a string.
        /// </summary>
        private static byte[] IJB(ImGearMetadataTree tree, ImGearPNGTagIDs tagId)
        {
            ImGearMetadataLeaf node2 = tree.Children.L(tagId);
            if (node2 != null)
            {
                if (node2.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)node2.NativeType == ImGearNativeDataTypes.STRING)
                {
                    if (node2.Data != null)
                    {
                        if (node2.Data is String)
                        {
                            byte[] result = NQ.A((String)node2.Data);
                            return result;
                        }
                    }
                }
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(19750));
                return null;
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(19928));
                return null;
            }
        }

        /// <summary>
        /// Writes one chunk for each TextualData tree under a PNG head. The payload is the keyword
        /// bytes, one zero byte, then the text bytes, with nothing after the text. A chunk is
        /// skipped when IJB returns null for the text.
        /// </summary>
        private static void JJB(DWB writer, ImGearMetadataHead head)
        {
            if (head != null)
            {
                if (head.Format == ImGearMetadataFormats.PNG)
                {
                    if (head.Child != null)
                    {
                        if (head.Child is ImGearMetadataTree)
                        {
                            ImGearMetadataTree tagSetMetadata = (ImGearMetadataTree)head.Child;
                            foreach (ImGearMetadataNode node in tagSetMetadata.Children)
                            {
                                if (node is ImGearMetadataTree && node.Tag == (int)ImGearPNGTagIDs.PNG_TAG_TextualData)
                                {
                                    ImGearMetadataTree textTag = (ImGearMetadataTree)node;

                                    // Text chunk keyword.
                                    byte[] keyWord = HJB(textTag, ImGearPNGTagIDs.PNG_TAG_Text_Keyword_string);
                                    if (keyWord != null)
                                    {
                                        // Text chunk text.
                                        byte[] textString = IJB(textTag, ImGearPNGTagIDs.PNG_TAG_Text_TextString_string);
                                        if (textString != null)
                                        {
                                            // Example: a 5-byte keyword and 11-byte text give 5 +
                                            // 1 + 11 = 17 bytes. The separator is at index 5 and
                                            // the text starts at index 6.
                                            byte[] text = new byte[keyWord.Length + 1 + textString.Length];
                                            Array.Copy(keyWord, text, keyWord.Length);
                                            // The zero byte separates keyword from text. The text
                                            // gets no terminator, so it runs to the end of the
                                            // payload.
                                            text[keyWord.Length] = 0;
                                            Array.Copy(textString, 0, text, keyWord.Length + 1, textString.Length);

                                            byte[] chunkName = NQ.A(KBC.B(10165));
                                            CEB(writer, chunkName, text, text.Length);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the compression method byte. A nonzero value only raises a warning and is returned
        /// unchanged. A missing or mistyped leaf returns 0 with its own warning.
        /// </summary>
        private static byte KJB(ImGearMetadataTree tree)
        {
            byte compressionMethod = 0;
            ImGearMetadataLeaf node = tree.Children.L(ImGearPNGTagIDs.PNG_TAG_CompressedText_CompMethod_uint8);
            if (node != null)
            {
                if (node.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)node.NativeType == ImGearNativeDataTypes.BYTE && node.Data != null && node.Data is byte)
                {
                    compressionMethod = (byte)node.Data;
                    if (compressionMethod != 0)
                    {
                        ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(20068));
                    }
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(20210));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(20352));
            }
            return compressionMethod;
        }

        /// <summary>
        /// Writes one chunk for each CompressedTextualData tree under a PNG head. The payload is
        /// the keyword, a zero separator, a method byte fixed at 0, then the text after FIB with
        /// the caller's KWB. The chunk is skipped when IJB returns null or when FIB returns null.
        /// </summary>
        private static void LJB(DWB writer, ImGearMetadataHead head, KWB compression)
        {
            if (head != null)
            {
                if (head.Format == ImGearMetadataFormats.PNG)
                {
                    if (head.Child != null)
                    {
                        if (head.Child is ImGearMetadataTree)
                        {
                            ImGearMetadataTree tagSetMetadata = (ImGearMetadataTree)head.Child;
                            foreach (ImGearMetadataNode node in tagSetMetadata.Children)
                            {
                                if (node is ImGearMetadataTree && node.Tag == (int)ImGearPNGTagIDs.PNG_TAG_CompressedTextualData)
                                {
                                    ImGearMetadataTree compressedText = (ImGearMetadataTree)node;

                                    // Text chunk keyword.
                                    byte[] keyWord = HJB(compressedText, ImGearPNGTagIDs.PNG_TAG_CompressedText_Keyword_string);
                                    if (keyWord != null)
                                    {
                                        // The return value is not used, so this call only raises
                                        // KJB's warnings. The method byte written below is 0
                                        // whatever the leaf holds.
                                        KJB(compressedText);

                                        // Text chunk compressed text
                                        byte[] textualData = IJB(compressedText, ImGearPNGTagIDs.PNG_TAG_CompressedText_TextualData_string);
                                        if (textualData != null)
                                        {
                                            // If FIB returns null the chunk is dropped, even
                                            // though the keyword was already read.
                                            textualData = FIB(textualData, compression);
                                            if (textualData != null)
                                            {
                                                // Example: a 4-byte keyword and 20 bytes from FIB
                                                // give 4 + 1 + 1 + 20 = 26 bytes, with the text
                                                // starting at index 6.
                                                byte[] text = new byte[keyWord.Length + 1 + 1 + textualData.Length];
                                                Array.Copy(keyWord, text, keyWord.Length);
                                                text[keyWord.Length] = 0;   // keyword delimiter
                                                text[keyWord.Length + 1] = 0;   // Compression Method
                                                Array.Copy(textualData, 0, text, keyWord.Length + 2, textualData.Length);

                                                byte[] chunkName = NQ.A(KBC.B(10174));
                                                int rc = CEB(writer, chunkName, text, text.Length);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Reads the compression flag. Only 0 and 1 are kept; any larger value raises a warning and
        /// becomes 0. A missing leaf or a leaf that is not BYTE returns 0 with a warning. SJB later
        /// checks the returned flag to decide whether FIB runs.
        /// </summary>
        private static byte MJB(ImGearMetadataLeaf leaf)
        {
            byte result = 0;
            if (leaf != null)
            {
                if (leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == ImGearNativeDataTypes.BYTE)
                {
                    result = (byte)leaf.Data;
                    // Example: a stored flag of 2 is reported and written as 0, so that chunk's
                    // text is not passed through FIB.
                    if (result > 1)
                    {
                        ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(20486));
                        result = 0;
                    }
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(20716));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(20992));
            }
            return result;
        }

        /// <summary>
        /// Returns 0 in every case. The leaf only decides which warning, if any, is raised: nonzero
        /// data, wrong native type, or missing leaf.
        /// </summary>
        private static byte NJB(ImGearMetadataLeaf leaf)
        {
            byte result = 0;
            if (leaf != null)
            {
                if (leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == ImGearNativeDataTypes.BYTE)
                {
                    result = (byte)leaf.Data;
                    if (result != 0)
                    {
                        ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(21226));
                        result = 0;
                    }
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(21442));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(21706));
            }
            return result;
        }

        /// <summary>
        /// Returns the language field as NQ.A bytes. A missing leaf or a leaf that is not STRING
        /// leaves the text as string.Empty and raises a warning. UJB adds the zero terminator, not
        /// this method.
        /// </summary>
        private static byte[] OJB(ImGearMetadataLeaf leaf)
        {
            string result = string.Empty;
            if (leaf != null)
            {
                if (leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == ImGearNativeDataTypes.STRING)
                {
                    result = (string)leaf.Data;
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(21928));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(22178));
            }
            return NQ.A(result);
        }

        /// <summary>
        /// Returns the translation field, encoded with Encoding.UTF8 rather than NQ.A. Any
        /// character outside ASCII therefore takes more than one byte. The fallback on a missing or
        /// mistyped leaf is an empty string with a warning.
        /// </summary>
        private static byte[] PJB(ImGearMetadataLeaf leaf)
        {
            string result = string.Empty;
            if (leaf != null)
            {
                if (leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == ImGearNativeDataTypes.STRING)
                {
                    result = (string)leaf.Data;
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(22382));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(22652));
            }
            return Encoding.UTF8.GetBytes(result);
        }

        /// <summary>
        /// Encodes the international text string as UTF-8. SJB uses it when a text leaf is present,
        /// in preference to any XMP subtree.
        /// </summary>
        private static byte[] QJB(ImGearMetadataLeaf leaf)
        {
            string result = string.Empty;
            if (leaf != null)
            {
                if (leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == ImGearNativeDataTypes.STRING)
                {
                    result = (string)leaf.Data;
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(22876));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(23118));
            }
            return Encoding.UTF8.GetBytes(result);
        }

        /// <summary>
        /// HSB.RC and HSB.GB receive the result of tree.Clone(), not the caller's tree. HSB.RC runs
        /// only when both page and options are non-null. The result is whatever HSB.GB returns for
        /// that tree.
        /// </summary>
        private static byte[] RJB(ImGearMetadataTree tree, ImGearPage page, FX options)
        {
            tree = (ImGearMetadataTree)tree.Clone();
            if (page != null)
            {
                if (options != null)
                {
                    HSB.RC(tree, page, options);
                }
            }

            return HSB.GB(tree);
        }

        /// <summary>
        /// Picks the text payload for one international text tree. It uses the UTF-8 text leaf if
        /// present, else the RJB bytes of an XMPMetadata subtree, else an empty array with a
        /// warning. The payload then goes through FIB only when compressionFlag is above 0 and it
        /// is not empty.
        /// </summary>
        private static byte[] SJB(ImGearMetadataTree tree, ImGearPage page, FX options, byte compressionFlag, KWB compression)
        {
            byte[] result = new byte[0];
            // A text leaf takes precedence. The XMP subtree is looked up only when the text leaf
            // is absent.
            ImGearMetadataLeaf node = tree.Children.L(ImGearPNGTagIDs.PNG_TAG_International_Text_string);
            if (node != null)
            {
                result = QJB(node);
            }
            else
            {
                ImGearMetadataTree node2 = tree.Children.M(ImGearPNGTagIDs.PNG_TAG_XMPMetadata);
                if (node2 != null)
                {
                    result = RJB(node2, page, options);
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(23118));
                }
            }
            if (compressionFlag > 0)
            {
                // An empty payload skips FIB, so a flagged chunk with no text keeps zero text
                // bytes.
                if (result.Length > 0)
                {
                    result = FIB(result, compression);
                }
            }
            return result;
        }

        /// <summary>
        /// For page metadata that is not PNG format, writes one international text chunk and
        /// returns true. The keyword is from KBC.B(1217) and the text is the RJB bytes of the tree
        /// from HSB.AC, passed through FIB. It returns false, writing nothing, for PNG-format
        /// metadata or when HSB.AC returns null.
        /// </summary>
        private static bool TJB(DWB writer, ImGearPage page, FX options, KWB compression)
        {
            bool result = false;
            if (page.Metadata.Format != ImGearMetadataFormats.PNG)
            {
                ImGearMetadataTree metadataRoot = HSB.AC(page.Metadata);
                if (metadataRoot != null)
                {
                    byte[] keyWord = NQ.A(KBC.B(1217));
                    byte[] xml = RJB(metadataRoot, page, options);
                    // FIB runs only on non-empty data, so empty XML bytes stay empty.
                    if (xml.Length > 0)
                    {
                        xml = FIB(xml, compression);
                    }

                    // The flag follows the length after FIB: 1 when any bytes remain, 0 otherwise.
                    // The method byte is always 0. Language and translation are empty arrays, so
                    // in the payload each becomes just its zero terminator.
                    byte compressionFlag = (xml.Length > 0) ? (byte)1 : (byte)0;
                    byte compressionMethod = (byte)0;
                    byte[] language = new byte[0];
                    byte[] translation = new byte[0];
                    UJB(writer, keyWord, compressionFlag, compressionMethod, language, translation, xml);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the page overload but driven by a bare head. RJB gets null page and options
        /// here, so HSB.RC never runs and the tree goes to HSB.GB as cloned.
        /// </summary>
        private static bool TJB(DWB writer, ImGearMetadataHead head, KWB compression)
        {
            bool result = false;
            if (head.Format != ImGearMetadataFormats.PNG)
            {
                ImGearMetadataTree metadataRoot = HSB.AC(head);
                if (metadataRoot != null)
                {
                    byte[] keyWord = NQ.A(KBC.B(1217));
                    byte[] xml = RJB(metadataRoot, null, null);
                    if (xml.Length > 0)
                    {
                        xml = FIB(xml, compression);
                    }

                    byte compressionFlag = (xml.Length > 0) ? (byte)1 : (byte)0;
                    byte compressionMethod = (byte)0;
                    byte[] language = new byte[0];
                    byte[] translation = new byte[0];
                    UJB(writer, keyWord, compressionFlag, compressionMethod, language, translation, xml);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Lays out an international text payload in this order: keyword, 0, flag, method,
        /// language, 0, translation, 0, then the text with no terminator. It first counts the total
        /// size, then reuses bufferPos as the write cursor, which ends equal to the array length.
        /// </summary>
        private static void UJB(DWB writer, byte[] keyWord, byte compressionFlag, byte compressionMethod, byte[] language, byte[] translation, byte[] textData)
        {
            // Example: a 3-byte keyword, empty language and translation, and 10 text bytes give 3
            // + 1 + 2 + 1 + 1 + 10 = 18 bytes.
            int bufferPos = keyWord.Length + 1;   // keyword null char terminates the keyword
            bufferPos += 2;                 // compression flag + compression method
            bufferPos += language.Length + 1;      // language + null char
            bufferPos += translation.Length + 1;      // translation + null char
            bufferPos += textData.Length;          // text

            byte[] text = new byte[bufferPos];
            Array.Copy(keyWord, text, keyWord.Length);
            // Resets bufferPos from the total size to the write position. From here it counts the
            // bytes written so far.
            bufferPos = keyWord.Length;
            text[bufferPos++] = 0;
            text[bufferPos++] = compressionFlag;
            text[bufferPos++] = compressionMethod;

            Array.Copy(language, 0, text, bufferPos, language.Length);
            bufferPos += language.Length;
            text[bufferPos++] = 0;

            Array.Copy(translation, 0, text, bufferPos, translation.Length);
            bufferPos += translation.Length;
            text[bufferPos++] = 0;

            Array.Copy(textData, 0, text, bufferPos, textData.Length);
            bufferPos += textData.Length;

            byte[] chunkName = NQ.A(KBC.B(10183));
            // bufferPos now equals text.Length, so the whole array is passed as the payload
            // length.
            int rc = CEB(writer, chunkName, text, bufferPos);
        }

        /// <summary>
        /// Writes one international text chunk for each PNG InternationalTextualData tree under the
        /// page's metadata. Keyword, flag, method, language and translation come from the leaf
        /// helpers, and the text comes from SJB with the page and options. The format checked is
        /// that of the metadata child and of each node, not of page.Metadata itself.
        /// </summary>
        private static void UJB(DWB writer, ImGearPage page, FX options, KWB compression)
        {
            if (page.Metadata.Child != null)
            {
                if (page.Metadata.Child.Format == ImGearMetadataFormats.PNG && page.Metadata.Child is ImGearMetadataTree)
                {
                    ImGearMetadataTree tagSetMetadata = (ImGearMetadataTree)page.Metadata.Child;
                    foreach (ImGearMetadataNode node in tagSetMetadata.Children)
                    {
                        if (node is ImGearMetadataTree && node.Format == ImGearMetadataFormats.PNG && node.Tag == (int)ImGearPNGTagIDs.PNG_TAG_InternationalTextualData)
                        {
                            ImGearMetadataTree textTag = (ImGearMetadataTree)node;
                            byte[] keyWord = HJB(textTag, ImGearPNGTagIDs.PNG_TAG_International_Keyword_string);

                            // MJB yields only 0 or 1. SJB passes the text through FIB when the
                            // value is 1, and UJB writes the same byte as the flag.
                            byte compressionFlag = MJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_CompFlag_uint8));

                            byte compressionMethod = NJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_CompMethod_uint8));

                            byte[] language = OJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_Language_string));

                            byte[] translation = PJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_Translation_string));

                            // SJB receives the page and options so that RJB can run HSB.RC on an
                            // XMP subtree before serialising it.
                            byte[] xml = SJB(textTag, page, options, compressionFlag, compression);

                            UJB(writer, keyWord, compressionFlag, compressionMethod, language, translation, xml);
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Same walk as the page overload, but for a head that may be null. SJB gets null page and
        /// options, so any XMP subtree goes to HSB.GB without HSB.RC.
        /// </summary>
        private static void UJB(DWB writer, ImGearMetadataHead head, KWB compression)
        {
            if (head != null)
            {
                if (head.Child != null && head.Child.Format == ImGearMetadataFormats.PNG)
                {
                    if (head.Child is ImGearMetadataTree)
                    {
                        ImGearMetadataTree tagSetMetadata = (ImGearMetadataTree)head.Child;
                        foreach (ImGearMetadataNode node in tagSetMetadata.Children)
                        {
                            if (node is ImGearMetadataTree && node.Format == ImGearMetadataFormats.PNG && node.Tag == (int)ImGearPNGTagIDs.PNG_TAG_InternationalTextualData)
                            {
                                ImGearMetadataTree textTag = (ImGearMetadataTree)node;
                                byte[] keyWord = HJB(textTag, ImGearPNGTagIDs.PNG_TAG_International_Keyword_string);

                                byte compressionFlag = MJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_CompFlag_uint8));

                                byte compressionMethod = NJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_CompMethod_uint8));

                                byte[] language = OJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_Language_string));

                                byte[] translation = PJB(textTag.Children.L(ImGearPNGTagIDs.PNG_TAG_International_Translation_string));

                                byte[] xml = SJB(textTag, null, null, compressionFlag, compression);

                                UJB(writer, keyWord, compressionFlag, compressionMethod, language, translation, xml);
                            }
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Returns the title keyword bytes, cut to at most PK characters with a warning when
        /// longer. A missing or mistyped leaf raises a warning and returns NQ.A(KBC.B(19401)), the
        /// same default HJB uses.
        /// </summary>
        private static byte[] VJB(ImGearMetadataTree tree)
        {
            byte[] result;
            ImGearMetadataLeaf textTag = tree.Children.L(ImGearPNGTagIDs.PNG_TAG_Title_Keyword_string);
            if (textTag != null)
            {
                if (textTag.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)textTag.NativeType == ImGearNativeDataTypes.STRING && textTag.Data != null && textTag.Data is String)
                {
                    string title = textTag.Data as string;
                    // Example: a title of PK + 5 characters loses its last 5, and a warning is
                    // raised.
                    if (title.Length > PK)
                    {
                        ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(23314));
                        title = title.Substring(0, PK);
                    }
                    result = NQ.A(title);
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(23516));
                    result = NQ.A(KBC.B(19401));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(23684));
                result = NQ.A(KBC.B(19401));
            }
            return result;
        }

        /// <summary>
        /// A missing value or the wrong type yields 0 with a warning, and the tag name is prefixed
        /// to the warning text. The value is written through ZY.P using byte order XY.B.
        /// </summary>
        private static byte[] WJB(ImGearMetadataTree tree, ImGearPNGTagIDs tagId, string tagName)
        {
            // Starting at 0 means ZY.P always gets a value, even after one of the warnings below.
            int data = 0;
            ImGearMetadataLeaf node = tree.Children.L(tagId);
            if (node != null)
            {
                // Only a LONG leaf holding a boxed Int32 is accepted. A boxed UInt32 or Int16
                // falls through to the warning and yields 0.
                if (node.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)node.NativeType == ImGearNativeDataTypes.LONG && node.Data != null && node.Data is Int32)
                {
                    data = (Int32)node.Data;
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, tagName + KBC.B(23866));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, tagName + KBC.B(24010));
            }
            byte[] result = ZY.P(data, XY.B);
            return result;
        }

        /// <summary>
        /// The single-byte counterpart of WJB. It returns the raw BYTE value with no range check,
        /// or 0 when the leaf is missing or mistyped. Each warning is prefixed with tagName and
        /// uses the same KBC.B(23866) and KBC.B(24010) texts as WJB.
        /// </summary>
        private static byte XJB(ImGearMetadataTree tree, ImGearPNGTagIDs tagId, string tagName)
        {
            byte data = 0;
            ImGearMetadataLeaf node = tree.Children.L(tagId);
            if (node != null)
            {
                if (node.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)node.NativeType == ImGearNativeDataTypes.BYTE && node.Data != null && node.Data is byte)
                {
                    data = (byte)node.Data;
                }
                else
                {
                    ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, tagName + KBC.B(23866));
                }
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, tagName + KBC.B(24010));
            }
            return data;
        }

        /// <summary>
        /// Reads the transparent index as a STRING leaf and returns its NQ.A bytes. On failure it
        /// raises a warning and falls back to NQ.A(KBC.B(19401)), the default HJB and VJB also use.
        /// </summary>
        private static byte[] YJB(ImGearMetadataTree tree)
        {
            byte[] result = NQ.A(KBC.B(19401));
            ImGearMetadataLeaf node = tree.Children.L(ImGearPNGTagIDs.PNG_TAG_TransparentIndex);
            if (node != null)
            {
                if (node.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)node.NativeType == ImGearNativeDataTypes.STRING)
                {
                    if (node.Data != null && node.Data is String)
                    {
                        result = NQ.A((String)node.Data);
                        // Returns early, so the warning below is raised only when the leaf exists
                        // but fails a type or null check.
                        return result;
                    }
                }

                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(24174));
            }
            else
            {
                ImGearWarning.D(ImGearErrorCodes.STR_ERROR_LOAD_IMG, KBC.B(24344));
            }
            return result;
        }
    }
}
