/*
 * Reads and writes SGI raster images with one byte per channel, stored either plainly or
 * run-length encoded. GO tests for the 474 magic number. OO parses the 512-byte header into an
 * SgiHeader and can mirror its fields into a metadata tree; RO picks a color space from Dimension
 * and ZSize and builds the page. QO sets the palette, loads the RLE row tables into the header and
 * fills the page through the planar or interleaved row reader. To save, BP gets a converted image
 * and WriteHeader stores its header in SgiSaveState.Header, which WritePixels needs, so they run
 * in that order. File row 0 maps to page row height - 1 when reading and when writing.
 */
namespace A 
{
    using System;
    using System.Collections;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Security;
    using System.Security.Permissions;

    using ImageGear.Core;
    using ImageGear.Formats;

    /// <summary>
    /// Holds no fields of its own: per-save data lives in the SgiSaveState returned by MO, and
    /// per-file data lives in the SgiHeader returned by OO.
    /// </summary>
    class SgiFormat:KY
    {
        #region Helper Classes
        /// <summary>
        /// Holds the 512-byte header fields as OO parses them or WriteHeader builds them, plus the
        /// row tables that QO reads for RLE files. RO recomputes ExtraChannels from Dimension and
        /// ZSize; it is not read from the file.
        /// </summary>
        private class SgiHeader:HY
        {
           public ushort Magic; 
           public byte Storage; 
           public byte BytesPerChannel; 
           public ushort Dimension; 
           public ushort XSize; 
           public ushort YSize; 
           public ushort ZSize; 
           public uint PixMin; 
           public uint PixMax; 
           public byte[] Dummy; 
           public byte[] ImageName; 
           public uint ColorMap; 
           public byte[] Reserved; 
           public ushort ExtraChannels; 
           /// <summary>
           /// RowStarts and RowLengths are filled only by QO for RLE files. The entry for channel c
           /// and file row r sits at c*YSize + r, the same order in which WritePixels writes them.
           /// </summary>
           public UInt32[] RowStarts; 
           public UInt32[] RowLengths; 
            
            public SgiHeader(): base() {}
    
            #region public properties

            // Overriding
            public override ImGearCompressions VL
            {
                get 
                {
                    // Only Storage 1 is reported as RLE; every other value, including unknown
                    // ones, reports NONE.
                    if (Storage == 1)
                    	return ImGearCompressions.RLE; 
                    else
                    	return ImGearCompressions.NONE; 
                }
            }
            #endregion
        }
    
        /// <summary>
        /// Per-save state created by MO. DP sets UseRle and BP sets it again; WriteHeader fills
        /// Header for WritePixels to read.
        /// </summary>
        private class SgiSaveState: CY
        {
            public SgiHeader Header; 
            public bool UseRle; 
            
            public SgiSaveState(): base() {}
        }
        
        #endregion
        #region private fields
        #endregion
        #region construction, destruction and initialization
        public SgiFormat()
            :base()
        {
            InitializeFormatInfo();
            InitializeDefaults();
        }

        public override FX DP(
            ImGearRasterPage page, 
            CY saveState, 
            ImGearCompressions compression, 
            ImGearSaveOptions options, 
            bool convert)  
        {
        	
            // AUTO is treated as uncompressed, so a save without an explicit choice writes plain
            // rows.
            if (compression == ImGearCompressions.AUTO)
            {
            	compression = ImGearCompressions.NONE;
            }
        	
        	switch(compression)
            {
            	case ImGearCompressions.NONE:
            	case ImGearCompressions.RLE:
            		((SgiSaveState)saveState).UseRle = !(compression == ImGearCompressions.NONE);
            		
                    // The list names the four layouts offered for saving: gray, gray with alpha,
                    // RGB and RGBA. These are exactly the four that GetChannelLayout recognises
                    // for WriteHeader and WritePixels.
                    ArrayList ws = new ArrayList();
                    ws.Add(new MX(
                        ImGearColorSpaceIDs.Gy,
                        8,
                        0,
                        null));
                    ws.Add(new MX(
                        (ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha),
                        8,
                        0,
                        null));
                        
                    ws.Add(new MX(
                        ImGearColorSpaceIDs.RGB,
                        8,
                        0,
                        null));
                        
                    ws.Add(new MX(
                        ImGearColorSpaceIDs.RGBA,
                        8,
                        0,
                        null));

                    // The page, the layout list, the options and the convert flag go to ACB.U, and
                    // its result is returned as the image to write.
                    FX dib = ACB.U(
                        page,
                        ws,
                        options,
                        convert);
                        
                        return dib;
                // Any compression other than NONE, RLE or AUTO yields null.
                default:
            		break;
            }
            return null;
        }
        
        private void InitializeFormatInfo()
        {
            this.A = ImGearFormats.SGI;
            B = JMB.B(1112);
            C = JMB.B(1119);
            D = JMB.B(1164);
        }
        private void InitializeDefaults()
        {
        }
         
        #endregion
        #region public methods
        /// <summary>
        /// Returns true only when RB(2) succeeds and the short from HC equals 474, the SGI magic
        /// number. The SB(0, EZ.A) call runs whatever the outcome.
        /// </summary>
        public override bool GO(FH stream)
        {
        	bool ret = false;
			stream.FC = XY.B;
			
			if (stream.RB(2))
			{
		        short magic = stream.HC();
				if (magic == 474) /*kIrisMagic */
				{
					ret = true;
				}
			}
        	stream.SB(0,EZ.A);
			return ret;	       
        }
        
        /// <summary>
        /// Maps the header shape to a color space and changes the header as it goes. Dimension 1
        /// forces YSize and ZSize to 1 and uses gray with alpha. Dimension 2 gives gray, or gray
        /// with alpha when ZSize exceeds 1. Any other Dimension goes by ZSize: 2 gives gray with
        /// alpha, 3 gives RGB, more than 3 gives RGBA, and 0 or 1 gives RGB. For example, Dimension
        /// 3 with ZSize 4 gives RGBA, ExtraChannels 1 and depths {8, 8, 8, 8}.
        /// </summary>
        public override ImGearRasterPage RO(HY headerInfo)
        {
        	int i;
            ImGearRasterPage page = null;
            int[] b_arr;
			SgiHeader header = (SgiHeader)headerInfo;
			ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.NONE);
			
			// ExtraChannels is reset first, so only the branches that count channels beyond the
			// color space leave it nonzero.
			header.ExtraChannels = 0;
			switch(header.Dimension)
			{
				case 1:
					colorSpace = new ImGearColorSpace((ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha));
					header.YSize = 1;
					header.ZSize = 1;
					break;
				case 2:
					if (header.ZSize > 1)
					{
						header.ExtraChannels = (ushort)(header.ZSize - 1);
						colorSpace = new ImGearColorSpace((ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha));
					}
					else
					{
						colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Gy);
					}
					break;
				default:
					switch (header.ZSize)
					{
						case 2:
							header.ExtraChannels = (ushort)(header.ZSize - 1);
							colorSpace = new ImGearColorSpace((ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha));
							break;
                        case 3:
							colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
							break;
						default:
		                    if (header.ZSize > 3)
		                    {
		                        header.ExtraChannels = (ushort)(header.ZSize - 3);
		                        colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGBA);
		                    }
		                    else
		                    {
		                    	header.ExtraChannels = 0;
					            colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
					    	}
							break;
					}
					break;
			}
			// There is one depth entry of 8 for each channel in ZSize, so the array length follows
			// the file's channel count rather than the color space.
			b_arr = new int[header.ZSize];
			for (i = 0; i < header.ZSize; i++)
			{
				b_arr[i] = 8;
			}
			if (colorSpace.Value != ImGearColorSpaceIDs.NONE)
            {
                page = new ImGearRasterPage(
                    header.XSize,
                    header.YSize, 
                    colorSpace,
                    b_arr,
                    false);
                    	
                // Attaches the tree that OO stored in WL, which holds no leaves when loadMetadata
                // was false. ApplyMetadata reads this tree back when the page is saved.
                page.Metadata.Child = header.WL;
            }
            return page;
        }
        
        /// <summary>
        /// Returns the constant 1 for any stream and state.
        /// </summary>
        public override int TN(FH stream, CY state)
        {
            return 1;
        }
        
        /// <summary>
        /// Derives the channel count and the gray and alpha flags from the converted image's color
        /// space alone. Any color space other than the four listed leaves the count at 0 and both
        /// flags false.
        /// </summary>
        private static void GetChannelLayout(ImGearRasterPage page,FX dib,out int channelCount,out bool isGray,out bool hasAlpha)
        {
            isGray = false;
            hasAlpha = false;
            channelCount = 0;
            switch (dib.A.Value)
            {
                case ImGearColorSpaceIDs.Gy:
                    isGray = true;
                    hasAlpha = false;
                    channelCount = 1;
                    break;
                case (ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha):
                    isGray = true;
                    hasAlpha = true;
                    channelCount = 2;
                    break;
                case ImGearColorSpaceIDs.RGB:
                    isGray = false;
                    hasAlpha = false;
                    channelCount = 3;
                    break;
                case ImGearColorSpaceIDs.RGBA:
                    isGray = false;
                    hasAlpha = true;
                    channelCount = 4;
                    break;
            }
        }
        /// <summary>
        /// Copies values from the page's metadata back into the header being written. This happens
        /// only when the page's metadata child is a tree whose format and tag are both
        /// GRFormatsSGIMagic. Magic, Dimension, the sizes and ColorMap are never taken from it.
        /// WriteHeader then overrides Storage, and also ImageName when writing to a FileStream.
        /// </summary>
        private void ApplyMetadata(ImGearRasterPage page,SgiHeader header)
        {
            ImGearMetadataNode node;

            node = page.Metadata == null ? null : page.Metadata.Child;
            if (node != null && node is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                if(tree.Format == ImGearMetadataFormats.GRFormatsSGIMagic && tree.Tag == (int)ImGearMetadataFormats.GRFormatsSGIMagic)
                {
                    foreach (ImGearMetadataNode child in tree.Children)
                    {
                        if (child is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)child;
                            // This break leaves the whole foreach, so every leaf after the first
                            // one of another format is ignored as well; children that are not
                            // leaves are simply skipped.
                            if (leaf.Format != ImGearMetadataFormats.GRFormatsSGIMagic)
                                break;

                            switch ((ImGearSGITagIDs)leaf.Tag)
                            {
                                case ImGearSGITagIDs.kEItemImageStorage:
                                    header.Storage = (byte)leaf.Data;
                                    break;
                                case ImGearSGITagIDs.kEItemImageBPC:
                                    header.BytesPerChannel = (byte)leaf.Data;
                                    break;
                                case ImGearSGITagIDs.kEItemImagePixMin:
                                    header.PixMin = (uint)leaf.Data;
                                    break;
                                case ImGearSGITagIDs.kEItemImagePixMax:
                                    header.PixMax = (uint)leaf.Data;
                                    break;
                                case ImGearSGITagIDs.kEItemImageDummy:
                                    header.Dummy = (byte[])leaf.Data;
                                    break;
                                // The ImageData tag carries the 404 reserved bytes, matching how
                                // OO stores Reserved under that tag.
                                case ImGearSGITagIDs.kEItemImageImageData:
                                    header.Reserved = (byte[])leaf.Data;
                                    break;
                                case ImGearSGITagIDs.kEItemImageName:
                                    header.ImageName = (byte[])leaf.Data;
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the header from the converted image: one byte per channel, PixMin 0, PixMax 255,
        /// ColorMap 0, and Dimension 2 for a single channel or 3 otherwise. Metadata overrides come
        /// next, then Storage from UseRle. The widths written, 2+1+1+2+2+2+2+4+4+4+80+4+404, sum to
        /// 512, the header size that WritePixels assumes for its first RLE row start.
        /// </summary>
        private void WriteHeader(
            ImGearRasterPage page,
            FH stream,
            int pageIndex,
            SgiSaveState saveState,
            FX dib)
        {
            stream.FC = XY.B;
            int channelCount;
            bool isGray;
            bool hasAlpha;
            SgiHeader header = new SgiHeader();
            
            header.Magic = 474;
            header.BytesPerChannel = 1;
            header.XSize = (ushort)page.DIB.Width;
            header.YSize = (ushort)page.DIB.Height;
            GetChannelLayout(page,dib,out channelCount,out isGray,out hasAlpha);
            header.ZSize = (ushort)channelCount;
            if (header.ZSize == 1)
                header.Dimension = 2;
            else
                header.Dimension = 3;
            header.PixMin = 0;
            header.PixMax = 255;
            header.ColorMap = 0;
            // ApplyMetadata runs after the defaults so that stored values such as PixMin or
            // BytesPerChannel win. It runs before Storage is set, so the requested compression
            // always decides Storage.
            ApplyMetadata(page,header);
            if (saveState.UseRle)
                header.Storage = 1;
            else
                header.Storage = 0;

            // Only when the stream's OB is a FileStream does the name field come from the file
            // name. It takes the text after the last match of JMB.B(1175), or the whole name if
            // there is no match.
            FileStream fileStream = stream.OB as FileStream;
            if (fileStream != null)
            {
                    string filename = fileStream.Name;
                    int index = filename.LastIndexOf(JMB.B(1175));
                    if (index >= 0)
                        header.ImageName = KGB.K(filename.Remove(0, index + 1));
                    else
                        header.ImageName = KGB.K(filename);
            }

            // Fields go out in SGI header order. Dummy, ImageName and Reserved are passed to KFB.N
            // with their field lengths of 4, 80 and 404.
            stream.XB((short)header.Magic);
            stream.XB(header.Storage);
            stream.XB(header.BytesPerChannel);
            stream.XB((short)header.Dimension);
            stream.XB((short)header.XSize);
            stream.XB((short)header.YSize);
            stream.XB((short)header.ZSize);
            stream.XB((int)header.PixMin);
            stream.XB((int)header.PixMax);
            KFB.N(stream,header.Dummy,4);
            KFB.N(stream,header.ImageName,80);
            stream.XB((int)header.ColorMap);
            KFB.N(stream,header.Reserved,404);
            // Stored for WritePixels, which reads Storage and YSize from it.
            saveState.Header = header;
        }
        
        /// <summary>
        /// Encodes one channel row in SGI RLE. A count byte with the high bit set precedes that
        /// many literal bytes, and a count byte without it precedes one byte to repeat; counts are
        /// capped at 127. Only runs of three or more equal bytes become repeats. pos marks the
        /// first unwritten byte and count the bytes left from pos, so start and end are relative to
        /// pos. For example, 5 5 5 5 7 8 becomes 04 05 82 07 08.
        /// </summary>
        private static void WriteRleRow(
            FH stream,
            byte[] row)
        {
            int count = row.Length;
            int pos = 0;
            int end = 0;
            int start = 0;
            
            for (start = 0; start < count; start ++)
            {
            	// advance the end to match all available filler chars
            	for (end = start; end < count-1; end ++)
            	{
            		if (row[pos+end] != row[pos+end+1])
            			break;
            	}
            	// end becomes one past the last byte equal to row[pos+start], so end - start is
            	// the run length.
            	end ++;
            	// check if we got at least 3 matching color bytes
            	if ((end - start) > 2)
            	{
            		// flush all the unmatched bytes first
            		for (int i = start; i > 0; i -= 127)
            		{
            			// Longer stretches are split; for example, 300 literal bytes go out as
            			// chunks of 127, 127 and 46.
            			byte n = (byte)((i > 127) ? 127 : i);
						stream.XB((byte)(n | 0x80));
						for (int j = 0; j < n; j ++)
							stream.XB(row[pos ++]);
            		}
					// flush the next RLE run
					for (int i = (end - start); i > 0; i -= 127)
					{
						byte n = (byte)((i > 127) ? 127 : i);
						stream.XB(n);
						stream.XB(row[pos]);
						// Each repeat chunk advances pos by its count, so a 200-byte run of value
						// b becomes 7F b followed by 49 b.
						pos += n;
					}
					
					// adjust for the adjusted buffers
					count -= end;
					// After the loop increment, start becomes 0 and scanning restarts from the new
					// pos; count has already shrunk by end, the number of bytes just consumed.
					start = -1;
				}
			}
			// flush any remaining unmatching bytes
			for (int i = start; i > 0; i -= 127)
			{
				// When the scan ends, start equals the number of bytes left after the last run,
				// and all of them are written as literals.
				byte n = (byte)((i > 127) ? 127 : i);
				stream.XB((byte)(n | 0x80));
				for (int j = 0; j < n; j ++)
					stream.XB(row[pos ++]);
			}
		}
    
        /// <summary>
        /// Writes channel planes one after another, each holding the rows in file order. For RLE,
        /// room for both row tables is left first and the rows are encoded after it. The tables are
        /// filled in at tableStart at the end, all starts then all lengths, indexed channel*height
        /// + row as the readers expect. Uncompressed rows are instead placed at offsets computed
        /// from dataStart.
        /// </summary>
        private static void WritePixels(
            ImGearRasterPage page,
            FH stream,
            SgiSaveState saveState,
            FX dib)
        {
			int i;
            byte[] rowBuffer = null;
            SgiHeader header = saveState.Header;
            int width, height, channel, row;
            UInt32 startTableLength = 0;
            UInt32 lengthTableLength = 0;
            uint[] rowStarts = null;
            uint[] rowLengths = null;
            int channelCount;
            bool isGray, hasAlpha;
			GetChannelLayout(page,dib,out channelCount,out isGray,out hasAlpha);
            width = page.DIB.Width;
            height = page.DIB.Height;
			int tableStart = (int)stream.PB;
            rowBuffer = new byte[width];	
            if (header.Storage == 1)
            {
                // Example: 100 rows of RGB give 300 entries per table and 2400 bytes for both
                // tables, so the first row starts at 512 + 1200 + 1200 = 2912.
                startTableLength = (UInt32)(height * channelCount);
                lengthTableLength = (UInt32)(height * channelCount);
                rowStarts = new UInt32[startTableLength];
                rowLengths = new UInt32[lengthTableLength];
                /*
                * Skip the scanline tables for now; they are written at the end.
                */
                stream.SB((height * channelCount * 4 * 2), EZ.B);
            }
            int tableIndex = 0;
            // Both branches leave channelOffsets[c] = c, so channel c is taken from byte c of each
            // pixel, stepping dib.C.Length bytes per pixel.
            int[] channelOffsets = new int[channelCount];
            i = 0;
            if (isGray)
                channelOffsets[i++] = 0;
            for (; i < dib.C.Length; i ++)
                channelOffsets[i] = i;

            // The uncompressed branch measures every row position from dataStart.
            int dataStart = (int)stream.PB;
            // Loop over all the channels in the pixel
            for(channel = 0; channel < channelCount; channel ++)
			{
			// Loop over all the rows in the image
    			for(row = 0; row < height; row ++)
				{
					// Get the row from the image
					ImGearArrayRef raster = dib.K(page.DIB,height - row - 1,dib);
                    // The raster comes from image row height - row - 1, so file row 0 is the
                    // image's last row.
                    byte[] pixels = (byte[])raster.Content;
                    int offset = raster.Offset + channelOffsets[channel];
					for(i = 0; i < width;i ++)
					{
						rowBuffer[i] = pixels[offset];
						offset += dib.C.Length;
					}
					if (header.Storage == 1)
					{
					    dataStart = (int)stream.PB;
					    WriteRleRow( stream, rowBuffer);
                        // Starts are chained rather than measured. The first one follows the
                        // header and both tables, and each later one is the previous start plus
                        // its length; this holds because encoded rows are written back to back.
                        if (tableIndex == 0)
                            rowStarts[tableIndex] = 512u + startTableLength * 4u + lengthTableLength * 4u;
                        else
                            rowStarts[tableIndex] = (uint)(rowStarts[tableIndex - 1] + rowLengths[tableIndex - 1]);

                        // The length is the number of bytes WriteRleRow produced, taken as the
                        // difference in PB around the call.
                        rowLengths[tableIndex] = (uint)(stream.PB - dataStart);
                        dataStart = (int)stream.PB;
                        tableIndex ++;
                    }
                    else
                    {
                        // Plane channel begins width*YSize*channel bytes in, and row r begins
                        // width*r bytes into it. For width 10, 4 rows, channel 2 and row 1, that
                        // is 80 + 10 = 90 bytes past dataStart.
                        stream.SB((width * header.YSize * channel + width * row + dataStart), EZ.A);
                        stream.XB(rowBuffer);
                    }
                }
            }
			if (header.Storage == 1)
			{
			    // The tables are written last because the row lengths are known only after
			    // encoding.
			    stream.SB(tableStart, EZ.A);
                for (i = 0; i < startTableLength; i ++)
                    stream.XB((int)rowStarts[i]);
                for (i = 0; i < lengthTableLength; i++)
                    stream.XB((int)rowLengths[i]);
            }
        }

        /// <summary>
        /// Gets the converted image from base.DP and throws PARAMETER_HAS_INVALID_VALUE when it is
        /// null. UseRle is then set from whether the compression is exactly RLE, so AUTO and NONE
        /// both write plain rows. WriteHeader must come before WritePixels, which reads the header
        /// that WriteHeader leaves in the state. The converted image is disposed after both calls.
        /// </summary>
        public override void BP(
            ImGearRasterPage page,
            FH stream,
            int pageIndex,
            ImGearCompressions compression,
            ImGearSavingModes savingMode,
            ImGearSaveOptions options,
            CY saveState)
        {
            
            using (FX dib = base.DP(page, saveState, compression, options))
            {
                if (dib == null)
                {
                	ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE,
	                			JMB.B(448),
	                			(int)ImGearFormats.SGI, 
	                			(int)compression);
                }

                SgiSaveState state = (SgiSaveState)saveState; 
                if (compression == ImGearCompressions.RLE)
                {
                	state.UseRle = true;
                }
                else
                {
                	state.UseRle = false;
                }

                WriteHeader(page, stream, pageIndex, state, dib);
                WritePixels(page,stream,state,dib);
            }
        }
        
        /// <summary>
        /// Each call returns a fresh SgiSaveState with UseRle false and no Header until BP runs.
        /// </summary>
        public override CY MO()
        {
            SgiSaveState state = new SgiSaveState();
            return state; 
        }
        
        /// <summary>
        /// Reads the header fields in SGI order, then requires PB to be 512 and the magic to be
        /// 474; a ColorMap of 3 is refused. The metadata tree is created for any other ColorMap.
        /// Its leaves, one per header field, are added only when loadMetadata is true.
        /// </summary>
        public override HY OO(FH stream,int pageIndex, bool loadMetadata, CY state)
        {
            SgiHeader header = new SgiHeader();
			stream.FC = XY.B;
            header.Magic = (ushort)stream.HC();
            header.Storage = stream.UB();
            header.BytesPerChannel = stream.UB();
            header.Dimension = (ushort)stream.HC();
            header.XSize = (ushort)stream.HC();
            header.YSize = (ushort)stream.HC();
            header.ZSize = (ushort)stream.HC();
            header.PixMin = (uint)stream.JC();
            header.PixMax = (uint)stream.JC();
            header.Dummy = stream.PC(4);
            header.ImageName = stream.PC(80);
            header.ColorMap = (uint)stream.JC();
            header.Reserved = stream.PC(404);
            // 512 check
    		if ((stream.PB != 512))
			{
				// This check comes before the magic check, so a file failing both reports
				// INVALID_FILE_FORMAT rather than UNSUPPORTED_FILE_FORMAT.
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_FILE_FORMAT,
	                			JMB.B(1178),
	                			(int)stream.PB);
			}
            if (header.Magic != 474) /* kIrisMagic */
            {
                ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FILE_FORMAT,
	                			JMB.B(1227),
	                			(int)header.Magic);
            }
            // Only 3 is refused here. QO accepts just 0 and 1, so a ColorMap of 2 passes this
            // check and is rejected later in QO.
            if (header.ColorMap == 3)
            {
                ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FILE_FORMAT,
	                			JMB.B(1264),
	                			(int)header.ColorMap);
            }
            else
            {
	            // The tree's format and tag match what ApplyMetadata requires, so a page that is
	            // loaded and saved again carries these values into the new header.
	            header.WL = new ImGearMetadataTree(ImGearMetadataFormats.GRFormatsSGIMagic,(int)ImGearMetadataFormats.GRFormatsSGIMagic);
	            if (loadMetadata)
	            {
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemMagic,
		                header.Magic,
		                ImGearNativeDataTypes.SHORT,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageStorage,
		                header.Storage,
		                ImGearNativeDataTypes.BYTE,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageBPC,
		                header.BytesPerChannel,
		                ImGearNativeDataTypes.BYTE,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageDimension,
		                header.Dimension,
		                ImGearNativeDataTypes.SHORT,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageXSize,
		                header.XSize,
		                ImGearNativeDataTypes.SHORT,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageYSize,
		                header.YSize,
		                ImGearNativeDataTypes.SHORT,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageZSize,
		                header.ZSize,
		                ImGearNativeDataTypes.SHORT,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImagePixMin,
		                header.PixMin,
		                ImGearNativeDataTypes.LONG,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImagePixMax,
		                header.PixMax,
		                ImGearNativeDataTypes.LONG,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageDummy,
		                header.Dummy,
		                ImGearNativeDataTypes.FLOAT,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageName,
		                header.ImageName,
		                ImGearNativeDataTypes.FLOAT,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageColorMap,
		                header.ColorMap,
		                ImGearNativeDataTypes.LONG,
		                false));
		            header.WL.Children.Add(new ImGearMetadataLeaf(
		                ImGearMetadataFormats.GRFormatsSGIMagic,
		                (int)ImGearSGITagIDs.kEItemImageImageData,
		                header.Reserved,
		                ImGearNativeDataTypes.FLOAT,
		                false));
		        }
            }
            return header; 
        }

        /// <summary>
        /// Decodes one SGI RLE row, the inverse of WriteRleRow; for example, 04 05 82 07 08 unpacks
        /// to 5 5 5 5 7 8. It stops early and leaves the rest of unpacked untouched in several
        /// cases: a literal count of 0, a count larger than the bytes still wanted, packedLength
        /// running out, or fewer than two packed bytes left. Literal copies also stop at the end of
        /// packed.
        /// </summary>
        private static void UnpackRleRow(
            byte[] packed,
            byte[] unpacked,
            int packedLength, 
            int unpackedLength)
        {
            byte n;
            int i;
            int idx_in = 0;
            int idx_out = 0;
            int maxIdx_for_msA = packed.Length;

            if (packedLength > 0)
            {
                while (unpackedLength > 0 && packedLength > 0 && idx_in< maxIdx_for_msA - 1)
                {
                    n = (byte)(packed[idx_in] & 0x7f);
                    if ((packed[idx_in] & 0x80) != 0)
                    {
                        if (n == 0)
                        {
                            return;
                        }
                        if (unpackedLength < n)
                        {
                            return;
                        }
                        for (i = 0; i < n; i ++)
						{
							if (idx_in + i + 1 >= maxIdx_for_msA)
								break;
                            unpacked[idx_out + i] = packed[idx_in + i + 1];
                        }
                        idx_in += n + 1;
                        idx_out += n;
                        packedLength -= n + 1;
                        unpackedLength -= n;
                    }
                    else
                    {
                        if (unpackedLength < n)
                        {
                            return;
                        }
                        for (i = 0; i < n; i ++)
                        {
                            // A repeat reads only the single value byte after the count, so the
                            // input advances by 2 whatever n is.
                            unpacked[idx_out + i] = packed[idx_in + 1];
                        }
                        idx_in += 2;
                        idx_out+= n;
                        packedLength -= 2;
                        unpackedLength -= n;
                    }
                }
            }
        }
        /// <summary>
        /// Fills each page row with the file's channels one after another. Channel i's bytes go to
        /// raster.Offset, which then advances by width, so the channels sit in consecutive
        /// width-sized blocks. RLE rows are located through RowStarts and RowLengths. Plain rows
        /// come from planes of width*YSize bytes, tracked from rowStart.
        /// </summary>
        private static void ReadPlanarRows(
            ImGearRasterPage page,
            FH stream,
            HY headerInfo)
        {
        	int i;
            bool isRle;
            SgiHeader header = (SgiHeader)headerInfo;
            if (header.Storage == 1)
            {
                isRle = true; 
            }
            else
            {
                isRle = false;
            }
            int width = header.XSize;
            int height = header.YSize;
            byte[][] rows = new byte[header.ZSize][];
            byte[][] packedRows = new byte[header.ZSize][];
            if (isRle)
            {
                for (i=0; i < header.ZSize; i ++)
                {
                    // These buffers are reused for every row, and UnpackRleRow writes at most
                    // width bytes into them.
                    rows[i] = new byte[width * 2 + 1];
                }
            }
            for(int row = 0; row < height; row ++)
            {
                int rowStart;
                if (isRle)
                {
                    for (i = 0; i < header.ZSize; i ++)
                    {
                        // Index i*YSize + row picks channel i's entry for this row, the same
                        // channel-major order that WritePixels uses.
                        stream.SB(header.RowStarts[i*header.YSize+row],EZ.A);
                        packedRows[i] = stream.PC((int)header.RowLengths[i * header.YSize + row]);
                        UnpackRleRow( packedRows[i], rows[i], packedRows[i].Length, width);
                    }
                }
                else
                {
                    // rowStart is this row's offset in channel 0's plane; the final SB of the loop
                    // moves it on by width for the next row.
                    rowStart = (int)stream.PB;
                    for (i = 0; i < header.ZSize; i ++)
                    {
                        rows [i] = stream.PC(width);
                        // On to this row of the next channel; after the last channel, to the next row of the first.
                        stream.SB((i + 1 < header.ZSize) ? (rowStart + (i + 1) * width * header.YSize) : (rowStart + width), EZ.A);
                    }
                }
                ImGearArrayRef raster = page.DIB.GetRaster(height - row - 1);
                byte[] pixels = (byte[])raster.Content;
                for (i = 0; i < header.ZSize; i ++)
                {
                    // count is trimmed to what both the row and the remaining pixel buffer can
                    // hold, so a short row or buffer copies fewer bytes instead of throwing.
                    int count = Math.Min(Math.Min(width, rows[i].Length), pixels.Length - raster.Offset);
                    if (count > 0)
                        Array.Copy(rows[i], 0, pixels, raster.Offset, count);
                    raster.Offset += width;
                }
            }
        }
        /// <summary>
        /// Reads from the same sources as ReadPlanarRows, but interleaves the samples: channel i's
        /// pixel x goes to raster.Offset + i + x*ZSize. For example, with ZSize 3, channel 1 pixel
        /// 2 lands at Offset + 7. Plain files use one QFB per channel instead of computed offsets.
        /// </summary>
        private static void ReadInterleavedRows(
            ImGearRasterPage page,
            FH stream,
            HY headerInfo)
        {
        	int i;
        	int x;
            bool isRle;
            SgiHeader header = (SgiHeader)headerInfo;
            if (header.Storage == 1)
            {
                isRle = true;
            }
            else
            {
                isRle = false;
            }
            int width = header.XSize;
            int height = header.YSize;
            byte[][] rows = new byte[header.ZSize][];
            byte[][] packedRows = new byte[header.ZSize][];
            AGB.QFB[] channelReaders = null;
            if (isRle)
            {
                for (i = 0; i < header.ZSize; i ++)
                {
                    rows[i] = new byte[width * 2 + 1];
                }
            }
            else
            {
                // Reader i is created after i calls of SB(width*YSize, EZ.B), each one plane's
                // size; for 640 by 480 that is 307200 bytes.
                channelReaders = new AGB.QFB[header.ZSize];
                for (i = 0; i < header.ZSize; i ++)
                {
                    channelReaders[i] = new AGB.QFB(stream);
                    stream.SB((width * header.YSize), EZ.B);
                }
            }

            for(int row = 0; row < height; row ++)
            {
                if (isRle)
                {
                    for (i = 0; i < header.ZSize; i ++)
                    {
                        stream.SB(header.RowStarts[i*header.YSize+row],EZ.A);
                        packedRows[i] = stream.PC((int)header.RowLengths[i * header.YSize + row]);
                        UnpackRleRow( packedRows[i], rows[i], packedRows[i].Length, width);
                    }
                }
                else
                {
                    for (i = 0; i < header.ZSize; i ++ )
                    {
                        // rows[i] takes PC(width) from the reader's F, between its D and E calls.
                        channelReaders[i].D();
                        rows[i]=channelReaders[i].F.PC(width);
                        channelReaders[i].E();
                    }
                }
                ImGearArrayRef raster = page.DIB.GetRaster(height - row - 1);
                byte[] pixels = (byte[])raster.Content;
                for (i = 0; i < header.ZSize; i ++)
                {
                    int offset = raster.Offset + i;
                    byte[] source = rows[i];
                    int sourceIndex = 0;
                    // The loop stops at whichever ends first: the row width, the pixel buffer or
                    // the source row.
                    for (x = 0; x < header.XSize && offset < pixels.Length && sourceIndex < source.Length; x ++)
                    {
                        pixels[offset] = source[sourceIndex++];
                        offset += header.ZSize;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the palette, reads the RLE tables and then the pixels. It relies on the header from
        /// OO and on a page whose color space was chosen by RO.
        /// </summary>
        public override void QO(ImGearRasterPage page, FH stream, HY headerInfo)
        {
        	int i, j;
            ImGearRGBQuad[] palette = null;
            SgiHeader header = (SgiHeader)headerInfo;
            int startCount, lengthCount, tableIndex;
            switch (header.ColorMap)
            {
                case 0:
                    ImGearColorSpace colorSpace = page.DIB.ColorSpace;
                    // For ColorMap 0, a page whose color space value has 3 in its low byte gets a
                    // 256-entry ramp in which entry i has red, green and blue all equal to i. In
                    // every other case the palette stays null and is still assigned to the page.
                    if (((int)colorSpace.Value & 0xff) == 3)
                    {
                        palette = new ImGearRGBQuad[256];
                        for (i = 0; i < 256; i ++)
                        {
                            palette[i].Red = palette[i].Green = palette[i].Blue = (byte)i;
                        }
                    }
                    break;
                case 1:
                    break;
                default:
                    // ColorMap values other than 0 and 1 are rejected with INVALID_FILE_FORMAT.
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_FILE_FORMAT,
                                    JMB.B(1264),
                                    (int)header.ColorMap);
                    break;
            }
            page.DIB.Palette = palette;
            if (header.Storage == 1)
            {
                // Each table has YSize*ZSize entries, all starts first and then all lengths. They
                // are read with no SB call, so the stream must stand right after the 512-byte
                // header, where OO's check requires it to be.
                startCount = header.YSize * header.ZSize;
                lengthCount = header.YSize * header.ZSize;
                header.RowStarts = new uint[startCount];
                header.RowLengths = new uint[lengthCount];
                tableIndex = 0;
                for (i = 0; i < header.YSize; i ++)
                {
                    for (j = 0; j < header.ZSize; j ++)
                    {
                        header.RowStarts[tableIndex++] = (uint)stream.JC();
                    }
                }
                tableIndex = 0;
                for (i = 0; i < header.YSize; i ++)
                {
                    for (j = 0; j < header.ZSize; j ++)
                    {
                        header.RowLengths[tableIndex++] = (uint)stream.JC();
                    }
                }
            }
            // The same low-byte test used for the palette picks the reader: 3 selects the planar
            // layout, and anything else selects the interleaved one.
            if (((int)page.DIB.ColorSpace.Value & 0xff) == 3)
            {
                ReadPlanarRows(page, stream, headerInfo);
            }
            else
            {
                ReadInterleavedRows(page, stream, headerInfo);
            }
        }

        #endregion
        #region public properties
        #endregion
    }
}
