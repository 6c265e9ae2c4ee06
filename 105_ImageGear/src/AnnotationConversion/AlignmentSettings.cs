/*
 * AlignmentSettings recomputes a horizontal alignment, a vertical alignment and a fit mode for a
 * given image orientation. A set of SerialValue types writes and reads fixed binary layouts
 * through BinaryPageStream. ApplyOrientation decides for each orientation whether each axis keeps
 * its value, is mirrored, or is taken from the other axis through one of the private Swap helpers.
 * It swaps the two single-axis fit modes when the axes trade places. Each SerialValue subclass
 * pairs a static Read(stream, length) factory with a WriteTo override, and the two must use the
 * same field order for a value to round-trip. NamedValue frames a value as its name bytes, an
 * Int32 byte count and the value's ToBytes output, and NamedValueList.Add keeps entries unique by
 * name.
 */
namespace AnnotationConversion
{
    using System;
    using System.Collections;
    using ImageGear.Core;
    using ImageGear.Display;
    /// <summary>
    /// Holds the alignment and fit mode from the last ApplyOrientation call; the setters are
    /// private, so only the constructor and ApplyOrientation change them.
    /// </summary>
    internal class AlignmentSettings
    {
        private ImageGear.Display.ImGearAlignmentHModes m_horizontal_alignment;
        private ImageGear.Display.ImGearAlignmentVModes m_vertical_alignment;
        private ImageGear.Display.ImGearFitModes m_fit_mode;
        public AlignmentSettings()
        {
            // The literal 0 converts implicitly to each enum type, so all three start at that
            // enum's zero value until ApplyOrientation runs.
            this.HorizontalAlignment = 0;
            this.VerticalAlignment = 0;
            this.FitMode = 0;
        }
        public ImageGear.Display.ImGearAlignmentHModes HorizontalAlignment
        {
            get {
                return this.m_horizontal_alignment;
            }
            private set {
                this.m_horizontal_alignment = value;
            }
        }
        public ImageGear.Display.ImGearAlignmentVModes VerticalAlignment
        {
            get {
                return this.m_vertical_alignment;
            }
            private set {
                this.m_vertical_alignment = value;
            }
        }
        public ImageGear.Display.ImGearFitModes FitMode
        {
            get {
                return this.m_fit_mode;
            }
            private set {
                this.m_fit_mode = value;
            }
        }
        /// <summary>
        /// Each case reads the caller's arguments, never the current properties, so two calls with
        /// the same inputs give the same result. The first four cases keep each axis and may mirror
        /// it; LEFT_TOP through LEFT_BOTTOM move the vertical input to the horizontal result and
        /// vice versa. An orientation outside the eight cases leaves both alignments as they were.
        /// </summary>
        public void ApplyOrientation(ImageGear.Core.ImGearOrientationModes orientation, ImageGear.Display.ImGearFitModes fitMode, ImageGear.Display.ImGearAlignmentHModes horizontal, ImageGear.Display.ImGearAlignmentVModes vertical)
        {
            ImageGear.Core.ImGearOrientationModes mode = orientation;
            switch (mode)
            {
                case ImageGear.Core.ImGearOrientationModes.TOP_LEFT:
                    this.HorizontalAlignment = horizontal;
                    this.VerticalAlignment = vertical;
                    break;
                // Horizontal mirror only: horizontal LEFT with vertical TOP becomes RIGHT and TOP.
                case ImageGear.Core.ImGearOrientationModes.TOP_RIGHT:
                    this.HorizontalAlignment = SwapHorizontalMode(horizontal);
                    this.VerticalAlignment = vertical;
                    break;
                // Both axes are mirrored, so LEFT/TOP becomes RIGHT/BOTTOM; values the swap
                // helpers don't match pass through unchanged.
                case ImageGear.Core.ImGearOrientationModes.BOTTOM_RIGHT:
                    this.HorizontalAlignment = SwapHorizontalMode(horizontal);
                    this.VerticalAlignment = SwapVerticalMode(vertical);
                    break;
                case ImageGear.Core.ImGearOrientationModes.BOTTOM_LEFT:
                    this.HorizontalAlignment = horizontal;
                    this.VerticalAlignment = SwapVerticalMode(vertical);
                    break;
                // The axes trade places without mirroring: vertical TOP becomes horizontal LEFT,
                // and horizontal RIGHT becomes vertical BOTTOM.
                case ImageGear.Core.ImGearOrientationModes.LEFT_TOP:
                    this.HorizontalAlignment = this.SwapVHToHV(vertical);
                    this.VerticalAlignment = this.SwapHVToVH(horizontal);
                    break;
                // Horizontal comes from the vertical input with reversal (TOP becomes RIGHT);
                // vertical comes from the horizontal input without it (LEFT becomes TOP).
                case ImageGear.Core.ImGearOrientationModes.RIGHT_TOP:
                    this.HorizontalAlignment = this.SwapVToH(vertical);
                    this.VerticalAlignment = this.SwapHVToVH(horizontal);
                    break;
                // Both transferred axes are reversed: vertical TOP gives horizontal RIGHT, and
                // horizontal LEFT gives vertical BOTTOM.
                case ImageGear.Core.ImGearOrientationModes.RIGHT_BOTTOM:
                    this.HorizontalAlignment = this.SwapVToH(vertical);
                    this.VerticalAlignment = this.SwapHToV(horizontal);
                    break;
                // Horizontal comes from vertical without reversal (TOP to LEFT); vertical comes
                // from horizontal with reversal (LEFT to BOTTOM).
                case ImageGear.Core.ImGearOrientationModes.LEFT_BOTTOM:
                    this.HorizontalAlignment = this.SwapVHToHV(vertical);
                    this.VerticalAlignment = this.SwapHToV(horizontal);
                    break;
            }

            // Only the two single-axis fit modes depend on orientation; any other fit mode falls
            // through to the plain assignment at the end.
            if (fitMode == ImageGear.Display.ImGearFitModes.FIT_TO_HEIGHT || fitMode == ImageGear.Display.ImGearFitModes.FIT_TO_WIDTH)
            {
                // These four orientations are exactly the cases above that trade axes, so a fit to
                // height becomes a fit to width and the reverse. For example, RIGHT_TOP with
                // FIT_TO_HEIGHT stores FIT_TO_WIDTH.
                if (orientation == ImageGear.Core.ImGearOrientationModes.LEFT_TOP || orientation == ImageGear.Core.ImGearOrientationModes.RIGHT_TOP || orientation == ImageGear.Core.ImGearOrientationModes.RIGHT_BOTTOM || orientation == ImageGear.Core.ImGearOrientationModes.LEFT_BOTTOM)
                {
                    if (fitMode == ImageGear.Display.ImGearFitModes.FIT_TO_HEIGHT)
                    {
                        this.FitMode = ImageGear.Display.ImGearFitModes.FIT_TO_WIDTH;
                        // Returning here skips the final assignment, which would otherwise
                        // overwrite the swapped mode with the caller's value.
                        return;
                    }

                    if (fitMode == ImageGear.Display.ImGearFitModes.FIT_TO_WIDTH)
                    {
                        this.FitMode = ImageGear.Display.ImGearFitModes.FIT_TO_HEIGHT;
                        return;
                    }
                }
            }

            // Reached for the four axis-preserving orientations, for unmatched orientations, and
            // for every fit mode other than the two single-axis ones.
            this.FitMode = fitMode;
        }
        /// <summary>
        /// Mirrors LEFT and RIGHT; any other value, such as CENTER, is returned unchanged.
        /// </summary>
        private ImageGear.Display.ImGearAlignmentHModes SwapHorizontalMode(ImageGear.Display.ImGearAlignmentHModes alignment)
        {
            ImageGear.Display.ImGearAlignmentHModes mode = alignment;
            switch (mode)
            {
                case ImageGear.Display.ImGearAlignmentHModes.LEFT:
                    return ImageGear.Display.ImGearAlignmentHModes.RIGHT;
                case ImageGear.Display.ImGearAlignmentHModes.RIGHT:
                    return ImageGear.Display.ImGearAlignmentHModes.LEFT;
                default:
                    return alignment;
            }
        }
        /// <summary>
        /// Mirrors TOP and BOTTOM; CENTER and unmatched values come back unchanged.
        /// </summary>
        private ImageGear.Display.ImGearAlignmentVModes SwapVerticalMode(ImageGear.Display.ImGearAlignmentVModes alignment)
        {
            ImageGear.Display.ImGearAlignmentVModes mode = alignment;
            switch (mode)
            {
                case ImageGear.Display.ImGearAlignmentVModes.TOP:
                    return ImageGear.Display.ImGearAlignmentVModes.BOTTOM;
                case ImageGear.Display.ImGearAlignmentVModes.BOTTOM:
                    return ImageGear.Display.ImGearAlignmentVModes.TOP;
                case ImageGear.Display.ImGearAlignmentVModes.CENTER:
                default:
                    return alignment;
            }
        }
        /// <summary>
        /// Maps a horizontal value onto the vertical axis in the same order (LEFT to TOP, RIGHT to
        /// BOTTOM); every other input, not only CENTER, becomes CENTER.
        /// </summary>
        private ImageGear.Display.ImGearAlignmentVModes SwapHVToVH(ImageGear.Display.ImGearAlignmentHModes alignment)
        {
            ImageGear.Display.ImGearAlignmentHModes mode = alignment;
            switch (mode)
            {
                case ImageGear.Display.ImGearAlignmentHModes.LEFT:
                    return ImageGear.Display.ImGearAlignmentVModes.TOP;
                case ImageGear.Display.ImGearAlignmentHModes.RIGHT:
                    return ImageGear.Display.ImGearAlignmentVModes.BOTTOM;
                default:
                    return ImageGear.Display.ImGearAlignmentVModes.CENTER;
            }
        }
        /// <summary>
        /// Inverse of SwapHVToVH: TOP maps to LEFT, BOTTOM to RIGHT, and everything else to CENTER.
        /// </summary>
        private ImageGear.Display.ImGearAlignmentHModes SwapVHToHV(ImageGear.Display.ImGearAlignmentVModes alignment)
        {
            ImageGear.Display.ImGearAlignmentVModes mode = alignment;
            switch (mode)
            {
                case ImageGear.Display.ImGearAlignmentVModes.TOP:
                    return ImageGear.Display.ImGearAlignmentHModes.LEFT;
                case ImageGear.Display.ImGearAlignmentVModes.BOTTOM:
                    return ImageGear.Display.ImGearAlignmentHModes.RIGHT;
                case ImageGear.Display.ImGearAlignmentVModes.CENTER:
                default:
                    return ImageGear.Display.ImGearAlignmentHModes.CENTER;
            }
        }
        /// <summary>
        /// Maps horizontal onto vertical with reversal (LEFT to BOTTOM, RIGHT to TOP). The default
        /// case breaks out of the switch, so unmatched inputs reach the CENTER return below.
        /// </summary>
        private ImageGear.Display.ImGearAlignmentVModes SwapHToV(ImageGear.Display.ImGearAlignmentHModes alignment)
        {
            ImageGear.Display.ImGearAlignmentHModes mode = alignment;
            switch (mode)
            {
                default:
                    break;
                case ImageGear.Display.ImGearAlignmentHModes.LEFT:
                    return ImageGear.Display.ImGearAlignmentVModes.BOTTOM;
                case ImageGear.Display.ImGearAlignmentHModes.RIGHT:
                    return ImageGear.Display.ImGearAlignmentVModes.TOP;
            }

            return ImageGear.Display.ImGearAlignmentVModes.CENTER;
        }
        /// <summary>
        /// Maps vertical onto horizontal with reversal (TOP to RIGHT, BOTTOM to LEFT), else CENTER;
        /// it is the inverse of SwapHToV, since SwapHToV(LEFT) is BOTTOM and this turns BOTTOM back
        /// into LEFT.
        /// </summary>
        private ImageGear.Display.ImGearAlignmentHModes SwapVToH(ImageGear.Display.ImGearAlignmentVModes alignment)
        {
            ImageGear.Display.ImGearAlignmentVModes mode = alignment;
            switch (mode)
            {
                case ImageGear.Display.ImGearAlignmentVModes.TOP:
                    return ImageGear.Display.ImGearAlignmentHModes.RIGHT;
                case ImageGear.Display.ImGearAlignmentVModes.BOTTOM:
                    return ImageGear.Display.ImGearAlignmentHModes.LEFT;
                case ImageGear.Display.ImGearAlignmentVModes.CENTER:
                default:
                    return ImageGear.Display.ImGearAlignmentHModes.CENTER;
            }
        }
    }
}
namespace AnnotationConversion
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Base class for values written into a binary page stream.
    /// </summary>
    internal abstract class SerialValue
    {
        /// <summary>
        /// Save but don't allocate memory.
        /// </summary>
        /// <param name="stream"></param>
        public abstract void WriteTo(BinaryPageStream stream);

        /// <summary>
        /// Protected, so instances exist only through the concrete subclasses below.
        /// </summary>
        protected SerialValue()
        {
        }

        /// <summary>
        /// Save value into byte array (allocated within function).
        /// </summary>
        /// <returns></returns>
        public virtual byte[] ToBytes()
        {
            // The default ToBytes serializes through WriteTo into a new stream and reads the
            // result back, so a subclass that implements only WriteTo still gets a byte form.
            BinaryPageStream st = BinaryPageStream.Create();

            WriteTo(st);
            // The position after WriteTo is taken as the byte count produced, cast to int for
            // ReadBytes.
            long nFileSize = st.Position;

            // Rewinds to the start so the read covers the bytes WriteTo just produced.
            st.Position = 0L;

            // Bytes to hold entire file
            byte[] buffer = st.ReadBytes((int)nFileSize);

            // Return bytes
            return buffer;
        }
    }

    /// <summary>
    /// Class for holding a named value.
    /// </summary>
    internal class NamedValue
    {
        /// <summary>Key</summary>
        public string Name;
        /// <summary>Value</summary>
        public SerialValue Value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public NamedValue(string name, SerialValue value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Save the entry to stream.
        /// </summary>
        /// <param name="st"></param>
        public void WriteTo(BinaryPageStream st)
        {
            // Entry layout: name bytes, then an Int32 byte count, then the value bytes. The name
            // bytes are written as Utf8Encoder returns them, with no count of their own.
            byte[] bufTag = Utf8Encoder.GetBytes(Name);
            // Value must be non-null here. Its ToBytes may return null, for example a
            // ByteBlockText whose Data was never set, and that is written as a count of 0 with no
            // data bytes.
            byte[] bufValue = Value.ToBytes();
            int nLength = 0;
            if (bufValue != null)
            {
                nLength = bufValue.Length;
            }

            // m_key
            st.Write(bufTag);

            // Length of bytes
            st.Write(nLength);

            // Data bytes
            if (bufValue != null)
            {
                st.Write(bufValue);
            }
        }

    }

    /// <summary>
    /// Class for holding an array of named values
    /// </summary>
    internal class NamedValueList : IEnumerable
    {
        /// <summary>
        /// Holds NamedValue objects in insertion order; every lookup by name is a linear scan.
        /// </summary>
        private ArrayList items = new ArrayList();

        internal NamedValueList()
        {
        }

        /// <summary>
        /// Add or replace an entry by its key value.  
        /// The function returns a -1 if the add was not successful.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public int Add(NamedValue entry)
        {
            // A null Name is rejected and -1 returned. A name already present is replaced in
            // place, so adding "A", "B", then "A" again returns 0, 1, 0 and leaves two entries.
            int nIndex = -1;
            if (entry.Name != null)
            {
                nIndex = IndexOfName(entry.Name);
                if (nIndex == -1)
                {
                    nIndex = this.items.Add(entry);
                }
                else
                {
                    this.items[nIndex] = entry;
                }
            }
            return nIndex;
        }

        /// <summary>
        /// Removes the entry at the specified index from the collection.
        /// </summary>
        /// <param name="nIndex"></param>
        public void RemoveAt(int nIndex)
        {
            // Indices outside 0..Count-1 are ignored instead of throwing.
            if (nIndex >= 0)
            {
                if (nIndex < this.items.Count)
                {
                    this.items.RemoveAt(nIndex);
                }
            }
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            if (items != null)
            {
                items.Clear();
            }
        }

        /// <summary>
        /// Out-of-range reads return null and out-of-range writes are ignored. The setter does not
        /// check names, so it can store a second entry with an existing name, after which
        /// IndexOfName finds only the first one.
        /// </summary>
        public NamedValue this[int index]
        {
            get
            {
                if (index >= 0 && index < this.items.Count)
                {
                    NamedValue entry = (NamedValue)this.items[index];
                    return entry;
                }
                return null;
            }
            set
            {
                if (index >= 0 && index < this.items.Count)
                {
                    this.items[index] = value;
                }
            }
        }

        /// <summary>
        /// Searches for an entry with the specified key in the collection.  The zero based 
        /// index of the item is returned.  If no match is found, -1 will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int IndexOfName(string key)
        {
            if (key != null)
            {
                for (int i = 0; i < this.items.Count; ++i)
                {
                    NamedValue entry = (NamedValue)this.items[i];
                    // Names compare with string ==, which is ordinal and case-sensitive, and the
                    // first match wins.
                    if (entry.Name == key)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null both for a missing name and for a null key, because IndexOfName gives -1 in
        /// both cases.
        /// </summary>
        public NamedValue this[string key]
        {
            get
            {
                int nIndex = IndexOfName(key);
                if (nIndex != -1)
                {
                    return this[nIndex];
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Yields the stored NamedValue objects typed as object, in list order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>
    /// Class for holding an integer value.
    /// </summary>
    internal class IntegerValue : SerialValue
    {
        /// <summary>
        /// Size of the serialized form: ToBytes returns an array of exactly this many bytes
        /// whatever Value holds.
        /// </summary>
        public const int MaxSize = 10;

        /// <summary>
        /// Starts at -1 with the parameterless constructor; Read overwrites it.
        /// </summary>
        public int Value = -1;

        public IntegerValue() : base()
        {
        }

        public IntegerValue(int value)
        {
            this.Value = value;
        }

        public static IntegerValue Read(BinaryPageStream st, uint length)
        {
            IntegerValue obj = new IntegerValue();

            // The declared length is capped at MaxSize. A length of 4 or more reads one Int32 and
            // consumes only that, even when length is 10. A shorter length yields 0 and reads
            // nothing, and so does a uint above int.MaxValue, which casts to a negative number.
            int nSize = Math.Min(IntegerValue.MaxSize, (int)length);

            if (nSize >= 4)
            {
                obj.Value = st.ReadInt32();
            }
            else
            {
                obj.Value = 0;
            }

            return obj;
        }

        /// <summary>
        /// Write into stream.
        /// </summary>
        /// <param name="st"></param>
        public override void WriteTo(BinaryPageStream st)
        {
            // Writes the whole MaxSize-byte buffer from ToBytes, not just the integer.
            byte[] buffer = ToBytes();
            st.Write(buffer);
        }

        /// <summary>
        /// Allocate a buffer and save it.
        /// </summary>
        /// <returns></returns>
        public override byte[] ToBytes()
        {
            // The returned array is the one the stream was built over; bytes the write does not
            // reach stay zero.
            byte[] buffer = new byte[MaxSize];

            BinaryPageStream st = BinaryPageStream.FromBytes(buffer);

            st.Write(Value);

            return buffer;
        }
    }

    /// <summary>
    /// Class for holding a number stored as text.
    /// </summary>
    internal class NumericText : SerialValue
    {
        public const int MaxSize = 10;

        /// <summary>
        /// Starts at -1 with the parameterless constructor; Read overwrites it.
        /// </summary>
        public int Value = -1;

        public NumericText() : base()
        {
        }

        public NumericText(int value) : base()
        {
            this.Value = value;
        }

        public static NumericText Read(BinaryPageStream st, uint length)
        {
            NumericText obj = new NumericText();

            // Pull in numeric string.
            int nSize = Math.Min(NumericText.MaxSize, (int)length);
            // Reads at most MaxSize bytes, stops at the first zero byte and parses the text before
            // it as decimal, because the radix argument MaxSize is 10. Bytes "123" followed by a
            // zero give 123, and a leading zero byte gives 0. Text that is not a number makes
            // Convert.ToInt32 throw.
            byte[] buf = st.ReadBytes(nSize);
            int i;
            for (i = 0; i < nSize && buf[i] != 0; ++i)
            {
            }
            string sValue = Utf8Encoder.GetString(i, buf, 0);
            if (sValue.Length > 0)
            {
                obj.Value = Convert.ToInt32(sValue, NumericText.MaxSize);
            }
            else
            {
                obj.Value = 0;
            }

            return obj;
        }

        /// <summary>
        /// Save but don't allocate memory.
        /// </summary>
        /// <param name="st"></param>
        public override void WriteTo(BinaryPageStream st)
        {
            byte[] buffer = ToBytes();
            st.Write(buffer);
        }

        /// <summary>
        /// Allocate memory and save it.
        /// </summary>
        /// <returns></returns>
        public override byte[] ToBytes()
        {
            string str = Value.ToString();
            // Serialized as the decimal text of Value followed by string table entry 630, so the
            // byte length varies with the digit count, unlike the fixed-size IntegerValue.
            byte[] buffer = Utf8Encoder.GetBytes(str + StringTable.GetString(630));
            return buffer;
        }
    }

    /// <summary>
    /// Class for holding text as raw bytes.
    /// </summary>
    internal class ByteBlockText : SerialValue
    {
        /// <summary>
        /// Remains null after the parameterless constructor until Read or an assignment sets it.
        /// </summary>
        public byte[] Data;

        public ByteBlockText() : base()
        {
        }

        public ByteBlockText(string text) : base()
        {
            Data = Utf8Encoder.GetBytes(text);
        }

        public static ByteBlockText Read(BinaryPageStream st, uint length)
        {
            ByteBlockText obj = new ByteBlockText();

            // Keeps all length bytes, including zero bytes, so ToBytes hands back exactly what was
            // read.
            obj.Data = st.ReadBytes((int)length);

            return obj;
        }

        public string Text
        {
            get
            {
                // Text is cut at the first zero byte: Data "ab", zero, "cd" reads as "ab". Null
                // Data gives null.
                string sText = null;
                if (Data != null)
                {
                    int nLength;
                    for (nLength = 0; nLength < Data.Length && Data[nLength] != 0; ++nLength)
                    {
                    }
                    sText = Utf8Encoder.GetString(nLength, Data, 0);
                }
                return sText;
            }
            set
            {
                // Assigning null is ignored and keeps the previous Data.
                if (value != null)
                {
                    Data = Utf8Encoder.GetBytes(value);
                }
            }
        }

        /// <summary>
        /// Write into stream.
        /// </summary>
        /// <param name="st"></param>
        public override void WriteTo(BinaryPageStream st)
        {
            byte[] buffer = ToBytes();
            st.Write(buffer);
        }

        /// <summary>
        /// Return the stored bytes.
        /// </summary>
        /// <returns></returns>
        public override byte[] ToBytes()
        {
            // Returns the Data array itself, not a copy, so changes to the result change this
            // object.
            return Data;
        }
    }

    /// <summary>
    /// Class for holding string values.
    /// </summary>
    internal class StringValue : SerialValue
    {
        /// <summary>
        /// The default text comes from string table entry 2893.
        /// </summary>
        public string Value = StringTable.GetString(2893);

        public StringValue() : base()
        {
        }

        public StringValue(string value) : base()
        {
            Value = value;
        }

        public static StringValue Read(BinaryPageStream st, uint length)
        {
            StringValue obj = new StringValue();

            int nSize = (int)length;
            // Consumes all length bytes but keeps only the text before the first zero byte: bytes
            // "ab", zero, "x" with length 4 give "ab".
            byte[] bufAux = st.ReadBytes(nSize);
            int i;
            for (i = 0; i < nSize && bufAux[i] != 0; ++i)
            {
            }
            obj.Value = Utf8Encoder.GetString(i, bufAux, 0);

            return obj;
        }

        /// <summary>
        /// Write into stream.
        /// </summary>
        /// <param name="st"></param>
        public override void WriteTo(BinaryPageStream st)
        {
            byte[] buffer = ToBytes();
            st.Write(buffer);
        }

        /// <summary>
        /// Allocate buffer and save.
        /// </summary>
        /// <returns></returns>
        public override byte[] ToBytes()
        {
            // Value is followed by string table entry 630, the same suffix NumericText appends.
            return Utf8Encoder.GetBytes(Value + StringTable.GetString(630));
        }
    }

    /// <summary>
    /// Class for holding point array data
    /// </summary>
    internal class PointList2 : SerialValue
    {
        /// <summary>
        /// Capacity is the array size and Count the number of points serialized; Read enforces 0
        /// &lt;= Count &lt;= Capacity.
        /// </summary>
        public int Capacity;
        public int Count;
        public ImageGear.Core.ImGearPoint[] Points;

        public PointList2(int capacity) : base()
        {
            Capacity = capacity;
            // This constructor treats every slot as used, so Count equals capacity.
            Count = capacity;
            Points = new ImageGear.Core.ImGearPoint[Capacity];
        }

        public PointList2() : base()
        {
            // Count stays at its default 0, so a list built this way writes no point pairs.
            Capacity = 1;
            Points = new ImageGear.Core.ImGearPoint[1];
        }

        public static PointList2 Read(BinaryPageStream st, uint length)
        {
            // Get length.
            int nLength = st.ReadInt32();
            // Layout: Int32 capacity, Int32 count, then count X/Y pairs; the length argument is
            // not used. Negative values, or a count above capacity, throw FormatException before
            // anything is allocated.
            int nCount = st.ReadInt32();
            if (nLength < 0 || nCount < 0 || nCount > nLength)
            {
                throw new FormatException();
            }

            // The array is sized by capacity, so slots past Count stay default points.
            PointList2 obj = new PointList2(nLength);

            obj.Capacity = nLength;
            obj.Count = nCount;

            ImageGear.Core.ImGearPoint[] points = obj.Points;
            for (int i = 0; i < obj.Count; ++i)
            {
                points[i].X = st.ReadInt32();
                points[i].Y = st.ReadInt32();
            }

            return obj;
        }

        /// <summary>
        /// Writes capacity, count and then Count X/Y pairs, that is 2 + 2 * Count Int32 values:
        /// capacity 5 with count 2 writes six integers.
        /// </summary>
        public static void WriteTo(PointList2 list, BinaryPageStream stream)
        {
            // Length
            stream.Write(list.Capacity);

            stream.Write(list.Count);

            ImageGear.Core.ImGearPoint[] points = list.Points;
            for (int i = 0; i < list.Count; ++i)
            {
                stream.Write(points[i].X);
                stream.Write(points[i].Y);
            }
        }

        /// <summary>
        /// Write info into stream (no allocation).
        /// </summary>
        /// <param name="stream"></param>
        public override void WriteTo(BinaryPageStream stream)
        {
            WriteTo(this, stream);
        }
    }

    internal class StyledPolylineBlock : SerialValue
    {
        /// <summary>
        /// Number of integers in Values; Read and WriteTo loop over the literal 4, which equals
        /// this constant.
        /// </summary>
        public const int ValueCount = 4;
        public const int DefaultScale = 15;
        public const int DefaultOpacity = 15;
        // Line Info
        public int Mode;
        public int Scale;
        public int Opacity;
        public int Flags;
        public int[] Values;
        // Link Points
        public PointList2 PointData;

        public StyledPolylineBlock() : base()
        {
            Mode = 0;
            // These 15s equal DefaultScale and DefaultOpacity.
            Scale = 15;
            Opacity = 15;
            Flags = 0;
            // The default link points have capacity 2 and count 2, both left at the default point.
            PointData = new PointList2(2);
            Values = new int[4];
        }

        public static StyledPolylineBlock Read(BinaryPageStream st, uint length)
        {
            StyledPolylineBlock obj = new StyledPolylineBlock();

            // The field order must match WriteTo: Mode, Scale, Opacity, Flags, four Values, then a
            // point list in PointList2's layout.
            obj.Mode = st.ReadInt32();
            obj.Scale = st.ReadInt32();
            obj.Opacity = st.ReadInt32();
            obj.Flags = st.ReadInt32();
            int i;
            for (i = 0; i < 4; ++i)
            {
                obj.Values[i] = st.ReadInt32();
            }

            PointList2 point = obj.PointData;
            int nCapacity = st.ReadInt32();
            int nCount = st.ReadInt32();
            // Same checks as PointList2.Read; Points is then reallocated at the stored capacity,
            // replacing the default two-slot array.
            if (nCapacity < 0 || nCount < 0 || nCount > nCapacity)
            {
                throw new FormatException();
            }
            point.Capacity = nCapacity;
            point.Count = nCount;
            point.Points = new ImageGear.Core.ImGearPoint[point.Capacity];
            ImageGear.Core.ImGearPoint[] points = point.Points;
            for (int n = 0; n < point.Count; ++n)
            {
                points[n].X = st.ReadInt32();
                points[n].Y = st.ReadInt32();
            }

            return obj;
        }

        public static void WriteTo(StyledPolylineBlock block, BinaryPageStream stream)
        {
            // Line Info
            stream.Write(block.Mode);
            stream.Write(block.Scale);
            stream.Write(block.Opacity);
            stream.Write(block.Flags);
            int l;
            for (l = 0; l < 4; ++l)
            {
                stream.Write(block.Values[l]);
            }

            // Link Info
            PointList2 point = block.PointData;
            // Writes the point list inline in the capacity, count, pairs layout that
            // PointList2.WriteTo uses.
            stream.Write(point.Capacity);
            stream.Write(point.Count);
            ImageGear.Core.ImGearPoint[] points = point.Points;
            for (int n = 0; n < point.Count; ++n)
            {
                stream.Write(points[n].X);
                stream.Write(points[n].Y);
            }
        }

        /// <summary>
        /// Write directly into stream (do not allocate buffer).
        /// </summary>
        /// <param name="stream"></param>
        public override void WriteTo(BinaryPageStream stream)
        {
            WriteTo(this, stream);
        }
    }

    internal class InvertedBlock : SerialValue
    {
        public const int ValueCount = 4;
        /// <summary>
        /// Number of payload bytes Read takes from the stream after the integers.
        /// </summary>
        public const int BlockSize = 32;

        public int Header;
        public int[] Values;
        public byte[] Payload;

        public InvertedBlock() : base()
        {
            Values = new int[4];
            Payload = new byte[BlockSize];
        }

        public static InvertedBlock Read(BinaryPageStream st, uint length)
        {
            InvertedBlock obj = new InvertedBlock();

            // Layout: Int32 Header, four Int32 Values, then BlockSize payload bytes stored with
            // every bit inverted.
            obj.Header = st.ReadInt32();
            for (int i = 0; i < 4; ++i)
            {
                obj.Values[i] = st.ReadInt32();
            }
            st.Read(obj.Payload, 0, BlockSize);
            // XOR with 0xFF restores the stored bytes; applying it twice gives back the original,
            // which is what lets Read and WriteTo undo each other.
            for (int j = 0; j < BlockSize; ++j)
            {
                obj.Payload[j] ^= 0xFF;
            }

            return obj;
        }

        public static void WriteTo(InvertedBlock block, BinaryPageStream stream)
        {
            stream.Write(block.Header);

            int i;
            for (i = 0; i < 4; ++i)
            {
                stream.Write(block.Values[i]);
            }

            // Inverts a clone, so the in-memory Payload keeps its plain form after writing.
            byte[] buf = (byte[])block.Payload.Clone();
            for (i = 0; i < Math.Min(BlockSize, buf.Length); ++i)
            {
                buf[i] ^= 0xFF;
            }
            stream.Write(buf);
            // Pads a short Payload up to BlockSize with 0xFF, which Read turns into zero bytes: a
            // 30-byte Payload is written as 30 inverted bytes plus two 0xFF.
            for (; i < BlockSize; ++i)
            {
                stream.Write((byte)0xFF);
            }
        }

        /// <summary>
        /// Write directly into stream (do not allocate buffer).
        /// </summary>
        /// <param name="stream"></param>
        public override void WriteTo(BinaryPageStream stream)
        {
            WriteTo(this, stream);
        }
    }

    internal class TwoPointBlock : SerialValue
    {
        public const int ValueCount = 4;
        public const int PointCount = 2;

        public int Flags;
        public int Version;
        public int Width;
        public int Height;
        public int OffsetX;
        public int OffsetY;
        public int Extra;
        public int[] Values;
        public ImageGear.Core.ImGearPoint[] Points;

        public TwoPointBlock() : base()
        {
            Values = new int[4];
            Points = new ImageGear.Core.ImGearPoint[2];
        }

        public static TwoPointBlock Read(BinaryPageStream st, uint length)
        {
            TwoPointBlock obj = new TwoPointBlock();

            // Order: Flags, Version, Width, Height, OffsetX, OffsetY, Extra, four Values, then two
            // X/Y pairs, fifteen Int32 values in all; length is not used.
            obj.Flags = st.ReadInt32();
            obj.Version = st.ReadInt32();
            obj.Width = st.ReadInt32();
            obj.Height = st.ReadInt32();
            obj.OffsetX = st.ReadInt32();
            obj.OffsetY = st.ReadInt32();
            obj.Extra = st.ReadInt32();
            int i;
            for (i = 0; i < 4; ++i)
            {
                obj.Values[i] = st.ReadInt32();
            }

            ImageGear.Core.ImGearPoint[] points = obj.Points;
            for (int j = 0; j < PointCount; ++j)
            {
                points[j].X = st.ReadInt32();
                points[j].Y = st.ReadInt32();
            }

            return obj;
        }

        public static void WriteTo(TwoPointBlock block, BinaryPageStream stream)
        {
            // Must follow the same order as Read for the block to round-trip.
            stream.Write(block.Flags);
            stream.Write(block.Version);
            stream.Write(block.Width);
            stream.Write(block.Height);
            stream.Write(block.OffsetX);
            stream.Write(block.OffsetY);
            stream.Write(block.Extra);
            int i;
            for (i = 0; i < 4; ++i)
            {
                stream.Write(block.Values[i]);
            }

            ImageGear.Core.ImGearPoint[] points = block.Points;
            for (int j = 0; j < PointCount; ++j)
            {
                stream.Write(points[j].X);
                stream.Write(points[j].Y);
            }
        }

        /// <summary>
        /// Write directly into stream
        /// </summary>
        /// <param name="stream"></param>
        public override void WriteTo(BinaryPageStream stream)
        {
            WriteTo(this, stream);
        }
    }

    internal class ThreePointBlock : SerialValue
    {
        public const int ValueCount = 4;
        public const int PointCount = 3;

        public int Flags;
        public int Version;
        public int Width;
        public int Height;
        public int OffsetX;
        /// <summary>
        /// Unlike TwoPointBlock there is no OffsetY field, so Extra directly follows OffsetX in the
        /// stream.
        /// </summary>
        public int Extra;
        public int[] Values;
        public ImageGear.Core.ImGearPoint[] Points;

        public ThreePointBlock() : base()
        {
            Values = new int[4];
            Points = new ImageGear.Core.ImGearPoint[PointCount];
        }

        public static ThreePointBlock Read(BinaryPageStream st, uint length)
        {
            ThreePointBlock obj = new ThreePointBlock();

            // Reads six header integers, four Values and three X/Y pairs, sixteen Int32 values in
            // all; length is not used.
            obj.Flags = st.ReadInt32();
            obj.Version = st.ReadInt32();
            obj.Width = st.ReadInt32();
            obj.Height = st.ReadInt32();
            obj.OffsetX = st.ReadInt32();
            obj.Extra = st.ReadInt32();
            int i;
            for (i = 0; i < 4; ++i)
            {
                obj.Values[i] = st.ReadInt32();
            }

            ImageGear.Core.ImGearPoint[] points = obj.Points;
            for (int j = 0; j < PointCount; ++j)
            {
                points[j].X = st.ReadInt32();
                points[j].Y = st.ReadInt32();
            }

            return obj;
        }

        public static void WriteTo(ThreePointBlock block, BinaryPageStream stream)
        {
            // Must follow the same order as Read for the block to round-trip.
            stream.Write(block.Flags);
            stream.Write(block.Version);
            stream.Write(block.Width);
            stream.Write(block.Height);
            stream.Write(block.OffsetX);
            stream.Write(block.Extra);
            int i;
            for (i = 0; i < 4; ++i)
            {
                stream.Write(block.Values[i]);
            }

            ImageGear.Core.ImGearPoint[] points = block.Points;
            for (int j = 0; j < PointCount; ++j)
            {
                stream.Write(points[j].X);
                stream.Write(points[j].Y);
            }
        }

        /// <summary>
        /// Write directly into stream
        /// </summary>
        /// <param name="stream"></param>
        public override void WriteTo(BinaryPageStream stream)
        {
            WriteTo(this, stream);
        }
    }
}
