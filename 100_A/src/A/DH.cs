namespace A
{
	/// <summary>
	/// The row decoder of uncompressed strips: DB reads the samples as they stand, in the stream's
	/// byte order.
	/// </summary>
	internal class DH : CH
	{
		public DH()
		{
		}

		public override void DB(FH stream, byte[] buffer, int offset, int count)
		{
			stream.VB(buffer, offset, count);
		}

		public override void DB(FH stream, short[] buffer, int offset, int count)
		{
			for (int i = 0; i < count; i++)
			{
				buffer[offset + i] = stream.HC();
			}
		}

		public override void DB(FH stream, int[] buffer, int offset, int count)
		{
			for (int i = 0; i < count; i++)
			{
				buffer[offset + i] = stream.JC();
			}
		}
	}
}
