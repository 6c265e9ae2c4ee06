namespace A
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Collections;
	using ImageGear.Core;
	using ImageGear.Formats;

	/// <summary>
	/// Handles packing and unpacking the common BMP formats.  Handles in-memory packs/unpacks only.
	/// </summary>
	internal class BmpPacker
	{
		public BmpPacker() {}
		public IntPtr Pack(ImGearRasterPage page)
		{
			if (page == null) throw new ArgumentNullException(QDB.B(44248));
			page = ImGearLicense.F((ImGearPage)page) as ImGearRasterPage;
			IntPtr ptr = IntPtr.Zero;			
			
			// Build the color space operations list
			ArrayList IL = new ArrayList();
			int i;
			i = IL.Add(new MX(ImGearColorSpaceIDs.I, 1, 0, null));
			i = IL.Add(new MX(ImGearColorSpaceIDs.I, 4, 0, null));
			i = IL.Add(new MX(ImGearColorSpaceIDs.I, 8, 0, null));
			i = IL.Add(new MX(ImGearColorSpaceIDs.RGB, 8, 0, null));
			// finding the closest to what we want
			ImGearSaveOptions SO = new ImGearSaveOptions();
			SO.ConversionMode = ImGearRasterConversionModes.ANY;
			FX PD = ACB.U(page, IL, SO, true);
			
			// Calc the number of bits per pixel in my color image
			int BPP = 0, BPPA = 0;
			for (i=0; i<PD.C.Length; i++)
				BPP += PD.C[i];

			// Map it into an appropriate BitCount value
			if (BPP < 16 && BPP >= 9)
			{
				BPP = 16;
				BPPA = 3;
			}

			// Calculate the rowsize  (4-byte alignment)
			int rowSize, pageSize;
			rowSize = (page.DIB.Width * BPP + 31 & ~31) >> 3;

			// Calculate the pagesize
			pageSize = rowSize * page.DIB.Height;

			// Create the palette
			ImGearRGBQuad[] pal = PD.B.B;

			// Calculate the palette size
			int palSize = 0;
			if (pal != null)
				palSize = pal.Length << 2;

			// Create the Bitmap header.  Be sure to specify the number of pixels per meter
			ImGearResolution res = (ImGearResolution)page.DIB.ImageResolution;
			res.ConvertUnits(ImGearResolutionUnits.METERS);
			int x = (res.Units != ImGearResolutionUnits.NO_ABS? (int)((double)res.XNumerator / ((double)res.XDenominator)+.5) : 0);
			int y = (res.Units != ImGearResolutionUnits.NO_ABS? (int)((double)res.YNumerator / ((double)res.YDenominator)+.5) : 0);

			TN.RN bmh;
			bmh = new TN.RN();
			bmh.A = 40;
			bmh.B = Convert.ToInt32(page.DIB.Width);
			bmh.C = Convert.ToInt32(page.DIB.Height);
			bmh.D = 1;
			bmh.E = Convert.ToUInt16(BPP);
			bmh.F = Convert.ToUInt32(BPPA);
			bmh.G = Convert.ToUInt32(pageSize);
			bmh.H = Convert.ToInt32(x);
			bmh.I = Convert.ToInt32(y);
			bmh.J = Convert.ToUInt32(0);
			bmh.K = Convert.ToUInt32(0);

			// Allocate enough space
			uint offset = bmh.A + (uint)palSize;
			int size = ((int)bmh.A + palSize + pageSize);
			
			// Allocate an enough space for header, palette and data.
			ptr = TN.M(size);

			IntPtr dataPos = TN.N(ptr);

			// Copy header into the buffer
			Marshal.StructureToPtr(bmh, dataPos, false);

			// Copy over the palette
			WritePalette(pal, dataPos, bmh);

			// Copy over the pagesize
			switch(BPP)
			{
				case 1:
					Pack1Bit(page.DIB as WY, PD, rowSize, dataPos, offset);
					break;
				case 4:
					Pack4Bit(page.DIB as SK, PD, rowSize, dataPos, offset);
					break;
				case 8:
					Pack8Bit(page.DIB as SK, PD, rowSize, dataPos, offset);
					break;
				case 24:
					Pack24Bit(page.DIB as SK, PD, rowSize, dataPos, offset);
					break;
				default:
					ImGearException.ThrowError(ImGearErrorCodes.INVALID_BITCOUNT_FOR_FORMAT, QDB.B(44257));
					break;
			}

			TN.O(ptr);
			return ptr;
		}
		public ImGearDIB Unpack(IntPtr hDib)
		{
			if (hDib == IntPtr.Zero) throw new ArgumentNullException(QDB.B(6621));

			IntPtr dataPos = TN.N(hDib);
			try
			{
			// Transmute the byte array into a BitmapInfoHeader
			TN.RN bmh = (TN.RN)Marshal.PtrToStructure(dataPos, typeof(TN.RN));

			// Get the palette
			uint cbPal = bmh.J << 2;
			ImGearRGBQuad[] pal = ReadPalette(dataPos, bmh);
			if ((pal != null) && (cbPal == 0))
				cbPal = (uint)(pal.Length << 2);

			// Load the pixels
			uint offset = bmh.A + cbPal;

			ImGearDIB dib = null;
			switch(bmh.E)
			{
				case 1:
					dib = Unpack1Bit(dataPos, bmh, offset);
					break;
				case 4:
					dib = Unpack4Bit(dataPos, bmh, offset);
					break;
				case 8:
					dib = Unpack8Bit(dataPos, bmh, offset);
					break;
				case 16:
					dib = Unpack16Bit(dataPos, bmh, offset);
					break;
				case 24:
					dib = Unpack24Bit(dataPos, bmh, offset);
					break;
				case 32:
					dib = Unpack32Bit(dataPos, bmh, offset);
					break;
				default:
					ImGearException.ThrowError(ImGearErrorCodes.INVALID_BITCOUNT_FOR_FORMAT, QDB.B(44257));
					break;
			}

			dib.ImageResolution = new ImGearResolution();
			dib.ImageResolution.Units = ImGearResolutionUnits.METERS;
			dib.ImageResolution.XNumerator = bmh.H;
			dib.ImageResolution.YNumerator = bmh.I;
			dib.ImageResolution.XDenominator = dib.ImageResolution.YDenominator = 1;

			dib.Palette = pal;

			return dib;
			}
			finally
			{
				TN.O(hDib);
			}
		}
		private ImGearRGBQuad[] ReadPalette(IntPtr HDib, TN.RN BMHeader)
		{
			int ncolor = (int)BMHeader.J;
			int numColors = EL.C(BMHeader.E);
			if ((numColors == 0) && (ncolor == 0))
				return null;

			if (numColors == 0)
				if (ncolor != 0)
					numColors = ncolor;

			if ((numColors != 0) && (ncolor == 0))
				ncolor = numColors;

			ImGearRGBQuad[] pal = new ImGearRGBQuad[numColors];
			if (pal != null)
			{
				// Now take the Pixel array and get it barebones.
				IntPtr firstColor = new IntPtr(HDib.ToInt64() + BMHeader.A);

				byte[] bytes = new byte[ncolor << 2];

				Marshal.Copy(firstColor, bytes, 0, bytes.Length);

				for (int i=0, j=0; (i<pal.Length)&&(j<bytes.Length); i++)
				{
					pal[i].Blue = bytes[j++];
					pal[i].Green = bytes[j++];
					pal[i].Red = bytes[j++];
					pal[i].Reserved = bytes[j++];
				}
			}
			return pal;
		}
		private ImGearDIB Unpack1Bit(IntPtr dataPos, TN.RN bmh, uint offset)
		{
			ImGearDIB dib = ImGearDIB.M(bmh.B, bmh.C, new ImGearColorSpace(ImGearColorSpaceIDs.I), new int[]{1},true);
			WY dib1 = dib as WY;
			int rowSize = (bmh.B * bmh.E + 31 & ~31) >> 3;
			byte[] bytes = new byte[rowSize];
			int[] ar = WN.O(dib1.Width);
			for (int y=0; y<dib1.Height; y++)
			{
				IntPtr scanLinePos = new IntPtr(dataPos.ToInt64() + offset + y * rowSize);
				Marshal.Copy(scanLinePos, bytes, 0, rowSize);
				WN.R(bytes, 0, ar, dib1.Width);
				dib1.F[dib1.Height - y - 1] = WN.P(ar);
			}
			return dib;
		}
		private ImGearDIB Unpack4Bit(IntPtr dataPos, TN.RN bmh, uint offset)
		{
			// Create the output ImGearDIB
			ImGearDIB dib = ImGearDIB.M(bmh.B, bmh.C, new ImGearColorSpace(ImGearColorSpaceIDs.I), new int[]{4},true);
			// Calculate the amount of padding needed for 4-byte alignment
			int rowSize = (bmh.B * bmh.E + 31 & ~31) >> 3;
			byte[] bytes = new byte[rowSize];
			for (int y=0; y<dib.Height; y++)
			{
				IntPtr scanLinePos = new IntPtr(dataPos.ToInt64() + offset + y * rowSize);
				ImGearArrayRef ra = (ImGearArrayRef)dib.GetRaster(dib.Height - y - 1);
				Marshal.Copy(scanLinePos, bytes, 0, rowSize);
				WN.EB(bytes, 0, (byte[])ra.Content, ra.Offset, dib.Width);
			}
			return dib;
		}
		private ImGearDIB Unpack8Bit(IntPtr dataPos, TN.RN bmh, uint offset)
		{
			// Create the output ImGearDIB
			ImGearDIB dib = ImGearDIB.M(bmh.B, bmh.C, new ImGearColorSpace(ImGearColorSpaceIDs.I), new int[]{8},true);
			// Calculate the amount of padding needed for 4-byte alignment
			int rowSize = (bmh.B * bmh.E + 31 & ~31) >> 3;
			for (int y=0; y<dib.Height; y++)
			{
				IntPtr scanLinePos = new IntPtr(dataPos.ToInt64() + offset + y * rowSize);
				ImGearArrayRef ra = (ImGearArrayRef)dib.GetRaster(dib.Height - y - 1);
				Marshal.Copy(scanLinePos, (byte[])ra.Content, ra.Offset, rowSize);
			}
			return dib;
		}
		private ImGearDIB Unpack24Bit(IntPtr dataPos, TN.RN bmh, uint offset)
		{
			// Create the output ImGearDIB
			ImGearDIB dib = ImGearDIB.M(bmh.B, bmh.C, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[]{8, 8, 8},true);
			// Calculate the amount of padding needed for 4-byte alignment
			int rowSize = (bmh.B * bmh.E + 31 & ~31) >> 3;
			for (int y=0; y<dib.Height; y++)
			{
				IntPtr scanLinePos = new IntPtr(dataPos.ToInt64() + offset + y * rowSize);
				ImGearArrayRef ra = (ImGearArrayRef)dib.GetRaster(dib.Height - y - 1);
				Marshal.Copy(scanLinePos, (byte[])ra.Content, ra.Offset, rowSize);
				// Just reverse the colors.
				WN.X((byte[])ra.Content, ra.Offset, dib.Width);
			}
			return dib;
		}
		private ImGearDIB Unpack16Bit(IntPtr dataPos, TN.RN bmh, uint offset)
		{
			// Create the output dib
			// Set default masks
			int[] masks = new int[]{0x7C00, 0x03E0, 0x001F};
			// Check for version 1.2/3 and custom masks
			if (bmh.F == 3)
			{
				IntPtr lDataPos = new IntPtr(dataPos.ToInt64() + offset);
				Marshal.Copy(lDataPos, masks, 0, 3);

				// Check for old version (1.2)
				if (bmh.A == 40)
					offset += 12;
				if ((masks[0] == 0) || (masks[1] == 0) || (masks[2] == 0))
					ImGearException.ThrowError(ImGearErrorCodes.INVALID_HEADER_FOR_FORMAT, QDB.B(44302));
				// In order to work, we have to have sequential color masks
				if (((masks[0] & masks[1]) != 0) || ((masks[0] & masks[2]) != 0) || ((masks[1] & masks[2]) != 0))
				{
					masks[0] = 0xF800;
					masks[1] = 0x07E0;
					masks[2] = 0x001F;
				}
			}
			
			int[] bits = new int[3];
			bits[0] = CountMaskBits(masks[0]);
			bits[1] = CountMaskBits(masks[1]);
			bits[2] = CountMaskBits(masks[2]);
			
			ImGearDIB dib = ImGearDIB.M(bmh.B, bmh.C, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), bits,true);

			// Calculate the amount of padding needed for 4-byte alignment
			int rowSize = (bmh.B * bmh.E + 31 & ~31) >> 3;
			short[] dette=new short[ dib.Width];
			for (int y=0; y<dib.Height; y++)
			{
				IntPtr scanLinePos = new IntPtr(dataPos.ToInt64() + offset + y * rowSize);
				ImGearArrayRef ra = (ImGearArrayRef)dib.GetRaster(dib.Height - y - 1);
				Marshal.Copy(scanLinePos, dette, 0, dib.Width);
				WN.GB(dette, ra.Content, ra.Offset, dib.Width,
					masks[0],
					masks[1],
					masks[2]);
			}
			return dib;
		}
		private ImGearDIB Unpack32Bit(IntPtr dataPos, TN.RN bmh, uint offset)
		{
			// Create the output ImGearDIB
			ImGearDIB dib = ImGearDIB.M(bmh.B, bmh.C, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[]{8, 8, 8},true);
			// Calculate the amount of padding needed for 4-byte alignment
			int rowSize = (bmh.B * bmh.E + 31 & ~31) >> 3;
			byte[] bytes = new byte[rowSize];
			for (int y=0; y<dib.Height; y++)
			{
				IntPtr scanLinePos = new IntPtr(dataPos.ToInt64() + offset + y * rowSize);
				ImGearArrayRef ra = (ImGearArrayRef)dib.GetRaster(dib.Height - y - 1);
				Marshal.Copy(scanLinePos, bytes, 0, rowSize);
				WN.Y(bytes, (byte[])ra.Content, ra.Offset, dib.Width);
			}
			return dib;
		}
		private int CountMaskBits(int mask)
		{
			if (mask != 0)
				while ((mask & 1) == 0)
					mask = (mask >> 1) & 0x7FFFFFFF;
			int P = 0;
			while (mask != 0)
			{
				P++;
				mask = (mask >> 1) & 0x7FFFFFFF;
			}
			return P;
		}
		private void WritePalette(ImGearRGBQuad[] Pal, IntPtr HDib, TN.RN BMHeader)
		{
			if (Pal == null)
				return;
			int palSize = Pal.Length << 2;

			// Pack the pallette into a byte array
			byte[] bytes = new byte[palSize];
			int i=0, j=0;
			for (; i<Pal.Length; i++)
			{
				bytes[j++] = Pal[i].Blue;
				bytes[j++] = Pal[i].Green;
				bytes[j++] = Pal[i].Red;
				bytes[j++] = Pal[i].Reserved;
			}
			
			// Copy the palette over (offset from start of header).
			IntPtr firstColor = new IntPtr(HDib.ToInt64() + BMHeader.A);

			Marshal.Copy(bytes, 0, firstColor, palSize);

		}
		private void Pack1Bit(WY WDib, FX PD, int rowSize, IntPtr hDib, uint offset)
		{
			// Create a storage byte array for each scanline
			byte[] bytes = new byte[rowSize];
			for (int y=0; y<WDib.Height; y++)
			{
				// Calculate the scanline
				// Get the Raster that we wish to pack
				ImGearArrayRef ra = (ImGearArrayRef)PD.K(WDib, WDib.Height - y - 1, PD);
				// Pack to 8 bit
				WN.S((int[])ra.Content, bytes, ra.Offset, rowSize);
				// Copy the scanline into the output
				IntPtr scanLinePos = new IntPtr(hDib.ToInt64() + offset + y * rowSize);
				Marshal.Copy(bytes, 0, scanLinePos, rowSize);
			}
		}
		private void Pack4Bit(SK Dib, FX PD, int rowSize, IntPtr hDib, uint offset)
		{
			// Create a storage byte array for each scanline
			byte[] bytes = new byte[rowSize];
			for (int y=0; y<Dib.Height; y++)
			{
				// Get the Raster that we wish to pack
				ImGearArrayRef ra = (ImGearArrayRef)PD.K(Dib, Dib.Height - y - 1, PD);
				// Pack to 8 bit
				WN.FB((byte[])ra.Content, ra.Offset, bytes, rowSize, Dib.Width);
				// Copy the scanline into the output
				IntPtr scanLinePos = new IntPtr(hDib.ToInt64() + offset + y * rowSize);
				Marshal.Copy(bytes, 0, scanLinePos, rowSize);
			}
		}
		private void Pack8Bit(SK Dib, FX PD, int rowSize, IntPtr hDib, uint offset)
		{
			// Get the Raster that we wish to pack
			for (int y=0; y<Dib.Height; y++)
			{
				// Get the raster that we wish to pack
				ImGearArrayRef ra = (ImGearArrayRef)PD.K(Dib, Dib.Height - y - 1, PD);
				// Copy the scanline into the output
				IntPtr scanLinePos = new IntPtr(hDib.ToInt64() + offset + y * rowSize);
				Marshal.Copy((byte[])ra.Content, ra.Offset, scanLinePos, rowSize);
			}
		}
		private void Pack24Bit(SK Dib, FX PD, int rowSize, IntPtr hDib, uint offset)
		{
			// Create a storage byte array for each scanline
			byte[] bytes = new byte[rowSize];
			for (int y=0; y<Dib.Height; y++)
			{
				// Get the Raster that we wish to pack
				ImGearArrayRef ra = (ImGearArrayRef)PD.K(Dib, Dib.Height - y - 1, PD);
				// Duplicate the byte array before converting it to 24bpp BGR.
				System.Array.Copy((byte[])ra.Content, ra.Offset, bytes, 0, rowSize);
				// Rearrange to BGR
				WN.X(bytes, 0, Dib.Width);
				// Copy the scanline into the output
				IntPtr scanLinePos = new IntPtr(hDib.ToInt64() + offset + y * rowSize);
				Marshal.Copy(bytes, 0, scanLinePos, rowSize);
			}
		}
	}
}
