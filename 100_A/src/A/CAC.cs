/*
 * Decodes JPEG-compressed TIFF strips from headers parsed once up front. The constructor seeks to
 * info.UH, or to the first strip offset when that is 0, and parses headers through KB. Each W call
 * then decodes one strip. With one strip it decodes straight into the target; with several it
 * decodes into stripBuffer and copies the rows into place, re-parsing headers for any strip that
 * carries its own.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;
using AYB = A.PZB.AYB;
using System;

namespace A
{
	internal class CAC : BAC
	{
		private SK target;

		private GTB.WSB info;

		private SK stripBuffer;

		private PZB.HZB jpeg;

		public CAC(ImGearDIB dib, GTB.WSB info, FH stream)
		{
			this.target = (SK)dib;
			this.info = info;
			int offset;
			if (info.UH != 0)
			{
				offset = info.UH;
			}
			else
			{
				offset = info.GH[0];
			}
			stream.SB((long)offset, EZ.A);
			this.jpeg = this.KB(stream, info);
			// Unless F is missing, A.I is 0 or DYB.F, or N is CYB.B, the parsed A.I becomes DYB.C;
			// ReadStripHeader applies the same rule to every re-parsed strip.
			if (this.jpeg.F != null && this.jpeg.A.I != 0 && this.jpeg.A.I != PZB.DYB.F && this.jpeg.N != PZB.CYB.B)
			{
				this.jpeg.A.I = PZB.DYB.C;
			}
			// Rows per strip come from the ROWS_PER_STRIP tag when present, and the buffer holds
			// one strip of info.SH rows.
			if (this.info.GH.Length > 1)
			{
				ImGearMetadataLeaf rowsPerStrip = this.info.EP(ImageGear.Formats.ImGearTIFTagIDs.ROWS_PER_STRIP);
				if (rowsPerStrip != null)
				{
					this.info.SH = GTB.FAB(rowsPerStrip.Data);
				}
				this.stripBuffer = new SK(info.K, info.SH, dib.ColorSpace, dib.ChannelDepths, true);
			}
		}

		private void ReadMarkers(FH stream, PZB.HZB decoder)
		{
			decoder.CB(stream);
		}

		/// <summary>
		/// When the JPEGQTABLES tag holds a byte array, its markers are parsed into the decoder
		/// before the main stream's, so both sources fill one decoder.
		/// </summary>
		private void ReadTables(FH stream, GTB.WSB info, PZB.HZB decoder)
		{
			ImGearMetadataLeaf tables = GTB.GX(this.info.WL, ImageGear.Formats.ImGearTIFTagIDs.JPEGQTABLES);
			if (tables != null)
			{
				if (tables.Data is Array)
				{
					byte[] data = tables.Data as byte[];
					FH tableStream = FH.CC(data, 0, data.Length, XY.B);
					tableStream.FC = XY.B;
					this.ReadMarkers(tableStream, decoder);
				}
			}
			stream.FC = XY.B;
			this.ReadMarkers(stream, decoder);
		}

		/// <summary>
		/// A missing decoder.A or decoder.E raises ImGearErrorMissingMetadata, and A.A equal to
		/// AYB.E raises UNSUPPORTED_FILE_FORMAT. Otherwise A.I is chosen as follows: DYB.C when
		/// info.BG.V is set, else RGB gives D, YCbCr gives C and Separated gives F. Any other
		/// interpretation keeps the parsed value.
		/// </summary>
		public PZB.HZB KB(FH stream, GTB.WSB info)
		{
			PZB.HZB decoder = new PZB.HZB();
			this.ReadTables(stream, info, decoder);
			if (decoder.A == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorMissingMetadata, KBC.B(8978));
			}
			if (decoder.A.A == AYB.E)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FILE_FORMAT, KBC.B(33094));
			}
			if (decoder.E == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorMissingMetadata, KBC.B(31548));
			}
			if (info.BG.V)
			{
				decoder.A.I = PZB.DYB.C;
			}
			else
			{
				switch (info.RH)
				{
				case ImageGear.Formats.ImGearPhotoInterpretations.RGB:
					decoder.A.I = PZB.DYB.D;
					break;
				case ImageGear.Formats.ImGearPhotoInterpretations.YCBCR:
					decoder.A.I = PZB.DYB.C;
					break;
				case ImageGear.Formats.ImGearPhotoInterpretations.SEPARATED:
					decoder.A.I = PZB.DYB.F;
					break;
				}
			}
			return decoder;
		}

		/// <summary>
		/// Peeks two bytes. On a match the headers are re-parsed from that position and the stream
		/// moves to jpeg.E.CB; otherwise the stream is put back, and the strip decodes with the
		/// headers parsed earlier.
		/// </summary>
		private void ReadStripHeader(FH stream)
		{
			long position = stream.PB;
			byte first = stream.UB();
			byte second = stream.UB();
			if (first == 255 && second == 216)
			{
				// The header reader starts at the start-of-image marker.
				stream.SB(position, EZ.A);
				this.jpeg = this.KB(stream, this.info);
				stream.SB((long)this.jpeg.E.CB, EZ.A);
				if (this.jpeg.F == null || this.jpeg.A.I == 0 || this.jpeg.A.I == PZB.DYB.F || this.jpeg.N == PZB.CYB.B)
				{
					return;
				}
				this.jpeg.A.I = PZB.DYB.C;
				return;
			}
			stream.SB(position, EZ.A);
		}

		/// <summary>
		/// rowsInStrip is info.SH clipped to the rows left, so SH 16, Height 100 and row 96 give 4;
		/// 0 returns row unchanged, otherwise the next row is returned.
		/// </summary>
		public override int W(FH stream, int row, int count)
		{
			int rowsInStrip = Math.Min(this.info.SH, ((ImGearDIB)this.target).Height - row);
			if (rowsInStrip == 0)
			{
				return row;
			}
			if (this.stripBuffer != null)
			{
				this.ReadStripHeader(stream);
				PZB.Z(this.stripBuffer, stream, this.jpeg);
				ImGearArrayRef sourceRef = ((ImGearDIB)this.stripBuffer).GetRaster(0);
				byte[] source = (byte[])sourceRef.Content;
				ImGearArrayRef targetRef = ((ImGearDIB)this.target).GetRaster(row);
				byte[] destination = (byte[])targetRef.Content;
				// Copies target.P() bytes for each remaining row from the buffer's start into the
				// target raster at row.
				int size = this.target.P() * rowsInStrip;
				Array.Copy(source, 0, destination, targetRef.Offset, size);
			}
			else
			{
				stream.SB((long)this.jpeg.E.CB, EZ.A);
				PZB.Z(this.target, stream, this.jpeg);
			}
			return row + rowsInStrip;
		}
	}
}
