using System;
    
using ImageGear.Core;
using A;
using ImageGear.Formats;
    
namespace ImageGear.Formats.TIF
{
    /// <summary>
	/// Summary description for ImGearGrayCodec.
	/// </summary>
	internal class KTB : GTB.BTB
	{
		#region data
		private ImGearDIB m_Image;
		private GTB.WSB m_Directory;
		private NTB m_LZWCodec;
		private int m_RowCount;
		private int m_LineWidthPadded;
		private bool m_isScanLine;
		#endregion

		#region constructor ImGearGrayCodec
		public KTB (
			ImGearDIB image, 
			GTB.WSB directory,
			FH stream)
		{
			m_Image = image;
			m_Directory = directory;
			m_isScanLine = m_Directory.VH == GTB.LSB.A;

			//m_RowCount is the number of rows that are contained
			//in each strip
			m_RowCount = m_Directory.SH;

			//m_LineWidthPadded is how many bytes there are in each row of the image
			m_LineWidthPadded = GTB.SAB(
				m_Image.BitsPerChannel,  
				m_Image.Width,
				m_Directory.JE[0],
				m_Directory.QH,
				m_isScanLine);														
		}
		#endregion
		#region BuildCodec
		private void BuildCodec(FH sinkStream)
		{
			int initBits = 8;
			bool msbFirst = false;

			byte b = sinkStream.UB();
			byte a = sinkStream.UB();				

			if ( (ushort)((a << 8 & 0x100 | b) & 511) == 256)
			{
				msbFirst = true;
			}
											
			sinkStream.SB(-2, EZ.B);

			m_LZWCodec = new NTB(initBits, msbFirst);
		}
		#endregion

		#region method ImGearGrayCodec.Decompress
		public override int W(FH stream, int startRow, int rowCount)
		{
			//each strip starts with its own code table, so the codec is built per strip
			this.BuildCodec(stream);

			//too many bits per pixel for any kind of math
			bool isMore8bitGray = m_Image.ChannelDepths[0] > 8 
								  && !(m_Image.ChannelDepths[0] == 12);
			//the number of rows to decompress
			int rowsToDecode = Math.Min(m_RowCount, m_Image.Height - startRow);

			byte[] packedStrip = m_LZWCodec.Q(
				stream, 
				(uint) (m_LineWidthPadded * rowsToDecode * (isMore8bitGray ? 2 : 1))
				);		

			int curStripLength = packedStrip.Length;

			int lineGuide = 0;
			int curRow = startRow;

			//the spot in a packed gray image
			// is divided by the # of bits per channel,
			// to map into the image's gray array.
			if (isMore8bitGray)
			{
				for (int r = 0; 
					r < rowsToDecode && lineGuide + m_LineWidthPadded*2 <= curStripLength; 
					r++)
				{
					short[] nuggetRow = BN.C(
						m_LineWidthPadded,
						packedStrip,
						lineGuide,
						stream.FC);

					if (m_isScanLine)
						GTB.BBB(
							m_Directory, 
							m_Image, 
							nuggetRow, 
							0, 
							m_LineWidthPadded, 
							curRow,
							stream.FC,
							rowCount);
					else
					{
						GTB.WAB(
							m_Directory, 
							m_Image, 
							nuggetRow, 
							0, 
							m_LineWidthPadded, 
							curRow,
							stream.FC);
					}

					lineGuide += m_LineWidthPadded*2;
					curRow ++;
				}		
			}
			else
			{
				for(int i = 0;
					i < rowsToDecode && lineGuide + m_LineWidthPadded <= curStripLength;
					i++)
				{
					if (m_isScanLine)
						GTB.BBB(
							m_Directory, 
							m_Image,
							packedStrip,
							lineGuide, 
							m_LineWidthPadded,
							curRow,
							stream.FC,
							rowCount);
					else
					{						
						GTB.WAB(
							m_Directory, 
							m_Image,
							packedStrip,
							lineGuide, 
							m_LineWidthPadded,
							curRow,
							stream.FC);
					}

					lineGuide += m_LineWidthPadded;
					curRow ++;
				}
			}
			return startRow + rowsToDecode;
		}
		#endregion

	}
}
