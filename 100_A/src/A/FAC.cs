/*
 * Encodes image rows as one JPEG stream per TIFF strip. The constructor copies options from the
 * registered JPEG filter, turns off E and F, and sizes a strip buffer to one strip. AB fills that
 * buffer and calls EncodeStrip, which wraps the buffer in a page, obtains an FX from PZB.KD and
 * passes both to WriteJpeg. WriteJpeg writes start marker, header, data and end marker. For JPEG
 * compression, the strip's start and length are then recorded through MQ.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

namespace A
{
	internal class FAC : GTB.ETB
	{
		private const ushort StartOfImage = 0xFFD8;

		private const ushort EndOfImage = 0xFFD9;

		private ImGearDIB image;

		private GTB.WSB tiffInfo;

		private SK stripBuffer;

		private PZB.BYB options;

		private int rowsPerStrip;

		private int width;

		private PZB.HZB header;

		public FAC(ImGearDIB dib, GTB.WSB info, FX format)
		{
			image = dib;
			tiffInfo = info;
			// Uses info.AI as the width when YH is set, otherwise info.K.
			width = ((!info.YH) ? info.K : info.AI);
			IImGearFormat imGearFormat = ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
			NVB tiffFilter = (NVB)(object)imGearFormat;
			NVB.LVB filterOptions = (NVB.LVB)(object)((KY)tiffFilter).MO();
			options = new PZB.BYB(filterOptions);
			options.E = false;
			options.F = false;
			rowsPerStrip = info.SH;
			stripBuffer = new SK(width, info.SH, format.A, format.C, true);
		}

		private void WriteJpeg(ImGearRasterPage page, FH stream, FX source)
		{
			if (source == null)
			{
				// Stops with an invalid-format error when PZB.KD gave no source.
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(95), 46, 0);
			}
			// The marker and header bytes are written with FC set to XY.B, and the caller's
			// setting is put back afterwards.
			XY savedByteOrder = stream.FC;
			stream.FC = XY.B;
			header = new PZB.HZB();
			header.GB(page, source, options);
			stream.XB(StartOfImage);
			PZB.LD(header, stream, null);
			if (tiffInfo.VG == ImGearTIFFCompression.JPEG)
			{
				// Records in GH[0] the stream position right after the header, before the image
				// data.
				tiffInfo.GH[0] = (int)stream.PB;
			}
			PZB.OD(header, stream, stripBuffer);
			stream.XB(EndOfImage);
			stream.FC = savedByteOrder;
		}

		private void EncodeStrip(FH stream)
		{
			ImGearRasterPage imGearRasterPage = new ImGearRasterPage();
			imGearRasterPage.YB = stripBuffer;
			using (FX source = PZB.KD(imGearRasterPage, options, true, null))
			{
				WriteJpeg(imGearRasterPage, stream, source);
			}
		}

		public override void BB()
		{
		}

		public override int AB(FH stream, int startRow, int startColumn, int columnCount, int rowCount)
		{
			int row = startRow;
			ImGearArrayRef sourceRaster;
			ImGearArrayRef stripRaster = stripBuffer.GetRaster(0);
			XY byteOrder = stream.FC;
			long startPosition = stream.PB;
			int sourceOffset = 0;
			int line = 0;
			while (line < rowsPerStrip)
			{
				// Rows at or past the image height are not copied, so those buffer lines keep
				// their previous contents.
				if (row < image.Height)
				{
					stripRaster = stripBuffer.GetRaster(line);
					sourceRaster = tiffInfo.II.K(image, startRow + line, tiffInfo.II);
					sourceOffset = sourceRaster.Offset + startColumn * tiffInfo.QH;
					// Copies columnCount times QH elements, starting startColumn times QH elements
					// into the source row.
					System.Array.Copy(sourceRaster.Content, sourceOffset, stripRaster.Content, stripRaster.Offset, columnCount * tiffInfo.QH);
				}
				line++;
				row++;
			}
			EncodeStrip(stream);
			if (tiffInfo.VG == ImGearTIFFCompression.JPEG)
			{
				tiffInfo.MQ(header, startPosition, stream.PB - startPosition);
			}
			stream.FC = byteOrder;
			// Returns startRow plus rowsPerStrip even past the image end; for example, startRow
			// 96, SH 16 and height 100 gives 112.
			return row;
		}
	}
}
