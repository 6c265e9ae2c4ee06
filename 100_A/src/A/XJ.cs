namespace A
{
	/// <summary>
	/// The row decoder of PackBits strips (TIFF compression 32773): a control byte n of 0 to 127
	/// copies the next n + 1 bytes, -1 to -127 repeats the next byte 1 - n times, -128 is skipped.
	/// A run that goes past the row carries over to the next row, whatever the plane layout. 16-bit
	/// rows are read as bytes in the stream's byte order.
	/// </summary>
	internal class XJ : CH
	{
		private XY byteOrder;
		private int pendingCount;
		private bool pendingRun;
		private byte pendingValue;

		public XJ(XY byteOrder, bool planar, bool contiguous)
		{
			this.byteOrder = byteOrder;
		}

		public override void DB(FH stream, byte[] buffer, int offset, int count)
		{
			int end = offset + count;
			while (offset < end)
			{
				if (this.pendingCount == 0)
				{
					sbyte control = (sbyte)stream.UB();
					if (control == -128)
					{
						continue;
					}
					this.pendingRun = control < 0;
					this.pendingCount = this.pendingRun ? 1 - control : control + 1;
					if (this.pendingRun)
					{
						this.pendingValue = stream.UB();
					}
				}
				int take = System.Math.Min(this.pendingCount, end - offset);
				if (this.pendingRun)
				{
					for (int i = 0; i < take; i++)
					{
						buffer[offset + i] = this.pendingValue;
					}
				}
				else
				{
					stream.VB(buffer, offset, take);
				}
				offset += take;
				this.pendingCount -= take;
			}
		}

		public override void DB(FH stream, short[] buffer, int offset, int count)
		{
			byte[] bytes = new byte[2 * count];
			this.DB(stream, bytes, 0, bytes.Length);
			for (int i = 0; i < count; i++)
			{
				buffer[offset + i] = ZY.C(bytes, 2 * i, this.byteOrder);
			}
		}
	}
}
