/*
 * Holds one three-channel colour as doubles while a converter works on it. Read widens three
 * consecutive array elements into First, Second and Third. The converters then rewrite those
 * fields in place with the arithmetic helpers, and Write narrows them back into an array at a
 * given offset.
 */
using System;

namespace A
{
    #region class Color3
    internal sealed class Color3
    {
        #region constructors

        public Color3()
            : this(0, 0, 0)
        { }


        public Color3(double first, double second, double third)
        {
            this.First = first;
            this.Second = second;
            this.Third = third;
        }
        #endregion

        #region methods

        /// <summary>
        /// Reads the elements at offset, offset + 1 and offset + 2. All three must lie inside the
        /// array, or an IndexOutOfRangeException is thrown.
        /// </summary>
        public void Read(byte[] values, int offset)
        {
            this.First = values[offset];
            this.Second = values[offset + 1];
            this.Third = values[offset + 2];
        }
        public void Read(short[] values, int offset)
        {
            // A short is read through ushort so the unsigned 16-bit range survives: a stored −1
            // becomes 65535.
            this.First = (ushort)values[offset];
            this.Second = (ushort)values[offset + 1];
            this.Third = (ushort)values[offset + 2];
        }
        public void Read(int[] values, int offset)
        {
            // An int is read through uint in the same way, giving 0 to 4294967295.
            this.First = (uint)values[offset];
            this.Second = (uint)values[offset + 1];
            this.Third = (uint)values[offset + 2];
        }


        /// <summary>
        /// The casts truncate toward zero and do not clamp, so components must already lie within
        /// the element's range. For example, 127.9 is written as 127.
        /// </summary>
        public void Write(byte[] values, int offset)
        {
            values[offset] = (byte)this.First;
            values[offset + 1] = (byte)this.Second;
            values[offset + 2] = (byte)this.Third;
        }
        public void Write(short[] values, int offset)
        {
            // Going through ushort mirrors the matching Read. The value 65535.0 is stored as the
            // short −1 and reads back as 65535.
            values[offset] = (short)(ushort)this.First;
            values[offset + 1] = (short)(ushort)this.Second;
            values[offset + 2] = (short)(ushort)this.Third;
        }
        public void Write(int[] values, int offset)
        {
            values[offset] = (int)(uint)this.First;
            values[offset + 1] = (int)(uint)this.Second;
            values[offset + 2] = (int)(uint)this.Third;
        }


        public void DivideAll(double divisor)
        {
            this.Divide(divisor, divisor, divisor);
        }
        public void MultiplyAll(double factor)
        {
            this.Multiply(factor, factor, factor);
        }
        /// <summary>
        /// Clamps each component on its own: with min 0 and max 255, −3 becomes 0 and 300 becomes
        /// 255.
        /// </summary>
        public void Clamp(double min, double max)
        {
            this.First = Color3.Clamp(min, this.First, max);
            this.Second = Color3.Clamp(min, this.Second, max);
            this.Third = Color3.Clamp(min, this.Third, max);
        }
        public void Add(double first, double second, double third)
        {
            this.First += first;
            this.Second += second;
            this.Third += third;
        }
        public void Subtract(double first, double second, double third)
        {
            this.First -= first;
            this.Second -= second;
            this.Third -= third;
        }
        public void Multiply(double first, double second, double third)
        {
            this.First *= first;
            this.Second *= second;
            this.Third *= third;
        }
        public void Divide(double first, double second, double third)
        {
            this.First /= first;
            this.Second /= second;
            this.Third /= third;
        }

        private static double Clamp(double min, double value, double max)
        {
            return Math.Max(min, Math.Min(value, max));
        }
        #endregion

        #region public fields

        /// <summary>
        /// The converters modify these fields directly. What they hold (RGB, HLS, Lab and so on)
        /// depends on which step last wrote them.
        /// </summary>
        public double First, Second, Third;

        #endregion
    }
    #endregion
}
