using System;

using ImageGear.Core;
using A;

namespace ImageGear.Formats.TIF
{
	#region class ImGearBitonalCodec
	/// <summary>
	/// Summary description for ImGearBitonalCodec.
	/// </summary>
	internal class JTB : GTB.BTB
	{
		#region data
		private WY m_Image;
		private GTB.WSB m_Directory;
		private NTB m_LZWCodec;
		private int m_RowCount;
		private int[] m_Pixel;
		private int m_LineWidthPadded;
		#endregion

		#region constructor ImGearBitonalCodec
		public JTB (
			ImGearDIB image, 
			GTB.WSB directory,
			FH stream)
		{
			m_Image = (WY)image;
			m_Directory = directory;

			// Construct our LZW codec  
			int initBits = 8;
			bool msbFirst = false;
			long pos = stream.SB(m_Directory.GH[0], EZ.A);
			byte b = stream.UB();
			byte a = stream.UB();

			if ((ushort)((a << 8 & 0x100 | b) & 511) == 256)
			{
				msbFirst = true;
			}
			stream.SB(-2, EZ.B);

			m_LZWCodec = new NTB(initBits, msbFirst);

			//m_Pixel is the current lines worth of decompressed pixels
			m_RowCount = m_Directory.SH;
			m_Pixel = WN.O(image.Width);

			//ImGearTIF5 the pixels are packed rightwards in a fix # of bytes per line.
			m_LineWidthPadded = GTB.SAB(
				((ImGearDIB)m_Image).BitsPerChannel, 
				((ImGearDIB)m_Image).Width, 
				m_Directory.JE[0],
				m_Directory.QH,
				false);
		}

		#endregion

		#region method ImGearBitonalCodec.Decompress
		public override int W(FH stream, int startRow, int rowCount)
		{
			//the number of rows to decompress
			int rowsToDecode = Math.Min(m_RowCount, ((ImGearDIB)m_Image).Height - startRow);
			byte[] packedStrip = m_LZWCodec.Q(
				stream, 
				(uint)(m_LineWidthPadded * rowsToDecode)
				);

			int curStripLength = packedStrip.Length;

			int lineGuide = 0;
			int curRow = startRow;
				
			//loop RowCount times, or until we get to the end of the unpacked data
			for(int i = 0;
				i < rowsToDecode &&  lineGuide + m_LineWidthPadded <= curStripLength;
				i++)
			{
				// Swap all the bits in the encoded strip
				GTB.CBB(m_Directory, packedStrip, lineGuide, m_LineWidthPadded);

				WN.R(
					packedStrip, 
					lineGuide, 
					m_Pixel, 
					((ImGearDIB)m_Image).Width
					);

				//Copy the decompressed and expanded data into the image
				m_Image.F[curRow] = WN.P(m_Pixel);
					
				lineGuide += m_LineWidthPadded;
				curRow++;
			}
			return startRow + rowsToDecode;
		}
		#endregion
	}
	#endregion
}
