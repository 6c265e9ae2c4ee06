/*
 * Loads raw pixel data whose layout comes entirely from caller-supplied ImGearRawLoadOptions
 * rather than from the stream itself. The format is recognised only through the load-options
 * overload of CO, and KO copies those options into a RawImageInfo. NO builds an empty page of that
 * size, colour space and depth. MO then validates the settings, seeks to the data offset, and gets
 * bytes as uncompressed stream remainder, Deflate output or fax-decoded rows, and unpacks the
 * bytes into the page's rasters. bitPosition and isMsbToLsb are instance fields set inside MO, so
 * the packed-bit helpers only work during an MO call.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	internal class YVB : LI
	{
		/// <summary>
		/// Layout record copied from raw load options; VL exposes Compression, which MO switches on
		/// to choose a decoder.
		/// </summary>
		public class RawImageInfo : II
		{
			/// <summary>
			/// Byte position where pixel data starts; MO seeks here, and the uncompressed path
			/// reads everything from here to QB.
			/// </summary>
			public int Offset;

			public int Width;

			public int Height;

			public ImGearColorSpace ColorSpace;

			public int BitsPerChannel;

			/// <summary>
			/// Drives both the bit order passed to the fax decoder and the isMsbToLsb flag used by
			/// ReadBits.
			/// </summary>
			public ImGearFillOrder FillOrder;

			public ImGearCompressions Compression;

			public ImGearRawAlignment Alignment;

			/// <summary>
			/// When true and depth is not 1, MO unpacks samples bit by bit through ReadBits instead
			/// of copying whole bytes.
			/// </summary>
			public bool IsRasterPacked;

			public override ImGearCompressions VL
			{
				get
				{
					return Compression;
				}
			}

			public RawImageInfo()
			{
			}
		}

		/// <summary>
		/// Absolute bit index into the data buffer; ReadBits advances it by one per bit, and MO
		/// resets it at the start of each packed row.
		/// </summary>
		private int bitPosition;

		private bool isMsbToLsb;

		/// <summary>
		/// Both tables are indexed by the bit number within a byte: for position 0, msbFirstMasks
		/// selects 128 and lsbFirstMasks selects 1.
		/// </summary>
		private byte[] msbFirstMasks;

		private byte[] lsbFirstMasks;

		public YVB()
		{
			A = ImGearFormats.Raw;
			B = JBC.B(9976);
			C = JBC.B(9983);
			D = JBC.B(10036);
			F = string.Empty;
			msbFirstMasks = new byte[8] { 128, 64, 32, 16, 8, 4, 2, 1 };
			lsbFirstMasks = new byte[8] { 1, 2, 4, 8, 16, 32, 64, 128 };
		}

		/// <summary>
		/// Without load options the raw layout is unknown, so this overload always reports
		/// NotSupported.
		/// </summary>
		public override II KO(RL stream, int pageNumber, bool option, DI metadata)
		{
			ImGearException.ThrowError(ImGearErrorCodes.NotSupported, JBC.B(8825));
			return null;
		}

		public override II KO(RL stream, int pageNumber, bool option, DI metadata, EI formatInfo, ImGearLoadOptions loadOptions)
		{
			RawImageInfo info = new RawImageInfo();
			ImGearRawLoadOptions rawOptions = loadOptions as ImGearRawLoadOptions;
			if (rawOptions == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupported, JBC.B(8979));
			}
			info.ColorSpace = rawOptions.ColorSpace;
			info.Compression = rawOptions.Compression;
			info.Alignment = rawOptions.Alignment;
			info.BitsPerChannel = rawOptions.BitsPerChannel;
			info.FillOrder = rawOptions.FillOrder;
			info.Height = rawOptions.Height;
			info.Offset = rawOptions.Offset;
			info.Width = rawOptions.Width;
			info.IsRasterPacked = rawOptions.IsRasterPacked;
			return info;
		}

		private void ResetBitPosition()
		{
			bitPosition = 0;
		}

		/// <summary>
		/// position / 8 picks the byte and position % 8 picks the mask; for position 10 that is
		/// byte 1, mask 32.
		/// </summary>
		private uint ReadBitMsbFirst(byte[] data, int position)
		{
			if ((data[position / 8] & msbFirstMasks[position % 8]) != 0)
			{
				return 1u;
			}
			return 0u;
		}

		private uint ReadBitLsbFirst(byte[] data, int position)
		{
			if ((data[position / 8] & lsbFirstMasks[position % 8]) != 0)
			{
				return 1u;
			}
			return 0u;
		}

		/// <summary>
		/// Builds a count-bit value from bitPosition onward. With isMsbToLsb set, LSB-first masks
		/// are used and the first bit read lands in bit 0. Otherwise MSB-first masks are used and
		/// the first bit lands in the top bit, so bits 1,0,1,1 with count 4 give 11.
		/// </summary>
		private uint ReadBits(byte[] data, int count)
		{
			uint value = 0u;
			if (isMsbToLsb)
			{
				for (int i = 0; i < count; i++)
				{
					value += ReadBitLsbFirst(data, bitPosition++) << i;
				}
			}
			else
			{
				for (int i = count - 1; i >= 0; i--)
				{
					value += ReadBitMsbFirst(data, bitPosition++) << i;
				}
			}
			return value;
		}

		/// <summary>
		/// Pads the row's bit count up to the alignment unit, then truncates to bytes; 10 samples
		/// of 12 bits give 120 bits, DoubleWord pads to 128, so 16 bytes. Other alignments add no
		/// padding.
		/// </summary>
		private int GetAlignedRowBytes(int samples, int bitsPerSample, ImGearRawAlignment alignment)
		{
			int bits = samples * bitsPerSample;
			if (alignment == ImGearRawAlignment.DoubleWord)
			{
				if (bits % 32 != 0)
				{
					bits += 32 - bits % 32;
				}
			}
			else if (alignment == ImGearRawAlignment.Word)
			{
				if (bits % 16 != 0)
				{
					bits += 16 - bits % 16;
				}
			}
			else if (alignment == ImGearRawAlignment.Byte && bits % 8 != 0)
			{
				bits += 8 - bits % 8;
			}
			return bits / 8;
		}

		private void ThrowUnsupportedCompression(RawImageInfo info)
		{
			ImGearException.ThrowError(ImGearErrorCodes.UnsupportedComp, JBC.B(9227) + info.Compression + JBC.B(9252));
		}

		private void ThrowUnsupportedColorSpace(RawImageInfo info)
		{
			ImGearException.ThrowError(ImGearErrorCodes.UnsupportedCs, JBC.B(9317) + info.ColorSpace.Value + JBC.B(9340) + info.Compression + JBC.B(9409));
		}

		private void ThrowUnsupportedBitDepth(RawImageInfo info)
		{
			ImGearException.ThrowError(ImGearErrorCodes.UnsupportedBitDepth, info.BitsPerChannel.ToString() + JBC.B(9440) + info.Compression + JBC.B(9572) + info.ColorSpace.Value + JBC.B(9601));
		}

		/// <summary>
		/// Accepted combinations: Uncompressed or Deflate with Indexed at 1, 4, 8, 12 or 16 bits,
		/// or with gray variants at 8 or 16 bits; fax compressions only with 1-bit Indexed.
		/// Anything else reports an error.
		/// </summary>
		private void ValidateParameters(RawImageInfo info)
		{
			switch (info.Compression)
			{
			case ImGearCompressions.Uncompressed:
			case ImGearCompressions.Deflate:
				switch (info.ColorSpace.Value)
				{
				case ImGearColorSpaceIDs.Indexed:
					switch (info.BitsPerChannel)
					{
					default:
						ThrowUnsupportedBitDepth(info);
						break;
					case 1:
					case 4:
					case 8:
					case 12:
					case 16:
						break;
					}
					break;
				case ImGearColorSpaceIDs.Gray:
				case ImGearColorSpaceIDs.Gamma:
				case ImGearColorSpaceIDs.DefaultGray:
					switch (info.BitsPerChannel)
					{
					default:
						ThrowUnsupportedBitDepth(info);
						break;
					case 8:
					case 16:
						break;
					}
					break;
				default:
					ThrowUnsupportedColorSpace(info);
					break;
				}
				break;
			case ImGearCompressions.Group4:
			case ImGearCompressions.Group3_2D:
			case ImGearCompressions.Group3_1D:
				if (info.ColorSpace.Value == ImGearColorSpaceIDs.Indexed)
				{
					if (info.BitsPerChannel != 1)
					{
						ThrowUnsupportedBitDepth(info);
					}
				}
				else
				{
					ThrowUnsupportedColorSpace(info);
				}
				break;
			default:
				ThrowUnsupportedCompression(info);
				break;
			}
		}

		public override void MO(ImGearRasterPage page, RL stream, II imageInfo)
		{
			if (page == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupported, JBC.B(9634));
			}
			RawImageInfo info = imageInfo as RawImageInfo;
			if (info == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupported, JBC.B(9733));
			}
			ValidateParameters(info);
			// Seeking only after validation means unsupported settings fail before any stream data
			// is read.
			stream.SB(info.Offset);
			byte[] data = null;
			switch (info.VL)
			{
			case ImGearCompressions.Uncompressed:
				data = stream.PC((int)(stream.QB - info.Offset));
				break;
			case ImGearCompressions.Deflate:
			{
				PWB decoder = new PWB(8, false);
				// Inflated size is pixels times channels, scaled by raster element width; 100x50
				// with 3 channels is 15000, and 30000 when the raster holds shorts.
				uint expectedSize = (uint)(info.Width * info.Height * (info.ColorSpace.ColorChannelCount + info.ColorSpace.AlphaChannelCount));
				if (page.DIB.GetRaster(0).Content is short[])
				{
					expectedSize *= 2;
				}
				if (page.DIB.GetRaster(0).Content is int[])
				{
					expectedSize *= 4;
				}
				data = decoder.Q(stream, expectedSize);
				break;
			}
			case ImGearCompressions.Group3_1D:
			case ImGearCompressions.Group3_2D:
			case ImGearCompressions.Group4:
			{
				// Fax decoders write rows straight into page.DIB, so this branch returns and skips
				// the unpacking below.
				MVB faxDecoder = new MVB(info.FillOrder == ImGearFillOrder.MsbToLsb, false);
				switch (info.VL)
				{
				case ImGearCompressions.Group3_1D:
					faxDecoder.L(stream, 0, page.DIB, info.Height, 0, false, false, false);
					break;
				case ImGearCompressions.Group4:
					faxDecoder.P(stream, 0, page.DIB, info.Height, 0);
					break;
				case ImGearCompressions.Group3_2D:
					faxDecoder.M(stream, 0, page.DIB, info.Height, 0);
					break;
				}
				return;
			}
			default:
				ImGearException.ThrowError(ImGearErrorCodes.Internal, JBC.B(9842));
				break;
			}
			System.Array content = page.DIB.GetRaster(0).Content;
			// Must be set before any ReadBits call in the packed path below.
			isMsbToLsb = info.FillOrder == ImGearFillOrder.MsbToLsb;
			if (info.BitsPerChannel == 1)
			{
				OV dib = (OV)page.DIB;
				int[] lineBuffer = JY.O(dib.Width);
				// Every data byte is inverted before rows are converted.
				for (int i = 0; i < data.Length; i++)
				{
					data[i] ^= byte.MaxValue;
				}
				for (int row = 0; row < info.Height; row++)
				{
					// Starts from the width in bits (one bit per pixel), pads to the alignment and
					// divides by 8; width 100 with DoubleWord gives 128 bits, so 16 bytes, and
					// with no alignment gives 12.
					int rowBytes = info.Width;
					if (info.Alignment == ImGearRawAlignment.DoubleWord)
					{
						if (rowBytes % 32 != 0)
						{
							rowBytes += 32 - rowBytes % 32;
						}
					}
					else if (info.Alignment == ImGearRawAlignment.Word)
					{
						if (rowBytes % 16 != 0)
						{
							rowBytes += 16 - rowBytes % 16;
						}
					}
					else if (info.Alignment == ImGearRawAlignment.Byte && rowBytes % 8 != 0)
					{
						rowBytes += 8 - rowBytes % 8;
					}
					rowBytes /= 8;
					JY.R(data, row * rowBytes, lineBuffer, dib.Width);
					dib.F[row] = JY.P(lineBuffer);
				}
				return;
			}
			if (info.IsRasterPacked)
			{
				ResetBitPosition();
				int samplesPerRow = info.Width * (info.ColorSpace.ColorChannelCount + info.ColorSpace.AlphaChannelCount);
				int rowBytes = GetAlignedRowBytes(samplesPerRow, info.BitsPerChannel, info.Alignment);
				for (int row = 0; row < page.DIB.Height; row++)
				{
					// Jumping to the row start skips any padding bits left at the end of the
					// previous row.
					bitPosition = row * rowBytes * 8;
					content = page.DIB.GetRaster(row).Content;
					int offset = page.DIB.GetRaster(row).Offset;
					// Rows that would overrun the raster or the data buffer are skipped and keep
					// their initial contents.
					if (offset + samplesPerRow > content.Length || bitPosition / 8 + rowBytes > data.Length)
					{
						continue;
					}
					if (content is byte[])
					{
						for (int i = 0; i < samplesPerRow; i++)
						{
							((byte[])content)[offset + i] = (byte)ReadBits(data, info.BitsPerChannel);
						}
					}
					else if (content is short[])
					{
						for (int i = 0; i < samplesPerRow; i++)
						{
							((short[])content)[offset + i] = (short)ReadBits(data, info.BitsPerChannel);
						}
					}
					else if (content is int[])
					{
						for (int i = 0; i < samplesPerRow; i++)
						{
							((int[])content)[offset + i] = (int)ReadBits(data, info.BitsPerChannel);
						}
					}
				}
				return;
			}
			if (content is byte[] || content is short[])
			{
				// Bytes per source row, doubled for 16-bit samples, then padded to 2 or 4 bytes;
				// width 5 gray 16-bit gives 10 bytes, padded to 12 under DoubleWord.
				int stride = info.Width * (info.ColorSpace.ColorChannelCount + info.ColorSpace.AlphaChannelCount);
				if (content is short[])
				{
					stride *= 2;
				}
				if (info.Alignment == ImGearRawAlignment.Word && stride % 2 != 0)
				{
					stride++;
				}
				if (info.Alignment == ImGearRawAlignment.DoubleWord && stride % 4 != 0)
				{
					stride += 4 - stride % 4;
				}
				for (int row = 0; row < page.DIB.Height; row++)
				{
					content = page.DIB.GetRaster(row).Content;
					int source = stride * row;
					int target = page.DIB.GetRaster(row).Offset;
					int samplesPerRow = (info.ColorSpace.ColorChannelCount + info.ColorSpace.AlphaChannelCount) * page.DIB.Width;
					if (target + samplesPerRow > content.Length || source + samplesPerRow * (content is short[] ? 2 : 1) > data.Length)
					{
						continue;
					}
					if (content is short[])
					{
						for (int i = 0; i < samplesPerRow; i++)
						{
							((short[])content)[target++] = (short)(ushort)(data[source + i * 2] * 256 + data[source + i * 2 + 1]);
						}
						continue;
					}
					for (int i = 0; i < samplesPerRow; i++)
					{
						((byte[])content)[target++] = data[source++];
					}
				}
			}
			else
			{
				if (!(content is int[]))
				{
					return;
				}
				// Fills only the raster-0 array fetched earlier, starting at index 0, with as many
				// big-endian 4-byte values as both the data and the array can hold.
				int count = ((data.Length / 4 > content.Length) ? content.Length : (data.Length / 4));
				for (int i = 0; i < count; i++)
				{
					((int[])content)[i] = data[i * 4] * 256 * 65536 + data[i * 4 + 1] * 65536 + data[i * 4 + 2] * 256 + data[i * 4 + 3];
				}
			}
		}

		/// <summary>
		/// Each channel gets the same depth, BitsPerChannel, and the count of channels is colour
		/// plus alpha channels.
		/// </summary>
		public override ImGearRasterPage NO(II imageInfo)
		{
			RawImageInfo info = imageInfo as RawImageInfo;
			if (info == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupported, JBC.B(9733));
			}
			int[] channelDepths = new int[info.ColorSpace.ColorChannelCount + info.ColorSpace.AlphaChannelCount];
			for (int i = 0; i < channelDepths.Length; i++)
			{
				channelDepths[i] = info.BitsPerChannel;
			}
			return new ImGearRasterPage(info.Width, info.Height, info.ColorSpace, channelDepths, true);
		}

		/// <summary>
		/// Saving is not supported in this format, and ZO below returns null.
		/// </summary>
		public override void XO(ImGearRasterPage page, RL stream, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, DI metadata)
		{
			ImGearException.ThrowError(ImGearErrorCodes.NotSupported, JBC.B(9899));
		}

		public override OX ZO(ImGearRasterPage page, DI metadata, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool option)
		{
			return null;
		}

		/// <summary>
		/// The stream-only check never recognises raw data, since nothing in the bytes identifies
		/// it.
		/// </summary>
		public override bool CO(RL stream)
		{
			return false;
		}

		public override bool CO(RL stream, ref EI formatInfo, DI metadata, ImGearLoadOptions loadOptions)
		{
			// Recognition depends only on the options being ImGearRawLoadOptions with Format set
			// to Raw; the stream is not inspected.
			if (loadOptions != null && loadOptions.Format == ImGearFormats.Raw && loadOptions is ImGearRawLoadOptions)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Raw data is always treated as a single page.
		/// </summary>
		public override int PN(RL stream, DI metadata)
		{
			return 1;
		}

		public override DI IO()
		{
			return null;
		}
	}
}
