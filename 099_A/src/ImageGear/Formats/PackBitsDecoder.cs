using System;
using ImageGear.Core;
using ImageGear.Formats;


namespace ImageGear.Formats
{
	internal class PackBitsDecoder : EN
	{
		private PackBitsDecoder.PendingData pending;

		// Default Constructor.
		public PackBitsDecoder() : base()
		{
			pending.Count = 0;
			pending.Offset = 0;
		}

		private struct PendingData
		{
			public bool IsRun;
			public int Count;
			public byte Value;
			public byte[] Data;
			public int Offset;
		}//struct PendingData

		// PackBits works as follows;
		// If the first byte (n) is in the range of 0 to 127,
		// then the following n + 1 bytes are copied to the output. For 
		// example, if n is 4, then the next 5 bytes of the input are copied to 
		// the output. If n is in the range of -1 to -127 (that is from 255 to 129), 
		// then the next byte is repeated -n + 1 times.  For example, if n is -2, 
		// then the next byte is repeated 3 times on the output.
		//
		// Decode PackBits
		// input: stream containing encoded pixels.
		// output: buffer to receive decoded pixels.
		// width: width of the image (in bytes).
		public override void AB(RL input, byte[] output, int offset, int width) 
		{
			int num = 0, numleft; // numleft may be added to num at the end of the op
			sbyte n;
			byte theByte;
			int dest;
	

			dest = offset;
			if (pending.Count > 0)
			{
				if (pending.IsRun == true)
				{
					if (pending.Count >= width)
					{
						WCB.O(output, dest, width, pending.Value);
						num = width;
						this.pending.Count -= width;						
					}
					else
					{
						WCB.O(output, dest, pending.Count, pending.Value);
						dest += pending.Count;
						num = pending.Count;
						pending.Count = 0;
					}
				}
				else // literal bytes left over
				{
					if (pending.Count >= width)
					{
						Array.Copy(this.pending.Data, this.pending.Offset, output, dest, width);
						num = width;
						pending.Count -= width;
						pending.Offset += width;
					}
					else
					{
						Array.Copy(this.pending.Data, this.pending.Offset, output, dest, this.pending.Count);
						dest += pending.Count;
						num = pending.Count;
						pending.Count = 0;
					}
				}
			}			
			
			while (num < width)
			{ 
				n = (sbyte) input.UB();
				if (n == -128)
					continue; // -128 is a no-op
			
				if (n < 0)
				{// Copy -n + 1 bytes from next byte
					numleft = -n + 1;
					theByte = input.UB();
					if (num + numleft > width)
					{
						this.pending.IsRun = true; // runs
						this.pending.Value = theByte;
						pending.Count = (int)(num + numleft - width);
						numleft = (byte)(width - num);
					}
					WCB.O(output, dest, numleft, theByte);
					dest += numleft;
					num += numleft;
				}
				else
				{// Copy n + 1 bytes
					numleft = n + 1;
					byte[] tmp = input.PC(numleft);
					if (num + numleft > width)
					{
						this.pending.IsRun = false; // not so many runs
						this.pending.Count = (int) (num + numleft - width);
						numleft = (byte) (width - num);
						this.pending.Data = tmp;
						this.pending.Offset = (int)numleft; // numleft is the number of offset we used in the above op
					}
					System.Array.Copy(tmp, 0, output, dest, numleft);
					dest += numleft;
					num += numleft;
				}
			}
		}//DecodePixels
	}//class PackBitsDecoder : EN 
 }// namespace ImageGear.Formats
