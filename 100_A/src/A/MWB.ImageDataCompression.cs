/*
 * Encodes a page's pixel rows into compressed chunks and writes the PNG ancillary chunks that come
 * from the page's metadata, palette, transparency and color profile. CIB drives the image data.
 * IVB pulls rows through the DIB callback and hands compressed output to EIB, which splits it into
 * checksummed chunks. CIB then writes a closing chunk that has no data. FIB runs the same
 * compressor over an in-memory byte array for embedded profiles. The other writers each build a
 * payload and pass it with its chunk type to CEB, and their helpers warn with
 * UNSUPPORTED_FORMAT_FEATURE and fall back instead of failing on unexpected metadata.
 */
namespace A
{
	internal partial class MWB : KY
	{
		/// <summary>
		/// Compresses every row of the DIB into chunks written to the stream, then appends a
		/// closing chunk with no data. The strip fields of options.XB are overwritten here, so the
		/// fixed-count case runs with one strip. The compression level in options.XB.D is also
		/// clamped in place. The return value is the sum of the IVB status codes.
		/// </summary>
		private int CIB(FH stream, ImageGear.Core.ImGearPage page, ref EWB header, KWB options, FX context, ImageGear.Core.ImGearDIB dib)
		{
			int rowsPerStrip = 0;
			int stripCount = 0;
			int rowSize;
			int result = 0;
			options.XB.A = ImageGear.Formats.ImGearPNGStrip.STRIP_FIXED_COUNT;
			options.XB.C = 1;
			// A level outside 0..9 is replaced with 6 and stays changed in the caller's options,
			// so FIB later reuses the corrected level.
			if (options.XB.D < 0 || options.XB.D > 9)
			{
				options.XB.D = 6;
			}
			switch (options.XB.A)
			{
			case ImageGear.Formats.ImGearPNGStrip.STRIP_FIXED_COUNT:
				// With header.B at 0 the later division would divide by zero, so one strip of one
				// row is used instead.
				if (header.B == 0)
				{
					stripCount = 1;
					rowsPerStrip = 1;
				}
				else
				{
					// Example: with header.B = 480 and XB.C = 1, stripCount becomes min(max(1, 1),
					// 480) = 1 and rowsPerStrip becomes 480 / 1 = 480.
					stripCount = System.Math.Max(options.XB.C, 1);
					stripCount = System.Math.Min(stripCount, header.B);
					rowsPerStrip = header.B / stripCount;
				}
				break;
			case ImageGear.Formats.ImGearPNGStrip.STRIP_FIXED_BUFFER:
				rowsPerStrip = System.Math.Max(options.XB.B / HHB(dib.Width, dib.BitDepth), 1);
				stripCount = (header.B + rowsPerStrip - 1) / rowsPerStrip;
				break;
			}
			rowSize = XKB(ref header, dib, null);
			// totalSize is the byte count handed to IVB.MB. With the single strip above it covers
			// rowSize * 480 bytes.
			int totalSize = rowSize * rowsPerStrip;
			if (result == 0)
			{
				IVB.HVB deflater = new IVB.HVB();
				int processed = 0;
				short zlibHeader = 0;
				byte[] headerBytes = new byte[4];
				// Sets up the compressor to write into the stream with the clamped level and a
				// 16384-byte working size. The row source and callbacks are attached only if this
				// returns 0.
				result = IVB.Z(ref deflater, stream, IVB.UUB.A, options.XB.D, IVB.VUB.A, 16384, 5);
				if (result == 0)
				{
					IWB rowSource = default(IWB);
					IVB.FVB source = new IVB.FVB();
					// The row source holds the stream, header, DIB and context that the DIB and
					// EIB callbacks read back through their N and J fields. It must be released
					// with G once compression ends.
					bool initialized = rowSource.F(stream, ref header, dib, FG, context);
					deflater.V = source;
					// Registers DIB as the row reader, so the compressor pulls rows on demand
					// instead of receiving a prepared buffer.
					deflater.UC(rowSize, 200, dib.Height, dib.Width, rowSource, DIB, null, 0);
					// EIB receives each filled output block and turns it into chunks. It is
					// cleared again after AB so no later flush reaches a released row source.
					deflater.IC(EIB, rowSource);
					zlibHeader = 30912;
					// Adds 31 minus the remainder so the 16-bit value becomes a multiple of 31.
					// Worked through: 30912 % 31 = 5, so 26 is added, giving 30938, which splits
					// into the bytes 120 and 218.
					zlibHeader = (short)((zlibHeader & 0xFFFF) + ((short)(31 - zlibHeader % 31) & 0xFFFF));
					headerBytes[0] = (byte)(zlibHeader >> 8);
					// The two header bytes must go through NC before any compressed data, high
					// byte first.
					deflater.NC(headerBytes[0]);
					headerBytes[1] = (byte)(zlibHeader & 0xFF);
					bool headerWritten = deflater.NC(headerBytes[1]);
					result += IVB.MB(ref deflater, totalSize, ref processed);
					// Appends the checksum that the compressor has kept in deflater.V.O over the
					// uncompressed rows.
					bool checksumWritten = deflater.OC(deflater.V.O);
					// AB finishes the compressor, so its final output is flushed through EIB while
					// the callback and row source are still attached.
					IVB.AB(ref deflater);
					rowSource.G();
					deflater.IC(null, null);
					deflater.V = null;
				}
			}
			CWB endChunk = default(CWB);
			// The closing chunk is built with null data and length 0, and it is written even when
			// compression failed.
			endChunk.E(NQ.A(KBC.B(9959)), null, 0);
			int written = endChunk.F(stream);
			return result;
		}

		/// <summary>
		/// Row callback for the compressor. It recovers the IWB stored in source.N, fetches the
		/// raster for the given row through rowSource.E.K, and lets ZHB copy it into buffer at
		/// offset. The result is what ZHB reports, or 0 when source is null.
		/// </summary>
		private static int DIB(ref IVB.FVB source, int row, byte[] buffer, int offset, int count)
		{
			int result = 0;
			if (source != null)
			{
				IWB rowSource = (IWB)source.N;
				_ = source.I;
				ImageGear.Core.ImGearArrayRef raster = rowSource.E.K(rowSource.C, row, rowSource.E);
				result += ZHB(rowSource.B, buffer, offset, count, raster);
			}
			return result;
		}

		/// <summary>
		/// Output callback. It writes the bytes between output.G and output.D as consecutive chunks
		/// of at most rowSource.D bytes each. Example: with 40000 pending bytes and a limit of
		/// 16384, it writes chunks of 16384, 16384 and 7232 bytes.
		/// </summary>
		private static int EIB(ref IVB.GVB output)
		{
			int result = 1;
			IWB rowSource = (IWB)output.J;
			int remaining = output.D - output.G;
			byte[] data = output.H;
			int position = 0;
			int chunkLimit = rowSource.D;
			int length = 0;
			int crc = 0;
			byte[] chunkType = NQ.A(KBC.B(9950));
			while (remaining > 0)
			{
				length = System.Math.Min(chunkLimit, remaining);
				// The checksum is seeded with all ones and covers the four chunk-type bytes before
				// the data, then is inverted. So it must be recomputed from scratch for every
				// chunk.
				crc = IVB.UB(-1, chunkType, 0, 4);
				crc = IVB.UB(crc, data, position, length);
				crc = (int)((uint)(crc ^ 0xFFFFFFFFu) & 0xFFFFFFFFu);
				DEB(output.A, chunkType, data, position, length, crc);
				position += length;
				remaining -= length;
			}
			// Marks the whole block as consumed so the compressor can reuse its buffer from the
			// start.
			output.G = output.D;
			output.F = 0;
			return result;
		}

		/// <summary>
		/// Compresses a byte array in memory and returns only the bytes written. It uses the same
		/// two-byte header and compression level as CIB, and ends with a checksum seeded with 1
		/// that is computed over the whole input before compressing.
		/// </summary>
		private static byte[] FIB(byte[] data, KWB options)
		{
			// The buffer is at least 8192 bytes or the input length, whichever is larger. Example:
			// a 100-byte input gets an 8192-byte buffer that is trimmed at the end to the bytes
			// actually written.
			int capacity = System.Math.Max(data.Length, 8192);
			byte[] output = new byte[capacity];
			BN.O(output, (byte)0);
			int processed = 0;
			short zlibHeader = 0;
			byte[] headerBytes = new byte[4];
			FH stream = FH.CC(output, 0, output.Length, XY.B);
			stream.FC = XY.B;
			IVB.HVB deflater = new IVB.HVB();
			deflater.EC();
			int result = IVB.Z(ref deflater, stream, IVB.UUB.A, options.XB.D, IVB.VUB.A, 16384, 5);
			// Passes the input array directly instead of a row callback, so no row source or EIB
			// callback is involved.
			deflater.UC(0, 0, 0, 0, null, null, data, data.Length);
			int adler = 1;
			adler = IVB.TB(adler, data, 0, data.Length);
			zlibHeader = 30912;
			zlibHeader = (short)((zlibHeader & 0xFFFF) + ((short)(31 - zlibHeader % 31) & 0xFFFF));
			headerBytes[0] = (byte)(zlibHeader >> 8);
			deflater.NC(headerBytes[0]);
			headerBytes[1] = (byte)(zlibHeader & 0xFF);
			deflater.NC(headerBytes[1]);
			result += IVB.MB(ref deflater, data.Length, ref processed);
			deflater.OC(adler);
			IVB.AB(ref deflater);
			deflater.IC(null, null);
			deflater.V = null;
			// stream.PB is read as the number of bytes written, and output is cut to that length.
			int length = (int)stream.PB;
			output = (byte[])(object)BN.K((System.Array)output, length);
			return output;
		}

		/// <summary>
		/// Copies two scalar leaves, found by tag, into buffer as consecutive 4-byte values at
		/// offset and offset + 4, using byte order XY.B. A missing leaf, or one holding an array,
		/// leaves those four bytes unchanged.
		/// </summary>
		private static void GIB(ImageGear.Core.ImGearMetadataTree tree, ref byte[] buffer, int offset)
		{
			ImageGear.Core.ImGearMetadataLeaf leaf = null;
			ImageGear.Core.ImGearMetadataNode node = tree.Children.LookUp(1883789700);
			if (node != null && node is ImageGear.Core.ImGearMetadataLeaf)
			{
				leaf = (ImageGear.Core.ImGearMetadataLeaf)node;
				if (leaf != null && !(leaf.Data is System.Array))
				{
					ZY.O(FAB(leaf.Data), buffer, offset, XY.B);
				}
			}
			node = tree.Children.LookUp(1883789701);
			if (node != null && node is ImageGear.Core.ImGearMetadataLeaf)
			{
				leaf = (ImageGear.Core.ImGearMetadataLeaf)node;
				if (leaf != null && !(leaf.Data is System.Array))
				{
					ZY.O(FAB(leaf.Data), buffer, offset + 4, XY.B);
				}
			}
		}

		/// <summary>
		/// Writes the palette histogram chunk from a stored ushort[] leaf, two bytes per entry in
		/// byte order XY.B. If the leaf exists but has another type or shape, the method only
		/// warns.
		/// </summary>
		private static void HIB(DWB writer, ImageGear.Core.ImGearMetadataHead metadata)
		{
			if (metadata != null && metadata.Format == ImageGear.Formats.ImGearMetadataFormats.PNG && metadata.Child != null && metadata.Child is ImageGear.Core.ImGearMetadataTree)
			{
				ImageGear.Core.ImGearMetadataTree tree = (ImageGear.Core.ImGearMetadataTree)metadata.Child;
				ImageGear.Core.ImGearMetadataLeaf leaf = tree.Children.L(ImageGear.Formats.ImGearPNGTagIDs.PLTE_COLOUR_HIST);
				if (leaf != null)
				{
					if (leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes && (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == ImageGear.Formats.ImGearNativeDataTypes.SHORT && leaf.Data != null && leaf.Data is System.Array && leaf.Data is ushort[])
					{
						ushort[] histogram = (ushort[])leaf.Data;
						byte[] bytes = new byte[histogram.Length * 2];
						for (int i = 0; i < histogram.Length; i++)
						{
							ZY.O(histogram[i], bytes, i * 2, XY.B);
						}
						byte[] chunkType = NQ.A(KBC.B(10147));
						CEB(writer, chunkType, bytes, bytes.Length);
					}
					else
					{
						ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(15885));
					}
				}
			}
		}

		/// <summary>
		/// Writes the palette histogram chunk by counting pixel indices in an indexed DIB that has
		/// a palette. The stored histogram leaf only has to exist; its value is not read. Each
		/// pixel is read as one byte at raster.Offset + x. Only byte[] rasters are counted, and
		/// indices at or beyond the palette length are skipped.
		/// </summary>
		private static void HIB(DWB writer, ImageGear.Core.ImGearPage page)
		{
			if (page.Metadata != null && page.Metadata.Format == ImageGear.Formats.ImGearMetadataFormats.PNG && page.Metadata.Child != null && page.Metadata.Child.Format == ImageGear.Formats.ImGearMetadataFormats.PNG && page.Metadata.Child is ImageGear.Core.ImGearMetadataTree && page.DIB != null && page.DIB.ColorSpace.Value == ImageGear.Core.ImGearColorSpaceIDs.I && page.DIB.Palette != null)
			{
				ImageGear.Core.ImGearMetadataTree tree = (ImageGear.Core.ImGearMetadataTree)page.Metadata.Child;
				ImageGear.Core.ImGearMetadataLeaf leaf = tree.Children.L(ImageGear.Formats.ImGearPNGTagIDs.PLTE_COLOUR_HIST);
				if (leaf != null)
				{
					ulong[] counts = new ulong[page.DIB.Palette.Length];
					for (int y = 0; y < page.DIB.Height; y++)
					{
						ImageGear.Core.ImGearArrayRef raster = page.DIB.GetRaster(y);
						if (raster.Content is byte[] pixels)
						{
							for (int x = 0; x < page.DIB.Width; x++)
							{
								int index = raster.Offset + x;
								if (index >= 0 && index < pixels.Length)
								{
									byte pixel = pixels[index];
									if (pixel < counts.Length)
									{
										counts[(int)pixel]++;
									}
								}
							}
						}
					}
					ulong maxCount = 0uL;
					foreach (ulong count in counts)
					{
						if (count > maxCount)
						{
							maxCount = count;
						}
					}
					double scale = 1.0;
					// Counts are scaled down only when they do not fit 16 bits. Example: with a
					// largest count of 131070, the scale is 0.5, so 131070 becomes 65535 and 1000
					// becomes 500.
					if (maxCount > 65535)
					{
						scale = 65535.0 / maxCount;
					}
					byte[] bytes = new byte[counts.Length * 2];
					for (int k = 0; k < counts.Length; k++)
					{
						ulong entryCount = counts[k];
						ushort value = (ushort)(entryCount * scale);
						ZY.O(value, bytes, k * 2, XY.B);
					}
					byte[] chunkType = NQ.A(KBC.B(10147));
					CEB(writer, chunkType, bytes, bytes.Length);
				}
			}
		}

		/// <summary>
		/// Returns the 1-based position of the highest set bit, or 0 for a zero value. Examples: 44
		/// (binary 101100) gives 6, 255 gives 8, and 1 gives 1.
		/// </summary>
		private static byte IIB(byte value)
		{
			byte bits = 0;
			for (int i = 0; i < 8; i++)
			{
				if ((value & 1) == 1)
				{
					bits = (byte)(i + 1);
				}
				value = (byte)(value >> 1);
			}
			return bits;
		}

		/// <summary>
		/// Returns, for red, green and blue separately, the largest IIB bit count over all palette
		/// entries. An empty palette gives three zeros. Example: red values 15 and 48 give 4 and 6,
		/// so red is 6.
		/// </summary>
		private static byte[] JIB(ImageGear.Core.ImGearRGBQuad[] palette)
		{
			byte[] depths = new byte[3];
			ImageGear.Core.ImGearRGBQuad[] entries = palette;
			byte depth;
			foreach (ImageGear.Core.ImGearRGBQuad entry in entries)
			{
				depth = IIB(entry.Red);
				if (depth > depths[0])
				{
					depths[0] = depth;
				}
				depth = IIB(entry.Green);
				if (depth > depths[1])
				{
					depths[1] = depth;
				}
				depth = IIB(entry.Blue);
				if (depth > depths[2])
				{
					depths[2] = depth;
				}
			}
			return depths;
		}

		/// <summary>
		/// Chooses per-channel significant-bit depths for header.G and writes them to header.H. It
		/// writes only when they differ from header.C. HWB.A and HWB.D write only when a channel is
		/// shallower than header.C. HWB.B, HWB.C and HWB.E write when any channel differs. Example:
		/// DIB depths 5, 6, 5 under HWB.B with header.C = 8 write three bytes, while 8, 8, 8 write
		/// nothing.
		/// </summary>
		private static void KIB(EWB header, ImageGear.Core.ImGearPage page, ImageGear.Core.ImGearRGBQuad[] palette)
		{
			byte[] depths = null;
			switch (header.G)
			{
			case HWB.A:
				if (page.DIB.ChannelDepths[0] < header.C)
				{
					byte[] grayDepths = new byte[1];
					grayDepths[0] = (byte)page.DIB.ChannelDepths[0];
					depths = grayDepths;
				}
				break;
			case HWB.B:
			{
				byte[] rgbDepths = new byte[3];
				rgbDepths[0] = (byte)page.DIB.ChannelDepths[0];
				rgbDepths[1] = (byte)page.DIB.ChannelDepths[1];
				rgbDepths[2] = (byte)page.DIB.ChannelDepths[2];
				depths = rgbDepths;
				if (depths[0] == header.C && depths[1] == header.C && depths[2] == header.C)
				{
					depths = null;
				}
				break;
			}
			case HWB.C:
				// The depths for HWB.C come from the palette values, not from the DIB's channel
				// depths.
				depths = JIB(palette);
				if (depths[0] == header.C && depths[1] == header.C && depths[2] == header.C)
				{
					depths = null;
				}
				break;
			case HWB.D:
				// The chunk is skipped only when both channels are at least header.C. Otherwise
				// both depths are written.
				if (page.DIB.ChannelDepths[0] >= header.C && page.DIB.ChannelDepths[1] >= header.C)
				{
					break;
				}
				{
					byte[] grayAlphaDepths = new byte[2];
					grayAlphaDepths[0] = (byte)page.DIB.ChannelDepths[0];
					grayAlphaDepths[1] = (byte)page.DIB.ChannelDepths[1];
					depths = grayAlphaDepths;
					break;
				}
			case HWB.E:
			{
				byte[] rgbaDepths = new byte[4];
				rgbaDepths[0] = (byte)page.DIB.ChannelDepths[0];
				rgbaDepths[1] = (byte)page.DIB.ChannelDepths[1];
				rgbaDepths[2] = (byte)page.DIB.ChannelDepths[2];
				rgbaDepths[3] = (byte)page.DIB.ChannelDepths[3];
				depths = rgbaDepths;
				if (depths[0] == header.C && depths[1] == header.C && depths[2] == header.C && depths[3] == header.C)
				{
					depths = null;
				}
				break;
			}
			}
			if (depths != null)
			{
				byte[] chunkType = NQ.A(KBC.B(10129));
				CEB(header.H, chunkType, depths, depths.Length);
			}
		}

		/// <summary>
		/// Builds a 32-byte payload from four child subtrees of one tagged tree, each filling 8
		/// bytes through GIB at offsets 0, 8, 16 and 24. A missing subtree leaves its 8 bytes zero,
		/// but the chunk is still written once the parent tree is present.
		/// </summary>
		private static void LIB(DWB writer, ImageGear.Core.ImGearMetadataHead metadata)
		{
			ImageGear.Core.ImGearMetadataTree tree = (ImageGear.Core.ImGearMetadataTree)metadata.Child;
			if (tree == null)
			{
				return;
			}
			ImageGear.Core.ImGearMetadataNode node = tree.Children.LookUp(1665684045);
			if (node != null && node is ImageGear.Core.ImGearMetadataTree && node.Format == ImageGear.Formats.ImGearMetadataFormats.PNG)
			{
				byte[] bytes = new byte[32];
				BN.O(bytes, (byte)0);
				ImageGear.Core.ImGearMetadataTree chromaticities = (ImageGear.Core.ImGearMetadataTree)node;
				node = chromaticities.Children.LookUp(1883789696);
				if (node != null && node is ImageGear.Core.ImGearMetadataTree)
				{
					GIB((ImageGear.Core.ImGearMetadataTree)node, ref bytes, 0);
				}
				node = chromaticities.Children.LookUp(1883789697);
				if (node != null && node is ImageGear.Core.ImGearMetadataTree)
				{
					GIB((ImageGear.Core.ImGearMetadataTree)node, ref bytes, 8);
				}
				node = chromaticities.Children.LookUp(1883789698);
				if (node != null && node is ImageGear.Core.ImGearMetadataTree)
				{
					GIB((ImageGear.Core.ImGearMetadataTree)node, ref bytes, 16);
				}
				node = chromaticities.Children.LookUp(1883789699);
				if (node != null && node is ImageGear.Core.ImGearMetadataTree)
				{
					GIB((ImageGear.Core.ImGearMetadataTree)node, ref bytes, 24);
				}
				byte[] chunkType = NQ.A(KBC.B(10093));
				int written = CEB(writer, chunkType, bytes, bytes.Length);
			}
		}

		/// <summary>
		/// Writes a 4-byte chunk from one scalar leaf converted by FAB in byte order XY.B. A
		/// missing leaf, one of another format, or one holding an array writes nothing.
		/// </summary>
		private static void MIB(DWB writer, ImageGear.Core.ImGearMetadataHead metadata)
		{
			byte[] bytes = new byte[4];
			ImageGear.Core.ImGearMetadataTree tree = (ImageGear.Core.ImGearMetadataTree)metadata.Child;
			if (tree == null)
			{
				return;
			}
			ImageGear.Core.ImGearMetadataNode node = tree.Children.LookUp(1732332865);
			if (node != null && node is ImageGear.Core.ImGearMetadataLeaf && node.Format == ImageGear.Formats.ImGearMetadataFormats.PNG)
			{
				ImageGear.Core.ImGearMetadataLeaf leaf = (ImageGear.Core.ImGearMetadataLeaf)node;
				if (!(leaf.Data is System.Array))
				{
					ZY.O(FAB(leaf.Data), bytes, 0, XY.B);
					byte[] chunkType = NQ.A(KBC.B(10084));
					CEB(writer, chunkType, bytes, bytes.Length);
				}
			}
		}

		/// <summary>
		/// Writes a one-byte chunk from the SRGB_RENDERING_INTENT leaf, but only when it is typed
		/// BYTE and holds a byte. Any other present value raises a warning instead.
		/// </summary>
		private static void NIB(DWB writer, ImageGear.Core.ImGearMetadataHead metadata)
		{
			if (metadata != null && metadata.Format == ImageGear.Formats.ImGearMetadataFormats.PNG && metadata.Child != null && metadata.Child is ImageGear.Core.ImGearMetadataTree)
			{
				ImageGear.Core.ImGearMetadataTree tree = (ImageGear.Core.ImGearMetadataTree)metadata.Child;
				ImageGear.Core.ImGearMetadataLeaf leaf = tree.Children.L(ImageGear.Formats.ImGearPNGTagIDs.SRGB_RENDERING_INTENT);
				if (leaf != null)
				{
					if (leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes && (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == ImageGear.Formats.ImGearNativeDataTypes.BYTE && leaf.Data != null && leaf.Data is byte intent)
					{
						byte[] bytes = new byte[1] { intent };
						byte[] chunkType = NQ.A(KBC.B(10102));
						int written = CEB(writer, chunkType, bytes, 1);
					}
					else
					{
						ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(16193));
					}
				}
			}
		}

		private static void OIB()
		{
			ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(16473));
		}

		/// <summary>
		/// Encodes a single ushort leaf as 2 bytes. Any other type warns through OIB and returns
		/// null, so SIB writes nothing.
		/// </summary>
		private static byte[] PIB(ImageGear.Core.ImGearMetadataLeaf leaf)
		{
			byte[] result = null;
			if ((ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == ImageGear.Formats.ImGearNativeDataTypes.SHORT)
			{
				if (leaf.Data is ushort)
				{
					ushort value = (ushort)leaf.Data;
					result = new byte[2];
					ZY.O(value, result, 0, XY.B);
				}
				else
				{
					OIB();
				}
			}
			else
			{
				OIB();
			}
			return result;
		}

		/// <summary>
		/// Encodes exactly three ushort values as 6 bytes in order. Any other length or type warns
		/// and returns null.
		/// </summary>
		private static byte[] QIB(ImageGear.Core.ImGearMetadataLeaf leaf)
		{
			byte[] result = null;
			if ((ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == ImageGear.Formats.ImGearNativeDataTypes.SHORT)
			{
				if (leaf.Data is ushort[] && ((ushort[])leaf.Data).Length == 3)
				{
					ushort[] values = (ushort[])leaf.Data;
					result = new byte[6];
					for (int i = 0; i < 3; i++)
					{
						ZY.O(values[i], result, i * 2, XY.B);
					}
				}
				else
				{
					OIB();
				}
			}
			else
			{
				OIB();
			}
			return result;
		}

		/// <summary>
		/// Encodes a single byte leaf as a one-byte array. Any other type warns and returns null.
		/// </summary>
		private static byte[] RIB(ImageGear.Core.ImGearMetadataLeaf leaf)
		{
			byte[] result = null;
			if ((ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == ImageGear.Formats.ImGearNativeDataTypes.BYTE)
			{
				if (leaf.Data != null && leaf.Data is byte index)
				{
					result = new byte[1] { index };
				}
				else
				{
					OIB();
				}
			}
			else
			{
				OIB();
			}
			return result;
		}

		/// <summary>
		/// Writes the BACKGROUND_COLOR chunk. colorType picks the encoder: PIB for HWB.A and HWB.D,
		/// QIB for HWB.B and HWB.E, and RIB for HWB.C. Any other colorType, or a null or empty
		/// encoding, writes nothing.
		/// </summary>
		private static void SIB(DWB writer, ImageGear.Core.ImGearMetadataHead metadata, HWB colorType)
		{
			if (metadata != null && metadata.Format == ImageGear.Formats.ImGearMetadataFormats.PNG && metadata.Child != null && metadata.Child is ImageGear.Core.ImGearMetadataTree)
			{
				ImageGear.Core.ImGearMetadataTree tree = (ImageGear.Core.ImGearMetadataTree)metadata.Child;
				ImageGear.Core.ImGearMetadataLeaf leaf = tree.Children.L(ImageGear.Formats.ImGearPNGTagIDs.BACKGROUND_COLOR);
				if (leaf != null && leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes && leaf.Data != null)
				{
					byte[] bytes = null;
					switch (colorType)
					{
					case HWB.A:
					case HWB.D:
						bytes = PIB(leaf);
						break;
					case HWB.B:
					case HWB.E:
						bytes = QIB(leaf);
						break;
					case HWB.C:
						bytes = RIB(leaf);
						break;
					}
					if (bytes != null && bytes.Length > 0)
					{
						byte[] chunkType = NQ.A(KBC.B(10120));
						CEB(writer, chunkType, bytes, bytes.Length);
					}
				}
			}
		}

		/// <summary>
		/// Returns the ASCII string leaf as bytes through NQ.A. A string longer than maxLength is
		/// cut to maxLength characters with a warning. A missing or non-ASCII leaf warns with name
		/// as a prefix and returns an empty array.
		/// </summary>
		private static byte[] TIB(ImageGear.Core.ImGearMetadataLeaf leaf, int maxLength, string name)
		{
			byte[] result = new byte[0];
			if (leaf != null)
			{
				if (leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes && (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == ImageGear.Formats.ImGearNativeDataTypes.ASCII && leaf.Data != null && leaf.Data is string)
				{
					string text = (string)leaf.Data;
					if (text.Length > maxLength)
					{
						ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, name + KBC.B(16625));
						text = text.Substring(0, maxLength);
					}
					result = NQ.A(text);
				}
				else
				{
					ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, name + KBC.B(16779));
				}
			}
			else
			{
				ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, name + KBC.B(16917));
			}
			return result;
		}

		/// <summary>
		/// Returns the leaf's own byte array, not a copy, when its native type equals TK and it is
		/// non-empty. Otherwise it warns and returns null.
		/// </summary>
		private static byte[] UIB(ImageGear.Core.ImGearMetadataLeaf leaf)
		{
			byte[] result = null;
			if (leaf != null)
			{
				if (leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes && (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == (ImageGear.Formats.ImGearNativeDataTypes)TK && leaf.Data != null && leaf.Data is byte[] && ((byte[])leaf.Data).Length > 0)
				{
					result = (byte[])leaf.Data;
				}
				else
				{
					ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(17030));
				}
			}
			else
			{
				ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(17182));
			}
			return result;
		}

		private static void VIB(DWB writer, ImageGear.Core.ImGearMetadataHead metadata, KWB options)
		{
			if (metadata != null && metadata.Format == ImageGear.Formats.ImGearMetadataFormats.PNG && metadata.Child != null && metadata.Child is ImageGear.Core.ImGearMetadataTree)
			{
				ImageGear.Core.ImGearMetadataTree tree = (ImageGear.Core.ImGearMetadataTree)metadata.Child;
				// Each child with the profile tag that is a tree produces its own chunk, so
				// several matching children write several chunks.
				foreach (ImageGear.Core.ImGearMetadataNode child in tree.Children)
				{
					if (child.Tag == 1766015824 && child is ImageGear.Core.ImGearMetadataTree)
					{
						ImageGear.Core.ImGearMetadataTree profileTree = (ImageGear.Core.ImGearMetadataTree)child;
						ImageGear.Core.ImGearMetadataLeaf leaf = profileTree.Children.L(ImageGear.Formats.ImGearPNGTagIDs.ICC_PROFILE_DATA);
						byte[] profileData = UIB(leaf);
						if (profileData != null)
						{
							leaf = profileTree.Children.L(ImageGear.Formats.ImGearPNGTagIDs.ICC_PROFILE_NAME);
							byte[] profileName = TIB(leaf, PK, KBC.B(17303));
							if (profileName != null)
							{
								// The chunk payload is the name bytes, two zero bytes, then the
								// profile data compressed by FIB with the level from options.
								profileData = FIB(profileData, options);
								System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
								list.AddRange(profileName);
								list.Add(0);
								list.Add(0);
								list.AddRange(profileData);
								byte[] chunkType = NQ.A(KBC.B(10111));
								CEB(writer, chunkType, list.ToArray(), list.Count);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the profile chunk from the color profile on context.B.A, and skips it when there
		/// is no profile or no profile data. The name bytes are limited to PK bytes and followed by
		/// two zero bytes, then by the compressed profile. Example: a 10-byte name gives
		/// headerLength 12, and the compressed data starts at index 12.
		/// </summary>
		private static void VIB(DWB writer, FX context, KWB options)
		{
			if (context.B.A == null || context.B.A.ProfileData == null)
			{
				return;
			}
			ImageGear.Core.ImGearColorProfile profile = context.B.A;
			string profileName = profile.C;
			byte[] bytes = NQ.A(profileName);
			if (bytes.Length > PK)
			{
				bytes = (byte[])(object)BN.K((System.Array)bytes, PK);
			}
			bytes = (byte[])(object)BN.K((System.Array)bytes, bytes.Length + 2);
			BN.O(bytes, bytes.Length - 2, 2, (byte)0);
			int headerLength = bytes.Length;
			byte[] profileData = profile.ProfileData;
			profileData = FIB(profileData, options);
			bytes = (byte[])(object)BN.K((System.Array)bytes, bytes.Length + profileData.Length);
			System.Array.Copy(profileData, 0, bytes, headerLength, profileData.Length);
			if (bytes != null)
			{
				byte[] chunkType = NQ.A(KBC.B(10111));
				CEB(writer, chunkType, bytes, bytes.Length);
			}
		}

		/// <summary>
		/// Writes the transparency chunk only when the page has Transparency and context.D is set.
		/// It handles indexed, gray and RGB DIBs, and writes nothing for other color spaces.
		/// </summary>
		private static void WIB(DWB writer, FX context, ImageGear.Core.ImGearPage page)
		{
			if (page.Transparency == null || !context.D)
			{
				return;
			}
			byte[] chunkType = NQ.A(KBC.B(10075));
			ImageGear.Core.ImGearColorSpace colorSpace = page.DIB.ColorSpace;
			if (colorSpace.Value == ImageGear.Core.ImGearColorSpaceIDs.I)
			{
				if (page.DIB.Palette == null)
				{
					return;
				}
				ImageGear.Core.ImGearRGBQuad[] palette = page.DIB.Palette;
				byte[] alphas = new byte[palette.Length];
				int count = palette.Length;
				bool found = false;
				// Scans from the end so the first match found is the highest matching index. count
				// is set to that index + 1, which drops trailing opaque entries. Example: a
				// 256-entry palette with matches at 3 and 10 writes 11 alphas. With no match, all
				// entries stay 255 and the full palette length is written.
				for (int index = palette.Length - 1; index >= 0; index--)
				{
					ImageGear.Core.ImGearRGBQuad entry = palette[index];
					if (page.Transparency.DisplayColor.Red == entry.Red && page.Transparency.DisplayColor.Green == entry.Green && page.Transparency.DisplayColor.Blue == entry.Blue)
					{
						alphas[index] = 0;
						if (!found)
						{
							count = index + 1;
							found = true;
						}
					}
					else
					{
						alphas[index] = byte.MaxValue;
					}
				}
				CEB(writer, chunkType, alphas, count);
				return;
			}
			ImageGear.Core.ImGearColorSpace grayColorSpace = page.DIB.ColorSpace;
			if (grayColorSpace.Value == ImageGear.Core.ImGearColorSpaceIDs.Gy)
			{
				// GEB converts the display color's red component for the gray channel's depth, and
				// the result is written as 2 bytes in byte order XY.B.
				short grayValue = GEB(page.Transparency.DisplayColor.Red, page.DIB.ChannelDepths[0]);
				byte[] grayBytes = new byte[2];
				ZY.O(grayValue, grayBytes, 0, XY.B);
				int written = CEB(writer, chunkType, grayBytes, grayBytes.Length);
			}
			else
			{
				if (page.DIB.ColorSpace.Value != ImageGear.Core.ImGearColorSpaceIDs.RGB)
				{
					return;
				}
				// Each of the three channels is converted by GEB with its own channel depth and
				// stored as 2 bytes, giving 6 bytes in red, green, blue order.
				byte[] rgbBytes = new byte[6];
				short channelValue = GEB(page.Transparency.DisplayColor.Red, page.DIB.ChannelDepths[0]);
				ZY.O(channelValue, rgbBytes, 0, XY.B);
				channelValue = GEB(page.Transparency.DisplayColor.Green, page.DIB.ChannelDepths[1]);
				ZY.O(channelValue, rgbBytes, 2, XY.B);
				channelValue = GEB(page.Transparency.DisplayColor.Blue, page.DIB.ChannelDepths[2]);
				ZY.O(channelValue, rgbBytes, 4, XY.B);
				CEB(writer, chunkType, rgbBytes, rgbBytes.Length);
			}
		}

		/// <summary>
		/// Returns the ASCII string of the leaf. A missing or mistyped leaf warns and returns the
		/// default string from KBC.B(17312).
		/// </summary>
		private static string XIB(ImageGear.Core.ImGearMetadataLeaf leaf)
		{
			string result = KBC.B(17312);
			if (leaf != null)
			{
				if (leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes && (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType == ImageGear.Formats.ImGearNativeDataTypes.ASCII && leaf.Data != null && leaf.Data is string value)
				{
					result = value;
				}
				else
				{
					ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(17325));
				}
			}
			else
			{
				ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(17531));
			}
			return result;
		}

		/// <summary>
		/// Returns 8 only when the leaf's data converts to the value 8. Every other value, a
		/// missing leaf, null data or a failed conversion gives 16. A value that is not a
		/// BYTE-typed byte still warns before conversion is tried, so a ushort 8 warns but still
		/// yields 8.
		/// </summary>
		private static byte YIB(ImageGear.Core.ImGearMetadataLeaf leaf)
		{
			byte result = 16;
			if (leaf != null)
			{
				if (leaf.Data != null)
				{
					if (!(leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes) || (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType != ImageGear.Formats.ImGearNativeDataTypes.BYTE || !(leaf.Data is byte))
					{
						ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(17717));
					}
					try
					{
						ulong value = System.Convert.ToUInt64(leaf.Data);
						if (value == 8)
						{
							result = 8;
						}
					}
					catch (System.Exception)
					{
					}
				}
				else
				{
					ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(17941));
				}
			}
			else
			{
				ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(18089));
			}
			return result;
		}

		/// <summary>
		/// Reads a byte-sized value for tagId, clamping the converted value to 0..255. Examples:
		/// 300 gives 255 and -5 gives 0. A missing leaf warns and gives 0, and a failed conversion
		/// also gives 0. A mistyped leaf warns but is still converted.
		/// </summary>
		private static byte ZIB(ImageGear.Core.ImGearMetadataTree tree, ImageGear.Formats.ImGearPNGTagIDs tagId)
		{
			byte result = 0;
			ImageGear.Core.ImGearMetadataLeaf leaf = tree.Children.L(tagId);
			if (leaf != null)
			{
				if (!(leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes) || (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType != ImageGear.Formats.ImGearNativeDataTypes.BYTE || leaf.Data == null || !(leaf.Data is byte))
				{
					ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(18269));
				}
				try
				{
					long value = System.Convert.ToInt64(leaf.Data);
					if (value < 0)
					{
						value = 0L;
					}
					if (value > 255)
					{
						value = 255L;
					}
					result = (byte)value;
				}
				catch (System.Exception)
				{
				}
			}
			else
			{
				ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(18374));
			}
			return result;
		}

		/// <summary>
		/// Same as ZIB but for SHORT leaves, clamping to 0..65535. Example: 70000 gives 65535. A
		/// missing leaf or a failed conversion gives 0.
		/// </summary>
		private static ushort AJB(ImageGear.Core.ImGearMetadataTree tree, ImageGear.Formats.ImGearPNGTagIDs tagId)
		{
			ushort result = 0;
			ImageGear.Core.ImGearMetadataLeaf leaf = tree.Children.L(tagId);
			if (leaf != null)
			{
				if (!(leaf.NativeType is ImageGear.Formats.ImGearNativeDataTypes) || (ImageGear.Formats.ImGearNativeDataTypes)leaf.NativeType != ImageGear.Formats.ImGearNativeDataTypes.SHORT || leaf.Data == null || !(leaf.Data is ushort))
				{
					ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(18269));
				}
				try
				{
					long value = System.Convert.ToInt64(leaf.Data);
					if (value < 0)
					{
						value = 0L;
					}
					if (value > 65535)
					{
						value = 65535L;
					}
					result = (ushort)value;
				}
				catch (System.Exception)
				{
				}
			}
			else
			{
				ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.UNSUPPORTED_FORMAT_FEATURE, KBC.B(18504));
			}
			return result;
		}
	}
}
