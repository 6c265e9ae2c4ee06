/*
 * Holds a single long that can be read or written as a flag, as an int or as the raw 64-bit value,
 * with all three views sharing that one field.
 */
using ImageGear.Core;
using ImageGear.ART;

namespace AnnotationConversion
{
    //-----------------------------------------------------------------------------
    internal class ValueHolder
    {
        /// <summary>
        /// Starts at 0, so a new holder reads IsSet false and AsInt 0.
        /// </summary>
        internal long storedValue;

        //-----------------------------------------------------------------------------
        public ValueHolder()
        {            
            this.storedValue = 0;
        }

        //-----------------------------------------------------------------------------
        public bool IsSet
        {          
            get
            {
                // Any nonzero value counts as set, such as 2 or -1.
                return this.storedValue != 0 ? true : false;
            }
            set
            {
                // Setting the flag replaces the whole value with 0 or 1, discarding other bits.
                this.storedValue = value == false ? 0 : 1;
            }
        }

        //-----------------------------------------------------------------------------
        public int AsInt
        {
            get
            {
                // In an unchecked context the cast keeps the low 32 bits, so 0x1_0000_0005 reads
                // as 5.
                return (int)this.storedValue;
            }
            set
            {
                // Widening keeps the sign: -1 is stored as -1L, which IsSet reports as true.
                this.storedValue = (long)value;
            }
        }

        //-----------------------------------------------------------------------------
        public long Bits
        {
            get
            {
                return this.storedValue;
            }
            set
            {
                this.storedValue = value;
            }
        }
    }
}
