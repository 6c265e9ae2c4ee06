/*
 * LZW decoder for TIFF strip data. Q reads codes from the stream's current position and expands
 * them through a 4096-entry string table kept in m_Prefix, m_Suffix and m_First. It restores the
 * stream position when done. The code width starts one bit above the literal width and grows as
 * the table fills. The constructor flag sets how codes are packed into bytes, and with it clear
 * each width grows one code earlier.
 */
using System.IO;
using A;
    
namespace ImageGear.Formats.TIF
{
    /// <summary>
	/// LZW decoder for strip data.
	/// </summary>
	internal class NTB
	{
		#region private constants
		private const byte DefaultCodeBits = 8;
		private const int TableSize = 4096;
		private const ushort MaxCode = 4095;
		/// <summary>
		/// NoCode marks an unused table slot and an empty previous code; RootCode ends the prefix
		/// chain of a literal.
		/// </summary>
		private const ushort NoCode = 65535;
		private const ushort RootCode = 65534;
		#endregion

		#region private member variables
		private int m_InitialCodeSize;
		private int m_CodeSize;
		private bool m_IsMsbFirst;
		private uint m_ClearCode;
		private uint m_EndCode;  
		private uint m_NextLimit;
		private uint m_NextCode;
		private uint m_PreviousCode;
		private ushort[] m_Prefix = new ushort[4096];
		private byte[] m_First = new byte[4096];
		private byte[] m_Suffix = new byte[4096];
		#endregion

		#region constructor
		/// <summary>
		/// Creates a decoder.
		/// </summary>
		/// <param name="initBits">The number of bits of a literal code.</param>
		/// <param name="isMsbFirst">How the codes are packed into the bytes.</param>
		public NTB(int initBits, bool isMsbFirst)
		{
			m_InitialCodeSize = initBits + 1;
			m_IsMsbFirst = isMsbFirst;
			// With 8 literal bits, the clear code is 256, the end code 257, the first free code
			// 258 and the starting width 9 bits.
			m_ClearCode = (uint) 1 << initBits;
			m_EndCode = m_ClearCode + 1;
		}
		#endregion

		#region method Decompress
		/// <summary>
		/// Decompresses data from the current stream position. The stream position
		/// is restored afterwards.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <param name="approxSize">The number of bytes to produce, or 0 to determine it.</param>
		/// <returns>The decompressed bytes.</returns>
		public byte[] Q(FH stream, uint approxSize)
		{
			System.IO.MemoryStream 
				buffer = null;

            long oldPosition = stream.PB;

			System.IO.MemoryStream 
				decomp = new System.IO.MemoryStream();

			// With approxSize 0, the outer loop runs twice. The first pass only counts output
			// bytes into approxSize. Then the stream is rewound, and the second pass writes that
			// many bytes into a buffer of that size.
			bool usingSize = approxSize != 0;

			while(buffer==null)
			{
                    
				if (usingSize)
					buffer = new System.IO.MemoryStream((int)approxSize);

				this.ResetTable();

				for (ushort i=0; i<m_ClearCode; i++)
				{
					m_First[i] = m_Suffix[i] = (byte)i;
					m_Prefix[i] = RootCode;
				}

				ushort	nextBytePos = 0;
				ushort	currentCode;
				uint	packing = 0;
				uint	currentIndex;

				long sourcePos = stream.PB;
				long sourceLength = stream.QB;

				while (sourcePos < sourceLength)
				{
					if (usingSize)
					{
						if(buffer.Position >= approxSize)
							break;
					}
						
					// Bytes are added until at least m_CodeSize bits are pending. With the flag
					// set, new bytes go above the pending bits and codes are taken from the low
					// end. With it clear, bytes are shifted in from below and codes are taken from
					// the high end.
					while(nextBytePos<m_CodeSize && sourcePos<sourceLength)
					{
						byte fragment = stream.UB();
						++sourcePos;

						if (m_IsMsbFirst)
							packing |= (uint)fragment << nextBytePos;
						else
						{
							packing = packing << 8;
							packing |= (uint)fragment;
						}
						nextBytePos += 8;
					}
					if(m_IsMsbFirst)
					{
						currentCode = 
							(ushort)
							(
							(packing) &
							(uint.MaxValue >> (32-m_CodeSize))
							);
						packing >>= m_CodeSize;
					}
					else
					{
						currentCode =
							(ushort)
							(
							(packing >> (nextBytePos-m_CodeSize)) &
							(uint.MaxValue >> (32-m_CodeSize))
							);
					}
					nextBytePos -= (ushort)m_CodeSize;

					if (currentCode == m_EndCode)
						break;
						
					if (currentCode == m_ClearCode)
					{
						ResetTable();
						continue;											
					}	

					// A code above the next free slot cannot be expanded, and it ends decoding.
					if (currentCode > m_NextCode)
						break;

					// The first code after a reset is a literal and is written as is.
					if ( m_PreviousCode == NoCode )
					{						
						if(usingSize)
							buffer.WriteByte((byte)currentCode);
						else
							approxSize++;
					}
					else
					{
						// A defined code outputs its own string. A code not yet defined, the one
						// being added now, outputs the previous string plus that string's first
						// byte, and that byte is written to decomp first because decomp collects
						// strings backwards.
						if (m_Prefix[currentCode] != NoCode)
						{
							currentIndex = currentCode;
							m_Suffix[m_NextCode] = m_First[currentIndex];
						}					
						else
						{
							currentIndex = m_PreviousCode;
							m_Suffix[m_NextCode] = m_First[currentIndex];
							decomp.WriteByte(m_Suffix[m_NextCode]);
						}

						m_First[m_NextCode] = m_First[m_PreviousCode];
						m_Prefix[m_NextCode] = (ushort)m_PreviousCode;
												
						// The prefix chain is followed from the last byte to the first. A chain
						// longer than the table, or a step onto an unused slot, stops decoding.
						int chainLength = 0;
						while(currentIndex != RootCode)
						{
							if (++chainLength > TableSize)
							{
								currentIndex = NoCode;
								break;
							}

							decomp.WriteByte(m_Suffix[currentIndex]);
							currentIndex = m_Prefix[currentIndex];

							if(currentIndex == NoCode)
								break;
						}

						if (currentIndex == NoCode)
							break;

						// decomp is read back from its end so the string comes out in forward
						// order; when a size is set, copying stops once approxSize bytes are out.
						for( long position = decomp.Position
								;position > 0;position-- )
						{
							if (usingSize && buffer.Position >= approxSize)							
								break;	

							decomp.Position = position - 1;

							if (usingSize)
								buffer.WriteByte((byte)decomp.ReadByte());
							else
								approxSize++;
						}
						decomp.Position = 0;

						// Example with the flag clear: width 9 and limit 511; when m_NextCode
						// reaches 511 the width becomes 10 and the limit 1023. With the flag set,
						// the limit is 512. The table stops growing at 4095.
						if (m_NextCode < MaxCode) 
						{
							m_NextCode++;

							if( m_NextCode == m_NextLimit && m_NextCode != MaxCode )
							{                                
								m_CodeSize +=1;
								m_NextLimit = (uint)((1 << m_CodeSize) - (m_IsMsbFirst ? 0 : 1));
							}
						}
					}
					m_PreviousCode = currentCode;
				}
                    
                stream.PB = oldPosition;
				usingSize = true;
			}
			// GetBuffer returns the internal array, at least approxSize bytes long; bytes that
			// were not decoded stay zero.
			return buffer.GetBuffer();
		}
		#endregion

		#region udSetTableState
		/// <summary>
		/// Restores the starting width and limit, sets the next code to one past the end code,
		/// clears the previous code and marks every non-literal slot unused. Q refills the literal
		/// slots once per pass.
		/// </summary>
		private void ResetTable()
		{
			m_CodeSize = m_InitialCodeSize;
			m_NextLimit = (uint)((1 << m_InitialCodeSize) - (m_IsMsbFirst ? 0 : 1));

			m_NextCode = m_EndCode+1;
			m_PreviousCode = NoCode;
	
			for( int i=(int)m_ClearCode; i<m_Prefix.Length; i++ )
				m_Prefix[i] = NoCode;				
		}
		#endregion

	}
}
