/*
 * Writes one strip of image rows through a reusable byte buffer. For each of info.RH rows it fills
 * the buffer from the DIB and passes it to the output. The buffer is filled by VN.TAB when info.UH
 * equals VN.STB.A, otherwise by VN.VAB.
 */
using ImageGear.Core;
using NUA = A.VN;
using WAB = A.OQ;

namespace A
{
	internal class ByteStripWriter : VN.LUB
	{
		public ByteStripWriter(ImGearDIB dib, VN.DUB info, WAB output)
		{
			this.dib = dib;
			this.info = info;
			this.output = output;
			this.rowsPerStrip = info.RH;
			this.contiguous = (this.info.UH == VN.STB.A);
			// The buffer is sized once by VN.OAB and reused for every row, so each output call
			// sends the same number of bytes.
			this.rowBuffer = (byte[])(object)VN.OAB(this.info.HI, this.dib, this.info.ZH, this.info.JE[0], this.info.PH, this.contiguous);
		}
		public override int AB(RL context, int startRow, int offset, int length, int component)
		{
			int num = this.rowBuffer.Length;
			int num2 = startRow;
			// The loop always runs info.RH times, so a final strip is padded to full size. Rows at
			// or past the DIB height are not filled, yet the buffer is still sent with whatever it
			// last held.
			for (int i = 0; i < this.rowsPerStrip; i++)
			{
				if (num2 < (int)this.dib.Height)
				{
					if (this.contiguous)
					{
						VN.TAB(this.info, this.dib, this.rowBuffer, num2, context.FC, offset, length, component);
					}
					else
					{
						VN.VAB(this.info, this.dib, this.rowBuffer, num2, context.FC, offset, length);
					}
				}
				if (this.output != null)
				{
					this.output.P(context, this.rowBuffer, 0, num);
				}
				num2++;
			}
			// This is always startRow plus info.RH. With height 10, RH 4 and startRow 8, it
			// returns 12.
			return num2;
		}
		public override void BB()
		{
		}
		private ImGearDIB dib;
		private VN.DUB info;
		private byte[] rowBuffer;
		private WAB output;
		private int rowsPerStrip;
		private bool contiguous;
	}
}
