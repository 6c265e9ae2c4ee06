namespace A
{
	/// <summary>
	/// The Minolta camera filter, which no file holds: only its reader of the Minolta raw block
	/// layout, with which RawSony reads the white balance of the Sony A100's private data.
	/// </summary>
	internal partial class KQB
	{
		internal class HQB
		{
			/// <summary>The white balance levels: red, green, blue and the second green.</summary>
			public double[] PE;

			/// <summary>
			/// Reads the blocks at B of stream A: a header block (zero, "MR", the byte order, the
			/// length of the blocks) and then blocks of a four-letter tag and a length; the white
			/// balance block ("WBG") holds four levels after four bytes, in the mosaic's order.
			/// </summary>
			public void EO(FH A, long B)
			{
				XY byteOrder = A.FC;
				A.SB(B, EZ.A);
				if (A.UB() != 0 || A.UB() != 'M' || A.UB() != 'R')
				{
					A.FC = byteOrder;
					return;
				}
				A.FC = A.HC() == 0x4949 ? XY.A : XY.B;
				long end = B + A.JC() + 8;
				long block;
				while ((block = A.PB) < end)
				{
					int tag = 0;
					for (int i = 0; i < 4; i++)
						tag = tag << 8 | A.UB();
					int length = A.JC();
					if (tag == 0x574247)
					{
						A.JC();
						PE = new double[4];
						for (int c = 0; c < 4; c++)
							PE[c ^ (c >> 1)] = (ushort)A.HC();
					}
					A.SB(block + length + 8, EZ.A);
				}
				A.FC = byteOrder;
			}
		}
	}
}
