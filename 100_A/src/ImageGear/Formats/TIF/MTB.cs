/*
 * Compresses the image rows of one strip with PackBits for TIFF output. The constructor sizes a
 * one-row buffer, m_Pixel, and a strip buffer, m_Decompressed, which holds rows per strip times
 * the row size. It also picks a row handler from the channel depth in the property bag. AB runs
 * once per strip: it takes the stream's byte order, runs the handler to fill the strip buffer row
 * by row, PackBits-encodes the buffer into a scratch memory stream, and copies the encoded bytes
 * to the output stream.
 */
using System;
using System.IO;

using ImageGear.Core;
using A;

namespace ImageGear.Formats.TIF
{
	#region class ImGearPackBitsCodec
	/// <summary>
	/// Summary description for ImGearPackBitsCodec.
	/// </summary>
	internal class MTB : GTB.ETB
	{
		#region delegate StripDecoder
		/// <summary>
		/// A row handler takes the strip's first row, the column range and the plane, and returns
		/// the row that follows the strip.
		/// </summary>
		private delegate int StripDecoder(int startRow, int xStart, int xCount, int plane);
		#endregion

		#region data - member variables
		private ImGearDIB m_Image;
		private GTB.WSB m_Directory;
		private ZXB m_PackedBitsCodec;
			
			
		private int m_Height;
		private bool m_isScanLine;
		private byte[] m_Pixel;
		private byte[] m_Decompressed;
		private XY m_ByteOrder;
				
		private FH m_Cstream;
		#endregion

		private StripDecoder m_Decoder;

		#region constructors
		public MTB()
		{
		}

		public MTB(
			ImGearDIB image, 
			GTB.WSB directory,
			FX propBag)            
		{
			m_Image = image;
			m_Directory = directory;
			// m_Height is the directory's rows-per-strip count, not the image height; each handler
			// loops this many times.
			m_Height = directory.SH;
			m_isScanLine = m_Directory.VH == GTB.LSB.A;

			object bit = GTB.TAB(
				m_Directory.II, 
				m_Image, 
				m_Directory.AI,
				m_Directory.JE[0],
				m_Directory.QH,
				m_isScanLine); 

			if (bit is byte[])
				m_Pixel = (byte[])bit;
			else if (bit is short[])
			{
				m_Pixel = BN.A(
					((short[])bit).Length * 2,
					(short[])bit,
					0,
					m_ByteOrder);                  
			}

			// The strip buffer holds m_Height rows of m_Pixel.Length bytes each; for example, 16
			// rows of 300 bytes give 4800 bytes.
			m_Decompressed = new byte[m_Pixel.Length * m_Height];

			// Depths 8 and 12 share one handler. Depth 16 uses the Lab handler only when the color
			// space is CIELab. Any other depth throws FORMAT_FORMATDATA.
			switch (propBag.C[0])
			{
				case 1:
					m_Decoder = new StripDecoder(this.SectionPlanar);
					break;
				case 4:
					m_Decoder = new StripDecoder(this.SectionChunky4);
					break;
				case 8:
				case 12:
					m_Decoder = new StripDecoder(this.SectionChunky8);
					break;
				case 16:
					//Lab
					if (propBag.A.Value == ImGearColorSpaceIDs.CIELab)
						m_Decoder = new StripDecoder(this.SectionChunkyLab);
					else    
						m_Decoder = new StripDecoder(this.SectionChunky16);
					break;
				default:
					ImGearException.ThrowError(ImGearErrorCodes.FORMAT_FORMATDATA);
					break;
			}       
		}
		#endregion
		#region udPredictorHorizontalSubtract
		/// <summary>
		/// Applies horizontal differencing to m_Pixel in place, with pL taken from the directory's
		/// QH. It walks backwards in groups of pL values, so each value is reduced by the value pL
		/// places earlier before that earlier value is itself changed. The first pL values stay as
		/// they are.
		/// </summary>
		private void PredictorHorizontalSubtract() 
		{
			byte[] image = m_Pixel;
			int pD = m_Directory.JE[0];
			int pL = m_Directory.QH;
			int pS = m_Directory.QH;
			int bits = m_Directory.JE[0];
				
			int limit = m_Pixel.Length;
                    
			// Only depths 8 and 16 are transformed; any other depth leaves m_Pixel unchanged.
			switch (pD) 
			{
				case 8:
				{
                        
					int bytesPerRow = pL;
					int c = limit - 1;
					// Example with 9 bytes and pL 3: at c=8, bytes 8..6 lose bytes 5..3; at c=5,
					// bytes 5..3 lose bytes 2..0; at c=2 the loop stops.
					while( c >= bytesPerRow * 2 -1 )
					{
						for( int i = 0; i < bytesPerRow; i++)
							image[c - i] = (byte)(image[c - i] - image[c - i - bytesPerRow]);
							
						c -= bytesPerRow;
					}
				}
					break;
				case 16:
					short[] shorts = BN.C(
						image.Length / 2, 
						image, 
						0, 
						!(ZY.B == m_ByteOrder) ? m_ByteOrder : ZY.B);
                       
					// The 16-bit case walks the same way over samples, and ushort arithmetic
					// wraps, so 0x0001 minus 0x0002 gives 0xFFFF.
					int index16 = limit/2 - 1;
					while( index16 >= pL * 2 - 1 )
					{
						for( int i = 0; i < pL; i++)
							shorts[index16 - i] = (short)((ushort)shorts[index16 - i] - (ushort)shorts[index16 - i - pL]);
							
						index16 -= pL;
					}									
                    
					m_Pixel = BN.A(
						shorts.Length * 2,
						shorts,
						0,
						m_ByteOrder);
					break;
			}
		}
		#endregion
		#region udSectionPlanar
		/// <summary>
		/// Fetches each row's columns as ints through II, packs them into m_Pixel, passes them
		/// through DBB and copies the row into slot i of the strip buffer. Rows past the image
		/// height are skipped but still counted, so the result is startRow plus m_Height, and
		/// skipped slots keep the previous strip's bytes.
		/// </summary>
		private int SectionPlanar(
			int startRow, 
			int xStart, 
			int xCount, 
			int plane)
		{
			int i = 0;
			int cur = startRow;            
			ImGearArrayRef raw;
			int [] line;

			int loopCount = m_Height;

			for (i = 0; i < loopCount; i++)     
			{
				if (cur < m_Image.Height)
				{
					raw = m_Directory.II.L(m_Image, cur, xStart, xCount, m_Directory.II);
					line = (int[])raw.Content;
        
					WN.S(line, m_Pixel, 0, m_Pixel.Length);

					GTB.DBB(m_Directory, m_Image, m_Pixel, cur, m_ByteOrder);

					System.Array.Copy(
						m_Pixel,0,m_Decompressed,i*m_Pixel.Length,m_Pixel.Length);						
				}
				cur++;
			}
			return cur;
		}
		#endregion
		#region udSectionChunky 4
		/// <summary>
		/// Fills m_Pixel with YAB when each sample is stored in its own plane (layout A) and with
		/// ABB when the samples of a pixel are stored together. Only YAB receives the plane.
		/// </summary>
		private int SectionChunky4(
			int startRow, 
			int xStart, 
			int xCount, 
			int plane)
		{
			int i = 0;
			int cur = startRow;

			int loopCount = m_Height;

            for (i = 0; i < loopCount; i++)     
            {
	            if (cur < m_Image.Height)
	            {
		            if (m_isScanLine)
		            {
			            GTB.YAB(
				            m_Directory, 
				            m_Image, 
				            m_Pixel, 
				            cur, 
				            m_ByteOrder, 
				            xStart, 
				            xCount,
				            plane);
                        
		            }
		            else
		            {
			            GTB.ABB(
				            m_Directory,
				            m_Image, 
				            m_Pixel, 
				            cur, 
				            m_ByteOrder, 
				            xStart, 
				            xCount);       
		            }

		            System.Array.Copy(
			            m_Pixel,0,m_Decompressed,i*m_Pixel.Length,m_Pixel.Length);
	            }
	            cur ++;
            }
			return cur;
		}          
		#endregion
		#region udSectionChunky 8, 12
		private int SectionChunky8(
			int startRow, 
			int xStart, 
			int xCount, 
			int plane)
		{
			int i = 0;
			int cur = startRow;

			int loopCount = m_Height;

			for (i = 0; i < loopCount; i++)     
			{
				if (cur < m_Image.Height)
				{
					if (m_isScanLine)
					{
						GTB.YAB(
							m_Directory, 
							m_Image, 
							m_Pixel, 
							cur, 
							m_ByteOrder, 
							xStart, 
							xCount,
							plane);                        
					}
					else
					{
						GTB.ABB(
							m_Directory,
							m_Image, 
							m_Pixel, 
							cur, 
							m_ByteOrder, 
							xStart, 
							xCount);       
					}

					// Differencing runs after a row is packed and before it is copied, so the
					// strip buffer holds predicted values.
					if (m_Directory.FI == GTB.RSB.B)                        
						this.PredictorHorizontalSubtract();

					System.Array.Copy(
						m_Pixel,0,m_Decompressed,i*m_Pixel.Length,m_Pixel.Length);
				} 
				cur ++;
			}
			return cur;
		}
		#endregion
		#region udSectionChunky 16
			
		/// <summary>
		/// Writes each 16-bit sample as two bytes, low byte first; for example, 0x1234 becomes
		/// 0x34, 0x12. Samples of pixel j are read from raw.Offset + j*p + c, with p the channel
		/// count, so the channels of a pixel stay next to each other.
		/// </summary>
		private int SectionChunky16 (
			int startRow, 
			int xStart, 
			int xCount, 
			int plane)
		{
			int i = 0;
			int cur = startRow;

			int loopCount = m_Height;
			for (i = 0; i < loopCount; i++)     
			{
				if (cur < m_Image.Height)
				{
					ImGearArrayRef raw = m_Directory.II.L(
						m_Image, 
						cur, 
						xStart, 
						xCount, 
						m_Directory.II);

					short[] bits = (short[])raw.Content;

					for(int j=0, k=0;(j<xCount && k<m_Decompressed.Length);j++)
					{
						for(int p = m_Directory.II.C.Length, c=0;c<p;c++)
						{                            
							m_Pixel[k++] = (byte)((bits[raw.Offset+j*p+c])      & 0xFF);
							m_Pixel[k++] = (byte)((bits[raw.Offset+j*p+c]>>8)   & 0xFF);
						}                          
					}
					if (m_Directory.FI == GTB.RSB.B)                        
						this.PredictorHorizontalSubtract();

					System.Array.Copy(
						m_Pixel, 0, 
						m_Decompressed, i * m_Pixel.Length,
						m_Pixel.Length);

				} 
					
				cur ++;
			}

			return cur;
		}			
		#endregion
		#region udSectionChunky Lab
		/// <summary>
		/// Uses the same layout as SectionChunky16, but every channel after the first gets 0x8000
		/// added, with wraparound. So -1 (0xFFFF) becomes 0x7FFF and 0 becomes 0x8000.
		/// </summary>
		private int SectionChunkyLab (
			int startRow, 
			int xStart, 
			int xCount, 
			int plane)
		{
			int i = 0;
			int cur = startRow;

			int loopCount = m_Height;

			for (i = 0; i < loopCount; i++)     
			{
				if (cur < m_Image.Height)
				{
					ImGearArrayRef raw = m_Directory.II.L(m_Image, cur, xStart, xCount,  m_Directory.II);
					short[] bits = (short[])raw.Content;
						
					for(int p=0, k=0;(p<xCount && k<m_Decompressed.Length);p++)
					{
						for(
							int planes = m_Directory.II.C.Length, j = 0;
							j<planes;
							j++)
						{                            
							short value = bits[raw.Offset+p*planes+j];
							if (j>0)
								value = (short)((ushort)value + (ushort)(0x8000));

							m_Pixel[k++] = (byte)((value)    & 0xFF);
							m_Pixel[k++] = (byte)((value>>8) & 0xFF);
						}                          
					}

					if (m_Directory.FI == GTB.RSB.B)                        
						this.PredictorHorizontalSubtract();

					System.Array.Copy(
						m_Pixel, 0, 
						m_Decompressed, i * m_Pixel.Length,
						m_Pixel.Length);
				}
				cur ++;
			}
			return cur;
		}
		#endregion

		#region method ImGearPackBitsCodec.Compress
		/// <summary>
		/// Filter method implementing the packbits spec
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="startRow"></param>
		/// <param name="xStart"></param>
		/// <param name="xCount"></param>
		/// <param name="plane"></param>
		/// <returns></returns>
		public override int AB(FH stream, int startRow, int xStart, int xCount, int plane)
		{
			int nextY = 0;
			m_ByteOrder = stream.FC;
			// A new PackBits encoder and a new scratch stream are made for every strip.
			m_PackedBitsCodec = new ZXB(8,false);	

			m_Cstream = FH.DC();
			nextY = m_Decoder(startRow, xStart, xCount, plane);
			// The whole strip buffer of m_Height rows is encoded, even when fewer image rows
			// remained.
			m_PackedBitsCodec.P(m_Decompressed, m_Cstream);                

            System.IO.MemoryStream ms = (System.IO.MemoryStream)m_Cstream.OB;
            // GetBuffer returns the internal array, which can be longer than the data, so only QB
            // bytes, the scratch stream's length, are written.
            byte[] buffer = ms.GetBuffer();
            stream.XB(buffer, 0, (int)m_Cstream.QB);
            return nextY;
		}
		#endregion
		
		#region method ImGearPackBitsCodec.CompleteCodecSwitch
		/// <summary>
		/// Nothing to complete here: AB builds its encoder and scratch stream anew for each strip.
		/// </summary>
		public override void BB() {}
		#endregion
	}
	#endregion
}
