using A;

namespace ImageGear.Core
{
    using System;

    /// <summary>
    /// Represents all channels (bands) of a pixel. Indexing of the pixel's channels starts 
    /// from zero - index 0 corresponds to the 1st channel, index 1 corresponds to the 2nd
    /// channel, etc.
    /// 
    /// Channel values in the <b>ImGearPixel</b> can be integers of any sign and any magnitude,
    /// and their actual effective range depends on the number of bits per channel, can be negative
    /// or floating point.
    /// 
    /// <p/>Documentation Note: Applications do not need to construct this class directly.
    /// Additionally, there are no ImGear? SDK functions that accept this object as a parameter,
    /// though some ImGear? SDK functions do take <b>ImGearPixelArray</b> as a parameter, which aggregates
    /// ImGearPixel objects. As a result, ImGearPixel objects are commonly returned from ImGear? SDK
    /// functions. For example, <b>ImGearDIB.GetPixel</b> obtains a pixel and returns it in the 
    /// <b>ImGearPixel</b> object format.
    /// 
    /// <p/><b>Caution:</b> Some functions in this class return the reference to the actual ImGearPixel instance that 
    /// was assigned with ImGear.Core.ImGearDIB.Pixel.set as parameter. To be able to correctly manipulate the data
    /// do not create a new instance of ImGearDIB class and try to set it as reference to the previously stored
    /// ImGearPixel data as such operations will fail. <b>ImGearPixel</b> class is final.
    /// </summary>
    public sealed class ImGearPixel : System.ICloneable
    {
        /// <summary>
        /// Allow access to collection
        /// </summary>
        internal System.Array A;

        /// <summary>
        /// Bits per channel
        /// </summary>
        private int channelBits = 0;

        /// <summary>
        /// Storage bits per channel (8, 16 or 32)
        /// </summary>
        private int storageBits = 0;

        /// <summary>
        /// Builds a new pixel of the specified length.
        /// </summary>
        /// <param name="channelCount">Number of bands</param>
        /// <param name="bitsPerChannel">Number of bits per voxel</param>
        public ImGearPixel(
            int channelCount, 
            int bitsPerChannel) 
        {
            // OP.G chooses the storage width, and only 8, 16 and 32 get an array. Any other width
            // leaves A null, so ChannelCount, the indexer and Clone then throw
            // NullReferenceException.
            storageBits = OP.G(bitsPerChannel);

            switch (storageBits)
            {
                case 8:
                    A = new byte[channelCount];
                    break;

                case 16:
                        // 16-bit storage is a signed short, so values read back sign-extended:
                        // 65535 stored comes back as -1.
                        A = new short[channelCount];
                        break;

                    case 32:
                        A = new int[channelCount];
                        break;

                    default:
                        A = null;
                        break;
            }

            channelBits = bitsPerChannel;
        }

        /// <summary>
        /// Accessor for number of bands
        /// </summary>
        public int ChannelCount
        {
            get { return (A.Length); }
        }

        /// <summary>
        /// Accessor for number of bits per channel
        /// </summary>
        public int BitsPerChannel
        {
            get { return (channelBits); }
        }

        /// <summary>
        /// Accessor for number of storage bits per channel
        /// </summary>
        internal int E
        {
            get { return (storageBits); }
        }

        /// <summary>        
        /// Sets the specified channel (band) in this ImGearPixel to the specified value.
        /// </summary>
        /// 
        /// <param name="index"> 
        ///   Channel index to be updated.
        /// </param>
        /// 
        /// <param name="value"> 
        ///   <p/>Specifies the value to set.
        /// </param>
        /// 
        public int this[int index]
        {
            get
            {
                // Check for validity of the index
                if (index >= 0)
                {
                    // Unlike the setter, an out-of-range index reads as 0 instead of throwing.
                    if (index < A.Length)
                    {
                        // Access the appropriate array 
                        switch (storageBits)
                        {
                            case 8:
                                return ((byte[])A)[index];

                            case 16:
                                return ((short[])A)[index];

                            case 32:
                                return ((int[])A)[index];
                        }
                    }
                }
                
                // The index is invalid, return 0
                return 0;
            }
            set
            {
                // Check for validity of the index
                if( index < 0 || index >= A.Length )
                {
                    ImGearException.ThrowError( 
                        ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE,
                        QDB.B(49310),
                        index
                    );
                }
                
                // Set the appropriate array 
                switch( storageBits )
                {
                    // Casts truncate without range checks in the default unchecked context, so 300
                    // stored in 8-bit storage reads back as 44.
                    case 8:
                        ((byte [])A)[ index ] = ( byte )( value );
                        break;

                    case 16:
                        ((short [])A)[ index ] = ( short )( value );
                        break;

                    case 32:
                        ((int [])A)[ index ] = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Implementation of the ICloneable.Clone function.
        /// </summary>
        /// <returns>Reference to the new clone</returns>
        object System.ICloneable.Clone()
        {
            return (Clone());
        }

        /// <summary>
        /// Creates an ImGearPixel object that is a copy of this ImGearPixel.
        /// </summary>
        /// <returns> 
        ///   A <b>ImGearPixel</b> that is a copy of this ImGearPixel.
        /// </returns>
        /// 
        public ImGearPixel Clone()
        {
            // The storage type is derived again from channelBits, so the copy gets the same array
            // type and an array of its own.
            ImGearPixel Px = new ImGearPixel( A.Length, channelBits );
            System.Array.Copy(A, 0, Px.A, 0, A.Length);
            return Px;
        }

        /// <summary>
        /// Copy the underlying data (which is stored by reference) from the ImGearPixel specified to this.
        /// </summary>
        /// <param name="source">Source pixels</param>
        internal void F(
            ImGearPixel source)
        {
            // Shares the source's array instead of copying it, so later writes through either
            // pixel show in both.
            A = source.A;
            channelBits = source.channelBits;
            storageBits = source.storageBits;
        }
    }
}
