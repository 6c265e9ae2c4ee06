/*
 * Writes one strip of packed-sample rows. Each row is fetched from the DIB as an int array by
 * info.HI.L, copied into a byte buffer by JY.S, passed to VN.YAB, and then sent to the output. The
 * buffer is allocated once and reused for every row of every strip.
 */
using ImageGear.Core;
using NUA = A.VN;
using WAB = A.OQ;
namespace A
{
	internal class PackedStripWriter : VN.LUB
	{
		public PackedStripWriter(ImGearDIB dib, VN.DUB info, WAB output)
		{
			this.dib = dib;
			this.info = info;
			this.output = output;
			this.rowsPerStrip = info.RH;
			// The row size is MI.F of a bit count and 8. The bit count is DIB width times info.PH
			// times info.JE[0], with info.ZH in place of the width when info.XH is set.
			if (!info.XH)
			{
				this.rowSize = MI.F((int)dib.Width * info.PH * info.JE[0], 8);
			}
			else
			{
				this.rowSize = MI.F(info.ZH * info.PH * info.JE[0], 8);
			}
			this.rowBuffer = new byte[this.rowSize];
		}
		public override int AB(RL context, int startRow, int offset, int length, int component)
		{
			int num = this.rowBuffer.Length;
			int num2 = startRow;
			// Past the DIB height nothing is fetched, but the buffer is still written, so each
			// strip always yields info.RH rows.
			for (int i = 0; i < this.rowsPerStrip; i++)
			{
				if (num2 < (int)this.dib.Height)
				{
					ImGearArrayRef imGearArrayRef = this.info.HI.L(this.dib, num2, offset, length, this.info.HI);
					int[] array = (int[])imGearArrayRef.Content;
					JY.S(array, this.rowBuffer, 0, num);
					VN.YAB(this.info, this.dib, this.rowBuffer, num2, context.FC);
				}
				this.output.P(context, this.rowBuffer, 0, num);
				num2++;
			}
			// Returns startRow plus info.RH, which can exceed the image height on the last strip.
			return num2;
		}
		public override void BB()
		{
		}
		private ImGearDIB dib;
		private VN.DUB info;
		private int rowSize;
		private byte[] rowBuffer;
		private int rowsPerStrip;
		private WAB output;
	}
}
