using System;
using System.Collections;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	/// <summary>
	/// The Sun raster codec behind the RAS filter (YZB). A file is a 32-byte big-endian header
	/// (signature, width, height, depth, image length, type, colour map type and length), the
	/// colour map (all reds, then all greens, then all blues) and the rows, each padded to 16
	/// bits. Type 2 files run-length code the rows: 0x80 n v stands for n + 1 bytes v, and 0x80 0
	/// for a single 0x80. Depths 1, 8, 24 and 32 are read; 1, 8 and 24 are written.
	/// </summary>
	internal class VVB : KY
	{
		/// <summary>The raster variants the codec tells apart.</summary>
		public enum OVB
		{
			B
		}

		private const int Signature = 0x59A66A95;
		private const int HeaderSize = 32;
		private const int TypeOld = 0;
		private const int TypeStandard = 1;
		private const int TypeByteEncoded = 2;
		private const int TypeRgb = 3;
		private const int MapNone = 0;
		private const int MapRgb = 1;
		private const int RunEscape = 0x80;

		public VVB()
		{
			base.A = ImGearFormats.RAS;
			base.B = KBC.B(33047);
			base.C = KBC.B(33054);
			base.D = KBC.B(33083);
		}

		/// <summary>True when the stream holds a raster of the variant; the position is kept.</summary>
		public bool AEB(FH stream, OVB variant)
		{
			if (!stream.RB(HeaderSize))
			{
				return false;
			}
			long position = stream.PB;
			stream.FC = XY.B;
			int signature = stream.JC();
			stream.SB(position, EZ.A);
			return signature == Signature;
		}

		public override bool GO(FH stream)
		{
			return AEB(stream, OVB.B);
		}

		public override int TN(FH stream, CY options)
		{
			return 1;
		}

		public override CY MO()
		{
			return null;
		}

		public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY options)
		{
			if (pageIndex != 0)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ERR_IMAGE_ID_NOT_FOUND);
			}
			stream.FC = XY.B;
			RasterHeader header = new RasterHeader();
			if (stream.JC() != Signature)
			{
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_FORMAT);
			}
			header.Width = stream.JC();
			header.Height = stream.JC();
			header.Depth = stream.JC();
			header.Length = stream.JC();
			header.Type = stream.JC();
			header.MapType = stream.JC();
			header.MapLength = stream.JC();
			if (header.Width <= 0 || header.Height <= 0 || (header.Depth != 1 && header.Depth != 8 && header.Depth != 24 && header.Depth != 32))
			{
				ImGearException.ThrowError(ImGearErrorCodes.ERR_FILE_CORRUPTED);
			}
			if (header.MapType == MapRgb && header.MapLength >= 3)
			{
				byte[] map = stream.PC(header.MapLength);
				int count = header.MapLength / 3;
				header.YL = new ImGearRGBQuad[count];
				for (int i = 0; i < count; i++)
				{
					header.YL[i] = new ImGearRGBQuad(map[i], map[count + i], map[2 * count + i]);
				}
			}
			else if (header.MapLength > 0)
			{
				stream.SB(header.MapLength, EZ.B);
			}
			if (header.YL == null && header.Depth == 1)
			{
				// A bitonal raster without a colour map draws its set bits black.
				header.YL = new ImGearRGBQuad[] { new ImGearRGBQuad(255, 255, 255), new ImGearRGBQuad(0, 0, 0) };
			}
			header.DataOffset = stream.PB;
			return header;
		}

		public override ImGearRasterPage RO(HY info)
		{
			RasterHeader header = (RasterHeader)info;
			ImGearRasterPage page;
			switch (header.Depth)
			{
			case 1:
				page = new ImGearRasterPage(header.Width, header.Height, new ImGearColorSpace(ImGearColorSpaceIDs.I), new int[] { 1 }, false);
				break;
			case 8:
				page = new ImGearRasterPage(header.Width, header.Height, new ImGearColorSpace(header.YL != null ? ImGearColorSpaceIDs.I : ImGearColorSpaceIDs.Gy), new int[] { 8 }, false);
				break;
			default:
				page = new ImGearRasterPage(header.Width, header.Height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, false);
				break;
			}
			if (header.YL != null && header.Depth <= 8)
			{
				page.DIB.Palette = header.YL;
			}
			return page;
		}

		public override void QO(ImGearRasterPage page, FH stream, HY info)
		{
			RasterHeader header = (RasterHeader)info;
			stream.SB(header.DataOffset, EZ.A);
			int rowSize = GetRowSize(header.Width, header.Depth);
			byte[] row = new byte[rowSize];
			RunDecoder runs = header.Type == TypeByteEncoded ? new RunDecoder(stream) : null;
			for (int y = 0; y < header.Height; y++)
			{
				if (runs != null)
				{
					runs.Read(row);
				}
				else
				{
					stream.VB(row, 0, rowSize);
				}
				ImGearArrayRef raster = page.DIB.GetRaster(y);
				switch (header.Depth)
				{
				case 1:
					WN.R(row, 0, (int[])raster.Content, header.Width);
					break;
				case 8:
					Array.Copy(row, 0, (byte[])raster.Content, raster.Offset, header.Width);
					break;
				default:
					CopyColorRow(row, (byte[])raster.Content, raster.Offset, header.Width, header.Depth / 8, header.Type == TypeRgb);
					break;
				}
			}
		}

		public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
		{
			XDB(page, stream, compression, options, OVB.B, saveOptions);
		}

		public override FX DP(ImGearRasterPage page, CY options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool prepareRows)
		{
			if (compression != ImGearCompressions.NONE && compression != ImGearCompressions.RLE && compression != ImGearCompressions.AUTO)
			{
				return null;
			}
			ArrayList formats = new ArrayList();
			formats.Add(new MX(ImGearColorSpaceIDs.I, 1, 0, null));
			formats.Add(new MX(ImGearColorSpaceIDs.I, 8, 0, null));
			formats.Add(new MX(ImGearColorSpaceIDs.Gy, 8, 0, null));
			formats.Add(new MX(ImGearColorSpaceIDs.RGB, 8, 0, null));
			return ACB.U(page, formats, saveOptions, prepareRows);
		}

		/// <summary>Writes page as a raster of the variant, run-length coded when compression is RLE.</summary>
		public void XDB(ImGearRasterPage page, FH stream, ImGearCompressions compression, CY options, OVB variant, ImGearSaveOptions saveOptions)
		{
			using (FX conversion = DP(page, options, compression, saveOptions, true))
			{
				if (conversion == null)
				{
					ImGearException.ThrowError(ImGearErrorCodes.FORMAT_COMPRESSION_NOT_SUPPORTED, "Compression {0} is not supported by the RAS format", (int)compression);
				}
				int width = page.DIB.Width;
				int height = page.DIB.Height;
				int depth = 0;
				foreach (int channelDepth in conversion.C)
				{
					depth += channelDepth;
				}
				ImGearRGBQuad[] palette = depth <= 8 && (conversion.A.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I ? conversion.B.B : null;
				int rowSize = GetRowSize(width, depth);
				bool encode = compression == ImGearCompressions.RLE;
				stream.FC = XY.B;
				stream.XB(Signature);
				stream.XB(width);
				stream.XB(height);
				stream.XB(depth);
				long lengthPosition = stream.PB;
				stream.XB(rowSize * height);
				stream.XB(encode ? TypeByteEncoded : TypeStandard);
				stream.XB(palette != null ? MapRgb : MapNone);
				stream.XB(palette != null ? palette.Length * 3 : 0);
				if (palette != null)
				{
					for (int i = 0; i < palette.Length; i++)
					{
						stream.XB(palette[i].Red);
					}
					for (int i = 0; i < palette.Length; i++)
					{
						stream.XB(palette[i].Green);
					}
					for (int i = 0; i < palette.Length; i++)
					{
						stream.XB(palette[i].Blue);
					}
				}
				long dataStart = stream.PB;
				byte[] row = new byte[rowSize];
				FH encoded = encode ? FH.DC() : null;
				for (int y = 0; y < height; y++)
				{
					ImGearArrayRef raster = conversion.K(page.DIB, y, conversion);
					Array.Clear(row, 0, rowSize);
					if (depth == 1)
					{
						WN.S((int[])raster.Content, row, raster.Offset, rowSize);
					}
					else if (depth == 8)
					{
						Array.Copy((byte[])raster.Content, raster.Offset, row, 0, width);
					}
					else
					{
						// Standard rasters keep their colour pixels in blue, green, red order.
						CopyColorRow((byte[])raster.Content, raster.Offset, row, width);
					}
					if (encode)
					{
						encoded.XB(row);
					}
					else
					{
						stream.XB(row);
					}
				}
				if (encode)
				{
					encoded.SB(0L, EZ.A);
					WriteRuns(encoded.PC((int)encoded.QB), stream);
					long dataEnd = stream.PB;
					stream.SB(lengthPosition, EZ.A);
					stream.XB((int)(dataEnd - dataStart));
					stream.SB(dataEnd, EZ.A);
				}
			}
		}

		private static int GetRowSize(int width, int depth)
		{
			return (width * depth + 15) / 16 * 2;
		}

		/// <summary>Turns a row of 3- or 4-byte pixels (X, B, G, R or B, G, R; R, G, B for type 3) into RGB samples.</summary>
		private static void CopyColorRow(byte[] source, byte[] target, int offset, int width, int pixelSize, bool rgbOrder)
		{
			int skip = pixelSize - 3;
			for (int x = 0; x < width; x++)
			{
				int s = x * pixelSize + skip;
				int t = offset + 3 * x;
				if (rgbOrder)
				{
					target[t] = source[s];
					target[t + 2] = source[s + 2];
				}
				else
				{
					target[t] = source[s + 2];
					target[t + 2] = source[s];
				}
				target[t + 1] = source[s + 1];
			}
		}

		/// <summary>Turns a row of RGB samples into blue, green, red pixels.</summary>
		private static void CopyColorRow(byte[] source, int offset, byte[] target, int width)
		{
			for (int x = 0; x < width; x++)
			{
				target[3 * x] = source[offset + 3 * x + 2];
				target[3 * x + 1] = source[offset + 3 * x + 1];
				target[3 * x + 2] = source[offset + 3 * x];
			}
		}

		private static void WriteRuns(byte[] data, FH stream)
		{
			int i = 0;
			while (i < data.Length)
			{
				byte value = data[i];
				int count = 1;
				while (i + count < data.Length && data[i + count] == value && count < 256)
				{
					count++;
				}
				if (count > 2 || value == RunEscape)
				{
					stream.XB((byte)RunEscape);
					stream.XB((byte)(count - 1));
					if (count > 1 || value != RunEscape)
					{
						stream.XB(value);
					}
				}
				else
				{
					for (int k = 0; k < count; k++)
					{
						stream.XB(value);
					}
				}
				i += count;
			}
		}

		/// <summary>Reads the run-length coded bytes of a type 2 raster; a run may go on into the next row.</summary>
		private class RunDecoder
		{
			private FH stream;
			private int pending;
			private byte value;

			public RunDecoder(FH stream)
			{
				this.stream = stream;
			}

			public void Read(byte[] row)
			{
				for (int i = 0; i < row.Length; i++)
				{
					if (pending == 0)
					{
						byte next = stream.UB();
						if (next != RunEscape)
						{
							row[i] = next;
							continue;
						}
						int count = stream.UB();
						if (count == 0)
						{
							row[i] = RunEscape;
							continue;
						}
						value = stream.UB();
						pending = count + 1;
					}
					row[i] = value;
					pending--;
				}
			}
		}

		private class RasterHeader : HY
		{
			public int Width;
			public int Height;
			public int Depth;
			public int Length;
			public int Type;
			public int MapType;
			public int MapLength;
			public long DataOffset;

			public override ImGearCompressions VL
			{
				get { return Type == TypeByteEncoded ? ImGearCompressions.RLE : ImGearCompressions.NONE; }
			}
		}
	}
}
