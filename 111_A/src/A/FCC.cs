/*
 * Converts loosely typed values into the typed arrays and byte lengths that a DICOM element
 * stores, and describes transfer syntaxes and raster layouts for writing. In SBC, NB picks a
 * converter from the value representation in F and records in H how many values were supplied;
 * each converter returns null with length 0 when nothing usable remains. QB and TB then set the
 * even length in G and the padding flag L, with PB marking one tag whose length comes from O
 * instead of from the caller. TBC maps a transfer syntax's DDC record onto YCC and ZCC choices,
 * UBC sizes a block of packed rows, and VBC derives bit allocation, photometric interpretation,
 * resolution and optional statistics from an ImageGear page.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;
using ImageGear.Processing;
using System;
using System.Collections;
using System.Collections.Generic;

namespace A
{
    internal partial class FCC : LI
    {
        internal partial class SBC
        {
            /// <summary>
            /// Builds the payload for integer-string values. Strings are kept as they are, and
            /// other elements are kept as their ToString text only when GB accepts them. The
            /// collected list goes to EB, which also sets length. An element whose conversion
            /// throws FormatException or InvalidCastException is dropped, and any other
            /// SystemException propagates. If nothing is collected, for example an empty array or a
            /// value GB rejects, the result is null and length stays 0.
            /// </summary>
            private object HB(object value, out int length)
            {
                object result = null;
                length = 0;
                ArrayList arrayList = new ArrayList();
                if (value is Array)
                {
                    Array array = (Array)value;
                    foreach (object current in array)
                    {
                        if (current is string)
                        {
                            arrayList.Add(current as string);
                        }
                        else
                        {
                            if (!GB(current))
                            {
                                continue;
                            }
                            try
                            {
                                arrayList.Add(current.ToString());
                            }
                            catch (SystemException ex)
                            {
                                if (ex is FormatException || ex is InvalidCastException)
                                {
                                    continue;
                                }
                                throw;
                            }
                        }
                    }
                }
                else if (value is string)
                {
                    arrayList.Add(value as string);
                }
                else if (GB(value))
                {
                    try
                    {
                        arrayList.Add(value.ToString());
                    }
                    catch (SystemException ex)
                    {
                        if (!(ex is FormatException) && !(ex is InvalidCastException))
                        {
                            throw;
                        }
                    }
                }
                // EB always receives an object[] of strings, even for a single value, so single
                // and multiple values share one encoding path.
                if (arrayList.Count > 0)
                {
                    result = this.EB(arrayList.ToArray(), out length);
                }
                return result;
            }

            /// <summary>
            /// Converts the value to integers and then packs them according to F. Strings go
            /// through Convert.ToInt32 inside a try, so text such as "12a" is skipped. Text outside
            /// the Int32 range raises OverflowException, which is not caught. Non-string elements
            /// must pass GB and are converted outside any try, so their conversion errors
            /// propagate.
            /// </summary>
            private object IB(object value, out int length)
            {
                object result = null;
                length = 0;
                ArrayList arrayList = new ArrayList();
                if (value is Array)
                {
                    Array array = (Array)value;
                    foreach (object current in array)
                    {
                        if (current is string)
                        {
                            try
                            {
                                arrayList.Add(Convert.ToInt32(current));
                            }
                            catch (SystemException ex)
                            {
                                if (ex is FormatException || ex is InvalidCastException)
                                {
                                    continue;
                                }
                                throw;
                            }
                        }
                        else
                        {
                            if (!GB(current))
                            {
                                continue;
                            }
                            // In the default unchecked context the uint cast keeps the bit pattern
                            // instead of failing above int.MaxValue: 4294967295u becomes -1, which
                            // is still the right four bytes for UnsignedLong output.
                            if (current is uint)
                            {
                                arrayList.Add((int)((uint)current));
                            }
                            else
                            {
                                arrayList.Add(Convert.ToInt32(current));
                            }
                        }
                    }
                }
                else if (value is string)
                {
                    try
                    {
                        arrayList.Add(Convert.ToInt32(value as string));
                    }
                    catch (SystemException ex)
                    {
                        if (!(ex is FormatException) && !(ex is InvalidCastException))
                        {
                            throw;
                        }
                    }
                }
                else if (GB(value))
                {
                    if (value is uint)
                    {
                        arrayList.Add((int)((uint)value));
                    }
                    else
                    {
                        arrayList.Add(Convert.ToInt32(value));
                    }
                }
                if (arrayList.Count > 0)
                {
                    // Packing depends on F. For SequenceOfItems and for any representation not
                    // listed, result stays null and length stays 0, even though values were
                    // collected.
                    switch (this.F)
                    {
                    case ImGearDICOMValueRepresentations.SequenceOfItems:
                        break;
                    // Integer strings are re-rendered with int.ToString and encoded by B.N, and
                    // the byte count of that encoding becomes length.
                    case ImGearDICOMValueRepresentations.IntegerString:
                    {
                        List<string> list = new List<string>(arrayList.Count);
                        foreach (int item in arrayList)
                        {
                            list.Add(item.ToString());
                        }
                        byte[] bytes = this.B.N(list, this.F);
                        length = bytes.Length;
                        result = bytes;
                        break;
                    }
                    // Four bytes per value, so three longs give length 12; one int[] serves both
                    // signed and unsigned longs because the uint cast above kept the bits.
                    case ImGearDICOMValueRepresentations.SignedLong:
                    case ImGearDICOMValueRepresentations.UnsignedLong:
                        result = arrayList.ToArray(typeof(int));
                        length = arrayList.Count * 4;
                        break;
                    // Only the low 16 bits survive: 70000 & 65535 is 4464, and 65535 becomes
                    // (short)-1, which still holds the right bits for UnsignedShort. Length is two
                    // bytes per value.
                    case ImGearDICOMValueRepresentations.SignedShort:
                    case ImGearDICOMValueRepresentations.UnsignedShort:
                    {
                        short[] shorts = new short[arrayList.Count];
                        int index = 0;
                        foreach (int item in arrayList)
                        {
                            shorts[index++] = (short)(item & 65535);
                        }
                        result = shorts;
                        length = shorts.Length * 2;
                        break;
                    }
                    }
                }
                return result;
            }

            /// <summary>
            /// Produces a byte[] for byte-oriented representations. A byte[] input is cloned, so
            /// the caller's array and the payload are separate. Any other array keeps only its byte
            /// elements and silently drops ints or strings. An array with no bytes yields an empty
            /// array with length 0 rather than null, while a non-byte scalar yields null.
            /// </summary>
            private object JB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array array = (Array)value;
                    byte[] bytes = null;
                    if (array is byte[])
                    {
                        bytes = (array.Clone() as byte[]);
                    }
                    else
                    {
                        ArrayList arrayList = new ArrayList();
                        foreach (object current in array)
                        {
                            if (current is byte)
                            {
                                arrayList.Add((byte)current);
                            }
                        }
                        bytes = new byte[arrayList.Count];
                        arrayList.CopyTo(bytes);
                    }
                    result = bytes;
                    length = bytes.Length;
                }
                else if (value is byte)
                {
                    byte[] single = new byte[1];
                    single[0] = (byte)value;
                    result = single;
                    length = 1;
                }
                return result;
            }

            /// <summary>
            /// Packs attribute tags as pairs of 16-bit words, high half first: 0x00280010u becomes
            /// { 0x0028, 0x0010 }. The buffer is sized for every element, and non-uint elements are
            /// skipped without taking a slot. The array is then trimmed to the words actually
            /// filled, so length is four bytes per accepted tag.
            /// </summary>
            private object KB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array array = (Array)value;
                    ushort[] words = new ushort[array.Length * 2];
                    int count = 0;
                    foreach (object current in array)
                    {
                        if (current is uint)
                        {
                            words[count * 2] = (ushort)((uint)current >> 16);
                            words[count * 2 + 1] = (ushort)((uint)current & 65535u);
                            count++;
                        }
                    }
                    // For an array of three items of which two are uint, count is 2 and wordCount
                    // is 4, so the six-word buffer is cut down to four words and length is 8.
                    int wordCount = count * 2;
                    if (wordCount != words.Length)
                    {
                        ushort[] trimmed = new ushort[wordCount];
                        Array.Copy(words, trimmed, wordCount);
                        words = trimmed;
                    }
                    result = words;
                    length = words.Length * 2;
                }
                else if (value is uint)
                {
                    uint tag = (uint)value;
                    ushort[] single = new ushort[2];
                    single[0] = (ushort)(tag >> 16);
                    single[1] = (ushort)(tag & 65535u);
                    result = single;
                    length = 4;
                }
                return result;
            }

            /// <summary>
            /// Same scheme as JB, but for 16-bit words: a ushort[] is cloned, other arrays keep
            /// only their ushort elements, and a single ushort becomes a one-element array. Length
            /// is two bytes per word.
            /// </summary>
            private object LB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array array = (Array)value;
                    ushort[] words = null;
                    if (array is ushort[])
                    {
                        words = (array.Clone() as ushort[]);
                    }
                    else
                    {
                        ArrayList arrayList = new ArrayList();
                        foreach (object current in array)
                        {
                            if (current is ushort)
                            {
                                arrayList.Add((ushort)current);
                            }
                        }
                        words = new ushort[arrayList.Count];
                        arrayList.CopyTo(words);
                    }
                    length = ((words == null) ? 0 : (words.Length * 2));
                    result = words;
                }
                else if (value is ushort)
                {
                    ushort[] single = new ushort[1];
                    single[0] = (ushort)value;
                    result = single;
                    length = 2;
                }
                return result;
            }

            /// <summary>
            /// Same scheme for floating-point data, except that float elements are widened to
            /// double. Length therefore counts eight bytes per value whatever the input width, so
            /// two floats give length 16. Integers and strings are dropped.
            /// </summary>
            private object MB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array array = (Array)value;
                    double[] doubles = null;
                    if (array is double[])
                    {
                        doubles = (array.Clone() as double[]);
                    }
                    else
                    {
                        ArrayList arrayList = new ArrayList();
                        foreach (object current in array)
                        {
                            if (current is float || current is double)
                            {
                                arrayList.Add(Convert.ToDouble(current));
                            }
                        }
                        doubles = new double[arrayList.Count];
                        arrayList.CopyTo(doubles);
                    }
                    length = ((doubles == null) ? 0 : (doubles.Length * 8));
                    result = doubles;
                }
                else
                {
                    if (value is float || value is double)
                    {
                        double[] single = new double[1];
                        single[0] = Convert.ToDouble(value);
                        result = single;
                        length = 8;
                    }
                }
                return result;
            }

            /// <summary>
            /// Entry point of the conversion. It clears G and length, records the number of
            /// supplied values in H, and dispatches on F to exactly one converter. If PB marks the
            /// current tag and P is false, nothing is converted and null is returned.
            /// Representations that no branch covers, such as SequenceOfItems, also return null
            /// with length 0.
            /// </summary>
            private object NB(object value, out int length)
            {
                object result = null;
                // G is cleared on every call, so a padded length that QB computed for an earlier
                // value does not carry over.
                this.G = 0;
                length = 0;
                if (!this.PB() || this.P)
                {
                    if (value is Array)
                    {
                        Array array = (Array)value;
                        // H counts the values supplied, not the ones that survive conversion, so
                        // an array of five with two unusable items still gives H = 5.
                        this.H = array.Length;
                    }
                    else
                    {
                        this.H = 1;
                    }
                    // These text representations go to EB with the raw value. IntegerString
                    // differs: HB first normalizes it to strings.
                    if (this.F == ImGearDICOMValueRepresentations.ApplicationEntity || this.F == ImGearDICOMValueRepresentations.AgeString || this.F == ImGearDICOMValueRepresentations.CodeString || this.F == ImGearDICOMValueRepresentations.Date || this.F == ImGearDICOMValueRepresentations.DateTime || this.F == ImGearDICOMValueRepresentations.LongString || this.F == ImGearDICOMValueRepresentations.LongText || this.F == ImGearDICOMValueRepresentations.PersonName || this.F == ImGearDICOMValueRepresentations.ShortString || this.F == ImGearDICOMValueRepresentations.ShortText || this.F == ImGearDICOMValueRepresentations.Time || this.F == ImGearDICOMValueRepresentations.UniqueIdentifier || this.F == ImGearDICOMValueRepresentations.UnlimitedText)
                    {
                        result = this.EB(value, out length);
                    }
                    else
                    {
                        if (this.F == ImGearDICOMValueRepresentations.AttributeTag)
                        {
                            result = this.KB(value, out length);
                        }
                        else
                        {
                            // DecimalString, although text, is grouped with the binary
                            // floating-point representations and handled by FB.
                            if (this.F == ImGearDICOMValueRepresentations.DecimalString || this.F == ImGearDICOMValueRepresentations.FloatingPointSingle || this.F == ImGearDICOMValueRepresentations.FloatingPointDouble)
                            {
                                result = this.FB(value, out length);
                            }
                            else
                            {
                                if (this.F == ImGearDICOMValueRepresentations.IntegerString)
                                {
                                    result = this.HB(value, out length);
                                }
                                else
                                {
                                    if (this.F == ImGearDICOMValueRepresentations.SignedLong || this.F == ImGearDICOMValueRepresentations.SignedShort || this.F == ImGearDICOMValueRepresentations.UnsignedLong || this.F == ImGearDICOMValueRepresentations.UnsignedShort)
                                    {
                                        result = this.IB(value, out length);
                                    }
                                    else
                                    {
                                        // Unknown is treated as raw bytes, the same as
                                        // OtherByteString.
                                        if (this.F == ImGearDICOMValueRepresentations.OtherByteString || this.F == ImGearDICOMValueRepresentations.Unknown)
                                        {
                                            result = this.JB(value, out length);
                                        }
                                        else
                                        {
                                            if (this.F == ImGearDICOMValueRepresentations.OtherWordString)
                                            {
                                                result = this.LB(value, out length);
                                            }
                                            else
                                            {
                                                if (this.F == ImGearDICOMValueRepresentations.OtherFloatString)
                                                {
                                                    result = this.MB(value, out length);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Finds the value representation the DICOM dictionary gives for tag. A record whose
            /// Tag is 0 counts as a failed lookup. A dictionary entry of Unknown is also mapped to
            /// None, so callers see None in both cases.
            /// </summary>
            private ImGearDICOMValueRepresentations OB(int tag)
            {
                ImGearDICOMValueRepresentations result = ImGearDICOMValueRepresentations.None;
                IImGearMetadataDictRecord imGearMetadataDictRecord = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, tag);
                if (imGearMetadataDictRecord.Tag != 0)
                {
                    ImGearDICOMMetadataDictRecord imGearDICOMMetadataDictRecord = (ImGearDICOMMetadataDictRecord)imGearMetadataDictRecord;
                    if (imGearDICOMMetadataDictRecord.ValueRepresentation != ImGearDICOMValueRepresentations.Unknown)
                    {
                        result = imGearDICOMMetadataDictRecord.ValueRepresentation;
                    }
                }
                return result;
            }
            /// <summary>
            /// True only when the packed tag from RB equals the fixed value 2145386512 and S is 0.
            /// NB, QB and TB all branch on this case.
            /// </summary>
            private bool PB()
            {
                return this.RB == 2145386512 && this.S == 0;
            }
            /// <summary>
            /// Sets G to the length that will be written. That is O.I for the tag marked by PB when
            /// P is false, and valueLength otherwise. An odd length is rounded up to even, and L
            /// records that padding is needed: 7 becomes 8 with L true, while 8 stays 8 with L
            /// false. A length of -1 is kept as is and clears L.
            /// </summary>
            private void QB(int valueLength)
            {
                if (this.PB() && !this.P)
                {
                    this.G = (int)this.O.I;
                }
                else
                {
                    this.G = valueLength;
                }
                if (this.G != -1 && (this.G & 1) > 0)
                {
                    this.G++;
                    this.L = true;
                    return;
                }
                this.L = false;
            }
            /// <summary>
            /// Packs the 16-bit halves back into one tag, with D in the upper half: D = 0x0008 and
            /// E = 0x0016 give 0x00080016. UB performs the reverse split.
            /// </summary>
            private int RB
            {
                get
                {
                    return (int)this.D << 16 | (int)this.E;
                }
            }

            /// <summary>
            /// Returns 32 for every text representation in either case group and 0 for all others,
            /// UniqueIdentifier included; the two groups yield the same value.
            /// </summary>
            private byte SB
            {
                get
                {
                    ImGearDICOMValueRepresentations valueRepresentation = this.F;
                    switch (valueRepresentation)
                    {
                    case ImGearDICOMValueRepresentations.CodeString:
                    case ImGearDICOMValueRepresentations.DecimalString:
                    case ImGearDICOMValueRepresentations.IntegerString:
                    case ImGearDICOMValueRepresentations.LongString:
                    case ImGearDICOMValueRepresentations.LongText:
                    case ImGearDICOMValueRepresentations.PersonName:
                    case ImGearDICOMValueRepresentations.ShortString:
                        return 32;
                    case ImGearDICOMValueRepresentations.ShortText:
                    case ImGearDICOMValueRepresentations.UnlimitedText:
                    case ImGearDICOMValueRepresentations.Time:
                    case ImGearDICOMValueRepresentations.DateTime:
                    case ImGearDICOMValueRepresentations.ApplicationEntity:
                    case ImGearDICOMValueRepresentations.AgeString:
                    case ImGearDICOMValueRepresentations.Date:
                        return 32;
                    }
                    return 0;
                }
            }

            private void TB(int valueLength)
            {
                if (this.I == null && !this.PB())
                {
                    if (FCC.XM)
                    {
                        FCC.KMB(Convert.ToString(this.RB, 16), TDC.B(2212));
                    }
                    return;
                }
                this.K = true;
                this.QB(valueLength);
            }
            /// <summary>
            /// Sets identity and ownership. The tag is split into D (upper 16 bits) and E (lower 16
            /// bits), so RB later returns the same value. Owner, flag and number are stored in C, J
            /// and M.
            /// </summary>
            private void UB(RL owner, int tag, bool flag, int number)
            {
                this.D = (ushort)(tag >> 16);
                this.E = (ushort)(tag & 65535);
                this.C = owner;
                this.J = flag;
                this.M = number;
            }
        }

        /// <summary>
        /// Holds a transfer syntax in C together with YCC and ZCC values derived from its DDC
        /// record. It also holds D and E, which H sets to PART_10 and true when the syntax comes
        /// from a UID string. An unrecognized syntax falls back to the defaults set by G.
        /// </summary>
        public class TBC
        {
            public ZCC A;

            public YCC B;

            public ImGearDICOMTransferSyntaxes C;

            public ImGearDICOMTransferSyntaxes D;

            public bool E;

            public TBC(ImGearDICOMTransferSyntaxes syntax)
            {
                this.C = syntax;
                GDC info = DDC.B(syntax);
                if (info.A == ImGearDICOMTransferSyntaxes.UNKNOWN)
                {
                    // G overwrites C with UNKNOWN, so an unrecognized syntax is not kept even
                    // though it was assigned just above.
                    this.G();
                    return;
                }
                // FM.A maps to YCC.A, FM.MC maps to YCC.B, and every other FM value maps to YCC.C.
                // H repeats the same mapping.
                this.B = ((info.B == FM.A) ? YCC.A : ((info.B != FM.MC) ? YCC.C : YCC.B));
                this.A = (info.C ? ZCC.A : ZCC.B);
                this.D = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.E = false;
            }

            public TBC()
            {
                this.G();
            }

            /// <summary>
            /// Compares only the B and C parts of the two DDC records, not the syntax enums, so two
            /// different syntaxes that share both values count as matching.
            /// </summary>
            public bool F(ImGearDICOMTransferSyntaxes syntax)
            {
                GDC info = DDC.B(syntax);
                return this.I == info.B && this.J == info.C;
            }

            /// <summary>
            /// ZCC.C is assigned only here; the record-based mapping in the constructor and in H
            /// gives ZCC.A or ZCC.B.
            /// </summary>
            private void G()
            {
                this.B = YCC.A;
                this.A = ZCC.C;
                this.C = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.D = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.E = false;
            }

            /// <summary>
            /// Parses a syntax UID through DDC. Unlike the enum constructor, it stores the syntax
            /// found in the record rather than the input, and it sets D to PART_10 and E to true.
            /// An unknown UID resets everything through G, D and E included.
            /// </summary>
            public void H(string syntaxUid)
            {
                GDC info = DDC.B(syntaxUid);
                if (info.A == ImGearDICOMTransferSyntaxes.UNKNOWN)
                {
                    this.G();
                    return;
                }
                this.B = ((info.B == FM.A) ? YCC.A : ((info.B != FM.MC) ? YCC.C : YCC.B));
                this.A = (info.C ? ZCC.A : ZCC.B);
                this.C = info.A;
                this.D = ImGearDICOMTransferSyntaxes.PART_10;
                this.E = true;
            }

            /// <summary>
            /// I, J and K look up the DDC record again on each access instead of caching it, so
            /// they always follow the current C.
            /// </summary>
            public FM I
            {
                get
                {
                    return DDC.B(this.C).B;
                }
            }
            public bool J
            {
                get
                {
                    return DDC.B(this.C).C;
                }
            }

            public ImGearCompressions K
            {
                get
                {
                    return DDC.B(this.C).D;
                }
            }
        }

        /// <summary>
        /// D is A times the byte width of B * C bits, rounded up to a whole byte. With B = 12 and C
        /// = 3, the 36 bits become 40 after adding 7 and masking with -8, and 40 &gt;&gt; 3 is 5
        /// bytes. With A = 100, D is 500.
        /// </summary>
        internal class UBC
        {
            public int A;

            public int B;

            public int C;

            public UBC()
            {
                this.A = 0;
                this.B = 0;
                this.C = 0;
            }

            public uint D
            {
                get
                {
                    // Addition binds tighter than &, so this reads ((B * C + 7) & -8) >> 3; the
                    // product is computed in int and cast to uint only at the end.
                    return (uint)(this.A * ((this.B * this.C + 7 & -8) >> 3));
                }
            }
        }

        internal partial class VBC
        {
            public int A;

            public ImGearDICOMPhotoInterpretations B;

            public int C;

            public int D;

            public int E;

            public int F;

            public int G;

            public ImGearDICOMPixelRepresenations H;

            public int I;

            public uint J;

            public uint K;

            public uint L;

            public long M;

            private bool N;

            public double O;

            public double P;

            public ImGearResolutionUnits Q;

            public ImGearDICOMPlanarConfigurations R;

            public int S;

            public OBC T;

            public OBC U;

            public OBC V;

            /// <summary>
            /// Filled by the page constructor only when statistics were requested for a one-channel
            /// format and exactly one channel result came back; otherwise it keeps its default.
            /// </summary>
            public ImGearChannelStatistics W;

            public bool X
            {
                get
                {
                    return this.N;
                }
            }
            /// <summary>
            /// Starts from an empty description. The integer fields set here are zero, both the
            /// photometric and pixel representations are UNKNOWN, the planar layout is pixel by
            /// pixel and the resolution units are undefined. L starts at 0 here but at 1 in the
            /// page constructor.
            /// </summary>
            public VBC()
            {
                this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                this.H = ImGearDICOMPixelRepresenations.UNKNOWN;
                this.A = 0;
                this.G = 0;
                this.F = (this.E = (this.I = 0));
                this.L = (this.J = 0u);
                this.R = ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL;
                this.P = (this.O = 0.0);
                this.Q = ImGearResolutionUnits.Undefined;
            }
            /// <summary>
            /// Two descriptions match when A, B, C, D, E, F, G and H are all equal. Resolution,
            /// planar configuration, statistics and the other fields are ignored, and a null
            /// argument yields false.
            /// </summary>
            public bool Y(FCC.VBC other)
            {
                bool result = false;
                if (other != null && other.A == this.A && other.E == this.E && other.F == this.F && other.C == this.C && other.D == this.D && other.G == this.G && other.B == this.B && other.H == this.H)
                {
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// The bits in a row are rounded up to whole bytes, so a 1-bit image packs eight pixels
            /// per byte. For 16 bits, width 512 and one sample, Z is 1024.
            /// </summary>
            public int Z
            {
                get
                {
                    return (this.D * this.E * this.A + 7) / 8;
                }
            }

            /// <summary>
            /// Whole-image byte count as C rows of Z bytes each: Z = 1024 and C = 512 give 524288.
            /// The product is computed in int.
            /// </summary>
            public int AB
            {
                get
                {
                    return this.C * this.Z;
                }
            }
            /// <summary>
            /// Rebuilds an ImageGear resolution from O and P. For Meter units the numerator is 10^8
            /// and the denominator is 100000 times the stored value, so O = 0.25 gives 100000000 /
            /// 25000 = 4000, which undoes the page constructor's conversion. Other units use 1000
            /// over the truncated value. If either O or P is zero, the result is undefined with 0/1
            /// ratios.
            /// </summary>
            public ImGearResolution BB()
            {
                ImGearResolution result = default(ImGearResolution);
                if (this.O != 0.0 && this.P != 0.0) {
                    result.Units = this.Q;
                    if (this.Q == ImGearResolutionUnits.Meter) {
                        result.XNumerator = 100000000;
                        result.XDenominator = (int)(100000.0 * this.O);
                        result.YNumerator = 100000000;
                        result.YDenominator = (int)(100000.0 * this.P);
                    } else {
                        result.XNumerator = 1000;
                        result.XDenominator = (int)this.O;
                        result.YNumerator = 1000;
                        result.YDenominator = (int)this.P;
                    }
                    // Truncation can produce 0, for example O = 0.3 with non-meter units, so the
                    // denominator is forced to 1 to keep the ratio defined.
                    if (result.XDenominator == 0) {
                        result.XDenominator = 1;
                    }
                    if (result.YDenominator == 0) {
                        result.YDenominator = 1;
                    }
                } else {
                    result.Units = ImGearResolutionUnits.Undefined;
                    result.XNumerator = (result.YNumerator = 0);
                    result.XDenominator = (result.YDenominator = 1);
                }
                return result;
            }
            /// <summary>
            /// Describes a page for writing. Dimensions come from the DIB and sample layout from
            /// the bit depth VV reports. The photometric interpretation comes from the color space
            /// and then from the target transfer syntax, signedness from format.E, spacing from the
            /// page resolution, and statistics are gathered when requested. Unsupported depths and
            /// sample counts are passed to ImGearException.ThrowError.
            /// </summary>
            public VBC(OX format, SCC.RCC options, ImGearRasterPage page)
            {
                this.R = ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL;
                this.C = page.DIB.Height;
                this.D = page.DIB.Width;
                // Depths 9 to 16 are stored in 16-bit containers, with F and G tracking the real
                // depth: 12 gives E = 16, F = 12 and G = 11. Depth 24 becomes three 8-bit samples
                // and is the only case that takes its planar configuration from options.NC.
                int bitDepth = FCC.VV(format.C);
                switch (bitDepth)
                {
                    case 1:
                        this.E = 1;
                        this.F = 1;
                        this.G = 0;
                        this.A = 1;
                        break;
                    case 8:
                        this.E = 8;
                        this.F = 8;
                        this.G = 7;
                        this.A = 1;
                        break;
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        this.E = 16;
                        this.F = bitDepth;
                        this.G = bitDepth - 1;
                        this.A = 1;
                        break;
                    case 24:
                        this.E = 8;
                        this.F = 8;
                        this.G = 7;
                        this.A = 3;
                        this.R = options.NC;
                        break;
                    case 32:
                        this.E = 32;
                        this.F = 32;
                        this.G = 31;
                        this.A = 1;
                        break;
                    default:
                        // Zeroing A also sends the later switch on sample count into its default
                        // branch.
                        this.E = (this.F = (this.G = (this.A = 0)));
                        ImGearException.ThrowError(ImGearErrorCodes.UnsupportedRasterBitDepth, TDC.B(2314));
                        break;
                }
                this.J = 0u;
                this.L = 1u;
                this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                // format.A is a nullable color space; reading Value throws
                // InvalidOperationException when it holds no value.
                ImGearColorSpaceIDs colorSpace = format.A.Value;
                switch (colorSpace)
                {
                    case ImGearColorSpaceIDs.Grayscale:
                    case ImGearColorSpaceIDs.BinaryGray:
                        this.B = ImGearDICOMPhotoInterpretations.MONOCHROME2;
                        this.CB(page, format);
                        break;
                    case ImGearColorSpaceIDs.RGB:
                        this.B = ImGearDICOMPhotoInterpretations.RGB;
                        break;
                    case ImGearColorSpaceIDs.YCbCr:
                        this.B = ImGearDICOMPhotoInterpretations.YBR_FULL;
                        break;
                }
                // The sample count decides the final interpretation. A single sample must end up
                // MONOCHROME1, MONOCHROME2 or PALETTE_COLOR, and anything else is replaced by
                // MONOCHROME2.
                switch (this.A)
                {
                    case 1:
                        if (this.B != ImGearDICOMPhotoInterpretations.MONOCHROME1 && this.B != ImGearDICOMPhotoInterpretations.MONOCHROME2 && this.B != ImGearDICOMPhotoInterpretations.PALETTE_COLOR)
                        {
                            this.B = ImGearDICOMPhotoInterpretations.MONOCHROME2;
                        }
                        break;
                    case 3:
                        // For three color samples, the target syntax in options.KC picks the
                        // stored interpretation: lossy baseline and extended JPEG store
                        // YBR_FULL_422, while the other JPEG and JPEG 2000 syntaxes store RGB.
                        // These groups all reject PLANE_BY_PLANE with IncompatibleOptions. Any
                        // other syntax keeps the interpretation from the color space, such as
                        // YBR_FULL for YCbCr.
                        if (this.B == ImGearDICOMPhotoInterpretations.RGB || this.B == ImGearDICOMPhotoInterpretations.HSV || this.B == ImGearDICOMPhotoInterpretations.YBR_FULL || this.B == ImGearDICOMPhotoInterpretations.YBR_FULL_422 || this.B == ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422 || this.B == ImGearDICOMPhotoInterpretations.YBR_ICT || this.B == ImGearDICOMPhotoInterpretations.YBR_RCT)
                        {
                            switch (options.KC)
                            {
                                case ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1:
                                case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4:
                                case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError(ImGearErrorCodes.IncompatibleOptions, TDC.B(2379));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.YBR_FULL_422;
                                    break;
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
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError(ImGearErrorCodes.IncompatibleOptions, TDC.B(2379));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.RGB;
                                    break;
                                case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
                                case ImGearDICOMTransferSyntaxes.JPEG_2K:
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError(ImGearErrorCodes.IncompatibleOptions, TDC.B(2464));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.RGB;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // A three-sample page whose color space set no color interpretation,
                            // leaving UNKNOWN for example, is written as RGB.
                            this.B = ImGearDICOMPhotoInterpretations.RGB;
                        }
                        break;
                    default:
                        // Reached only for a sample count other than 1 or 3, which the bit-depth
                        // switch produces only in its failing default.
                        this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                        ImGearException.ThrowError(ImGearErrorCodes.UnsupportedRasterBitDepth, TDC.B(2314));
                        break;
                }
                // format.E selects two's-complement storage; otherwise samples are marked
                // unsigned.
                if (format.E)
                {
                    this.H = ImGearDICOMPixelRepresenations.COMPLEMENT_2S;
                }
                else
                {
                    this.H = ImGearDICOMPixelRepresenations.UNSIGNED;
                }
                // Q takes the page units in every case, but O and P stay at their default 0 unless
                // both numerators are positive, and BB then reports an undefined resolution.
                ImGearResolution resolution = (ImGearResolution)page.DIB.ImageResolution;
                this.Q = resolution.Units;
                if (resolution.XNumerator > 0 && resolution.YNumerator > 0) {
                    ImGearResolutionUnits units = this.Q;
                    if (units != ImGearResolutionUnits.Undefined) {
                        if (units != ImGearResolutionUnits.Meter) {
                            ImGearResolution resolution2 = new ImGearResolution(resolution.XNumerator, resolution.XDenominator, resolution.YNumerator, resolution.YDenominator, this.Q);
                            resolution2.ConvertUnits(this.Q = ImGearResolutionUnits.Meter);
                            // The copy is converted and Q is switched to Meter in the same call,
                            // so O and P always refer to meters when units are defined. A ratio of
                            // 4000/1 gives 1 * (1000.0 / 4000) = 0.25.
                            this.O = resolution2.XDenominator * (1000.0 / resolution2.XNumerator);
                            this.P = resolution2.YDenominator * (1000.0 / resolution2.YNumerator);
                        } else {
                            this.O = resolution.XDenominator * (1000.0 / resolution.XNumerator);
                            this.P = resolution.YDenominator * (1000.0 / resolution.YNumerator);
                        }
                    } else {
                        // With undefined units the same ratio is computed in another order: 1 /
                        // (4000 / 1000.0) is also 0.25, and Q stays Undefined.
                        this.O = resolution.XDenominator / (resolution.XNumerator / 1000.0);
                        this.P = resolution.YDenominator / (resolution.YNumerator / 1000.0);
                    }
                }
                // Statistics are computed only when OC or PC is set and the format has exactly one
                // channel entry; the result is kept only if CalculateStatistics returns a single
                // entry.
                if ((options.OC || options.PC) && format.C.Length == 1)
                {
                    ImGearChannelStatistics[] statistics = ImGearRasterProcessing.CalculateStatistics(page);
                    if (statistics.Length == 1)
                    {
                        this.W = statistics[0];
                    }
                }
            }
        }
    }
}
