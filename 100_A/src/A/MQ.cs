namespace A
{
	/// <summary>
	/// The row encoder of PackBits strips (TIFF compression 32773): runs of two to 128 equal bytes
	/// as 1 - n and the byte, other bytes as n - 1 and up to 128 literal bytes. Each row is coded
	/// on its own.
	/// </summary>
	internal class MQ : EQ
	{
		public MQ()
		{
		}

		public override void P(FH stream, byte[] data, int offset, int count)
		{
			int end = offset + count;
			int literalStart = offset;
			int i = offset;
			while (i < end)
			{
				int run = 1;
				while (i + run < end && run < 128 && data[i + run] == data[i])
				{
					run++;
				}
				if (run >= 2)
				{
					this.WriteLiteral(stream, data, literalStart, i - literalStart);
					stream.XB((byte)(1 - run));
					stream.XB(data[i]);
					i += run;
					literalStart = i;
				}
				else
				{
					i++;
				}
			}
			this.WriteLiteral(stream, data, literalStart, end - literalStart);
		}

		public override void P(FH stream, short[] data, int offset, int count)
		{
			byte[] bytes = new byte[2 * count];
			for (int i = 0; i < count; i++)
			{
				ZY.O(data[offset + i], bytes, 2 * i, stream.FC);
			}
			this.P(stream, bytes, 0, bytes.Length);
		}

		private void WriteLiteral(FH stream, byte[] data, int offset, int count)
		{
			while (count > 0)
			{
				int length = System.Math.Min(count, 128);
				stream.XB((byte)(length - 1));
				stream.XB(data, offset, length);
				offset += length;
				count -= length;
			}
		}
	}
}
