using System;
using System.Collections;

using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
internal class IGB : KY
{
	// \brief Keyword of a size definition
	//
	private const string DefineKeyword = "#define";

	// \brief Name part of the width definition
	//
	private const string WidthKeyword = "width";

	// \brief Name part of the height definition
	//
	private const string HeightKeyword = "heigh";

	// \brief Storage keyword of the data array
	//
	private const string StaticKeyword = "static";

	// \brief Element type of an 8-bit data array
	//
	private const string CharKeyword = "char";

	// \brief Element type of a 16-bit data array
	//
	private const string ShortKeyword = "short";

	// \brief Sign keyword of the data array type
	//
	private const string UnsignedKeyword = "unsigned";

	// \brief Prefix of a hex value
	//
	private const string HexPrefix = "0x";

	// \brief Number of values in a line
	//
	private const int ValuesPerLine = 16;

	// \brief Newline character array
	//
	protected byte[] OB = new byte[] { 0x0D, 0x0A };

	// \brief Conversion digit table (hex digit to bit-reversed nibble)
	//
	protected int[] PB = new int[] {
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-2,-2,-3,-3,-2,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -2,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-2,-3,-3,-3,
         0, 8, 4, 12,2, 10,6, 14,1, 9,-3,-3,-3,-3,-3,-3,
        -3, 5, 13,3, 11,7, 15,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3, 5, 13,3, 11,7, 15,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-1,-3,-3,
        -3,-3,-2,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,
        -3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3,-3
	};

	public IGB()
	{
		this.InitGeneralProperties();
		this.InitAdditionalProperties();
	}

	// \brief Init additional properties of the format
	//
	private void InitAdditionalProperties()
	{
	}

	// \brief Init general properties of the format
	//
	private void InitGeneralProperties()
	{
        this.A = ImGearFormats.XBM;
		B = "IGB";
		C = "IGB";
		D = "image/x-igb";
		F = "3R";
	}

	// \brief Searches a stream for a string
    // 
    //  \param stream Stream to work for reading.
    //  \param text String to be found in the stream.
    //  \param limit When not 0, the number of characters the search may read
    //  \return returns true, if the string is found in the given length
    //
	public static bool MR(FH stream, string text, int limit)
	{
		bool found = false;
		byte[] buffer = new byte[text.Length];

		bool limited = (limit != 0);
		stream.VB(buffer, 1, buffer.Length - 1);
		if (limited) limit -= (buffer.Length - 1);
		string current;
		do
		{
			for(int i = 0; i < buffer.Length - 1; i++)
				buffer[i] = buffer[i + 1];
			buffer[buffer.Length - 1] = stream.UB();

			current = NQ.E(text.Length, buffer, 0);
			if (current.CompareTo(text) == 0)
			{
				found = true;
			}
			if (limited)
			{
				limit--;
				if (limit == 0)
					break;
			}
			if (found)
				break;
		}
		while (stream.PB < stream.QB - 1);

		if (stream.PB == stream.QB - 1)
		{
			ImGearException.ThrowError(ImGearErrorCodes.INVALIDDATA, "Wrong .igb format");
		}

		return found;
	}

	// \brief Creates the format's metadata
	//
	// \return returns the format's metadata
    //
	public override CY MO()
	{
		CY metadata = new HGB();
		return metadata;
	}

	//  \note This function is for internal use only and is not supported for external use.
    //
	public override int TN(FH stream, CY metadata)
	{
		return 1;
	}

	// \brief Converts a raster page to the 1-bit layout that can be saved
    // 
    //  \param page The raster page to convert.
    //  \param metadata The metadata for the raster page.
    //  \param compression The compression to use.
    //  \param options Additional save options.
    //  \return The converted page.
    //
	// \note This function is for internal use only and is not supported for external use.
    //
    public override FX DP(ImGearRasterPage page, CY metadata, ImGearCompressions compression, ImGearSaveOptions options, bool flag)
	{
        HGB pageMetadata = (HGB)metadata;

        ArrayList formats = new ArrayList();
        int index = formats.Add(new MX(ImGearColorSpaceIDs.I, 1, 0, null));
        FX converted = ACB.U(page, formats, options, flag);
		return converted;
	}

	// Writes the given string to the file
	private void WriteString(FH stream, string text)
	{
		byte[] bytes = NQ.A(text);
		stream.XB(bytes);
	}

	private void WriteHeader(ImGearRasterPage page, FH stream)
	{
		// #define w_width image width
		string str = "#define\tw_width\t";
		WriteString(stream, str);
		byte[] bytes = NQ.D(page.DIB.Width);
		stream.XB(bytes);
		stream.XB(OB);

		// #define w_height image height
		string str2 = "#define\tw_height\t";
		WriteString(stream, str2);
		bytes = NQ.D(page.DIB.Height);
		stream.XB(bytes);
		stream.XB(OB);

		string str3 = "static char w_bits[] = {";
		WriteString(stream, str3);
		stream.XB(OB);
	}

	// Writes a byte with reversed bit order as two hex characters
	private void WriteHexByte(FH stream, byte value)
	{
		int bitDepth = 8;		
		int i;
		byte b = 0xFF;
		for (i = 0; i < bitDepth; i++)
		{
			if ( (value & (1 << i) ) == 0 )
			{
				b = (byte)(b ^ (1 << (bitDepth - i - 1)));
			}
		}

		/* write out as two chars (1 byte) */
		byte c = (byte)((b & 0xf0) >> 4);
		if (c < 10)
			c = (byte)(0x30 + c);
		else
			c = (byte)(0x61 + (c - 10));
		b = (byte)(b & 0x0f);
		if (b < 10)
			b = (byte)(0x30 + b);
		else
			b = (byte)(0x61 + (b - 10));
		stream.XB(c);
		stream.XB(b);
	}

	// Writes one value of the data array
	private void WriteValue(FH stream, byte value)
	{
		WriteString(stream, "0x");
		WriteHexByte(stream, value);
		WriteString(stream, ",");
	}

	// Writes the values of one row
	// note the ref on the value counter
	// we need this when a line of values is full
	private void WriteValues(FH stream, byte[] values, int count, ref int lineCounter)
	{
		int i = 0;
		for (; i < count; i++)
		{
			if (lineCounter == 0)
			{
				stream.XB((byte)0x20); /* start each line with a space */
			}
			WriteValue(stream, values[i]);
			lineCounter = lineCounter + 1;
			if (lineCounter == ValuesPerLine)
			{
				lineCounter = 0;
				stream.XB(OB);
			}
		}
	}

	// Calculates the dimensions of the image and outputs the data
	private void WriteImageData(ImGearRasterPage page, FH stream, IGB.HGB metadata, FX converted, IGB.GGB info)
	{
		var lut = converted.B.B;
		
		int bytesPerRow = (page.DIB.Width % 8 == 0) ? (int)(page.DIB.Width / 8) : (int)(page.DIB.Width / 8 + 1);
		int scanlineSize = GetScanlineSize(page.DIB.Width, 1);
		byte[] scanline = new byte[scanlineSize];
		int row;
		int lineCounter = 0;
		ImGearArrayRef rowData;
        byte[] outputData;

		for (row = 0; row < page.DIB.Height; row++)
		{
			rowData = converted.K(
				page.DIB, row, converted);
            WN.S( (int[])rowData.Content, scanline, rowData.Offset, scanlineSize);
            outputData = scanline; 
			WriteValues(stream, outputData, bytesPerRow, ref lineCounter);
		}
	}

	// \brief Saves a raster page to the file
    // 
    //  \param page The page to save.
    //  \param stream The opened file to write to.
    //  \param frame The frame number for the image page.
    //  \param compression Options for compression.
    //  \param savingMode The saving mode.
    //  \param options Additional save options.
    //  \param metadata The format's metadata.
    //
	//  \note This function is for internal use only and is not supported for external use.
    //
    public override void BP(ImGearRasterPage page, FH stream, int frame, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions options, CY metadata)
	{
		ImGearDIB dib = page.DIB;
		HGB pageMetadata = (HGB)metadata;

		using (FX converted = base.DP(page, metadata, compression, options))
		{
			if (converted == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.CAN_NOT_SAVE, JMB.B(448),
							(int)ImGearFormats.XBM, (int)compression);
			}
			GGB info = new GGB();

			WriteHeader(page, stream);
			WriteImageData(page, stream, pageMetadata, converted, info);

			int valueCount = ((dib.Width % 8 == 0) ? dib.Width / 8 : dib.Width / 8 + 1) * dib.Height;
			long position = stream.SB((valueCount % ValuesPerLine == 0) ? -3 : -1, EZ.B);
			WriteString(stream, "};");
			stream.XB(OB);
		}
	}

	// \brief Creates the ImageGear page for the image.
    // 
    //  \param info Information about the image.
    //  \return The page of the image.
    //
	//  \note This function is for internal use only and is not supported for external use.
    //
    public override ImGearRasterPage RO(HY info)
	{
		GGB imageInfo = (GGB)info;
		ImGearRasterPage page = null;
		int[] bitDepths = new int[] { 1 };

        page = new ImGearRasterPage((int)imageInfo.K, (int)imageInfo.L, new ImGearColorSpace(ImGearColorSpaceIDs.I), bitDepths, false);

		page.DIB.ImageResolution = imageInfo.KB;
        page.Metadata.Child = (ImGearMetadataNode)imageInfo.WL;
		return page;
	}

	// \brief Checks if the file is of this format
    // 
    //  \param stream Input file to check
    //  \return Returns true, if the file starts with a width definition
    //
	//  \note This function is for internal use only and is not supported for external use.
    //
    public override bool GO(FH stream)
	{
        bool found = false;

		// text to find
		// #define\t
		int i;

		// text to find
		// _width
		// we will read in 50 chars to find "#define\t...bits_width"
		int n = 50;

        byte[] t = new byte[n];
        BN.O(t, (byte)0);

		if (stream.QB > n)
		{
			stream.VB(t, 0, t.Length);
            if (t[0] == (byte)'#' && t[1] == (byte)'d' && t[2] == (byte)'e' && t[3] == (byte)'f' &&
				t[4] == (byte)'i' && t[5] == (byte)'n' && t[6] == (byte)'e')
            {
                if (t[7] == (byte)' ' || t[7] == (byte)'\t')
                {
					i = 7;
                    while (i < t.Length && (t[i] == (byte)' ' || t[i] == (byte)'\t'))
						i++;
                    while (i < t.Length && 
                        (t[i] != (byte)' ' && t[i] != (byte)'\t'))
						i++;

                    if (t[i - 7] != (byte)' ' && t[i - 7] != (byte)'\t' &&
                        t[i - 6] == (byte)'_' && t[i - 5] == (byte)'w' && t[i - 4] == (byte)'i' && t[i - 3] == (byte)'d' &&
						t[i - 2] == (byte)'t' && t[i - 1] == (byte)'h')
					{
                        found = true;
                    }
                }
            }
        }
		return found;
	}

	// \brief Reads the image information from a file.
    // 
    //  \param stream Stream to work for reading.
    //  \param frame The frame's number of an image.
    //	\param createMetadata Indicates if the tags for metadata should be created.
    //  \param metadata The format's metadata.
    //  \return The image information.
    //
	//  \note This function is for internal use only and is not supported for external use.
    //
    public override HY OO(FH stream, int frame, bool createMetadata, CY metadata)
	{
		GGB info = new GGB();
		info.BM(stream);
		if (createMetadata)
		{
            info.WL = new ImGearMetadataTree(ImGearMetadataFormats.XBM, (int)ImGearMetadataFormats.XBM);
		}
		return info;
	}


	// each scanline is padded to four-byte boundaries (int)
	private static int GetScanlineSize(int width, int bitDepth)
	{
		return ((width * bitDepth + 31) & ~31) >> 3;
	}

	// read two hex digits and convert them to one byte
	private byte ReadHexByte(FH stream)
	{
		byte retVal = 0;

		byte first = stream.UB();
		byte second = stream.UB();
		byte low = (byte)PB[(int)first];
		byte high = (byte)PB[(int)second];
		if (low < ValuesPerLine && high < ValuesPerLine)
		{
			retVal = (byte)((high << 4) | low);
		}
		else if (low < ValuesPerLine)
		{
			retVal = (byte)(low << 4);
		}
		return retVal;
	}
		
	// reads the values of one row of image data
	private void ReadScanline(FH stream, int count, GGB info, byte[] scanline)
	{
		int i = 0,
			j = 0;
		for (	; i < count; i++)
		{
            if (!MR(stream, "0x", 0))
            {
                break;
            }

			scanline[j++] = ReadHexByte(stream);
			if (info.JB == FGB.B)
			{
				scanline[j++] = ReadHexByte(stream); // 2 bytes per number
				i++;
			}
		}
	}

	// Reads the image data into the page
	public override void QO(ImGearRasterPage page, FH stream, HY info)
	{
		GGB imageInfo = (GGB)info;
		WY dib = (WY)page.DIB;
		int bytesPerRow = (dib.Width % 8 == 0) ? (int)(dib.Width / 8) : (int)(dib.Width / 8 + 1);
		int scanlineSize = GetScanlineSize(dib.Width, 1);
        byte[] scanline = new byte[scanlineSize];
		int[] pixels = WN.O(dib.Width);

		try
		{
			for (int row = 0; row < dib.Height; row++)
			{
				ReadScanline(stream, bytesPerRow, imageInfo, scanline);
				WN.R(scanline, 0, pixels, dib.Width);
				dib.F[row] = WN.P(pixels);
			}
		}
		catch (System.IO.EndOfStreamException)
		{
			ImGearWarning.D(ImGearErrorCodes.IG_ERROR_UNEXPECTED_E_O_F, "Premature end of file reading.");
		}
		finally
		{
			long position = stream.SB(0, EZ.A);
		}
	}

	public class GGB : HY
	{
		public int K;
		public int L;
		public FGB JB;
        public ImGearResolution KB;

		public GGB() : base()
		{
			// Default resolution
            KB = new ImGearResolution();
            KB.Units = ImGearResolutionUnits.INCHES;
            KB.XNumerator = KB.YNumerator = 300;
            KB.XDenominator = KB.YDenominator = 1;
		}
		private int ReadNumber(FH stream)
		{
			int number = 0;
            byte b;

			// get digit
			do
			{
				b = stream.UB();
				if (b >= 48 && b <= 57)
				{
					break;
				}
			}
			while (stream.PB < stream.QB - 1);

			number = b - 48;

			//atoi
			do
			{
				b = stream.UB();
				if (b >= 48 && b <= 57)
				{
					number = number * 10 + (b - 48);
				}
                if (b < 48 || b > 57)
                {
                    break;
                }
			}
			while (stream.PB < stream.QB - 1);

			return number;
		}

		private int ReadDefine(FH stream, string name)
		{
			int i = 0;
			if (IGB.MR(stream, name, 0) == true)
			{
				i = this.ReadNumber(stream);
			}
			return i;
		}

		public void BM(FH stream)
		{
            K = this.ReadDefine(stream, "_width");
            L = this.ReadDefine(stream, "_height");

			if (L == 0 || K == 0)
			{
				ImGearException.ThrowError(ImGearErrorCodes.INVALIDDATA, "Image size not found in .igb file.");
			}

			//not used
			IGB.MR(stream, "_bits[]", 0);

			long dataStart = stream.PB;
			if (IGB.MR(stream, "{ 0x", "{ 0x".Length + 5))
			{
				dataStart = stream.PB;
			}
			long position = stream.SB(dataStart, EZ.A);

			//not sure how to calculate this but it seems 
			//the only way to tell
			if (IGB.MR(stream, "{ 0x00, 0x42 }", "{ 0x00, 0x42 }".Length + 5))
			{
				JB = FGB.B;
			}
			else
			{
				long resetPosition = stream.SB(dataStart, EZ.A);
				if (IGB.MR(stream, "{ 0x00 }", "{ 0x00 }".Length + 5))
				{
					JB = FGB.C;
				}
			}
			stream.SB(dataStart, EZ.A);
			base.YL = new ImGearRGBQuad[2] { new ImGearRGBQuad(), new ImGearRGBQuad() };
            base.YL[0].Red = base.YL[0].Green = base.YL[0].Blue = 0xFF;
            base.YL[1].Red = base.YL[1].Green = base.YL[1].Blue = 0;
		}

		public override ImGearCompressions VL
		{
			get
			{
				return ImGearCompressions.NONE;
			}
		}
	}

	public class HGB : CY
	{
		public HGB()
			:base()
		{ }
	}

	public enum FGB
	{
		A, //0x00 
		B, //0x00 0x42
		C, //0x00
	}


}
}
