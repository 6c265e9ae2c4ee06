/*
 * Reads one strip of 16-bit rows from the EN reader into a reused short buffer and copies each
 * into the DIB. It stops at the DIB height and returns the next row index.
 */
using ImageGear.Core;
using NUA = A.VN;

namespace A
{
	internal class SimpleShortStripReader : NUA.IUB
	{
		public SimpleShortStripReader(ImGearDIB dib, VN.DUB info, EN reader)
		{
			this.dib = dib;
			this.info = info;
			this.reader = reader;
			this.rowsPerStrip = info.RH;
			this.contiguous = (this.info.UH == VN.STB.A);
			this.buffer = (short[])(object)VN.PAB(this.dib, this.info.ZH, this.info.JE[0], this.info.PH, this.contiguous);
		}
		public override int W(RL context, int startRow, int option)
		{
			int num = this.buffer.Length;
			// The info.UH test is repeated here per call to choose the store routine.
			bool g = this.info.UH == VN.STB.A;
			int num2 = startRow;
			for (int i = 0; i < this.rowsPerStrip; i++)
			{
				if (num2 >= this.dib.Height)
				{
					break;
				}
				this.reader.AB(context, this.buffer, 0, num);
				if (g)
				{
					// This WAB overload takes the buffer offset and length, like the RAB call
					// below.
					VN.WAB(this.info, this.dib, this.buffer, 0, num, num2, context.FC, option);
				}
				else
				{
					VN.RAB(this.info, this.dib, this.buffer, 0, num, num2, context.FC);
				}
				num2++;
			}
			// Returns startRow plus the rows actually read.
			return num2;
		}
		private ImGearDIB dib;
		private VN.DUB info;
		private short[] buffer;
		private EN reader;
		private int rowsPerStrip;
		private bool contiguous;
	}
}
