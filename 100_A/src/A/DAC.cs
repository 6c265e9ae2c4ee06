/*
 * Decodes JPEG TIFF strips whose headers sit at info.UH. KB seeks there and parses markers,
 * continuing from the first strip offset when no E part is found. The constructor rejects
 * incomplete headers. W decodes every strip into stripBuffer and copies its rows into the target.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;
using AYB = A.PZB.AYB;
using System;

namespace A
{
	internal class DAC : BAC
	{
		private SK target;

		private GTB.WSB info;

		private SK stripBuffer;

		private PZB.HZB jpeg;

		public DAC(ImGearDIB dib, GTB.WSB info, FH stream)
		{
			this.target = (SK)dib;
			this.info = info;
			this.jpeg = this.KB(stream, info);
			if (this.jpeg.A == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorMissingMetadata, KBC.B(8978));
			}
			if (this.jpeg.A.A == AYB.E)
			{
				ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FILE_FORMAT, KBC.B(33094));
			}
			if (this.jpeg.E == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorMissingMetadata, KBC.B(31548));
			}
			// Rows per strip come from ROWS_PER_STRIP when present; stripBuffer holds info.SH
			// rows.
			ImGearMetadataLeaf rowsPerStrip = this.info.EP(ImageGear.Formats.ImGearTIFTagIDs.ROWS_PER_STRIP);
			if (rowsPerStrip != null)
			{
				this.info.SH = GTB.FAB(rowsPerStrip.Data);
			}
			this.stripBuffer = new SK(info.K, info.SH, dib.ColorSpace, dib.ChannelDepths, true);
		}

		public override int W(FH stream, int row, int count)
		{
			int rowsInStrip = Math.Min(this.info.SH, ((ImGearDIB)this.target).Height - row);
			if (rowsInStrip == 0)
			{
				return row;
			}
			// On the first call eight bytes are compared with a fixed signature and the stream is
			// then moved to jpeg.E.CB. Later calls decode from wherever the previous strip ended.
			if (row == 0)
			{
				byte[] signature = new byte[]
				{
					228,
					157,
					7,
					0,
					228,
					157,
					7,
					0
				};
				byte[] header = stream.PC(signature.Length);
				bool matches = true;
				int i = 0;
				while (i < signature.Length && matches)
				{
					matches &= (signature[i] == header[i]);
					i++;
				}
				if (!matches)
				{
					stream.SB((long)(-signature.Length), EZ.B);
				}
				stream.SB((long)this.jpeg.E.CB, EZ.A);
			}
			PZB.Z(this.stripBuffer, stream, this.jpeg);
			ImGearArrayRef sourceRef = ((ImGearDIB)this.stripBuffer).GetRaster(0);
			byte[] source = (byte[])sourceRef.Content;
			ImGearArrayRef targetRef = ((ImGearDIB)this.target).GetRaster(row);
			byte[] destination = (byte[])targetRef.Content;
			int size = this.target.P() * rowsInStrip;
			Array.Copy(source, 0, destination, targetRef.Offset, size);
			return row + rowsInStrip;
		}

		/// <summary>
		/// Parses markers from the current position. If that yields no E part, it moves to
		/// fallbackOffset and keeps parsing into the same decoder.
		/// </summary>
		private PZB.HZB ReadHeaders(FH stream, int fallbackOffset)
		{
			stream.FC = XY.B;
			PZB.HZB decoder = new PZB.HZB();
			decoder.CB(stream);
			if (decoder.E == null)
			{
				stream.SB((long)fallbackOffset, EZ.A);
				decoder.CB(stream);
			}
			return decoder;
		}

		public PZB.HZB KB(FH stream, GTB.WSB info)
		{
			stream.SB((long)info.UH, EZ.A);
			new PZB();
			return this.ReadHeaders(stream, info.GH[0]);
		}
	}
}
