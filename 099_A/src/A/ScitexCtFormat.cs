/*
 * Reads and writes a CMYK raster format. GO tests bytes read from a stream, OO reads the header
 * fields into a PageInfo, RO builds an empty 8-bit-per-channel CMYK page of that size, and QO
 * fills the page's pixels from planar rows. Saving goes through BP: it takes a SaveState from MO,
 * gets a pixel transform via DP, then writes the header before the rows. Header fields are written
 * and read in the same order, with SB calls at 80, 1024 and 2048 between groups of fields. Pixel
 * bytes are stored as 255 minus their value in both directions, and each channel plane is padded
 * to an even width.
 */
using ImageGear.Core;
using ImageGear.Formats;
using System;
using System.Collections;
using System.IO;

namespace A
{
	internal class ScitexCtFormat : KY
	{
		public ScitexCtFormat()
		{
			this.Initialize();
		}

		/// <summary>
		/// Only AUTO and NONE yield a transform: a list holding one MX for 8-bit CMYK is passed to
		/// ACB.U with the page and options. Any other compression returns null, which BP turns into
		/// an error.
		/// </summary>
		public override FX DP(ImGearRasterPage page, CY state, ImGearCompressions compression, ImGearSaveOptions options, bool option)
		{
			ArrayList arrayList;
			FX transform;
			ImGearCompressions imGearCompression = compression;
			switch (imGearCompression)
			{
				case ImGearCompressions.AUTO:
				case ImGearCompressions.NONE:
				{
					arrayList = new ArrayList();
					arrayList.Add(new MX(ImGearColorSpaceIDs.CMYK, 8, 0, null));
					transform = ACB.U(page, arrayList, options, option);
					break;
				}
				default:
				{
					transform = null;
					break;
				}
			}
			return transform;
		}

		/// <summary>
		/// Sets the format ID and three strings looked up by number.
		/// </summary>
		private void Initialize()
		{
			this.A = ImGearFormats.SCI_CT;
			B = JMB.B(2113);
			C = JMB.B(2120);
			D = JMB.B(2167);
		}

		/// <summary>
		/// Returns true only when two conditions hold: the lowercased text built from the 80 bytes
		/// contains the JMB.B(2178) string, and the two bytes read after SB(80, EZ.A) are 67 then
		/// 84. It returns false at once when RB(80) fails.
		/// </summary>
		public override bool GO(FH stream)
		{
			bool flag;
			if (stream.RB(80))
			{
				stream.FC = XY.A;
				byte[] bytes = stream.PC(80);
				string text = KGB.J(bytes);
				text = text.ToLower();
				if (text.IndexOf(JMB.B(2178)) >= 0)
				{
					stream.SB(80, EZ.A);
					bytes = stream.PC(2);
					if (bytes[0] == 67)
					{
						if (bytes[1] == 84)
						{
							flag = true;
							return flag;
						}
					}
				}
			}
			flag = false;
			return flag;
		}

		public override ImGearRasterPage RO(HY info)
		{
			int[] bitsPerChannel = new int[] { 8, 8, 8, 8 };
			ImGearColorSpace imGearColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.CMYK);
			ScitexCtFormat.PageInfo pageInfo = (ScitexCtFormat.PageInfo)info;
			// Zero or negative sizes from the header are rejected before allocating. The four
			// 8-bit channels match the 4-byte pixel step QO writes with.
			if (pageInfo.Parameters.Width <= 0 || pageInfo.Parameters.Height <= 0)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_INVALID_IMAGE_SIZE);
			}
			ImGearRasterPage imGearRasterPage = new ImGearRasterPage(pageInfo.Parameters.Width, pageInfo.Parameters.Height, imGearColorSpace, bitsPerChannel, false);
			return imGearRasterPage;
		}

		public override int TN(FH stream, CY state)
		{
			// Returns 1 for every stream without reading from it.
			return 1;
		}

		private void WriteHeader(ImGearRasterPage page, FH stream, int pageIndex, ScitexCtFormat.SaveState state)
		{
			// Builds the header from the page, writes it in the order OO reads it, then keeps it
			// in the save state.
			ScitexCtFormat.PageInfo pageInfo = new ScitexCtFormat.PageInfo();
			if (stream is FH)
			{
				FH fileStream = stream;
				if (fileStream.OB is FileStream)
				{
					string path = ((FileStream)fileStream.OB).Name;
					// The name is the part of the path after the last match of the JMB.B(1175)
					// string. If there is no match, or the stream does not wrap a FileStream, Name
					// stays null and the fallback below applies.
					int index = path.LastIndexOf(JMB.B(1175));
					if (index >= 0)
					{
						pageInfo.Name = KGB.K(path.Remove(0, index + 1));
					}
				}
			}
			if (pageInfo.Name == null)
			{
				pageInfo.Name = KGB.K(JMB.B(2187));
			}
			pageInfo.FileType = KGB.JGB.A;
			pageInfo.Length = 0;
			pageInfo.Parameters.Units = 1;
			pageInfo.Parameters.ChannelCount = 4;
			// Mask 15 sets bits 0 to 3, so QO's loop selects all four channels. KGB.L is applied
			// here just as OO applies it after reading, so both sides see the same mask.
			pageInfo.Parameters.ChannelMask = KGB.L(15);
			pageInfo.Parameters.PhysicalHeight = 0;
			pageInfo.Parameters.PhysicalWidth = 0;
			pageInfo.Parameters.Height = page.DIB.Height;
			pageInfo.Parameters.Width = page.DIB.Width;
			pageInfo.Parameters.ScanDirection = 0;
			stream.FC = XY.A;
			stream.XB(pageInfo.Name);
			stream.SB(80, EZ.A);
			stream.XB((short)pageInfo.FileType);
			KGB.P(stream, pageInfo.Length);
			stream.SB(1024, EZ.A);
			stream.XB(pageInfo.Parameters.Units);
			stream.XB(pageInfo.Parameters.ChannelCount);
			stream.XB((short)pageInfo.Parameters.ChannelMask);
			KGB.N(stream, pageInfo.Parameters.PhysicalHeight);
			KGB.N(stream, pageInfo.Parameters.PhysicalWidth);
			KGB.P(stream, pageInfo.Parameters.Height);
			KGB.P(stream, pageInfo.Parameters.Width);
			stream.XB(pageInfo.Parameters.ScanDirection);
			// QO requires this same SB call to return 2048 before it reads any rows.
			stream.SB(2048, EZ.A);
			state.Header = pageInfo;
		}

		private void WriteImage(ImGearRasterPage page, FH stream, ScitexCtFormat.SaveState state, FX transform)
		{
			// Each row is written as four planes of paddedWidth bytes, one plane per channel, each
			// byte stored as 255 minus the source value. Example: width 5 pads to 6, so planes
			// start at 0, 6, 12 and 18 in a 24-byte row, and a source value of 200 is written as
			// 55.
			int paddedWidth;
			int yellowOffset;
			int row;
			int width = page.DIB.Width;
			int height = page.DIB.Height;
			paddedWidth = width;
			if (paddedWidth % 2 != 0)
			{
				paddedWidth++;
			}
			yellowOffset = paddedWidth + paddedWidth;
			int blackOffset = yellowOffset + paddedWidth;
			// The buffer is allocated once and reused. Pad bytes at the end of each plane are
			// never written, so they stay 0 in every row.
			byte[] rowBytes = new byte[paddedWidth * 4];
			for (row = 0; row < height; row++)
			{
				// The row arrives as bytes from Offset on, four per pixel. The inner loop reads
				// them interleaved and scatters them into the planes.
				ImGearArrayRef imGearArrayRef = transform.K(page.DIB, row, transform);
				byte[] content = (byte[])imGearArrayRef.Content;
				int offset = imGearArrayRef.Offset;
				for (int i = 0; i < width; i++)
				{
					rowBytes[i] = (byte)(255 - content[offset]);
					rowBytes[i + paddedWidth] = (byte)(255 - content[offset + 1]);
					rowBytes[i + yellowOffset] = (byte)(255 - content[offset + 2]);
					rowBytes[i + blackOffset] = (byte)(255 - content[offset + 3]);
					offset = offset + 4;
				}
				stream.XB(rowBytes);
			}
		}

		public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions options, CY state)
		{
			// State must come from MO, since it is cast to SaveState. AUTO is treated as NONE. A
			// null transform raises an error carrying the compression value before the header is
			// written. The using block disposes the transform after both header and image are
			// written.
			ScitexCtFormat.SaveState saveState = (ScitexCtFormat.SaveState)state;
			if (compression == ImGearCompressions.AUTO)
			{
				compression = ImGearCompressions.NONE;
			}
			using (FX transform = base.DP(page, state, compression, options))
			{
				if (transform == null)
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_TRANSFORM_INVALID_DIBS, JMB.B(448), 17, (int)compression);
				}
				this.WriteHeader(page, stream, pageIndex, saveState);
				this.WriteImage(page, stream, saveState, transform);
			}
		}

		public override CY MO()
		{
			ScitexCtFormat.SaveState saveState = new ScitexCtFormat.SaveState();
			return saveState;
		}

		public override HY OO(FH stream, int pageIndex, bool readMetadata, CY state)
		{
			// The name is not read; reading begins after SB(80, EZ.A). Name therefore stays null.
			// A metadata tree is always attached, but its ten leaves, tagged 4100 to 4109 in read
			// order, are added only when readMetadata is true.
			ScitexCtFormat.PageInfo pageInfo = new ScitexCtFormat.PageInfo();
			stream.SB(80, EZ.A);
			pageInfo.FileType = (KGB.JGB)stream.HC();
			pageInfo.Length = KGB.O(stream);
			stream.SB(1024, EZ.A);
			pageInfo.Parameters.Units = stream.UB();
			pageInfo.Parameters.ChannelCount = stream.UB();
			pageInfo.Parameters.ChannelMask = (ushort)stream.HC();
			// The mask passes through KGB.L after reading, mirroring the call WriteHeader makes
			// before writing.
			pageInfo.Parameters.ChannelMask = KGB.L(pageInfo.Parameters.ChannelMask);
			pageInfo.Parameters.PhysicalHeight = KGB.M(stream);
			pageInfo.Parameters.PhysicalWidth = KGB.M(stream);
			pageInfo.Parameters.Height = KGB.O(stream);
			pageInfo.Parameters.Width = KGB.O(stream);
			pageInfo.Parameters.ScanDirection = stream.UB();
			pageInfo.WL = new ImGearMetadataTree(ImGearMetadataFormats.IG_MDF_SCI_CT, 17);
			if (readMetadata)
			{
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4100, pageInfo.FileType, ImGearNativeDataTypes.LONG, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4101, pageInfo.Length, ImGearNativeDataTypes.LONG, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4102, pageInfo.Parameters.Units, ImGearNativeDataTypes.SHORT, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4103, pageInfo.Parameters.ChannelCount, ImGearNativeDataTypes.SHORT, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4104, pageInfo.Parameters.ChannelMask, ImGearNativeDataTypes.BYTE, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4105, pageInfo.Parameters.PhysicalHeight, ImGearNativeDataTypes.DOUBLE, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4106, pageInfo.Parameters.PhysicalWidth, ImGearNativeDataTypes.DOUBLE, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4107, pageInfo.Parameters.Height, ImGearNativeDataTypes.LONG, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4108, pageInfo.Parameters.Width, ImGearNativeDataTypes.LONG, false));
				pageInfo.WL.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.IG_MDF_SCI_CT, 4109, pageInfo.Parameters.ScanDirection, ImGearNativeDataTypes.SHORT, false));
			}
			return pageInfo;
		}

		public override void QO(ImGearRasterPage page, FH stream, HY info)
		{
			int index;
			int channel;
			int column;
			int source;
			ScitexCtFormat.PageInfo pageInfo = (ScitexCtFormat.PageInfo)info;
			int width = pageInfo.Parameters.Width;
			int paddedWidth = width;
			short bit = 1;
			int channelCount = 0;
			byte[] channels = new byte[4];
			byte[] buffer = null;
			byte[] content = null;
			// More than four channels would overrun the four-entry channels array.
			if (pageInfo.Parameters.ChannelCount > 4)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_UNSUPPORTED_BPP);
			}
			// int.MaxValue is rejected because rounding it up to even would overflow. Width and
			// height must also match the page RO built.
			if (width <= 0 || width == int.MaxValue || pageInfo.Parameters.Height <= 0 || width != page.DIB.Width || pageInfo.Parameters.Height != page.DIB.Height)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_INVALID_IMAGE_SIZE);
			}
			// Any return other than 2048 is treated as a bad size.
			int position = (int)stream.SB(2048, EZ.A);
			if (position != 2048)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_INVALID_IMAGE_SIZE);
			}
			if (paddedWidth % 2 != 0)
			{
				paddedWidth++;
			}
			// Records the index of each channel whose mask bit is set, in ascending order.
			// Example: ChannelCount 4 with mask 0b1011 gives channels {0, 1, 3} and channelCount
			// 3, so pixel byte 2 is never written.
			for (index = 0; index < pageInfo.Parameters.ChannelCount; index++)
			{
				if ((bit & pageInfo.Parameters.ChannelMask) != 0)
				{
					channels[channelCount] = (byte)index;
					channelCount++;
				}
				bit = (short)(bit << 1);
			}
			// The product is computed in long so it cannot wrap before rowLength is set.
			if ((long)channelCount * paddedWidth > int.MaxValue)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_INVALID_IMAGE_SIZE);
			}
			int rowLength = channelCount * paddedWidth;
			// Each DIB row is rounded up to a multiple of 32 bits. Example: width 5 at bit depth
			// 24 is 120 bits, rounded to 128, giving 16 bytes. At depth 32 it is 160 bits, giving
			// 20 bytes.
			int stride = (page.DIB.Width * page.DIB.BitDepth + 31 & -32) >> 3;
			// Four bytes per pixel in the content, as RO's four 8-bit channels give.
			int pixelSize = 4;
			ImGearArrayRef image = page.DIB.GetImage();
			content = (byte[])image.Content;
			int rowOffset = 0;
			// When ScanDirection has bit value 1, filling starts at the last row and steps upward
			// by stride; otherwise rows fill top-down.
			if ((pageInfo.Parameters.ScanDirection & 1) != 0)
			{
				rowOffset = rowOffset + stride * (pageInfo.Parameters.Height - 1);
			}
			index = 0;
			while (index < pageInfo.Parameters.Height)
			{
				buffer = stream.PC(rowLength);
				// A null or short read means the data ended mid-image.
				if (buffer == null || (int)buffer.Length != rowLength)
				{
					ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_UNEXPECTED_E_O_F);
				}
				int target = rowOffset;
				column = 0;
				while (column < width)
				{
					// Bit value 2 mirrors each row horizontally: with width 5, column 0 reads
					// source 4.
					if ((pageInfo.Parameters.ScanDirection & 2) != 0)
					{
						source = width - 1 - column;
					}
					else
					{
						source = column;
					}
					channel = 0;
					// Each selected channel sits one plane of paddedWidth bytes further on, and
					// plane k goes to pixel byte channels[k], inverted back with 255 minus.
					// Example: width 5 with mask {0,1,3} puts column 0's third plane byte, at
					// source 12, into pixel byte 3.
					while (channel < channelCount)
					{
						content[target + channels[channel]] = (byte)(255 - buffer[source]);
						channel++;
						source = source + paddedWidth;
					}
					column++;
					target = target + pixelSize;
				}
				if ((pageInfo.Parameters.ScanDirection & 1) == 0)
				{
					rowOffset = rowOffset + stride;
				}
				else
				{
					rowOffset = rowOffset - stride;
				}
				index++;
			}
		}

		/// <summary>
		/// Holds one page's header. VL always reports no compression, and Name is filled only when
		/// saving.
		/// </summary>
		private class PageInfo : HY
		{
			public int Length;

			public ScitexCtFormat.PageInfo.ControlBlock Parameters;

			public KGB.JGB FileType;

			public byte[] Name;

			public PageInfo()
			{
			}

			public override ImGearCompressions VL
			{
				get
				{
					return ImGearCompressions.NONE;
				}
			}

			/// <summary>
			/// Field order matches the order OO reads and WriteHeader writes.
			/// </summary>
			public struct ControlBlock
			{
				public byte Units;

				public byte ChannelCount;

				public ushort ChannelMask;

				public double PhysicalHeight;

				public double PhysicalWidth;

				public int Height;

				public int Width;

				public byte ScanDirection;
			}
		}

		/// <summary>
		/// Carries the header WriteHeader built. MO creates it, and BP requires it.
		/// </summary>
		private class SaveState : CY
		{
			public ScitexCtFormat.PageInfo Header;

			public SaveState()
			{
			}
		}
	}
}
