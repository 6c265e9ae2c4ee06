using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace ImageGear.Formats
{
	internal class SunRleDecoder : EN
	{
		///////////////////////////////////////////////////////////////////////////////
		// Constants
		private const byte RUN_FLAG = 128;

		// run left over from the previous line
		private SunRleDecoder.PendingRun pending;


		// Default Constructor.
		public SunRleDecoder() : base()
		{
		}

		// Decodes run-length encoded pixels of one line into output,
		// starting at offset, until width pixels are written.
		public override void AB(
			RL input, 
			byte[] output,
			int offset, 
			int width) 
		{
			
			int			pixCount = width;				
			byte	count, color;

			int posOut = offset;

			// first finish a run that did not fit into the previous line
			if (pending.Flag == SunRleDecoder.RUN_FLAG)
			{
				if (pending.Count > width)
				{
					WCB.O(output, posOut, width, pending.Value);
					pixCount = 0; // we're done with this line
					this.pending.Count -= width; // we still have some more line to do, store that
				}
				else
				{
					WCB.O(output, posOut, pending.Count, pending.Value);
					pixCount -= pending.Count; // we're done with this part
					this.pending.Flag = 0; // no flags left
					posOut += pending.Count; // Add the offset to where we will begin stuffing values...
				}
			}
			
			// loop through each pixel
			while (pixCount > 0 && input.PB < input.QB)
			{
				// get byte (will be a pixel or RUN_FLAG)
				count = input.UB();
				
				// RLE encoding
				if(count == SunRleDecoder.RUN_FLAG)
				{
					// abort if no more bytes available
					if (input.PB >= input.QB)
						break;

					// get byte (will be length of run)
					count = input.UB();

					// legal run length?
					if(count != 0)
					{
						// abort if no more bytes available
						if (input.PB >= input.QB)
							break;
                        
						int realCount;
						// get byte (will be color of run)
						color = input.UB();

						realCount = count + 1;
				
						// decode run and copy to destination buffer
						if ( pixCount < realCount )
						{
							// keep the rest of the run for the next line
							this.pending.Flag = SunRleDecoder.RUN_FLAG;

							this.pending.Count = (int)realCount - pixCount;
							this.pending.Value = color;
							WCB.O(output, posOut, pixCount, color);
							posOut += pixCount;
							pixCount = 0;
						}
						else
						{
							pixCount -= (int)(realCount);
							WCB.O(output, posOut, (int)realCount, color);	
							posOut += (int)realCount;
						}
					}
					// RLE encoding flag (0x80) followed by 0x00 stands
					// for a single pixel of value 0x80
					else
					{
						pixCount--;
						output[posOut++] = SunRleDecoder.RUN_FLAG;
					}
				}
				else
				{
					pixCount--;
					output[posOut++] = count;
				}
			}//while
		}//DecodePixels
		
		private struct PendingRun
		{
			public byte Flag;
			public int Count;
			public byte Value;
		}//struct PendingRun

	}//class SunRleDecoder : EN 

}// namespace ImageGear.Formats
