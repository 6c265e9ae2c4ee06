/*
 * Implements the TIFF format handler, built on the KY base class, for detection, page counting,
 * metadata reading, page-header parsing and raster decoding. A static table pairs each NSB tag
 * type with a native data type and a number, and keeps sorted copies of it for lookups by either
 * key. The CAB, DAB and EAB helpers convert tag values between packed 4-byte fields, raw byte
 * arrays and typed objects, following the stream's byte order. Page loading goes through OO, which
 * builds a WSB header from preloaded metadata or by parsing directories with VSB. QO or SO then
 * pick a registered strip handler by compression and decode into the page's DIB. Control
 * parameters registered in PP are read back by the same names in MO to build the ZSB options that
 * most entry points take.
 */
using System;
using System.Collections;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

namespace A
{
    internal partial class GTB : KY
    {
        /// <summary>
        /// Holds the same value that GO, MAB and NAB compare against when selecting XY.A byte
        /// order; II and JI hold the value that selects XY.B.
        /// </summary>
        private const short HI = 18761;
        private const short II = 19789;
        private const short JI = 19789;
        /// <summary>
        /// Strip handlers registered through KAB, searched in insertion order by JAB, so the first
        /// handler added for a codec type wins.
        /// </summary>
        private ArrayList MI = new ArrayList();
        private ArrayList PI = new ArrayList();
        /// <summary>
        /// Master table of NSB type, native data type and a per-type number (1, 2, 4 or 8), in
        /// declaration order; ZZ and BAB scan it linearly and return the first match.
        /// </summary>
        private static KSB[] JH;
        /// <summary>
        /// Copy of JH sorted with KSB.D so XZ can binary-search it; LI is the same copy sorted with
        /// KSB.E for YZ.
        /// </summary>
        private static KSB[] KI;
        private static KSB[] LI;
        private static ImGearTIFTagIDs[] NI;
        private static ImGearTIFTagIDs[] OI;

        static GTB()
        {
            // Order of this table matters to ZZ and BAB, which stop at the first matching entry;
            // NSB.G is listed last with UNDEFINED.
            KSB[] types = new KSB[12];
            types[0] = new KSB(NSB.A, ImGearNativeDataTypes.BYTE, 1);
            types[1] = new KSB(NSB.B, ImGearNativeDataTypes.ASCII, 1);
            types[2] = new KSB(NSB.C, ImGearNativeDataTypes.SHORT, 2);
            types[3] = new KSB(NSB.D, ImGearNativeDataTypes.LONG, 4);
            types[4] = new KSB(NSB.E, ImGearNativeDataTypes.RATIONAL, 8);
            types[5] = new KSB(NSB.F, ImGearNativeDataTypes.SBYTE, 1);
            types[6] = new KSB(NSB.H, ImGearNativeDataTypes.SSHORT, 2);
            types[7] = new KSB(NSB.I, ImGearNativeDataTypes.SLONG, 4);
            types[8] = new KSB(NSB.J, ImGearNativeDataTypes.SRATIONAL, 8);
            types[9] = new KSB(NSB.K, (ImGearNativeDataTypes)11, 4);
            types[10] = new KSB(NSB.L, (ImGearNativeDataTypes)12, 8);
            types[11] = new KSB(NSB.G, ImGearNativeDataTypes.UNDEFINED, 1);

            JH = types;
            // KI and LI are reset before being rebuilt below from JH, so their content always
            // derives from the finished JH table.
            KI = null;
            LI = null;
            ImGearTIFTagIDs[] tags = new ImGearTIFTagIDs[16];
            tags[0] = (ImGearTIFTagIDs)269;
            tags[1] = (ImGearTIFTagIDs)270;
            tags[2] = (ImGearTIFTagIDs)271;
            tags[3] = (ImGearTIFTagIDs)272;
            tags[4] = (ImGearTIFTagIDs)285;
            tags[5] = (ImGearTIFTagIDs)305;
            tags[6] = (ImGearTIFTagIDs)306;
            tags[7] = (ImGearTIFTagIDs)315;
            tags[8] = (ImGearTIFTagIDs)316;
            tags[9] = (ImGearTIFTagIDs)337;
            tags[10] = (ImGearTIFTagIDs)33432;
            tags[11] = (ImGearTIFTagIDs)700;
            tags[12] = (ImGearTIFTagIDs)33723;
            tags[13] = (ImGearTIFTagIDs)34377;
            tags[14] = (ImGearTIFTagIDs)34665;
            tags[15] = (ImGearTIFTagIDs)1100;
            NI = tags;
            OI = new ImGearTIFTagIDs[] { (ImGearTIFTagIDs)59932 };
            // NI is sorted in place after filling, so its final order does not depend on the
            // listing order above.
            Array.Sort<ImGearTIFTagIDs>(NI);
            // The sorted copies are made after JH is complete; sorting JH itself would change the
            // first-match results of ZZ and BAB.
            KI = new KSB[JH.Length];
            Array.Copy(JH, KI, JH.Length);
            Array.Sort<KSB>(KI, KSB.D);

            LI = new KSB[JH.Length];
            Array.Copy(JH, LI, JH.Length);
            Array.Sort<KSB>(LI, KSB.E);
        }

        public GTB()
        {
            // FP sets the format identity and PP registers control parameters with defaults; MO
            // later reads those parameters by name, so PP must run before any options are built.
            FP();
            PP();
            // Handlers registered here are what JAB can find; a codec type with no handler in MI
            // makes JAB throw.
            KAB(new YTB());
            KAB(new HXB());
            KAB(new NUB());
            KAB(new HTB());
            KAB(new ZZB());
            HCB(new ZTB());
            HCB(new IXB());
            HCB(new ITB());
            HCB(new OUB());
            HCB(new AAC());
        }

        /// <summary>
        /// Finds the table entry for an NSB type by binary search in KI; returns null when the type
        /// is absent.
        /// </summary>
        private static KSB XZ(NSB type)
        {
            KSB found = null;
            // Only the NSB part of the key is meant to be compared; the search is valid only
            // because KI was sorted with the same comparer KSB.D.
            KSB key = new KSB(type, (ImGearNativeDataTypes)1, 0);
            int index = Array.BinarySearch<KSB>(KI, key, KSB.D);
            if (index >= 0)
            {
                found = KI[index];
            }
            return found;
        }

        /// <summary>
        /// Finds the table entry for a native data type by binary search in LI with KSB.E,
        /// returning null when not found.
        /// </summary>
        private static KSB YZ(ImGearNativeDataTypes dataType)
        {
            KSB found = null;
            KSB key = new KSB(NSB.G, dataType, 0);
            int index = Array.BinarySearch<KSB>(LI, key, KSB.E);
            if (index >= 0)
            {
                found = LI[index];
            }
            return found;
        }

        /// <summary>
        /// Linear scan of JH returning the native data type of the first entry with the given NSB
        /// type, or the zero value of the enum when none matches.
        /// </summary>
        private static ImGearNativeDataTypes ZZ(NSB type)
        {
            ImGearNativeDataTypes result = (ImGearNativeDataTypes)0;
            KSB[] array = JH;
            foreach (KSB entry in array)
            {
                if (entry.A == type)
                {
                    result = entry.B;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Completes the tile grid in options for the two strip modes and returns true, or returns
        /// false and passes width and height through unchanged for any other mode. Options is
        /// modified in place.
        /// </summary>
        private static bool AAB(ZSB options, int width, int height, out int columns, out int rows)
        {
            bool result = false;
            rows = height;
            columns = width;
            if (options.R == ImGearStripModes.SingleImage)
            {
                result = true;
                // A zero divisor is replaced by 1 before dividing, which also writes the 1 back
                // into options.
                if (options.BB == 0)
                {
                    options.BB = 1;
                }
                // Ceiling division: width 100 with BB 10 gives 99/10+1 = 10; width 101 gives
                // 100/10+1 = 11. Width 0 gives 1 unless BB is 1, where it gives 0.
                options.DB = (width - 1) / options.BB + 1;
                if (options.CB == 0)
                {
                    options.CB = 1;
                }
                options.EB = (height - 1) / options.CB + 1;
                rows = options.EB;
                columns = options.DB;
            }
            else if (options.R == ImGearStripModes.SingleStrip)
            {
                result = true;
                if (options.DB == 0)
                {
                    options.DB = 1;
                }
                options.BB = (width - 1) / options.DB + 1;
                if (options.EB == 0)
                {
                    options.EB = 1;
                }
                options.CB = (height - 1) / options.EB + 1;
                rows = options.EB;
                columns = options.DB;
            }
            return result;
        }

        /// <summary>
        /// Linear scan of JH returning the first entry whose native data type matches, or null;
        /// unlike YZ it needs no sorted array.
        /// </summary>
        private static KSB BAB(ImGearNativeDataTypes dataType)
        {
            KSB result = null;
            KSB[] array = JH;
            foreach (KSB entry in array)
            {
                if (entry.B == dataType)
                {
                    result = entry;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Decodes a tag value packed into a 4-byte int. Multi-element values are unpacked into
        /// bytes by ZY.P and decoded by the byte-array overload; single values are taken from the
        /// low end of the int for XY.A and from the high end otherwise.
        /// </summary>
        private static object CAB(NSB type, int count, XY byteOrder, int value)
        {
            object result = null;
            if (count > 1)
            {
                byte[] array = ZY.P(value, byteOrder);
                result = CAB(type, count, byteOrder, array);
            }
            else
            {
                switch (type)
                {
                    // A single NSB.L value leaves result null, so it reaches the
                    // FORMAT_BAD_TAG_TYPE error below.
                    case NSB.L:
                        break;
                    case NSB.B:
                        if (byteOrder == XY.A)
                        {
                            // Produces the decimal text of one byte, not a character: a byte value
                            // of 65 becomes "65".
                            result = Convert.ToString((byte)((uint)value & 0xFF));
                        }
                        else
                        {
                            result = Convert.ToString((byte)(value >> 24));
                        }
                        break;
                    case NSB.C:
                    case NSB.H:
                        if (byteOrder == XY.A)
                        {
                            result = (short)value;
                        }
                        else
                        {
                            // Non-XY.A order keeps the top 16 bits, so value 0x00050000 yields 5.
                            result = (short)(value >> 16);
                        }
                        break;
                    case NSB.D:
                    case NSB.I:
                        result = value;
                        break;
                    case NSB.E:
                    case NSB.J:
                        // A single rational cannot be decoded from the int alone, so 0/1 is
                        // returned and a warning is raised instead of an error.
                        result = new ImGearRationalInt(0, 1);
                        ImGearWarning.D((ImGearErrorCodes)3, KBC.B(2159));
                        break;
                    case NSB.K:
                        // Re-encodes the int as bytes and decodes those, so an NSB.K value goes
                        // through the byte-array path.
                        result = CAB(type, 1, byteOrder, ZY.P(value, byteOrder));
                        break;
                    default:
                        if (byteOrder == XY.A)
                        {
                            result = (byte)((uint)value & 0xFF);
                        }
                        else
                        {
                            result = (byte)(value >> 24);
                        }
                        break;
                }
            }
            if (result == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE);
            }
            return result;
        }

        /// <summary>
        /// Decodes count elements of the given type from a byte array. Counts are clipped to what
        /// the data can hold, so count 5 with 6 bytes of shorts yields 3 elements. Rational, NSB.K
        /// and NSB.L results collapse to a single object when count is 1.
        /// </summary>
        private static object CAB(NSB type, int count, XY byteOrder, byte[] data)
        {
            object obj = null;
            switch (type)
            {
                case NSB.B:
                    obj = NQ.F(count, data, 0);
                    break;
                case NSB.C:
                case NSB.H:
                    count = Math.Min(count, data.Length / 2);
                    obj = BN.C(count, data, 0, byteOrder);
                    break;
                case NSB.D:
                case NSB.I:
                    count = Math.Min(count, data.Length / 4);
                    obj = BN.E(count, data, 0, byteOrder);
                    break;
                case NSB.E:
                case NSB.J:
                    {
                        count = Math.Min(count, data.Length / 8);
                        ImGearRationalInt[] array = BN.I(count, data, 0, byteOrder);
                        if (count == 1)
                        {
                            obj = array[0];
                        }
                        else
                        {
                            obj = array;
                        }
                        break;
                    }
                case NSB.K:
                    {
                        count = Math.Min(count, data.Length / 4);
                        float[] array2 = BN.G(count, data, 0);
                        if (count == 1)
                        {
                            obj = array2[0];
                        }
                        else
                        {
                            obj = array2;
                        }
                        break;
                    }
                case NSB.L:
                    {
                        count = Math.Min(count, data.Length / 8);
                        double[] array3 = BN.H(count, data, 0);
                        if (count == 1)
                        {
                            obj = array3[0];
                        }
                        else
                        {
                            obj = array3;
                        }
                        break;
                    }
                // Byte-like types return the array itself when count matches its length, otherwise
                // a resized array from BN.K.
                default:
                    if (count != data.Length)
                    {
                        data = (byte[])BN.K((Array)data, count);
                    }
                    obj = data;
                    break;
            }
            if (obj == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE);
            }
            return obj;
        }

        /// <summary>
        /// Packs a typed tag value into a 4-byte int, the reverse of the int overload of CAB.
        /// Arrays, strings and counts above 1 are encoded to bytes by EAB and read back as an int,
        /// and single small values are placed at the low or high end by byte order.
        /// </summary>
        private static int DAB(NSB type, int count, XY byteOrder, object value)
        {
            int result = 0;
            if (count > 1 || value is Array || value is string)
            {
                // The encoded bytes must fit in four; CopyTo throws for longer results, and
                // shorter ones are zero-padded in array2.
                byte[] array = EAB(type, count, byteOrder, value);
                byte[] array2 = new byte[4];
                array.CopyTo(array2, 0);
                result = ZY.G(array2, 0, byteOrder);
            }
            else if (value is byte)
            {
                if (byteOrder == XY.A)
                {
                    result = (byte)value;
                }
                else
                {
                    // Big-end placement: byte 7 under non-XY.A order becomes 0x07000000, matching
                    // what CAB reads back with value >> 24.
                    result = (byte)value << 24;
                }
            }
            else if (value is sbyte)
            {
                if (byteOrder == XY.A)
                {
                    result = (sbyte)value;
                }
                else
                {
                    result = (sbyte)value << 24;
                }
            }
            else if (value is ushort)
            {
                if (byteOrder == XY.A)
                {
                    result = (ushort)value;
                }
                else
                {
                    result = (ushort)value << 16;
                }
            }
            else if (value is short)
            {
                if (byteOrder == XY.A)
                {
                    result = (short)value;
                }
                else
                {
                    result = (short)value << 16;
                }
            }
            else if (value is uint)
            {
                result = (int)(uint)value;
            }
            else if (value is int)
            {
                result = (int)value;
            }
            else if (value is ImGearRationalInt)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE);
            }
            else if (value is float)
            {
                // Converts the float numerically, truncating toward zero, so 2.9f yields 2.
                result = (int)(float)value;
            }
            else if (value is double)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE);
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE, KBC.B(2323) + value.GetType().ToString() + KBC.B(2370));
            }
            return result;
        }

        /// <summary>
        /// Encodes a typed value to bytes in the given byte order. Element arrays produce count
        /// times the element size in bytes, so the array must hold at least count elements. A byte
        /// array is returned as the same instance.
        /// </summary>
        private static byte[] EAB(NSB type, int count, XY byteOrder, object value)
        {
            byte[] result = null;
            if (value is ImGearRationalInt)
            {
                result = new byte[8];
                ZY.O((ImGearRationalInt)value, result, 0, byteOrder);
            }
            else if (value is double)
            {
                result = new byte[8];
                ZY.O((double)value, result, 0);
            }
            else if (value is byte[])
            {
                result = (byte[])value;
            }
            else if (value is sbyte[])
            {
                result = new byte[count];
                ((sbyte[])value).CopyTo(result, 0);
            }
            else if (value is string)
            {
                string s = (string)value;
                // Strings are NUL-terminated for storage: "abc" becomes "abc\0", and an empty
                // string becomes a single "\0"; a string already ending in NUL is left as is.
                if (s.Length == 0 || s[s.Length - 1] != 0)
                {
                    s += '\0';
                }
                result = NQ.A(s);
            }
            else if (value is ushort[])
            {
                result = BN.A(count * 2, (ushort[])value, 0, byteOrder);
            }
            else if (value is short[])
            {
                result = BN.A(count * 2, (short[])value, 0, byteOrder);
            }
            else if (value is uint[])
            {
                result = BN.A(count * 4, (uint[])value, 0, byteOrder);
            }
            else if (value is int[])
            {
                result = BN.A(count * 4, (int[])value, 0, byteOrder);
            }
            else if (value is ImGearRationalInt[])
            {
                // Each rational takes two 4-byte parts, so three rationals need 24 bytes.
                result = BN.A(count * 4 * 2, (ImGearRationalInt[])value, 0, byteOrder);
            }
            else if (value is float[])
            {
                result = BN.A(count * 4, (float[])value, 0, byteOrder);
            }
            else if (value is double[])
            {
                result = BN.A(count * 8, (double[])value, 0, byteOrder);
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE, KBC.B(2323) + value.GetType().ToString() + KBC.B(2370));
            }
            return result;
        }

        /// <summary>
        /// Reads a short, int or byte as int; a short is sign-extended and any other type gives 0.
        /// </summary>
        public static int FAB(object value)
        {
            if (value is short)
            {
                return (short)value;
            }
            if (value is int)
            {
                return (int)value;
            }
            if (value is byte)
            {
                return (byte)value;
            }
            return 0;
        }

        /// <summary>
        /// Reads a short or int as unsigned bits: short -1 gives 65535 and int -1 gives 4294967295;
        /// bytes and other types give 0.
        /// </summary>
        public static uint GAB(object value)
        {
            if (value is short)
            {
                return (ushort)(short)value;
            }
            if (value is int)
            {
                return (uint)(int)value;
            }
            return 0U;
        }

        /// <summary>
        /// Widens a scalar or array of shorts or ints to a new int array; any other type gives
        /// null.
        /// </summary>
        public static int[] HAB(object value)
        {
            int[] array = null;
            if (value is short)
            {
                array = new int[] { (short)value };
            }
            else if (value is int)
            {
                array = new int[] { (int)value };
            }
            else if (value is short[])
            {
                short[] array2 = (short[])value;
                int length = array2.GetLength(0);
                array = new int[length];
                for (int i = 0; i < length; i++)
                {
                    array[i] = (int)array2[i];
                }
            }
            else if (value is int[])
            {
                // Cloned so the caller may change the result without touching the tag value it
                // came from.
                array = (int[])((int[])value).Clone();
            }
            return array;
        }

        /// <summary>
        /// Converts a scalar or array of shorts or bytes to a new short array, zero-extending
        /// bytes; any other type gives null.
        /// </summary>
        public static short[] IAB(object value)
        {
            short[] array = null;
            if (value is short)
            {
                array = new short[] { (short)value };
            }
            else if (value is short[])
            {
                array = (short[])((short[])value).Clone();
            }
            else if (value is byte)
            {
                array = new short[] { (short)((byte)value) };
            }
            else if (value is byte[])
            {
                byte[] array2 = (byte[])value;
                array = new short[array2.Length];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = (short)array2[i];
                }
            }
            return array;
        }

        /// <summary>
        /// Finds the first registered ATB handler whose codec type matches and asks it to build the
        /// codec for this page; entries that are not ATB are skipped. No match raises error 13 with
        /// the codec type in the message.
        /// </summary>
        private BTB JAB(StripCodecType codecType, ImGearDIB dib, WSB page, FH stream, CH decoder)
        {
            foreach (object obj in MI)
            {
                ATB handler = obj as ATB;
                if (handler != null)
                {
                    if (handler.B == codecType)
                    {
                        return handler.A(dib, page, stream, decoder);
                    }
                }
            }
            ImGearException.ThrowError((ImGearErrorCodes)13, KBC.B(2373) + codecType.ToString() + KBC.B(2370));
            return null;
        }

        internal void KAB(ATB handler)
        {
            MI.Add(handler);
        }

        /// <summary>
        /// The overload without detection info is not supported and always raises an error.
        /// </summary>
        public override bool GO(FH stream)
        {
            ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE, KBC.B(2432));
            return false;
        }

        /// <summary>
        /// Detection succeeds at once if info already carries a TIFF metadata tree. Otherwise the
        /// first two bytes must match one of the two byte order marks and the next value from UB
        /// must differ from 188. The stream position is left where these reads end.
        /// </summary>
        public override bool GO(FH stream, ref DY info)
        {
            bool result = false;
            if (info.A != null && info.A.Child is ImGearMetadataTree && info.A.Format == ImGearMetadataFormats.TIFF)
            {
                result = true;
            }
            if (!result)
            {
                byte[] array = new byte[2];
                int read = stream.WB(array, 0, 2);
                if (read == 2)
                {
                    // The two bytes are read with XY.A order; both marks consist of two equal
                    // bytes, so either order gives the same number.
                    short byteOrderMark = ZY.C(array, 0, XY.A);
                    if (byteOrderMark == 18761 || byteOrderMark == 19789)
                    {
                        byte b = 188;
                        if (stream.UB() != b)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts pages by parsing directories from the start of the stream and returning the count
        /// from VSB.L. Options that are not ZSB leave the LB flag false.
        /// </summary>
        public override int TN(FH stream, CY options)
        {
            VSB reader = new VSB();
            ZSB tiffOptions = options as ZSB;
            bool flag = false;
            if (tiffOptions != null)
            {
                flag = tiffOptions.LB;
            }
            stream.SB(0L, EZ.A);
            reader.P(stream, true, flag);
            reader.Q();
            return reader.L;
        }

        private void FP()
        {
            this.A = ImGearFormats.TIFF;
            B = KBC.B(2584);
            C = KBC.B(2593);
            D = KBC.B(2642);
            F = KBC.B(2667);
        }

        /// <summary>
        /// Registers every TIFF control parameter with its default; MO reads each one back by the
        /// same name, so a name added here needs a matching read there.
        /// </summary>
        private void PP()
        {
            G.B(new ImGearControlParameter(KBC.B(2688), false));
            G.B(new ImGearControlParameter(KBC.B(2707), ImGearFillOrder.MSB));
            G.B(new ImGearControlParameter(KBC.B(2726), ImGearPhotoInterpretations.MIN_IS_WHITE));
            G.B(new ImGearControlParameter(KBC.B(2749), true));
            G.B(new ImGearControlParameter(KBC.B(2784), ImGearStripModes.None));
            G.B(new ImGearControlParameter(KBC.B(2803), 32768));
            G.B(new ImGearControlParameter(KBC.B(2834), 1));
            G.B(new ImGearControlParameter(KBC.B(2855), ImGearCompressions.NONE));
            G.B(new ImGearControlParameter(KBC.B(2892), 10));
            G.B(new ImGearControlParameter(KBC.B(2913), 10));
            G.B(new ImGearControlParameter(KBC.B(2934), 64));
            G.B(new ImGearControlParameter(KBC.B(2953), 64));
            G.B(new ImGearControlParameter(KBC.B(2974), false));
            G.B(new ImGearControlParameter(KBC.B(3003), false));
            G.B(new ImGearControlParameter(KBC.B(3024), ""));
            G.B(new ImGearControlParameter(KBC.B(3045), false));
            G.B(new ImGearControlParameter(KBC.B(3066), true));
            G.B(new ImGearControlParameter(KBC.B(3079), false));
            G.B(new ImGearControlParameter(KBC.B(3112), true));
            G.B(new ImGearControlParameter(KBC.B(3161), true));
            G.B(new ImGearControlParameter(KBC.B(3224), ImGearTIFFBitonalPaletteMode.LEGACY));
            G.B(new ImGearControlParameter(KBC.B(3261), false));
        }

        /// <summary>
        /// Builds a ZSB from the current control parameter values. Each value is unboxed to an
        /// exact type, so a parameter set to another numeric type, such as a long instead of an
        /// int, makes its cast throw.
        /// </summary>
        public override CY MO()
        {
            ZSB options = new ZSB();
            options.N = (bool)G.GetByName(KBC.B(2688)).Value;
            options.O = (ImGearFillOrder)G.GetByName(KBC.B(2707)).Value;
            options.P = (ImGearPhotoInterpretations)G.GetByName(KBC.B(2726)).Value;
            options.Q = (bool)G.GetByName(KBC.B(2749)).Value;
            options.R = (ImGearStripModes)G.GetByName(KBC.B(2784)).Value;
            options.T = (int)G.GetByName(KBC.B(2834)).Value;
            options.S = (int)G.GetByName(KBC.B(2803)).Value;
            options.U = (ImGearCompressions)G.GetByName(KBC.B(2855)).Value;
            // Parameter names are not paired with fields in PP order: the defaults registered as
            // 10, 10, 64, 64 land in BB, CB, DB and EB.
            options.BB = (int)G.GetByName(KBC.B(2892)).Value;
            options.EB = (int)G.GetByName(KBC.B(2953)).Value;
            options.CB = (int)G.GetByName(KBC.B(2913)).Value;
            options.DB = (int)G.GetByName(KBC.B(2934)).Value;
            options.W = (bool)G.GetByName(KBC.B(2974)).Value;
            options.X = (bool)G.GetByName(KBC.B(3003)).Value;
            options.GB = (string)G.GetByName(KBC.B(3024)).Value;
            options.Y = (bool)G.GetByName(KBC.B(3045)).Value;
            options.Z = (bool)G.GetByName(KBC.B(3066)).Value;
            options.HB = (bool)G.GetByName(KBC.B(3079)).Value;
            options.IB = (bool)G.GetByName(KBC.B(3112)).Value;
            options.JB = (bool)G.GetByName(KBC.B(3161)).Value;
            options.KB = (ImGearTIFFBitonalPaletteMode)G.GetByName(KBC.B(3224)).Value;
            options.LB = (bool)G.GetByName(KBC.B(3261)).Value;
            return options;
        }

        /// <summary>
        /// Reads the file's metadata tree with default options and wraps it in a TIFF metadata
        /// head. The stream position is restored so later reads are not disturbed.
        /// </summary>
        public override ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
        {
            long position = stream.PB;
            JY reader = ZO(stream, true, MO());
            ImGearMetadataHead metadataHead = new ImGearMetadataHead(ImGearMetadataFormats.TIFF);
            metadataHead.Child = (ImGearMetadataNode)reader.N;
            stream.SB(position, EZ.A);
            return metadataHead;
        }

        /// <summary>
        /// Parses directories starting at the current stream position, unlike TN which seeks to 0
        /// first. Directories are always read fully, since true is passed whatever readAll holds.
        /// </summary>
        public override JY ZO(FH stream, bool readAll, CY options)
        {
            VSB reader = new VSB();
            bool flag = false;
            ZSB tiffOptions = options as ZSB;
            if (tiffOptions != null)
            {
                flag = tiffOptions.LB;
            }
            reader.P(stream, true, flag);
            reader.Q();
            return reader;
        }

        /// <summary>
        /// Reports whether the page is marked as reduced resolution: bit 0 of NEW_SUBFILE_TYPE set,
        /// or, when that tag is absent, a short SUBFILE_TYPE equal to 2.
        /// </summary>
        private bool LAB(ImGearMetadataTree tree)
        {
            bool result = false;
            ImGearMetadataLeaf leaf = tree.Children.L(ImGearTIFTagIDs.NEW_SUBFILE_TYPE);
            if (leaf != null)
            {
                int subfileType = GTB.FAB(leaf.Data);
                result = (subfileType & 1) == 1;
            }
            else
            {
                leaf = tree.Children.L(ImGearTIFTagIDs.SUBFILE_TYPE);
                if (leaf != null && leaf.Data is short)
                {
                    result = (GTB.FAB(leaf.Data) == 2);
                }
            }
            return result;
        }

        /// <summary>
        /// Parses a TIFF header embedded at offset: it reads the mark to set the stream's byte
        /// order, skips the next short and reads the directory offset. The directory offset is
        /// relative to the header start, hence ifdOffset + offset. An unknown mark returns null;
        /// otherwise a clone of the parsed tree is returned.
        /// </summary>
        public ImGearMetadataTree MAB(FH stream, long offset)
        {
            stream.SB(offset, EZ.A);
            short byteOrderMark = stream.HC();
            if (byteOrderMark == 18761)
            {
                stream.FC = XY.A;
            }
            else
            {
                if (byteOrderMark != 19789)
                {
                    return null;
                }
                stream.FC = XY.B;
            }
            stream.HC();
            long ifdOffset = stream.JC();
            ZSB options = (ZSB)MO();
            WSB page = new WSB();
            stream.SB(ifdOffset + offset, EZ.A);
            page.LP(stream, options, new ImGearLoadOptions(), (int)offset);
            return (ImGearMetadataTree)((ImGearMetadataNode)page.WL).Clone();
        }

        /// <summary>
        /// Sets the stream's byte order from the mark stored in tag 59937 of the given tree; no
        /// tree, no tag or an unknown mark leaves the order unchanged.
        /// </summary>
        private void NAB(ImGearMetadataTree tree, FH stream)
        {
            if (tree != null)
            {
                ImGearMetadataLeaf leaf = GX(tree, (ImGearTIFTagIDs)59937);
                if (leaf != null)
                {
                    short byteOrderMark = (short)GTB.FAB(leaf.Data);
                    if (byteOrderMark == 18761)
                    {
                        stream.FC = XY.A;
                        return;
                    }
                    if (byteOrderMark == 19789)
                    {
                        stream.FC = XY.B;
                    }
                }
            }
        }

        public override HY OO(FH stream, int pageIndex, bool flag, CY options)
        {
            ImGearException.ThrowError(ImGearErrorCodes.FORMAT_BAD_TAG_TYPE, KBC.B(2432));
            return null;
        }

        /// <summary>
        /// For page 0 with a preloaded non-empty TIFF tree, the header is built from that tree
        /// without parsing the stream. A reduced-resolution tree is used only when options are null
        /// or LB is set. Every other case parses directories from the start and builds the header
        /// at the requested page's directory.
        /// </summary>
        public override HY OO(FH stream, int pageIndex, bool flag, CY options, DY info, ImGearLoadOptions loadOptions)
        {
            HY header = null;
            ZSB tiffOptions = options as ZSB;
            if (info.A != null)
            {
                if (pageIndex == 0)
                {
                    if (info.A.Child is ImGearMetadataTree && info.A.Format == ImGearMetadataFormats.TIFF)
                    {
                        ImGearMetadataTree tree = (ImGearMetadataTree)info.A.Child;
                        if (tree.Children.Count != 0)
                        {
                            if (tiffOptions == null || tiffOptions.LB || !LAB(tree))
                            {
                                header = OAB(stream, tiffOptions, tree);
                            }
                            // When the header comes from the tree, no stream bytes were read to
                            // learn the byte order, so it is taken from info.B's tree.
                            if (header != null && info.B != null)
                            {
                                NAB((ImGearMetadataTree)info.B.Child, stream);
                            }
                        }
                    }
                }
            }
            if (header == null)
            {
                VSB reader = new VSB();
                stream.SB(0L, EZ.A);
                // Passes pageIndex + 1 as the page count limit; a file with fewer pages leaves
                // reader.L at or below pageIndex and triggers the error below.
                reader.P(stream, true, pageIndex + 1, tiffOptions.LB);
                if (pageIndex >= reader.L)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.FORMAT_DIR_NUM_IS_BIG, KBC.B(3306), pageIndex, reader.L);
                }
                stream.SB((long)reader.M(pageIndex), EZ.A);
                header = OAB(stream, (ZSB)options, loadOptions);
            }
            return header;
        }

        /// <summary>
        /// Decodes one tile by narrowing the header's offset list to that tile and running the
        /// full-page decode. A tile index beyond the offset list does nothing.
        /// </summary>
        public override void SO(ImGearRasterPage page, FH stream, HY header, IImGearPoint tile)
        {
            WSB info = (WSB)header;
            // Ceiling division for tiles per row: width 1000 with tile width 256 gives 3 + 1 = 4,
            // so tile (1, 2) has index 1 + 2 * 4 = 9.
            int tilesAcross = info.K / info.AI + ((info.K % info.AI > 0) ? 1 : 0);
            int tileIndex = tile.X + tile.Y * tilesAcross;
            if (tileIndex < info.GH.Length)
            {
                int[] savedOffsets = info.GH;
                int[] offsets;
                if (info.VH == LSB.B)
                {
                    offsets = new int[]
                    {
                        info.GH[tileIndex]
                    };
                }
                else
                {
                    // Planes are stored one after another, each holding tilesAcross times
                    // tilesDown tiles. With a 4 by 3 grid, planeSize is 12, so channel 2 of tile 5
                    // is at offset index 29. Indexes past the list leave that entry 0.
                    int index = 0;
                    int channelCount = page.DIB.ChannelDepths.Length;
                    int planeSize = tilesAcross * (info.L / info.BI + ((info.L % info.BI > 0) ? 1 : 0));
                    offsets = new int[channelCount];
                    for (int i = 0; i < channelCount; i++)
                    {
                        index = tileIndex + i * planeSize;
                        if (index < info.GH.Length)
                        {
                            offsets[i] = info.GH[index];
                        }
                    }
                }
                info.GH = offsets;
                try
                {
                    QO(page, stream, header);
                }
                finally
                {
                    // The full offset list is restored whether QO returns or throws.
                    info.GH = savedOffsets;
                }
            }
        }

        /// <summary>
        /// Returns the image size from the WSB header, K as width and L as height, or 0 by 0 for
        /// any other header type.
        /// </summary>
        public override ImGearSize UO(HY header)
        {
            ImGearSize result = new ImGearSize();
            result.cX = result.cY = 0;
            if (header is WSB)
            {
                WSB info = (WSB)header;
                result.cY = info.L;
                result.cX = info.K;
            }
            return result;
        }

        /// <summary>
        /// Returns the tile size only for tiled WSB headers (YH set); strip images and other
        /// headers give 0 by 0.
        /// </summary>
        public override ImGearSize VO(HY header)
        {
            ImGearSize result = new ImGearSize();
            result.cX = result.cY = 0;
            if (header is WSB && ((WSB)header).YH)
            {
                WSB info = (WSB)header;
                result.cY = info.BI;
                result.cX = info.AI;
            }
            return result;
        }

        public override bool TO(HY header)
        {
            return header is WSB && ((WSB)header).YH;
        }

        /// <summary>
        /// Builds a page header from an existing metadata tree. The clone lets the header own its
        /// tree, so the caller's tree is not changed by OP.
        /// </summary>
        public HY OAB(FH stream, CY options, ImGearMetadataTree tree)
        {
            WSB info = new WSB();
            info.WL = (ImGearMetadataTree)((ImGearMetadataNode)tree).Clone();
            info.OP(stream, (ZSB)options);
            info.BG = (ZSB)options;
            return info;
        }

        /// <summary>
        /// Builds a page header by reading the directory at the stream's current position, which OO
        /// sets before calling.
        /// </summary>
        public HY OAB(FH stream, CY options, ImGearLoadOptions loadOptions)
        {
            WSB info = new WSB();
            info.BM(stream, (ZSB)options, loadOptions);
            info.BG = (ZSB)options;
            return info;
        }

        /// <summary>
        /// Picks the strip handler from the page's compression and decodes the whole page into its
        /// DIB. Packbits gets an XJ decoder told the stream's byte order and whether data is
        /// planar; contiguous is set only for planar data without XH. Unsupported compressions
        /// raise an error.
        /// </summary>
        public override void QO(ImGearRasterPage page, FH stream, HY header)
        {
            WSB info = (WSB)header;
            ImGearDIB dib = page.DIB;
            BTB codec = null;
            switch (info.VG)
            {
                case ImGearTIFFCompression.Uncompressed:
                    codec = JAB(StripCodecType.Simple, dib, info, stream, new DH());
                    break;
                case ImGearTIFFCompression.CCITT_1D:
                case ImGearTIFFCompression.GROUP_3:
                case ImGearTIFFCompression.GROUP_4:
                    codec = JAB(StripCodecType.Group34, dib, info, stream, null);
                    break;
                case ImGearTIFFCompression.Packbits:
                    {
                        bool planar = false;
                        bool contiguous = false;
                        if (info.WH == OSB.B)
                        {
                            planar = true;
                            if (!info.XH)
                            {
                                contiguous = true;
                            }
                        }
                        codec = JAB(StripCodecType.Simple, dib, info, stream, new XJ(stream.FC, planar, contiguous));
                        break;
                    }
                case ImGearTIFFCompression.LZW:
                    codec = JAB(StripCodecType.LZW, dib, info, stream, null);
                    break;
                case ImGearTIFFCompression.JPEG:
                case ImGearTIFFCompression.JPEG_2:
                    codec = JAB(StripCodecType.JPEG, dib, info, stream, null);
                    break;
                case ImGearTIFFCompression.DeflateObsolete:
                case ImGearTIFFCompression.Deflate:
                    codec = JAB(StripCodecType.Deflate, dib, info, stream, null);
                    break;
                default:
                    ImGearException.ThrowError(ImGearErrorCodes.FORMAT_COMPRESSION_NOT_SUPPORTED, KBC.B(3347));
                    break;
            }
            // An EndOfStreamException from VAB is swallowed, so a truncated stream ends decoding
            // without failing the load.
            try
            {
                VAB(dib, stream, info, codec);
            }
            catch (System.IO.EndOfStreamException)
            {
            }
        }
    }
}
