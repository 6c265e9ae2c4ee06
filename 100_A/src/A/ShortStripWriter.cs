/*
 * Writes one strip of 16-bit rows through a short buffer. For each of info.RH rows it fills the
 * buffer from the DIB and sends it to the output. The buffer is filled by VN.TAB when info.UH
 * equals VN.STB.A, otherwise by VN.VAB.
 */
using ImageGear.Core;
using NUA = A.VN;
using WAB = A.OQ;

namespace A
{
	internal class ShortStripWriter : VN.LUB
	{
		public ShortStripWriter(ImGearDIB dib, VN.DUB info, WAB output)
		{
			this.dib = dib;
			this.info = info;
			this.output = output;
			this.rowsPerStrip = info.RH;
			this.contiguous = (this.info.UH == VN.STB.A);
			// VN.OAB returns the buffer as object. The cast requires it to be a short array here,
			// and it is reused for every row.
			this.rowBuffer = (short[])(object)VN.OAB(this.info.HI, this.dib, this.info.ZH, this.info.JE[0], this.info.PH, this.contiguous);
		}
		public override int AB(RL context, int startRow, int offset, int length, int component)
		{
			int num = this.rowBuffer.Length;
			int num2 = startRow;
			// Rows beyond the DIB height still produce a full-length write of the unchanged
			// buffer.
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
				this.output.P(context, this.rowBuffer, 0, num);
				num2++;
			}
			// The next strip's start row is startRow plus info.RH.
			return num2;
		}
		public override void BB()
		{
		}
		private ImGearDIB dib;
		private VN.DUB info;
		private short[] rowBuffer;
		private WAB output;
		private int rowsPerStrip;
		private bool contiguous;
	}
}
