/*
 * Reads one strip of byte rows from the EN reader into a reused buffer and stores each row into
 * the DIB. It uses VN.WAB when info.UH equals VN.STB.A, otherwise VN.RAB.
 */
using ImageGear.Core;
using NUA = A.VN;

namespace A
{
	internal class SimpleByteStripReader : NUA.IUB
	{
		public SimpleByteStripReader(ImGearDIB dib, VN.DUB info, EN reader)
		{
			this.dib = dib;
			this.info = info;
			this.reader = reader;
			this.rowsPerStrip = info.RH;
			this.contiguous = (this.info.UH == VN.STB.A);
			this.buffer = (byte[])(object)VN.PAB(this.dib, this.info.ZH, this.info.JE[0], this.info.PH, this.contiguous);
		}
		public override int W(RL context, int startRow, int option)
		{
			int num = this.buffer.Length;
			int num2 = startRow;
			// Reading stops at the DIB height, so a short last strip consumes only its real rows
			// from the reader.
			for (int i = 0; i < this.rowsPerStrip; i++)
			{
				if (num2 >= this.dib.Height)
				{
					break;
				}
				// Each call requests the full buffer length for one row.
				this.reader.AB(context, this.buffer, 0, num);
				if (this.contiguous)
				{
					VN.WAB(this.info, this.dib, this.buffer, num2, context.FC, option);
				}
				else
				{
					VN.RAB(this.info, this.dib, this.buffer, 0, num, num2, context.FC);
				}
				num2++;
			}
			// The next row to read, never above the height. With height 10, RH 4 and startRow 8,
			// two rows are read and it returns 10.
			return num2;
		}
		private ImGearDIB dib;
		private VN.DUB info;
		private byte[] buffer;
		private EN reader;
		private int rowsPerStrip;
		private bool contiguous;
	}
}
