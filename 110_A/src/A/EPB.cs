namespace A
{
	/// <summary>
	/// The Sony camera filter, which no file holds: only its raw image, which the loader WOB reads,
	/// is here, with the members WOB reads.
	/// </summary>
	internal partial class EPB
	{
		internal class BPB : ANB.VMB
		{
			/// <summary>The segment ends of the tone curve.</summary>
			public int[] NF;
		}

		/// <summary>
		/// The cipher of the encrypted Sony raw data: a key stream of 32-bit words from a shift
		/// register seeded by the key E, XORed over the data as big-endian words.
		/// </summary>
		internal class ZOB
		{
			public uint E;
			private readonly uint[] pad = new uint[128];
			private int position;

			public ZOB(int A)
			{
				E = (uint)A;
			}

			/// <summary>Decrypts B words of A in place; C restarts the key stream from the key E.</summary>
			public void G(ref byte[] A, int B, bool C)
			{
				if (C)
				{
					uint key = E;
					for (position = 0; position < 4; position++)
						pad[position] = key = key * 48828125 + 1;
					pad[3] = pad[3] << 1 | (pad[0] ^ pad[2]) >> 31;
					for (position = 4; position < 127; position++)
						pad[position] = (pad[position - 4] ^ pad[position - 2]) << 1 | (pad[position - 3] ^ pad[position - 1]) >> 31;
				}
				for (int word = 0; word < B && word * 4 + 3 < A.Length; word++)
				{
					position++;
					uint next = pad[(position - 1) & 127] = pad[position & 127] ^ pad[(position + 64) & 127];
					int index = word * 4;
					A[index] ^= (byte)(next >> 24);
					A[index + 1] ^= (byte)(next >> 16);
					A[index + 2] ^= (byte)(next >> 8);
					A[index + 3] ^= (byte)next;
				}
			}
		}
	}
}
