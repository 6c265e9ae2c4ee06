using System.Collections.Generic;
using A;

namespace ImageGear.Formats.TIF
{
	/// <summary>
	/// LZW encoder for strip data, the counterpart of NTB: the codes it writes are the ones NTB
	/// reads back with the same initial bit count and packing flag.
	/// </summary>
	internal class ZXB
	{
		#region private constants
		private const int MaxCode = 4095;
		#endregion

		#region private member variables
		private int m_InitialCodeSize;
		private bool m_IsMsbFirst;
		private int m_ClearCode;
		private int m_EndCode;
		private int m_CodeSize;
		private int m_NextLimit;
		private int m_NextCode;
		private int m_ReaderNextCode;
		private bool m_FirstAfterClear;
		private uint m_Packing;
		private int m_PackedBits;
		private Dictionary<int, int> m_Table = new Dictionary<int, int>();
		#endregion

		#region constructor
		/// <summary>
		/// Creates an encoder.
		/// </summary>
		/// <param name="initBits">The number of bits of a literal code.</param>
		/// <param name="isMsbFirst">How the codes are packed into the bytes, as for NTB.</param>
		public ZXB(int initBits, bool isMsbFirst)
		{
			// Codes start at two bits at least: a 1-bit GIF is written with code size 2.
			initBits = System.Math.Max(initBits, 2);
			m_InitialCodeSize = initBits + 1;
			m_IsMsbFirst = isMsbFirst;
			m_ClearCode = 1 << initBits;
			m_EndCode = m_ClearCode + 1;
		}
		#endregion

		#region method Compress
		/// <summary>
		/// Compresses data to the stream: a clear code, the codes, the end code.
		/// </summary>
		/// <param name="data">The bytes to compress.</param>
		/// <param name="stream">The stream to write to.</param>
		public void P(byte[] data, FH stream)
		{
			m_Packing = 0;
			m_PackedBits = 0;
			ResetTable();
			WriteCode(stream, m_ClearCode);
			int prefix = -1;
			for (int i = 0; i < data.Length; i++)
			{
				byte value = data[i];
				if (prefix < 0)
				{
					prefix = value;
					continue;
				}
				int key = (prefix << 8) | value;
				int code;
				if (m_Table.TryGetValue(key, out code))
				{
					prefix = code;
					continue;
				}
				WriteDataCode(stream, prefix);
				m_Table[key] = m_NextCode++;
				prefix = value;
				if (m_NextCode >= MaxCode - 2)
				{
					WriteCode(stream, m_ClearCode);
					ResetTable();
				}
			}
			if (prefix >= 0)
			{
				WriteDataCode(stream, prefix);
			}
			WriteCode(stream, m_EndCode);
			if (m_PackedBits > 0)
			{
				stream.XB(m_IsMsbFirst ? (byte)m_Packing : (byte)(m_Packing << (8 - m_PackedBits)));
			}
		}
		#endregion

		#region private methods
		private void ResetTable()
		{
			m_Table.Clear();
			m_CodeSize = m_InitialCodeSize;
			m_NextLimit = (1 << m_CodeSize) - (m_IsMsbFirst ? 0 : 1);
			m_NextCode = m_EndCode + 1;
			m_ReaderNextCode = m_EndCode + 1;
			m_FirstAfterClear = true;
		}

		/// <summary>
		/// Writes a data code, then widens the codes as the reader does once it has taken it in.
		/// </summary>
		private void WriteDataCode(FH stream, int code)
		{
			WriteCode(stream, code);
			if (m_FirstAfterClear)
			{
				m_FirstAfterClear = false;
				return;
			}
			if (m_ReaderNextCode < MaxCode)
			{
				m_ReaderNextCode++;
				if (m_ReaderNextCode == m_NextLimit && m_ReaderNextCode != MaxCode)
				{
					m_CodeSize++;
					m_NextLimit = (1 << m_CodeSize) - (m_IsMsbFirst ? 0 : 1);
				}
			}
		}

		private void WriteCode(FH stream, int code)
		{
			if (m_IsMsbFirst)
			{
				m_Packing |= (uint)code << m_PackedBits;
				m_PackedBits += m_CodeSize;
				while (m_PackedBits >= 8)
				{
					stream.XB((byte)m_Packing);
					m_Packing >>= 8;
					m_PackedBits -= 8;
				}
			}
			else
			{
				m_Packing = (m_Packing << m_CodeSize) | (uint)code;
				m_PackedBits += m_CodeSize;
				while (m_PackedBits >= 8)
				{
					stream.XB((byte)(m_Packing >> (m_PackedBits - 8)));
					m_PackedBits -= 8;
				}
			}
		}
		#endregion
	}
}
