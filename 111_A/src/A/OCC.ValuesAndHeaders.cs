/*
 * Converts boxed values into typed arrays with byte lengths chosen by a DICOM value
 * representation, and derives transfer-syntax settings and image layout parameters for a DICOM
 * writer. Inside BCC, NB checks F and sends the value to one per-representation converter, and
 * each converter returns an array along with its size in bytes through an out parameter. UB splits
 * a tag into D and E, RB joins them back together, and PB and QB use that tag to set G and L. CCC
 * takes its encoding choices from a transfer syntax through HDC.B. ECC is built from a raster page
 * and its format and records bit layout, photometric interpretation, resolution and palette
 * tables.
 */
namespace A
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ImageGear.Core;
    using ImageGear.Formats;
    using ImageGear.Formats.DICOM;
    using ImageGear.Processing;

    internal partial class OCC : BV
    {
        internal partial class BCC
        {
            /// <summary>
            /// Returns true only for a single boxed value of one of the seven listed integer types.
            /// Any array returns false, and so do sbyte, char, float, double and decimal. Examples:
            /// (object)5 gives true, new int[] { 5 } gives false, 5.0 gives false.
            /// </summary>
            private bool GB(object value)
            {
                bool isInteger = false;
                if (!(value is Array))
                {
                    if (value is byte || value is ushort || value is short || value is uint || value is int || value is ulong || value is long)
                    {
                        isInteger = true;
                    }
                }
                return isInteger;
            }

            /// <summary>
            /// Builds the text form for integer-string values. Strings are kept as they are,
            /// integers accepted by GB go through Convert.ToString, and elements of any other type
            /// are silently dropped. EB is called only when at least one text was collected, and
            /// its result and length are returned. Otherwise the result is null and length is 0.
            /// Example: new object[] { "12", 7, 3.5 } collects "12" and "7" and drops 3.5.
            /// </summary>
            private object HB(object value, out int length)
            {
                object result = null;
                length = 0;
                ArrayList texts = new ArrayList();
                if (value is Array)
                {
                    Array values = (Array)value;
                    foreach (object item in values)
                    {
                        if (item is string)
                        {
                            texts.Add(item as string);
                            continue;
                        }
                        if (this.GB(item))
                        {
                            // A format or cast failure skips only this element. Any other
                            // exception type is rethrown unchanged.
                            try
                            {
                                texts.Add(Convert.ToString(item));
                            }
                            catch (Exception ex)
                            {
                                if ((ex is FormatException) || (ex is InvalidCastException))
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
                    texts.Add(Convert.ToString(value as string));
                }
                else if (this.GB(value))
                {
                    try
                    {
                        texts.Add(Convert.ToString(value));
                    }
                    catch (Exception ex)
                    {
                        // Unlike the array branch, a single value that fails conversion makes the
                        // whole call return null with length 0.
                        if ((ex is FormatException) || (ex is InvalidCastException))
                        {
                            return result;
                        }
                        throw;
                    }
                }
                // An empty array, or one whose elements were all dropped, never reaches EB.
                if (texts.Count > 0)
                {
                    result = this.EB(texts.ToArray(), out length);
                }
                return result;
            }

            /// <summary>
            /// Turns the input into a list of Int32 values, then encodes the list according to F.
            /// IntegerString becomes bytes from this.B.N, the two short representations become a
            /// short[] at 2 bytes each, and the two long representations become an int[] at 4 bytes
            /// each. For any other F the result stays null and length stays 0, even when numbers
            /// were collected.
            /// </summary>
            private object IB(object value, out int length)
            {
                object result = null;
                length = 0;
                ArrayList numbers = new ArrayList();
                if (value is Array)
                {
                    Array values = (Array)value;
                    foreach (object item in values)
                    {
                        if (item is string)
                        {
                            try
                            {
                                // Convert.ToInt32 on text throws FormatException for non-numeric
                                // input, and that element is skipped. OverflowException is not
                                // among the caught types, so "99999999999" propagates out of the
                                // method.
                                numbers.Add(Convert.ToInt32(item));
                            }
                            catch (Exception ex)
                            {
                                if ((ex is FormatException) || (ex is InvalidCastException))
                                {
                                    continue;
                                }
                                throw;
                            }
                            // The continue keeps a string from also reaching the GB check below.
                            continue;
                        }
                        if (this.GB(item))
                        {
                            // A uint is unboxed and cast, so its bit pattern is kept: 4294967295
                            // becomes -1. Convert.ToInt32 would throw OverflowException for that
                            // value. Long and ulong values go through Convert.ToInt32 and throw
                            // when they fall outside the Int32 range.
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
                else if (value is string)
                {
                    try
                    {
                        numbers.Add(Convert.ToInt32(value as string));
                    }
                    catch (Exception ex)
                    {
                        if ((ex is FormatException) || (ex is InvalidCastException))
                        {
                            // A single string that cannot be parsed gives null with length 0,
                            // whereas inside an array it is only skipped.
                            return result;
                        }
                        throw;
                    }
                }
                else if (this.GB(value))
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
                // The switch runs only when something was collected, so an empty input leaves
                // result null for every representation.
                if (numbers.Count > 0)
                {
                    switch (this.F)
                    {
                        case ImGearDICOMValueRepresentations.IntegerString:
                            {
                                // Each number is formatted with int.ToString, and the whole list
                                // goes to this.B.N together with F. The byte array it returns sets
                                // length.
                                List<string> texts = new List<string>(numbers.Count);
                                foreach (int number in numbers)
                                {
                                    texts.Add(number.ToString());
                                }
                                byte[] bytes = this.B.N(texts, this.F);
                                length = bytes.Length;
                                result = bytes;
                                break;
                            }

                        case ImGearDICOMValueRepresentations.UnsignedShort:
                        case ImGearDICOMValueRepresentations.SignedShort:
                            {
                                short[] shorts = new short[numbers.Count];
                                int index = 0;
                                foreach (int number in numbers)
                                {
                                    // Masking keeps the low 16 bits, so signed and unsigned shorts
                                    // share one short[] layout. 65535 becomes (short)-1, and 70000
                                    // (0x11170) becomes 0x1170, which is 4464.
                                    shorts[index++] = (short)(number & 0xFFFF);
                                }
                                result = shorts;
                                // Two bytes per element: three numbers give a length of 6.
                                length = shorts.Length * 2;
                                break;
                            }

                        case ImGearDICOMValueRepresentations.UnsignedLong:
                        case ImGearDICOMValueRepresentations.SignedLong:
                            // ArrayList.ToArray(typeof(int)) returns a typed int[], which can be
                            // cast back to int[]. Each element counts 4 bytes.
                            result = numbers.ToArray(typeof(int));
                            length = numbers.Count * 4;
                            break;
                    }
                }
                return result;
            }

            /// <summary>
            /// Produces a byte array for byte-oriented representations. A byte[] input is cloned,
            /// so the result does not share storage with the caller's array. Other arrays keep only
            /// their boxed byte elements. A single byte becomes a one-element array, and any other
            /// non-array value returns null with length 0. An empty array gives an empty, non-null
            /// result with length 0.
            /// </summary>
            private object JB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array values = (Array)value;
                    byte[] bytes = (values is byte[]) ? ((byte[])values.Clone()) : null;
                    if (!(values is byte[]))
                    {
                        ArrayList list = new ArrayList();
                        // Enumerates by hand and disposes the enumerator when it implements
                        // IDisposable, which is the same behaviour as a foreach loop.
                        IEnumerator enumerator = values.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                object item = enumerator.Current;
                                if (item is byte)
                                {
                                    list.Add((byte)item);
                                }
                            }
                        }
                        finally
                        {
                            IDisposable disposable = enumerator as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                        bytes = new byte[list.Count];
                        list.CopyTo(bytes);
                    }
                    result = bytes;
                    length = bytes.Length;
                }
                else if (value is byte)
                {
                    byte[] bytes = new byte[1] { (byte)value };
                    result = bytes;
                    length = 1;
                }
                return result;
            }

            /// <summary>
            /// Converts attribute-tag values. Each uint is split into two ushort words, the high 16
            /// bits first and then the low 16 bits. Example: 0x00100020 gives { 0x0010, 0x0020 }
            /// and a length of 4 bytes. Elements that are not uint are skipped, and a single
            /// non-uint value returns null.
            /// </summary>
            private object KB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array values = (Array)value;
                    // Allocates two words per input element, the most that can be filled. The
                    // buffer is trimmed afterwards if elements were skipped.
                    ushort[] words = new ushort[values.Length * 2];
                    int count = 0;
                    IEnumerator enumerator = values.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            object item = enumerator.Current;
                            if (item is uint)
                            {
                                uint tag = (uint)item;
                                words[count * 2] = (ushort)(tag >> 16);
                                words[count * 2 + 1] = (ushort)(tag & 0xFFFF);
                                // count tracks only the tags actually stored, so the write
                                // positions stay packed even when earlier elements were skipped.
                                count++;
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    // Example: an array { 0x00100020u, "x" } fills two of four words, so it is
                    // copied into a two-word array.
                    int wordCount = count * 2;
                    if (wordCount != words.Length)
                    {
                        ushort[] trimmed = new ushort[wordCount];
                        Array.Copy(words, trimmed, wordCount);
                        words = trimmed;
                    }
                    result = words;
                    // Length is in bytes, 2 per word, which is 4 per tag.
                    length = words.Length * 2;
                }
                else if (value is uint)
                {
                    uint tag = (uint)value;
                    ushort[] words = new ushort[] { (ushort)(tag >> 16), (ushort)(tag & 0xFFFF) };
                    result = words;
                    length = 4;
                }
                return result;
            }

            /// <summary>
            /// Produces a ushort array. A ushort[] input is cloned, any other array keeps only its
            /// ushort elements, and a single ushort becomes a one-element array. Length is 2 bytes
            /// per element. Other non-array values return null with length 0.
            /// </summary>
            private object LB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array values = (Array)value;
                    ushort[] words = null;
                    if (!(values is ushort[]))
                    {
                        ArrayList list = new ArrayList();
                        IEnumerator enumerator = values.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                object item = enumerator.Current;
                                if (item is ushort)
                                {
                                    list.Add((ushort)item);
                                }
                            }
                        }
                        finally
                        {
                            IDisposable disposable = enumerator as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                        words = new ushort[list.Count];
                        list.CopyTo(words);
                    }
                    else
                    {
                        words = values.Clone() as ushort[];
                    }
                    length = (words == null) ? 0 : (words.Length * 2);
                    result = words;
                }
                else if (value is ushort)
                {
                    ushort[] words = new ushort[] { (ushort)value };
                    result = words;
                    length = 2;
                }
                return result;
            }

            /// <summary>
            /// Produces a double array. A double[] input is cloned. Any other array, including
            /// float[], goes through the element loop, where floats and doubles are widened and
            /// everything else, such as ints, is dropped. Example: new float[] { 1.5f } gives { 1.5
            /// } with length 8. A single float or double becomes one element.
            /// </summary>
            private object MB(object value, out int length)
            {
                object result = null;
                length = 0;
                if (value is Array)
                {
                    Array values = (Array)value;
                    double[] doubles = null;
                    if (!(values is double[]))
                    {
                        ArrayList list = new ArrayList();
                        foreach (object item in values)
                        {
                            if (item is float || item is double)
                            {
                                list.Add(Convert.ToDouble(item));
                            }
                        }
                        doubles = new double[list.Count];
                        list.CopyTo(doubles);
                    }
                    else
                    {
                        doubles = values.Clone() as double[];
                    }
                    length = (doubles == null) ? 0 : (doubles.Length * 8);
                    result = doubles;
                }
                else if (value is float || value is double)
                {
                    double[] doubles = new double[] { Convert.ToDouble(value) };
                    result = doubles;
                    length = 8;
                }
                return result;
            }

            /// <summary>
            /// Main entry for value conversion. It resets G to 0 and converts only when PB() is
            /// false or P is set. Otherwise it returns null with length 0. H records how many
            /// values the caller supplied, and F chooses the converter. Any representation not
            /// named in the branches returns null with length 0.
            /// </summary>
            private object NB(object value, out int length)
            {
                object result = null;
                this.G = 0;
                length = 0;
                if (!this.PB() || this.P)
                {
                    if (value is Array)
                    {
                        Array values = (Array)value;
                        // H is the raw element count before any converter filters elements out, so
                        // it can be larger than the number of values actually stored.
                        this.H = values.Length;
                    }
                    else
                    {
                        this.H = 1;
                    }
                    // An F of 0 is handled together with the text representations and goes to EB.
                    if (this.F == 0 || this.F == ImGearDICOMValueRepresentations.AgeString || this.F == ImGearDICOMValueRepresentations.CodeString || this.F == ImGearDICOMValueRepresentations.Date || this.F == ImGearDICOMValueRepresentations.DateTime || this.F == ImGearDICOMValueRepresentations.LongString || this.F == ImGearDICOMValueRepresentations.LongText || this.F == ImGearDICOMValueRepresentations.PersonName || this.F == ImGearDICOMValueRepresentations.ShortString || this.F == ImGearDICOMValueRepresentations.ShortText || this.F == ImGearDICOMValueRepresentations.Time || this.F == ImGearDICOMValueRepresentations.UniqueIdentifier || this.F == ImGearDICOMValueRepresentations.UnlimitedText)
                    {
                        result = this.EB(value, out length);
                    }
                    else if (this.F == ImGearDICOMValueRepresentations.AttributeTag)
                    {
                        result = this.KB(value, out length);
                    }
                    else if (this.F == ImGearDICOMValueRepresentations.DecimalString || this.F == ImGearDICOMValueRepresentations.FloatingPointSingle || this.F == ImGearDICOMValueRepresentations.FloatingPointDouble)
                    {
                        // DecimalString shares FB with the two binary floating-point
                        // representations.
                        result = this.FB(value, out length);
                    }
                    else if (this.F == ImGearDICOMValueRepresentations.IntegerString)
                    {
                        // IntegerString goes through HB, which builds the text, rather than
                        // through IB.
                        result = this.HB(value, out length);
                    }
                    else if (this.F == ImGearDICOMValueRepresentations.UnsignedShort || this.F == ImGearDICOMValueRepresentations.SignedShort || this.F == ImGearDICOMValueRepresentations.UnsignedLong || this.F == ImGearDICOMValueRepresentations.SignedLong)
                    {
                        result = this.IB(value, out length);
                    }
                    else if (this.F == ImGearDICOMValueRepresentations.OtherByteString || this.F == ImGearDICOMValueRepresentations.Unknown)
                    {
                        result = this.JB(value, out length);
                    }
                    else if (this.F == ImGearDICOMValueRepresentations.OtherWordString)
                    {
                        result = this.LB(value, out length);
                    }
                    else if (this.F == ImGearDICOMValueRepresentations.OtherFloatString)
                    {
                        result = this.MB(value, out length);
                    }
                }
                return result;
            }

            /// <summary>
            /// Looks up the tag in the ImageGear metadata dictionary for metadata format 48. It
            /// returns that record's value representation unless the record's Tag is 0 or its
            /// representation is Unknown, in which case it returns None. Callers therefore see None
            /// both for tags the dictionary does not have and for tags whose representation is
            /// undetermined.
            /// </summary>
            private ImGearDICOMValueRepresentations OB(int tag)
            {
                ImGearDICOMValueRepresentations representation = ImGearDICOMValueRepresentations.None;
                IImGearMetadataDictRecord record = ImGearMetadataDictionary.LookUp((ImGearMetadataFormats)48, tag);
                if (record.Tag != 0)
                {
                    ImGearDICOMMetadataDictRecord dicomRecord = (ImGearDICOMMetadataDictRecord)record;
                    if (dicomRecord.ValueRepresentation != ImGearDICOMValueRepresentations.Unknown)
                    {
                        representation = dicomRecord.ValueRepresentation;
                    }
                }
                return representation;
            }

            /// <summary>
            /// Rejoins the two 16-bit halves stored by UB into one tag. A D of 0x0028 with an E of
            /// 0x0010 gives 0x00280010.
            /// </summary>
            private int RB
            {
                get
                {
                    return (this.D << 16) + this.E;
                }
            }

            /// <summary>
            /// Returns 0x20, the ASCII space, for the listed text representations and 0 for every
            /// other one. UniqueIdentifier is not listed here, so it gets 0.
            /// </summary>
            private byte SB
            {
                get
                {
                    switch (this.F)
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
                            return 0x20;
                        default:
                            return 0;
                    }
                }
            }

            private void TB(int length)
            {
                if (this.I == null && !this.PB())
                {
                    if (OCC.XM)
                    {
                        OCC.LMB(Convert.ToString(this.RB, 16), UDC.B(0x30ED5));
                    }
                    return;
                }
                this.K = true;
                this.QB(length);
            }

            /// <summary>
            /// Stores the tag split into halves: 0x00280010 gives D = 0x0028 and E = 0x0010, which
            /// RB later joins back together. It also records the owner, the flag and the index.
            /// </summary>
            private void UB(XZ owner, int tag, bool flag, int index)
            {
                this.D = (ushort)(tag >> 16);
                this.E = (ushort)(tag & 0xFFFF);
                this.C = owner;
                this.J = flag;
                this.M = index;
            }

            /// <summary>
            /// True only for tag 0x7FE00010 and only when S is 0. For every other tag it is false.
            /// </summary>
            private bool PB()
            {
                if (this.RB == 0x7FE00010)
                {
                    return this.S == 0;
                }
                return false;
            }

            /// <summary>
            /// Chooses G from O.I when PB() is true and P is false, and from the given length
            /// otherwise. It then rounds an odd G up to even and sets L to show that one extra byte
            /// was added. Examples: 7 gives G = 8 with L true, 8 stays 8 with L false.
            /// </summary>
            private void QB(int length)
            {
                if (this.PB() && !this.P)
                {
                    this.G = (int)this.O.I;
                }
                else
                {
                    this.G = length;
                }
                // The explicit -1 check is needed because -1 & 1 equals 1 in two's complement.
                // Without it, -1 would be incremented to 0.
                if (this.G != -1 && (this.G & 1) > 0)
                {
                    this.G++;
                    this.L = true;
                }
                else
                {
                    this.L = false;
                }
            }
        }

        /// <summary>
        /// Holds the encoding choices for one transfer syntax. B reflects the HDC.B record's B
        /// value: Implicit gives CDC.A, LittleEndian gives CDC.B, and anything else gives CDC.C. A
        /// reflects the record's C flag: true gives DDC.A, false gives DDC.C. The properties I, J
        /// and K query HDC.B again on every call and cache nothing.
        /// </summary>
        public class CCC
        {
            public DDC A;
            public CDC B;
            public ImGearDICOMTransferSyntaxes C;
            public ImGearDICOMTransferSyntaxes D;
            public bool E;

            public CCC(ImGearDICOMTransferSyntaxes syntax)
            {
                this.C = syntax;
                KDC info = HDC.B(syntax);
                // An unknown syntax is reset through G, which also overwrites C with UNKNOWN, so
                // the constructor argument is not kept.
                if (info.A == ImGearDICOMTransferSyntaxes.UNKNOWN)
                {
                    this.G();
                    return;
                }
                this.B = (info.B == UCB.Implicit) ? CDC.A : ((info.B == UCB.LittleEndian) ? CDC.B : CDC.C);
                this.A = (info.C ? DDC.A : DDC.C);
                // The constructor leaves D as UNKNOWN and E false, whereas H sets PART_10 and
                // true.
                this.D = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.E = false;
            }

            public CCC()
            {
                this.G();
            }

            public UCB I
            {
                get
                {
                    return HDC.B(this.C).B;
                }
            }

            public bool J
            {
                get
                {
                    return HDC.B(this.C).C;
                }
            }

            public ImGearCompressions K
            {
                get
                {
                    return HDC.B(this.C).D;
                }
            }

            /// <summary>
            /// Two syntaxes count as matching when the B value and the C flag from HDC.B agree. The
            /// compression value K is not compared, so syntaxes that differ only in compression
            /// still match.
            /// </summary>
            public bool F(ImGearDICOMTransferSyntaxes syntax)
            {
                KDC info = HDC.B(syntax);
                if (this.I == info.B)
                {
                    return this.J == info.C;
                }
                return false;
            }

            /// <summary>
            /// Defaults: CDC.A and DDC.C with both syntax fields UNKNOWN and E false. The
            /// parameterless constructor and the two unknown-syntax paths all end in this state.
            /// </summary>
            private void G()
            {
                this.B = CDC.A;
                this.A = DDC.C;
                this.C = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.D = ImGearDICOMTransferSyntaxes.UNKNOWN;
                this.E = false;
            }

            /// <summary>
            /// Like the syntax constructor, but resolves from a UID string, stores the resolved
            /// syntax info.A in C, and marks D as PART_10 with E set. An unknown UID resets
            /// everything through G.
            /// </summary>
            public void H(string uid)
            {
                KDC info = HDC.B(uid);
                if (info.A == ImGearDICOMTransferSyntaxes.UNKNOWN)
                {
                    this.G();
                    return;
                }
                this.B = (info.B == UCB.Implicit) ? CDC.A : ((info.B == UCB.LittleEndian) ? CDC.B : CDC.C);
                this.A = (info.C ? DDC.A : DDC.C);
                this.C = info.A;
                this.D = ImGearDICOMTransferSyntaxes.PART_10;
                this.E = true;
            }
        }

        /// <summary>
        /// D gives A times the number of whole bytes needed for B * C bits. Example: A = 10, B = 3,
        /// C = 12 gives 36 bits, rounded up to 40 bits, which is 5 bytes, so D is 50.
        /// </summary>
        internal class DCC
        {
            public int A;
            public int B;
            public int C;

            public DCC()
            {
                this.A = 0;
                this.B = 0;
                this.C = 0;
            }

            public uint D
            {
                get
                {
                    return (uint)(this.A * (((this.B * this.C + 7) & ~7) >> 3));
                }
            }
        }

        /// <summary>
        /// Image layout for one page. C is the height and D the width in pixels. E is the storage
        /// width per sample, F the significant bits, G is F - 1, and A is the samples per pixel. B
        /// is the photometric interpretation, H the pixel representation, R the planar
        /// configuration, O and P the resolution-derived spacing, Q its units, T, U and V the
        /// palette tables, and W the channel statistics.
        /// </summary>
        internal class ECC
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
            public XBC T;
            public XBC U;
            public XBC V;
            public ImGearChannelStatistics W;

            /// <summary>
            /// B, H and R get named enum members. The numeric assignments repeat the zero values
            /// the fields already hold.
            /// </summary>
            public ECC()
            {
                this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                this.H = ImGearDICOMPixelRepresenations.UNKNOWN;
                this.A = 0;
                this.G = 0;
                this.E = this.F = this.I = 0;
                this.J = this.L = 0;
                this.R = ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL;
                this.O = this.P = 0;
                this.Q = 0;
            }

            /// <summary>
            /// Derives the layout in a fixed order: bit layout from the depth, then the
            /// interpretation from the colour space, then checks of that interpretation against the
            /// sample count and settings.FC, then the pixel representation, resolution and optional
            /// statistics. Each later step reads values set by the earlier ones.
            /// </summary>
            public ECC(RBB format, RCC.QCC settings, ImGearRasterPage page)
            {
                this.R = ImGearDICOMPlanarConfigurations.PIXEL_BY_PIXEL;
                this.C = page.DIB.Height;
                this.D = page.DIB.Width;
                int bitDepth = OCC.FU(format.C);
                // The value OCC.FU returns for format.C picks the layout. Example: 12 gives E =
                // 16, F = 12, G = 11, A = 1. 24 gives three 8-bit samples with the planar
                // configuration from settings.IC. Any depth not listed zeroes the four fields and
                // calls ImGearException.ThrowError with code 9.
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
                        this.R = settings.IC;
                        break;

                    case 32:
                        this.E = 32;
                        this.F = 32;
                        this.G = 31;
                        this.A = 1;
                        break;

                    default:
                        this.E = this.F = this.G = this.A = 0;
                        ImGearException.ThrowError((ImGearErrorCodes)9, UDC.B(0x30F3B));
                        break;
                }
                this.J = 0;
                this.L = 1;
                this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                // Colour space ids 2 and 3 map to MONOCHROME2, and CB may then switch them to
                // PALETTE_COLOR. Id 1 maps to RGB and id 10 to YBR_FULL. Any other id leaves
                // UNKNOWN for the next switch to settle.
                switch (format.A.Value)
                {
                    case (ImGearColorSpaceIDs)2:
                    case (ImGearColorSpaceIDs)3:
                        this.B = ImGearDICOMPhotoInterpretations.MONOCHROME2;
                        this.CB(page, format);
                        break;

                    case (ImGearColorSpaceIDs)1:
                        this.B = ImGearDICOMPhotoInterpretations.RGB;
                        break;

                    case (ImGearColorSpaceIDs)10:
                        this.B = ImGearDICOMPhotoInterpretations.YBR_FULL;
                        break;

                    default:
                        break;
                }
                // With one sample, anything other than MONOCHROME1, MONOCHROME2 or PALETTE_COLOR
                // is forced to MONOCHROME2. With three samples, a colour interpretation is
                // rewritten according to settings.FC, and any other interpretation becomes RGB.
                // Any other sample count, including the 0 left by an unsupported depth, sets
                // UNKNOWN and calls ThrowError with code 9.
                switch (this.A)
                {
                    case 1:
                        if (this.B != ImGearDICOMPhotoInterpretations.MONOCHROME1 && this.B != ImGearDICOMPhotoInterpretations.MONOCHROME2 && this.B != ImGearDICOMPhotoInterpretations.PALETTE_COLOR)
                        {
                            this.B = ImGearDICOMPhotoInterpretations.MONOCHROME2;
                        }
                        break;

                    case 3:
                        if (this.B == ImGearDICOMPhotoInterpretations.RGB || this.B == ImGearDICOMPhotoInterpretations.HSV || this.B == ImGearDICOMPhotoInterpretations.YBR_FULL || this.B == ImGearDICOMPhotoInterpretations.YBR_FULL_422 || this.B == ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422 || this.B == ImGearDICOMPhotoInterpretations.YBR_ICT || this.B == ImGearDICOMPhotoInterpretations.YBR_RCT)
                        {
                            // Baseline, extended and lossy JPEG give YBR_FULL_422, and the other
                            // JPEG and JPEG 2000 syntaxes give RGB. All of these call ThrowError
                            // with code 3 for PLANE_BY_PLANE. A syntax not listed keeps the
                            // interpretation chosen earlier, so YBR_FULL stays YBR_FULL.
                            switch (settings.FC)
                            {
                                case ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1:
                                case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4:
                                case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError((ImGearErrorCodes)3, UDC.B(0x30F7C));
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
                                        ImGearException.ThrowError((ImGearErrorCodes)3, UDC.B(0x30F7C));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.RGB;
                                    break;

                                case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
                                case ImGearDICOMTransferSyntaxes.JPEG_2K:
                                    if (this.R == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
                                    {
                                        ImGearException.ThrowError((ImGearErrorCodes)3, UDC.B(0x30FD1));
                                    }
                                    this.B = ImGearDICOMPhotoInterpretations.RGB;
                                    break;
                            }
                        }
                        else
                        {
                            this.B = ImGearDICOMPhotoInterpretations.RGB;
                        }
                        break;

                    default:
                        this.B = ImGearDICOMPhotoInterpretations.UNKNOWN;
                        ImGearException.ThrowError((ImGearErrorCodes)9, UDC.B(0x30F3B));
                        break;
                }
                // format.E selects signed two's-complement storage. When it is false, the storage
                // is unsigned.
                if (format.E)
                {
                    this.H = ImGearDICOMPixelRepresenations.COMPLEMENT_2S;
                }
                else
                {
                    this.H = ImGearDICOMPixelRepresenations.UNSIGNED;
                }
                ImGearResolution resolution = (ImGearResolution)page.DIB.ImageResolution;
                this.Q = resolution.Units;
                // O and P are set only when both numerators are positive, so a zero or negative
                // resolution leaves them at 0. BB then reports the resolution as absent.
                if (resolution.XNumerator > 0 && resolution.YNumerator > 0)
                {
                    switch (this.Q)
                    {
                        // Units 0 and 1 use the same value, denominator * 1000 / numerator,
                        // written two ways. Example: 300/1 gives O = 1000 / 300, about 3.333.
                        case (ImGearResolutionUnits)0:
                            this.O = (resolution.XDenominator / (resolution.XNumerator / 1000.0));
                            this.P = (resolution.YDenominator / (resolution.YNumerator / 1000.0));
                            break;

                        case (ImGearResolutionUnits)1:
                            this.O = (resolution.XDenominator * (1000.0 / resolution.XNumerator));
                            this.P = (resolution.YDenominator * (1000.0 / resolution.YNumerator));
                            break;

                        default:
                            // Any other unit is first converted to units 1, and Q is changed to 1
                            // as well, so BB later rebuilds the resolution in units 1.
                            ImGearResolution converted = new ImGearResolution(resolution.XNumerator, resolution.XDenominator, resolution.YNumerator, resolution.YDenominator, this.Q);
                            this.Q = (ImGearResolutionUnits)1;
                            converted.ConvertUnits(this.Q);
                            this.O = (converted.XDenominator * (1000.0 / converted.XNumerator));
                            this.P = (converted.YDenominator * (1000.0 / converted.YNumerator));
                            break;
                    }
                }
                // The non-short-circuit | evaluates both flags. Statistics are computed only for
                // single-channel formats, and W is set only when exactly one entry comes back.
                if ((settings.JC | settings.KC) && format.C.Length == 1)
                {
                    ImGearChannelStatistics[] statistics = ImGearRasterProcessing.CalculateStatistics(page);
                    if (statistics.Length == 1)
                    {
                        this.W = statistics[0];
                    }
                }
            }

            public bool X
            {
                get
                {
                    return this.N;
                }
            }

            /// <summary>
            /// Reports whether two layouts are the same by comparing samples, bit widths, high bit,
            /// size, interpretation and pixel representation. It does not compare R, the
            /// resolution, the palettes or W. A null argument gives false.
            /// </summary>
            public bool Y(ECC other)
            {
                bool same = false;
                if (other != null && other.A == this.A && other.E == this.E && other.F == this.F && other.C == this.C && other.D == this.D && other.G == this.G && other.B == this.B && other.H == this.H)
                {
                    same = true;
                }
                return same;
            }

            /// <summary>
            /// Bytes per row: width times storage bits times samples, rounded up to whole bytes.
            /// Example: D = 5, E = 1, A = 1 gives (5 + 7) &gt;&gt; 3 = 1. D = 512, E = 16, A = 1
            /// gives 1024.
            /// </summary>
            public int Z
            {
                get
                {
                    return ((this.D * this.E * this.A + 7) >> 3);
                }
            }

            /// <summary>
            /// Example: 512 rows of 1024 bytes give 524288.
            /// </summary>
            public int AB
            {
                get
                {
                    return (this.C * this.Z);
                }
            }

            /// <summary>
            /// Rebuilds a resolution from O and P, reversing the constructor's formula. For units 1
            /// it uses numerator 100000000 and denominator 100000 * O, so O = 3.3333 gives 333330,
            /// about 300.003. Other units use numerator 1000 and the truncated O, so 3.333 becomes
            /// 3, about 333. A denominator that truncates to 0 is replaced with 1.
            /// </summary>
            public ImGearResolution BB()
            {
                ImGearResolution resolution = default(ImGearResolution);
                if (this.O != 0 && this.P != 0)
                {
                    resolution.Units = this.Q;
                    if (this.Q == (ImGearResolutionUnits)1)
                    {
                        resolution.XNumerator = 100000000;
                        resolution.XDenominator = (int)(100000 * this.O);
                        resolution.YNumerator = 100000000;
                        resolution.YDenominator = (int)(100000 * this.P);
                    }
                    else
                    {
                        resolution.XNumerator = 1000;
                        resolution.XDenominator = (int)this.O;
                        resolution.YNumerator = 1000;
                        resolution.YDenominator = (int)this.P;
                    }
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
                    // A zero O or P gives units 0 with zero numerators and denominators of 1,
                    // which keeps every ratio defined.
                    resolution.Units = 0;
                    resolution.YNumerator = 0;
                    resolution.XNumerator = 0;
                    resolution.YDenominator = 1;
                    resolution.XDenominator = 1;
                }
                return resolution;
            }

            /// <summary>
            /// Runs only for colour ids 2 and 3 and only when the format carries a palette. Id 2
            /// returns early and keeps MONOCHROME2. Id 3 switches to PALETTE_COLOR and fills three
            /// tables of the palette's length.
            /// </summary>
            private void CB(ImGearRasterPage page, RBB format)
            {
                ImGearRGBQuad[] palette = format.B.B;
                if (palette != null)
                {
                    if (format.A.Value == (ImGearColorSpaceIDs)2)
                    {
                        return;
                    }
                    int count = palette.Length;
                    this.B = ImGearDICOMPhotoInterpretations.PALETTE_COLOR;
                    this.T = new XBC(count);
                    this.U = new XBC(count);
                    this.V = new XBC(count);
                    // Palettes of up to 256 entries are shifted into the high byte of a 16-bit
                    // entry, so red 0xFF becomes 0xFF00. Larger palettes are copied unshifted.
                    for (int index = 0; index < count; index++)
                    {
                        this.T.D[index] = (ushort)((count > 256) ? palette[index].Red : (palette[index].Red << 8));
                        this.U.D[index] = (ushort)((count > 256) ? palette[index].Green : (palette[index].Green << 8));
                        this.V.D[index] = (ushort)((count > 256) ? palette[index].Blue : (palette[index].Blue << 8));
                    }
                }
            }
        }
    }
}
