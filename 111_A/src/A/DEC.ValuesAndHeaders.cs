/*
 * Converts a value given for a DICOM element into the typed array or encoded text that its value
 * representation F calls for, and reports the byte length of the result. NB is the entry point for
 * conversion: it sets the value multiplicity H and hands the value to at most one
 * per-representation converter (EB, FB, HB, IB, JB, KB, LB or MB). Each converter returns the
 * converted object and passes its length back through an out parameter. TB and QB store a value
 * length in G, rounded up to even, and L records when a pad byte was added. RDC derives byte-order
 * and VR-mode values from a transfer syntax, SDC and TDC round bit counts up to whole bytes, and
 * TDC also derives image attributes from a raster page and save options, with BB turning stored
 * spacing back into a resolution.
 */
using UU = A.FH;
using CK = A.CY;
using KK = A.KY;
using HK = A.HY;
using DK = A.DY;
using LS = A.FX;
using RL = A.XY;
using SS = A.MX;
using US = A.ACB;
using UEC = A.TransferSyntaxInfos;
namespace A
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ImageGear.Core;
    using ImageGear.Formats;
    using ImageGear.Formats.DICOM;
    using ImageGear.Processing;

    internal partial class DEC : KK
    {
        
        #region internal Classes
        internal partial class QDC
        {
            #region internal Methods
            /// <summary>
            /// Convert value from input to SL, SS, UL, US or IS format
            /// </summary>
            /// <remarks> Convert a number or an array of numbers in the collection/array to
            /// its internal representation.</remarks>
            /// <param name="value">value to convert</param>
            /// <param name="length">length of bytes</param>
            /// <returns>converted object</returns>
            private object IB(object value, out int length)
            {
                // Stays null, with length 0, when no number could be collected or when F is not
                // one of the integer representations handled in the switch below.
                object result = null;
                length = 0;
                // Every accepted input is gathered here as an int first, so arrays and single
                // values share one encoding step.
                var numbers = new ArrayList();
                if (value is Array)
                {
                    // convert and store in the temporary container
                    var items = (Array)value;
                    foreach (var item in items)
                    {
                        // Strings are parsed with Convert.ToInt32, and one that is not a number is
                        // skipped instead of failing the whole array, so { "3", "x", "5" } yields
                        // 3 and 5.
                        if (item is string)
                        {
                            try
                            {
                                numbers.Add(Convert.ToInt32(item));
                            }
                            catch (SystemException error)
                            {
                                // Only FormatException and InvalidCastException are swallowed; any
                                // other SystemException, such as the OverflowException raised for
                                // "3000000000", reaches the caller.
                                if (!(error is FormatException || error is InvalidCastException))
                                {
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            // Non-string items are taken only when GB accepts them; anything else
                            // is dropped without notice.
                            if (GB(item))
                            {
                                // A uint is cast instead of passed to Convert.ToInt32, which
                                // throws OverflowException above int.MaxValue; in the default
                                // unchecked context the cast keeps the bit pattern, so 0xFFFFFFFF
                                // is stored as -1.
                                if (item is uint)
                                {
                                    numbers.Add((int)(uint)item);
                                }
                                else
                                {
                                    numbers.Add(Convert.ToInt32(item));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A single value follows the same rules as an array element and produces at
                    // most one number.
                    if (value is string)
                    {
                        try
                        {
                            numbers.Add(Convert.ToInt32(value as string)); 
                        }
                        catch (SystemException error)
                        {
                            if (!(error is FormatException || error is InvalidCastException))
                            {
                                throw;
                            }
                        }
                    }
                    else if (GB(value))
                    {
                        if (value is uint)
                        {
                            numbers.Add((int)(uint)value);
                        }
                        else
                        {
                            numbers.Add(Convert.ToInt32(value));
                        }
                    }
                }

                // convert the collected numbers according to the value representation
                if (numbers.Count > 0)
                {
                    // The output layout is chosen from the element's value representation F, and
                    // the reported length is the byte size of that layout.
                    switch (F)
                    {
                    // IS is written as text: each number becomes its decimal string, B.Encode
                    // joins them for F, and the length is the length of the encoded text.
                    case ImGearDICOMValueRepresentations.IntegerString:
                        var strings = new List<string>(numbers.Count);
                        foreach (int number in numbers)
                        {
                            strings.Add(number.ToString());
                        }
                        var text = B.Encode(strings, F);
                        length = text.Length;
                        result = text;
                        break;
                    // SL and UL share a layout of 4 bytes per value, so three values give length
                    // 12; UL values above int.MaxValue travel as negative ints with the same bits.
                    case ImGearDICOMValueRepresentations.SignedLong:
                    case ImGearDICOMValueRepresentations.UnsignedLong:
                        result = numbers.ToArray(typeof(int));
                        length = numbers.Count * 4;
                        break;
                    // SS and US keep only the low 16 bits of each number, at 2 bytes per value;
                    // 70000 (0x11170) is stored as 4464 (0x1170).
                    case ImGearDICOMValueRepresentations.SignedShort:
                    case ImGearDICOMValueRepresentations.UnsignedShort:
                        var shorts = new short[numbers.Count];
                        var index = 0;
                        foreach (var item in numbers)
                        {
                            var number = (int)item;
                            shorts[index++] = (short)(number & 0xFFFF);
                        }
                        result = shorts;
                        length = shorts.Length * 2;
                        break;
                    // Any other representation leaves result null and length 0, even though
                    // numbers were collected.
                    default:
                        break;
                    }
                }
                return result;
            }
            /// <summary>
            /// Convert value from input to OB or UN format
            /// </summary>
            /// <remarks> Convert a byte or an array of bytes in the collection/array to
            /// its internal representation.</remarks>
            /// <param name="value">value to convert</param>
            /// <param name="length">length of bytes</param>
            /// <returns>converted object</returns>
            private object JB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    // convert and store in the temporary container
                    Array items = (Array)value;
                    byte[] bytes = null;
                    if (items is byte[])
                    {
                        // if it's byte array then we may clone it
                        bytes = (byte[])items.Clone();
                    }
                    else
                    {
                        // Elements of other types are dropped, not converted, so new object[] {
                        // (byte)1, 2 } yields a single byte.
                        var collected = new ArrayList();
                        foreach (var item in items)
                        {
                            if (item is byte)
                            {
                                collected.Add((byte)item);
                            }
                        }
                        bytes = new byte[collected.Count];
                        collected.CopyTo(bytes);
                    }
                    result = bytes;
                    // Length is one per byte; an array with no byte elements gives an empty array
                    // and length 0, not null.
                    length = bytes.Length;
                }
                else if (value is byte)
                {
                    // A lone byte is wrapped in a one-element array, so the result has the same
                    // shape as in the array case.
                    var bytes = new byte[1];
                    bytes[0] = (byte)value;
                    result = bytes;
                    length = 1;
                }
                // Any other input, such as null or a single int, returns null with length 0.
                return result;
            }
            /// <summary>
            /// Convert value from input to AT format
            /// </summary>
            /// <remarks> Convert a uint or an array of uint in the collection/array to
            /// its internal representation.</remarks>
            /// <param name="value">value to convert</param>
            /// <param name="length">length of bytes</param>
            /// <returns>converted object</returns>
            private object KB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    // convert and store in the temporary container
                    Array items = (Array)value;
                    // The buffer is sized for two 16-bit words per element and trimmed below if
                    // some elements are not uint.
                    ushort[] words = new ushort[items.Length * 2];
                    int count = 0;
                    foreach (var item in items)
                    {
                        if (item is uint)
                        {
                            // Each tag is split into its high half and then its low half, so
                            // 0x00100020 becomes 0x0010, 0x0020.
                            words[count * 2] = (ushort)((uint)item >> 16);
                            words[count * 2 + 1] = (ushort)((uint)item & 0xFFFF);
                            count++;
                        }
                    }                    
                    // used counts only the words that were filled; { 0x00100020u, "x" } fills 2 of
                    // 4 slots, so the buffer is cut to 2 words.
                    int used = count * 2;
                    if (used != words.Length)
                    {
                        // if the target is smaller copy it to the target buffer
                        ushort[] trimmed = new ushort[used];
                        Array.Copy(words, trimmed, used);
                        words = trimmed;
                    }
                    result = words;
                    // The reported length is 4 bytes per tag, which is 2 bytes per word.
                    length = words.Length * 2;
                }
                else if (value is uint)
                {
                    // A single uint is split the same way into one pair of words.
                    uint tag = (uint)value;
                    var words = new ushort[2];
                    words[0] = (ushort)(tag >> 16);
                    words[1] = (ushort)(tag & 0xFFFF);
                    result = words;
                    length = 4;
                }
                return result;
            }
            /// <summary>
            /// Convert value from input to OW format
            /// </summary>
            /// <remarks> Convert a ushort or an array of ushort in the collection/array to
            /// its internal representation.</remarks>
            /// <param name="value">value to convert</param>
            /// <param name="length">length of bytes</param>
            /// <returns>converted object</returns>
            private object LB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    // convert and store in the temporary container
                    Array items = (Array)value;
                    ushort[] words = null;
                    if (items is ushort[])
                    {
                        // if it's ushort array then we may clone it
                        words = (ushort[])items.Clone();
                    }
                    else
                    {
                        // Only elements that are already ushort are kept, so new int[] { 5 } gives
                        // an empty array with length 0.
                        var collected = new ArrayList();
                        foreach (var item in items)
                        {
                            if (item is ushort)
                            {
                                collected.Add((ushort)item);
                            }
                        }
                        words = new ushort[collected.Count];
                        collected.CopyTo(words);
                    }                    
                    // Two bytes are counted per word.
                    length = words == null ? 0 : words.Length * 2;
                    result = words;
                }
                else if (value is ushort)
                {
                    // A lone ushort becomes a one-word array of length 2.
                    var words = new ushort[1];
                    words[0] = (ushort)value;
                    result = words;
                    length = 2;
                }
                return result;
            }
            /// <summary>
            /// Convert value from input to OF format
            /// </summary>
            /// <remarks> Convert a float/double or an array of float/double in the collection/array to
            /// its internal representation.</remarks>
            /// <param name="value">value to convert</param>
            /// <param name="length">length of bytes</param>
            /// <returns>converted object</returns>
            private object MB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    // convert and store in the temporary container
                    Array items = (Array)value;
                    double[] doubles = null;
                    if (items is double[])
                    {
                        // if it's double array then we may clone it
                        doubles = (double[])items.Clone();
                    }
                    else
                    {
                        // Arrays other than double[] keep only their float and double elements,
                        // widened to double; a float[] therefore goes through this loop and not
                        // through the clone above.
                        var collected = new ArrayList();
                        foreach (var item in items)
                        {
                            if (item is float || item is double)
                            {
                                collected.Add(Convert.ToDouble(item));
                            }
                        }
                        doubles = new double[collected.Count];
                        collected.CopyTo(doubles);
                    }                    
                    // Each value counts 8 bytes because values are held as doubles, even when the
                    // input was float.
                    length = doubles == null ? 0 : doubles.Length * 8;
                    result = doubles;
                }
                else if (value is float || value is double)
                {
                    // A single float or double becomes a one-element double array of length 8.
                    var doubles = new double[1];
                    doubles[0] = Convert.ToDouble(value);
                    result = doubles;
                    length = 8;
                }
                return result;
            }

            /// <summary>
            /// Convert value from input to based on VR
            /// </summary>
            /// <param name="value">
            /// value to convert
            /// </param>
            /// <param name="length">
            /// length of the resulting converted value (sum of length of chars for array or stream)
            /// </param>
            /// <returns>
            /// The result of conversion.
            /// </returns>
            private object NB(object value, out int length)
            {
                object result = null;
                // G is cleared first, so an element that is skipped leaves no earlier length
                // behind.
                G = 0;
                length = 0;
                // Conversion is skipped only when PB is true and P is false; the result is then
                // null with length 0, and H keeps its previous value.
                if (!PB() || P)
                {
                    // count value multiplicity
                    if (value is Array)
                    {
                        var items = (Array)value;
                        // H is the value multiplicity: the element count for an array, e.g. 3 for
                        // an int[3], and 1 for any single value, null included.
                        H = items.Length;
                    }
                    else
                    {
                        H = 1;
                    }

                    // The default enumeration value is grouped with the text representations, so
                    // an element with no representation set is converted as text by EB.
                    if (F == default(ImGearDICOMValueRepresentations) ||
                        F == ImGearDICOMValueRepresentations.AgeString ||
                        F == ImGearDICOMValueRepresentations.CodeString ||
                        F == ImGearDICOMValueRepresentations.Date ||
                        F == ImGearDICOMValueRepresentations.DateTime ||
                        F == ImGearDICOMValueRepresentations.LongString ||
                        F == ImGearDICOMValueRepresentations.LongText ||
                        F == ImGearDICOMValueRepresentations.PersonName ||
                        F == ImGearDICOMValueRepresentations.ShortString ||
                        F == ImGearDICOMValueRepresentations.ShortText ||
                        F == ImGearDICOMValueRepresentations.Time ||
                        F == ImGearDICOMValueRepresentations.UniqueIdentifier ||
                        F == ImGearDICOMValueRepresentations.UnlimitedText)
                    {
                        result = EB(value, out length);
                    }
                    else if (F == ImGearDICOMValueRepresentations.AttributeTag)
                    {
                        result = KB(value, out length);
                    }
                    else if (F == ImGearDICOMValueRepresentations.DecimalString ||
                        F == ImGearDICOMValueRepresentations.FloatingPointSingle ||
                        F == ImGearDICOMValueRepresentations.FloatingPointDouble)
                    {
                        // DS, FL and FD all go to FB, while IS goes to HB.
                        result = FB(value, out length);
                    }
                    else if (F == ImGearDICOMValueRepresentations.IntegerString)
                    {
                        result = HB(value, out length);
                    }
                    else if (F == ImGearDICOMValueRepresentations.SignedLong ||
                        F == ImGearDICOMValueRepresentations.SignedShort ||
                        F == ImGearDICOMValueRepresentations.UnsignedLong ||
                        F == ImGearDICOMValueRepresentations.UnsignedShort)
                    {
                        // The four binary integer representations go to IB, which chooses 4-byte
                        // or 2-byte storage itself.
                        result = IB(value, out length);
                    }
                    else if (F == ImGearDICOMValueRepresentations.OtherByteString || F == ImGearDICOMValueRepresentations.Unknown)
                    {
                        // OB and UN share the byte converter JB.
                        result = JB(value, out length);
                    }
                    else if (F == ImGearDICOMValueRepresentations.OtherWordString)
                    {
                        result = LB(value, out length);
                    }
                    else if (F == ImGearDICOMValueRepresentations.OtherFloatString)
                    {
                        result = MB(value, out length);
                    }
                }
                // A representation not matched above, such as ApplicationEntity, returns null with
                // length 0, while H is still set.
                return result;
            }
            #endregion internal Methods

            #region Private Methods
            /// <summary>
            /// Looks up the representation the metadata dictionary gives for a tag; it returns None
            /// both when the record found has Tag 0 and when the dictionary lists Unknown, so
            /// callers see one "not known" value.
            /// </summary>
            private ImGearDICOMValueRepresentations OB(int tag)
            {
                ImGearDICOMValueRepresentations representation = ImGearDICOMValueRepresentations.None;

                var record = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, tag);
                if (record.Tag != 0)
                {
                    var dicomRecord = (ImGearDICOMMetadataDictRecord)record;
                    if (dicomRecord.ValueRepresentation != ImGearDICOMValueRepresentations.Unknown)
                    {
                        representation = dicomRecord.ValueRepresentation;
                    }
                }
                return representation;
            }
            private bool PB()
            {
                // True only for the tag with group 0x7FE0 and element 0x0010 when S is 0; any
                // other tag, or that tag with a nonzero S, gives false.
                if (RB == 0x7FE00010)
                {
                    return (S == 0);
                }
                return false;
            }
            /// <summary>
            /// Stores the value length in G and makes it even. In the PB case without P the length
            /// comes from O.I instead of the argument; an odd length such as 5 then becomes 6, with
            /// L set to true.
            /// </summary>
            private void QB(int length)
            {
                if (PB() && P == false)
                {
                    G = (int)O.I;
                }
                else
                {
                    G = length;
                }
                // -1 is passed through unchanged with L false; without this check the odd-length
                // step would turn it into 0.
                if (G != -1)
                {
                    if ((G & 0x1) > 0)
                    {
                        G = G + 1;
                        L = true;
                    }
                    else
                    {
                        L = false;
                    }
                }
                else
                {
                    L = false;
                }
                
            }
            /// <summary>
            /// Sets the value length of the current element, or reports an element without a value.
            /// </summary>
            /// <param name="length">value length of the element</param>
            private void TB(int length)
            {
                if (I == null && PB() == false)
                {
                    if (DEC.FO)
                    {
                        DEC.SOB(Convert.ToString(RB, 0x10), StringTable.Get(10474));
                    }
                    return;
                }
                // K is set before QB, so the element is marked as having a length even when that
                // length is 0 or -1.
                K = true;
                QB(length);
            }
            /// <summary>
            /// Records the current element: the tag is split into group D and element E, which RB
            /// joins back, and the item C, the J flag and the original length M are stored with it.
            /// </summary>
            private void UB(UU item, int tag, bool isPixelData, int originalLength)
            {
                D = (ushort)(tag >> 16);
                E = (ushort)(tag & 0xFFFF);
                C = item;
                J = isPixelData;
                M = originalLength;
            }

            private int RB
            {
                // Rejoins group and element. For groups of 0x8000 or more the int is negative,
                // which matches the negative int UB split, so the round trip keeps all 32 bits.
                get { return (D << 16) + E; }
            }

            private byte SB
            {
                get
                {
                    // Returns A for the listed string representations and 0 for every other; DS,
                    // IS and AE are in this list and UniqueIdentifier is not, which differs from
                    // the text list in NB.
                    switch (F)
                    {
                    case ImGearDICOMValueRepresentations.CodeString:
                    case ImGearDICOMValueRepresentations.DecimalString:
                    case ImGearDICOMValueRepresentations.IntegerString:
                    case ImGearDICOMValueRepresentations.LongString:
                    case ImGearDICOMValueRepresentations.LongText:
                    case ImGearDICOMValueRepresentations.PersonName:
                    case ImGearDICOMValueRepresentations.ShortString:
                    case ImGearDICOMValueRepresentations.ShortText:
                    case ImGearDICOMValueRepresentations.UnlimitedText:
                    case ImGearDICOMValueRepresentations.Time:
                    case ImGearDICOMValueRepresentations.DateTime:
                    case ImGearDICOMValueRepresentations.ApplicationEntity:
                    case ImGearDICOMValueRepresentations.AgeString:
                    case ImGearDICOMValueRepresentations.Date:
                        {
                            return A;
                        }
                    }
                    return 0;
                }
            }
            #endregion Private Methods
        }
        #endregion
        #region public Classes
        /// <summary>
        /// Transfer settings for one stream: B comes from the byte order and A from the explicit-VR
        /// flag of the syntax in C, and I, J and K read those properties back from C.
        /// </summary>
        public class RDC
        {
            /// <summary>
            /// endian of the stream
            /// </summary>
            public QEC A = QEC.C;

            /// <summary>
            /// streaming
            /// </summary>
            public PEC B = PEC.A;

            /// <summary>
            /// transfer syntax for the stream
            /// </summary>
            public ImGearDICOMTransferSyntaxes C = ImGearDICOMTransferSyntaxes.UNKNOWN;

            /// <summary>
            /// transfer syntax to the stream
            /// </summary>
            public ImGearDICOMTransferSyntaxes D = ImGearDICOMTransferSyntaxes.UNKNOWN;

            /// <summary>
            /// flag indicating if this DICOM transfer has _meta (Part10) header
            /// </summary>
            public bool E = false;

            /// <summary>
            /// Starts from a given transfer syntax; an unknown one resets every field, C included,
            /// so C does not keep the syntax passed in.
            /// </summary>
            public RDC(ImGearDICOMTransferSyntaxes syntax)
            {
                this.C = syntax;
                var info = UEC.Find(syntax);
                if (info.TransferSyntax == ImGearDICOMTransferSyntaxes.UNKNOWN)
                {
                    Reset();
                    return;
                }
                // Byte order RL.B maps to PEC.C, RL.A maps to PEC.B, and any other order maps to
                // PEC.A.
                this.B = info.ByteOrder == RL.B ? PEC.C : info.ByteOrder == RL.A ? PEC.B : PEC.A;
                // A depends only on the explicit-VR flag: QEC.A for explicit and QEC.B for
                // implicit, while QEC.C is the reset value.
                this.A = info.IsExplicitVR ? QEC.A : QEC.B;
                // A syntax given this way is not marked as Part 10: D stays UNKNOWN and E stays
                // false, unlike after H.
                this.D = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.E = false;
            }

            public RDC()
            {
                Reset();
            }

            /// <summary>
            /// True when the given syntax has both the byte order and the explicit-VR mode of C,
            /// for example two syntaxes that differ only in compression.
            /// </summary>
            public bool F(ImGearDICOMTransferSyntaxes syntax)
            {
                var info = UEC.Find(syntax);
                return I == info.ByteOrder && J == info.IsExplicitVR;
            }

            /// <summary>
            /// Puts the object back into the state of a stream whose syntax is not known.
            /// </summary>
            private void Reset()
            {
                this.B = PEC.A;
                this.A = QEC.C;
                this.C = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.D = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.E = false;
            }

            /// <summary>
            /// Sets everything from a transfer syntax UID string and marks the stream as Part 10,
            /// with D set to PART_10 and E set to true; an unrecognised UID resets everything
            /// instead.
            /// </summary>
            public void H(string syntaxUid)
            {
                var info = UEC.Find(syntaxUid);
                if (info.TransferSyntax == ImGearDICOMTransferSyntaxes.UNKNOWN)
                {
                    Reset();
                    return;
                }
                this.B = info.ByteOrder == RL.B ? PEC.C : info.ByteOrder == RL.A ? PEC.B : PEC.A;
                this.A = info.IsExplicitVR ? QEC.A : QEC.B;
                this.C = info.TransferSyntax;
                this.D = ImGearDICOMTransferSyntaxes.PART_10;
                this.E = true;
            }
            /// <summary>
            /// I, J and K look C up again on every read, so they follow any later change to C.
            /// </summary>
            public RL I
            {
                get { return UEC.Find(this.C).ByteOrder; }
            }
            public bool J
            {
                get { return UEC.Find(this.C).IsExplicitVR; }
            }
            public ImGearCompressions K
            {
                get { return UEC.Find(this.C).Compression; }
            }
        }
        /// <summary>
        /// Holds three integer factors; D rounds B*C bits up to whole bytes and multiplies the
        /// result by A.
        /// </summary>
        internal class SDC
        {
            public int A;
            public int B;
            public int C;

            public SDC()
            {
                this.A = this.B = this.C = 0;
            }
            public uint D
            {
                get
                {
                    // ((B*C+7) & ~7) >> 3 is the ceiling of B*C/8. With A=10, B=3 and C=5, the 15
                    // bits round up to 16, which is 2 bytes, so D = 20.
                    return (uint)(this.A * (((this.B * this.C + 7) & ~7) >> 3));
                }
            }
        }
        
        /// <summary>
        /// Image attributes for pixel data: the page constructor fills them from a raster page and
        /// save options, and Z, AB and BB derive row size, image size and resolution from them.
        /// </summary>
        internal class TDC
        {
            /// <summary>
            /// number of sample per pixel
            /// </summary>
            /// 
            public int A = 0x0;
            /// <summary>
            /// image photointerpretation
            /// </summary>
            /// 
            public ImGearDICOMPhotoInterpretations B = ImGearDICOMPhotoInterpretations.UNKNOWN;
            /// <summary>
            /// number of rows
            /// </summary>
            /// 
            public int C = 0;
            /// <summary>
            /// number of columns
            /// </summary>
            /// 
            public int D = 0x0;
            /// <summary>
            /// number of bits allocated
            /// </summary>
            /// 
            public int E = 0;
            /// <summary>
            /// number of bits stored
            /// </summary>
            /// 
            public int F = 0x0;
            /// <summary>
            /// high bit position
            /// </summary>
            /// 
            public int G = 0x0;
            /// <summary>
            /// representation of the pixel value
            /// </summary>
            /// 
            public ImGearDICOMPixelRepresenations H = ImGearDICOMPixelRepresenations.UNKNOWN;
            /// <summary>
            /// pixel padding value
            /// </summary>
            /// 
            public int I = 0x0;
            /// <summary>
            /// J and K start at 0 and L starts at 1; the page constructor sets J to 0 and L to 1
            /// again.
            /// </summary>
            public uint J = 0x0;
            public uint K = 0x0;
            public uint L = 0x1;
            /// <summary>
            /// offset of the pixel data
            /// </summary>
            /// 
            public long M;
            /// <summary>
            /// flags representing the pixel padding value is used
            /// </summary>
            /// 
            private bool pixelPaddingUsed = false;
            /// <summary>
            /// horizontal pixel spacing
            /// </summary>
            /// 
            public double O = 0;
            /// <summary>
            /// vertical pixel spacing
            /// </summary>
            /// 
            public double P = 0;
            /// <summary>
            /// Q holds the resolution units taken from the page, and BB picks its number format
            /// from Q.
            /// </summary>
            public ImGearResolutionUnits Q = (ImGearResolutionUnits)0;
            /// <summary>
            /// Indicates how the planes are organized for color images
            /// </summary>
            /// 
            public ImGearDICOMPlanarConfigurations R = ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL;
            /// <summary>
            /// slope value for linear modality conversion
            /// </summary>
            /// 
            public int S;
            /// <summary>
            /// red palette color lookup code
            /// </summary>
            /// 
            public MDC T;
            /// <summary>
            /// green palette color lookup code
            /// </summary>
            /// 
            public MDC U;
            /// <summary>
            /// blue palette color lookup code
            /// </summary>
            /// 
            public MDC V;

            /// <summary>
            /// image statistics
            /// </summary>
            /// 
            public ImGearChannelStatistics W = null;
            /// <summary>
            /// Clears the attributes. L ends at 0 here, although its initializer and the page
            /// constructor give 1, and K, M, S, T, U, V and W keep their initializer values.
            /// </summary>
            public TDC()
            {
                this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                this.H = ImGearDICOMPixelRepresenations.UNKNOWN;
                this.A = this.G = this.D = this.F = this.E = this.I = this.C = 0;
                this.J = this.L = 0;
                this.R = ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL;
                this.O = this.P = 0;
                this.Q = ((ImGearResolutionUnits)(0));
            }
            /// <summary>
            /// Derives the attributes for saving a page: the sample layout comes from the bit
            /// depth, the photometric interpretation from the color space and target transfer
            /// syntax, the pixel representation from format.E, the spacing from the page
            /// resolution, and statistics are added when requested.
            /// </summary>
            public TDC(LS format, DicomFormat.DicomSaveOptions settings, ImGearRasterPage page)
            {
                this.R = ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL;
                this.C = page.DIB.Height;
                this.D = page.DIB.Width;
                // The bit depth DEC.TW reports for format.C selects bits allocated E, bits stored
                // F, high bit G and samples per pixel A.
                int bitsPerPixel = DEC.TW(format.C);
                switch (bitsPerPixel)
                {
                case 1:
                    {
                        this.E = 1;
                        this.F = 1;
                        this.G = 0;
                        this.A = 1;
                        break;
                    }
                case 8:
                    {
                        this.E = 8;
                        this.F = 8;
                        this.G = 7;
                        this.A = 1;
                        break;
                    }
                // Depths 9 to 16 use 16-bit containers and keep the real depth as bits stored, so
                // 12 gives E 16, F 12 and G 11.
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                    {
                        this.E = 16;
                        this.F = bitsPerPixel;
                        this.G = bitsPerPixel - 1;
                        this.A = 1;
                        break;
                    }
                // 24 bits become three 8-bit samples, and only in this case is the planar
                // configuration R taken from the save settings; all other depths keep
                // PIXEL_BY_PIXEL.
                case 24:
                    {
                        this.E = 8;
                        this.F = 8;
                        this.G = 7;
                        this.A = 3;
                        this.R = settings.PlanarConfiguration;
                        break;
                    }
                case 32:
                    {
                        this.E = 32;
                        this.F = 32;
                        this.G = 31;
                        this.A = 1;
                        break;
                    }
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                // Depths 2 to 7, and any depth not listed, clear the sample fields and report
                // error 9 through ImGearException.ThrowError.
                default:
                    {
                        this.E = this.F = this.G = this.A = 0;
                        ImGearException.ThrowError((ImGearErrorCodes)
                        9, StringTable.Get(10576));
                        break;
                    }
                }
                this.J = 0;
                this.L = 1;
                this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                // Maps the page color space to a first interpretation; a color space not listed
                // leaves UNKNOWN for the sample-count check below to settle.
                switch ((int)format.A.Value)
                {
                case (int)ImGearColorSpaceIDs.I:
                case (int)ImGearColorSpaceIDs.LAB:
                    {
                        this.B = ImGearDICOMPhotoInterpretations.MONOCHROME2;
                        // StorePalette can replace MONOCHROME2 with PALETTE_COLOR only for LAB
                        // with a palette, because it returns early for color space I.
                        StorePalette(page, format);
                        break;
                    }
                case (int)ImGearColorSpaceIDs.RGB:
                    {
                        this.B = ImGearDICOMPhotoInterpretations.RGB;
                        break;
                    }
                case (int)ImGearColorSpaceIDs.YUV:
                    {
                        this.B = ImGearDICOMPhotoInterpretations.YBR_FULL;
                        break;
                    }
                }
                // Makes the interpretation fit the sample count: a single sample keeps
                // MONOCHROME1, MONOCHROME2 or PALETTE_COLOR and turns anything else, such as RGB,
                // into MONOCHROME2.
                switch (this.A)
                {
                case 1:
                    {
                        if (this.B != ImGearDICOMPhotoInterpretations.MONOCHROME1 && this.B != ImGearDICOMPhotoInterpretations.MONOCHROME2 && this.B != ImGearDICOMPhotoInterpretations.PALETTE_COLOR)
                        {
                            this.B = ImGearDICOMPhotoInterpretations.MONOCHROME2;//unknown -> GRAYSCALE

                        }
                        break;
                    }
                case 3:
                    {
                        // For three samples, a color interpretation is adjusted to what the target
                        // syntax stores.
                        if (this.B == ImGearDICOMPhotoInterpretations.RGB || this.B == ImGearDICOMPhotoInterpretations.HSV || this.B == ImGearDICOMPhotoInterpretations.YBR_FULL || this.B == ImGearDICOMPhotoInterpretations.YBR_FULL_422 || this.B == ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422 || this.B == ImGearDICOMPhotoInterpretations.YBR_ICT || this.B == ImGearDICOMPhotoInterpretations.YBR_RCT)
                        {
                            // Syntaxes not listed keep the interpretation from the color space, so
                            // a YUV page saved with such a syntax stays YBR_FULL.
                            switch (settings.SaveTransferSyntax)
                            {
                            // These three JPEG syntaxes store YBR_FULL_422 and accept only
                            // pixel-interleaved data; PLANE_BY_PLANE reports error 3.
                            case ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1:
                            case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4:
                            case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
                                {
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError((ImGearErrorCodes)
                                        3, StringTable.Get(10641));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.YBR_FULL_422;
                                    break;
                                }
                            // The other JPEG process syntaxes, the lossless ones included, store
                            // RGB under the same pixel-interleaved requirement.
                            case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_3_5:
                            case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_6_8:
                            case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_7_9:
                            case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_10_12:
                            case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_11_13:
                            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14:
                            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_15:
                            case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_16_18:
                            case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_17_19:
                            case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_20_22:
                            case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_21_23:
                            case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_24_26:
                            case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_25_27:
                            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_28:
                            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_29:
                            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14:
                            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS:
                                {
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError((ImGearErrorCodes)
                                        3, StringTable.Get(10641));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.RGB;
                                    break;
                                }
                            // The JPEG 2000 syntaxes also store RGB and reject PLANE_BY_PLANE, but
                            // with a different message from the JPEG cases.
                            case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
                            case ImGearDICOMTransferSyntaxes.JPEG_2K:
                                {
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError((ImGearErrorCodes)
                                        3, StringTable.Get(10726));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.RGB;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A three-sample page whose interpretation is not a color one, such as
                            // MONOCHROME2 from color space I, is stored as RGB.
                            this.B = ImGearDICOMPhotoInterpretations.RGB;
                        }
                        break;
                    }
                case 2:
                // A sample count of 2, or the 0 left by an unsupported depth, sets UNKNOWN and
                // reports error 9.
                default:
                    {
                        this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                        ImGearException.ThrowError((ImGearErrorCodes)
                        9, StringTable.Get(10576));
                        break;
                    }
                }
                // When format.E is set, pixels are signed two's complement; otherwise they are
                // unsigned.
                if (format.E)
                {
                    this.H = ImGearDICOMPixelRepresenations.COMPLEMENT_2S;
                }
                else
                {
                    this.H = ImGearDICOMPixelRepresenations.UNSIGNED;
                }
                var resolution = (ImGearResolution)page.DIB.ImageResolution;
                this.Q = resolution.Units;
                // Spacing O and P is set only when both numerators are positive; otherwise both
                // stay 0 and BB later reports an empty resolution.
                if (resolution.XNumerator > 0 && resolution.YNumerator > 0)
                {
                    switch (this.Q)
                    {
                    // Both unit cases compute denominator * 1000 / numerator, so numerator 1000
                    // and denominator 72 give 72.
                    case (ImGearResolutionUnits)0:
                        {
                            this.O = resolution.XDenominator / (resolution.XNumerator / 1000.0); //to DPI

                            this.P = resolution.YDenominator / (resolution.YNumerator / 1000.0); //to DPI

                            break;
                        }
                    case (ImGearResolutionUnits)1:
                        {
                            this.O = resolution.XDenominator * (1000.0 / resolution.XNumerator);

                            this.P = resolution.YDenominator * (1000.0 / resolution.YNumerator);

                            break;
                        }
                    default:
                        {
                            //for any other resolution unit type convert it to PPM

                            resolution = new ImGearResolution(resolution.XNumerator, resolution.XDenominator, resolution.YNumerator, resolution.YDenominator, this.Q);
                            // Other units are converted to units value 1 on a fresh copy, Q is set
                            // to 1 inside the call, and the same formula is then applied to the
                            // converted values.
                            resolution.ConvertUnits(this.Q = (ImGearResolutionUnits)1);
                            this.O = resolution.XDenominator * (1000.0 / resolution.XNumerator);

                            this.P = resolution.YDenominator * (1000.0 / resolution.YNumerator);

                            break;
                        }
                    }
                }
                // | binds tighter than &&, so statistics are computed when either save flag is set
                // and format.C has exactly one entry.
                if (settings.SaveFragmented | settings.SaveStudyRootDirectory && format.C.Length == 1)
                {
                    ImGearChannelStatistics[] statistics = ImGearRasterProcessing.CalculateStatistics(page);
                    // W is kept only when exactly one channel statistic comes back; otherwise it
                    // stays null.
                    if (statistics.Length == 1)
                        this.W = statistics[0];
                }
            }
            /// <summary>
            /// Indicates if pixel padding value is used.
            /// </summary>
            ///
            /// <returns>
            /// true if pixel padding value is used, false otherwise
            /// </returns>
            public bool X
            {
                get
                {
                    // pixelPaddingUsed is private and starts false, and X is the only way to read
                    // it from outside.
                    return this.pixelPaddingUsed;
                }
            }
            /// <summary>
            /// Compares sample layout, dimensions, interpretation and pixel representation;
            /// spacing, planar configuration, palette, padding and statistics are not compared, and
            /// null gives false.
            /// </summary>
            public bool Y(DEC.TDC other)
            {
                bool equal = false;
                if (other != null && other.A == this.A)
                {
                    if (other.E == this.E && other.F == this.F && other.C == this.C && other.D == this.D && other.G == this.G && other.B == this.B && other.H == this.H)
                    {
                        equal = true;
                    }
                }
                return equal;
            }
            /// <summary>
            /// a byte length of the scan line
            /// </summary>
            public int Z
            {
                // For 10 columns of three 8-bit samples, (10*8*3+7)>>3 gives 30 bytes per row.
                get
                {
                    // The bits in a row are rounded up to whole bytes, so a 1-bit image packs eight
                    // pixels per byte.
                    return (this.D * this.E * this.A + 7) >> 3;
                }
            }
            /// <summary>
            /// a byte length of the image
            /// </summary>
            public int AB
            {
                get
                {
                    // Rows C times the rounded row length Z, so rows are padded only by that byte
                    // rounding: 3 rows of 30 bytes give 90.
                    return this.C * this.Z;
                }
            }
            /// <summary>
            /// Obtain image resolution set in DICOM dispersion.
            /// </summary>
            ///
            /// <returns>
            /// Image spacial resolution.
            /// </returns>
            public ImGearResolution BB()
            {
                // Inverts the constructor's spacing formula, so that denominator * 1000 /
                // numerator gives back O and P.
                ImGearResolution resolution;
                resolution = new ImGearResolution();
                if (this.O != 0 && this.P != 0)
                {
                    resolution.Units = this.Q;
                    // Units value 1 keeps five decimal places: O = 72.5 gives 7250000 / 100000000,
                    // which yields 72.5 again in that formula.
                    if (this.Q == (ImGearResolutionUnits)1)//PPM

                    {
                        resolution.XNumerator = 100000000;
                        resolution.XDenominator = (int)(100000 * this.O);
                        resolution.YNumerator = 100000000;
                        resolution.YDenominator = (int)(100000 * this.P);
                    }
                    else
                    {
                        // Other units keep only the whole part, so 72.5 becomes 72 over 1000.
                        resolution.XNumerator = 1000;
                        resolution.XDenominator = (int)this.O;
                        resolution.YNumerator = 1000;
                        resolution.YDenominator = (int)this.P;
                    }
                    // A spacing too small to survive truncation, e.g. 0.000001 under units 1,
                    // gives a denominator of 0, which is raised to 1 so the ratio stays defined.
                    if (resolution.XDenominator == 0)
                    {
                        resolution.XDenominator = 1;
                    }
                    if (resolution.YDenominator == 0)
                    {
                        resolution.YDenominator = 1;
                    }
                }
                else
                {
                    // Missing spacing gives units 0, numerators 0 and denominators 1, which the
                    // page constructor's positive-numerator check treats as no resolution.
                    resolution.Units = (ImGearResolutionUnits)0;//INCH

                    resolution.XNumerator = resolution.YNumerator = 0;
                    resolution.XDenominator = resolution.YDenominator = 1;
                }
                return resolution;
            }
            /// <summary>
            /// Splits the palette into red, green and blue lookup values.
            /// </summary>
            ///
            /// <param name="page">
            /// [in] the raster page.
            /// </param>
            /// <param name="format">
            /// [in] the page format holding the palette.
            /// </param>
            private void StorePalette(ImGearRasterPage page, LS format)
            {
                // When format.B.B is null, the interpretation and palette fields stay as the
                // caller set them.
                var palette = format.B.B;
                if (palette != null)
                {
                    // do not tag monochrome images as palette PhotoInterpretation

                    if (format.A.Value == ImGearColorSpaceIDs.I)
                        return;
                    // Each palette color gets one lookup entry for red, green and blue, written
                    // into the D arrays of T, U and V.
                    int count = palette.Length;
                    // PALETTE_COLOR is set before the tables are built and replaces the
                    // MONOCHROME2 chosen by the constructor.
                    this.B = ImGearDICOMPhotoInterpretations.PALETTE_COLOR;
                    T = new MDC(count);
                    U = new MDC(count);
                    V = new MDC(count);
                    for (int index = 0; index < count; index++)
                    {
                        // Palettes of up to 256 entries hold 8-bit components that are shifted
                        // into the high byte, so red 200 becomes 51200; components of larger
                        // palettes are stored unchanged.
                        T.D[index] =
                        count > 256 ? palette[index].Red : (ushort)(palette[index].Red << 8);
                        U.D[index] =
                        count > 256 ? palette[index].Green : (ushort)(palette[index].Green << 8);
                        V.D[index] =
                        count > 256 ? palette[index].Blue : (ushort)(palette[index].Blue << 8);
                    }
                }
            }
        }
        #endregion public Classes

        #region Public Classes
        /// <summary>
        /// DICOM stream common header data
        /// </summary>
        public partial class VDC : HK
        {
            private const int WJ = 0x0010;

            /// <summary>
            /// Transfer settings for the stream; only the single-argument constructor creates one
            /// here.
            /// </summary>
            public RDC XJ = null;

            public AEC YJ = null;

            private SDC ZJ = null;

            private TDC AK = null;

            public UDC Y = null;

            public UU ZE = null;

            public HK BK = null;

            public HK CK = null;

            public DicomFormat.DicomSaveOptions DK = null;

            /// <summary>
            /// ES runs first, then the stream is stored and a new RDC with an unknown syntax is
            /// attached.
            /// </summary>
            public VDC(UU stream)
            {
                ES();
                this.ZE = stream;
                XJ = new RDC();
            }
            public VDC(UU stream, int index)
            {
                ES();
                this.ZE = stream;
                // A negative index is clamped to 0 before it is stored in CS.S; this constructor
                // does not create an RDC.
                if (index < 0)
                {
                    index = 0;
                }
                this.CS.S = index;
            }

            /// <summary>
            /// Returns the masked byte, not 0 or 1: the result is nonzero exactly when the mask bit
            /// is set in bits[position / 8].
            /// </summary>
            private byte BR(byte[] bits, int position)
            {
                // A position past bits.Length * 8 - 1 indexes beyond the array and throws
                // IndexOutOfRangeException.
                var current = bits[position / 8];
                // shift is position mod 8, so position 11 reads byte 1 with shift 3, and the mask
                // is TNA shifted right three times.
                int shift = position - (position / 8) * 8;
                byte mask = TNA;
                for (int step = 0; step < shift; step++)
                {
                    // The mask starts at TNA and moves right once for each bit of offset, so bit 0
                    // of the offset lines up with TNA.
                    mask = (byte)(mask >> 1);
                }
                return (byte)(current & mask);
            }
        }
        #endregion
    }
}
