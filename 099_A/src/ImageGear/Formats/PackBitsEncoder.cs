using ImageGear.Core;
using ImageGear.Formats;


namespace ImageGear.Formats
{
	internal class PackBitsEncoder : WAB
	{
		// PackBits works as follows;
		// If the first byte (n) is in the range of 0 to 127,
		// then the following n + 1 bytes are copied to the output. For 
		// example, if n is 4, then the next 5 bytes of the input are copied to 
		// the output. If n is in the range of -1 to -127 (that is from 255 to 129), 
		// then the next byte is repeated -n + 1 times.  For example, if n is -2, 
		// then the next byte is repeated 3 times on the output.
		public PackBitsEncoder() : base()
		{
		}

		// Encode PackBits
		public override void P(RL output, byte[] rawData, int offset, int n) 
		{
			int next = 0;
			byte[] mess = new byte[2];
			byte runCount;
			byte[] rd = rawData;


			for (int cur = 0; cur < n; cur = next)
			{
				
				next = cur + 1;
				
				// For runs of two or more bytes
				for (;((next < n) && (rd[offset + next] == rd[offset + cur])) && ( (next-cur) < 128); next++ );
				
				if (next - cur > 1)
				{
					// First byte is (-length + 1), second byte is the byte to repeat
					mess[0] = (byte) -(next - cur - 1);
					mess[1] = rd[offset + cur];
					output.XB(mess, 0, mess.Length);
					continue;
				}
				
				// Gather bytes that differ from their predecessor
				for (;(next < n) &&
					(rd[offset + next] != rd[offset + next - 1]) && ( (next-cur) < 128); next++);
				
				// leave a starting repeat for the next run
				if ((next < n) && (rd[offset + next] == rd[offset + next - 1]))
					next--;

				// For non-repeating sequences -- first byte is number of unchanged bytes - 1,
				// that value is followed by those bytes
				runCount = (byte) (next - cur - 1);

				output.XB(runCount);
				output.XB(rd, offset + cur, next - cur);
			}
		}//Encode
	}//class PackBitsEncoder : WAB 
}// namespace ImageGear.Formats
