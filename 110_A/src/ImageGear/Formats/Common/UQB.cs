/*
 * Implements a camera raw filter layered on the registered TIFF filter. GO accepts a source only
 * when its TIFF metadata tree has the tags IsSupportedRawData requires, and OO runs the TIFF
 * filter's OO and then RawPageInfo.ParseMetadata to collect layout, level, crop, calibration and
 * tone data from the raw sub-tree. RO sizes the raster page from that RawPageInfo, and QO fills
 * it. QO reads uncompressed samples itself or decodes each GH frame with the JPEG filter, then
 * runs raw processing, white balance and the tone curve, each gated by a flag from PQB. The WO, YO
 * and XO path instead opens the source as a plain TIFF page, and writing is not supported.
 */
using A;
using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.Common;
using ImageGear.Formats.TIF;
using ImageGear.Processing;

namespace ImageGear.Formats.Common
{
	/// <summary>
	/// Represents the CameraRaw format filter.
	/// </summary>
	/// <seealso cref="KY" />
	internal partial class UQB : KY
	{
		/// <summary>
		/// Camera raw processing options.
		/// </summary>
		public class PQB : GTB.ZSB
		{
			/// <summary>
			/// Whether the raw data processing is applied.
			/// </summary>
			public bool J;

			/// <summary>
			/// Whether the white balance is applied.
			/// </summary>
			public bool K;

			/// <summary>
			/// Whether the tone processing is applied.
			/// </summary>
			public bool L;

			/// <summary>
			/// Whether the as-shot neutral is kept instead of being derived from the color matrix.
			/// </summary>
			public bool M;

		} //	PQB

		/// <summary>
		/// unchecked is needed because 34892 is above short.MaxValue (32767), so the stored short
		/// holds 34892 − 65536 = −30644.
		/// </summary>
		private const short LinearRawPhotometric = unchecked((short)34892);

		/// <summary>
		/// Detects if the data source contains a camera raw image supported by this filter.
		/// </summary>
		/// <param name="source">The data source to detect the format for.</param>
		/// <param name="info">Additional information produced by the detection process.</param>
		/// <returns>True if the file is detected, false otherwise.</returns>
		public override bool GO(FH source, ref DY info)
		{
			// Reuses a TIFF metadata head that an earlier detection already placed in info.A, so
			// the tree is not read twice; otherwise FX reads it and stores it in info.A for the
			// later OO call.
			if ((info.A != null))
			{
				if ((info.A.Format == ImGearMetadataFormats.TIFF))
				{
					return this.IsSupportedRawData(((ImGearMetadataTree)(info.A.Child)));
				}
			}
			// FX returns null when the TIFF filter rejects the source or the tree is empty, and
			// the short-circuit keeps null away from IsSupportedRawData.
			ImGearMetadataTree tree = UQB.FX(source, ref info);
			return ((tree != null) && this.IsSupportedRawData(tree));
		}

		/// <summary>
		/// Detection without format information is not supported.
		/// </summary>
		/// <param name="source">The data source to detect the format for.</param>
		/// <returns>False in all cases.</returns>
		public override bool GO(FH source)
		{
			ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARG, XRB.B(1));
			return false;
		}

		/// <summary>
		/// Looks up a metadata node by its tag.
		/// </summary>
		/// <param name="metadata">The tree to search.</param>
		/// <param name="tag">The tag to look up.</param>
		/// <returns>The node found, or null.</returns>
		internal static ImGearMetadataNode CX(ImGearMetadataTree metadata, int tag)
		{
			return metadata.Children.LookUp(tag);
		}

		/// <summary>
		/// Determines whether the CFA image data are represented in a format supported by this plug-in.
		/// </summary>
		/// <param name="metadata">The metadata to test.</param>
		/// <returns>True if the data are specified for the CFA image, otherwise, false.</returns>
		private bool IsSupportedRawData(ImGearMetadataTree metadata)
		{
			// Result is true only when nodes for tags 50706 and 330 are both found and at least
			// one of 273 or 324 is found; any missing link leaves it false.
			bool result = false;
			ImGearMetadataNode node = metadata.Children.LookUp(50706);
			if (node != null)
			{
				node = metadata.Children.LookUp(330);
				if (node != null)
				{
					node = metadata.Children.LookUp(273);
					if (node != null)
					{
						result = true;
					}
					else
					{
						node = metadata.Children.LookUp(324);
						result = node != null;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Determines whether this stream contains a valid TIFF file format supported by this plugin.
		/// </summary>
		/// <param name="source">A source to get metadata for.</param>
		/// <param name="info">The format information structure to fill.</param>
		/// <returns>A root node of the tree obtained after a successful operation, or null otherwise.</returns>
		public static ImGearMetadataTree FX(FH source, ref DY info)
		{
			// Detection is delegated to the registered TIFF filter, and the tree is read from
			// offset 0 only if that filter accepts the source.
			GTB TIF = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
			if (TIF.GO(source, ref info))
			{
				long Offset = 0L;
				ImGearMetadataTree tree = TIF.MAB(source, Offset);
				// An empty tree counts as a failed read: info.A is not set and null is returned.
				if ((tree != null) && (tree.Children.Count > 0))
				{
					// Wrapping the tree in a TIFF metadata head in info.A is what lets GO and OO
					// reuse it later without reading the source again.
					ImGearMetadataHead head = new ImGearMetadataHead(ImGearMetadataFormats.TIFF);
					head.Child = tree;
					info.A = head;
					// CameraRawCodec.EX is called only after info.A holds the new head.
					CameraRawCodec.EX(source, info, Offset);
					return tree;
				}
			}
			return null;
		}

		/// <summary>
		/// Initializes the UQB class instance.
		/// </summary>
		public UQB()
		{
			// InitializeControlParameters must run before MO is used, because MO looks each
			// parameter up by name.
			this.InitializeFormat();
			this.InitializeControlParameters();
		}

		private void InitializeFormat()
		{
			this.A = ImGearFormats.CameraRaw;
			B = XRB.B(9314);
			C = XRB.B(9321);
			D = XRB.B(9338);
		}

		private void InitializeControlParameters()
		{
			// All four switches default to true, so a fresh filter runs raw processing, white
			// balance and the tone curve and keeps the as-shot neutral from the tags.
			this.G.B(new ImGearControlParameter(UQB.ProcessRawParameterName, true));
			this.G.B(new ImGearControlParameter(UQB.WhiteBalanceParameterName, true));
			this.G.B(new ImGearControlParameter(UQB.ToneParameterName, true));
			this.G.B(new ImGearControlParameter(UQB.AsShotNeutralParameterName, true));
		}

		/// <summary>
		/// Gets an instance of save options for the current file system.
		/// </summary>
		/// <returns>Save options. </returns>
		public override CY MO()
		{
			UQB.PQB temp = new UQB.PQB();
			// Each name must match one registered in InitializeControlParameters, and each value
			// is unboxed to bool, so a non-bool value makes the cast throw InvalidCastException.
			temp.J = (bool)this.G.GetByName(UQB.ProcessRawParameterName).Value;
			temp.K = (bool)this.G.GetByName(UQB.WhiteBalanceParameterName).Value;
			temp.L = (bool)this.G.GetByName(UQB.ToneParameterName).Value;
			temp.M = (bool)this.G.GetByName(UQB.AsShotNeutralParameterName).Value;
			return temp;
		}

		/// <summary>
		/// Opening without format information is not supported.
		/// </summary>
		/// <param name="source">The data source to read from.</param>
		/// <param name="pageIndex">The page index.</param>
		/// <param name="load">Specifies whether page user data should be filled with page related raw data.</param>
		/// <param name="saveOptions">The save options structure.</param>
		/// <returns>The page information structure.</returns>
		public override HY OO(FH source, int pageIndex, bool load, CY saveOptions)
		{
			ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARG, XRB.B(1));
			UQB.RawPageInfo temp = new UQB.RawPageInfo(source);
			return temp;
		}

		/// <summary>
		/// These names are shared by InitializeControlParameters and MO, so the registration and
		/// the lookup always use the same strings.
		/// </summary>
		private static readonly string ProcessRawParameterName = XRB.B(153);
		private static readonly string WhiteBalanceParameterName = XRB.B(200);
		private static readonly string ToneParameterName = XRB.B(251);
		private static readonly string AsShotNeutralParameterName = XRB.B(9639);

		/// <summary>
		/// Opens file and parses the tree getting image information.
		/// </summary>
		/// <param name="source">The data source to read from.</param>
		/// <param name="pageIndex">The page index.</param>
		/// <param name="load">Specifies whether page user data should be filled with page related raw data.</param>
		/// <param name="saveOptions">The save options structure.</param>
		/// <param name="info">Format specific information.</param>
		/// <param name="loadOptions">The load options.</param>
		/// <returns>The page information structure.</returns>
		/// <remarks>This version of method uses information detected in the <b>Detect</b> method.</remarks>
		/// <exception cref="ImGearException">The metadata could not be read. </exception>
		public override HY OO(FH source, int pageIndex, bool load, CY saveOptions, DY info, ImGearLoadOptions loadOptions)
		{
			// The TIFF filter is kept on the page info because RO and QO delegate to it for
			// layouts this class does not read itself.
			UQB.RawPageInfo temp = new UQB.RawPageInfo(source);
			temp.TiffFilter = (GTB)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
			// The tree stored by GO or FX in info.A is preferred; only when detection left none is
			// the source parsed again from offset 0, and a failed parse raises a file-open error.
			ImGearMetadataTree tree = info.A == null ? null : (ImGearMetadataTree)info.A.Child;
			if (tree == null)
			{
				tree = temp.TiffFilter.MAB(source, 0L);
				if (tree == null)
				{
					ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorFileOpen, XRB.B(976));
				}
			}
			// The clone, not the tree itself, becomes WL, which RO attaches to the raster page;
			// when load is false WL is not set here.
			if (load)
			{
				temp.SetMetadata((ImGearMetadataTree)tree.Clone());
			}
			// TIFF options come from a fresh TIFF filter's MO with LB switched on. The TIFF OO
			// must run before ParseMetadata, because ParseMetadata writes into TiffInfo and reads
			// its K, L, QH and VG.
			GTB.ZSB tiffOptions = (GTB.ZSB)new GTB().MO();
			tiffOptions.LB = true;
			temp.TiffInfo = (GTB.WSB)((KY)temp.TiffFilter).OO(source, pageIndex, load, tiffOptions, info, loadOptions);
			temp.ParseMetadata(tree, saveOptions);
			// saveOptions must be a PQB, normally the object from this filter's MO; any other CY
			// makes this cast throw. Options receives a new default PQB, while the four switches
			// are copied into the separate fields that QO reads.
			UQB.PQB options = (UQB.PQB)saveOptions;
			temp.Options = new UQB.PQB();
			temp.ApplyRawProcessing = options.J;
			temp.ApplyWhiteBalance = options.K;
			temp.ApplyToneCurve = options.L;
			temp.UseAsShotNeutral = options.M;
			return temp;
		}

		/// <summary>
		/// Gets the number of pages.
		/// </summary>
		/// <param name="source">The data source to open from.</param>
		/// <param name="saveOptions">Save options to use.</param>
		/// <returns>Always 1.</returns>
		public override int TN(FH source, CY saveOptions)
		{
			// A camera raw source is reported as a single page whatever the source or options.
			return 1;
		}

		/// <summary>
		/// Opens the data source as a TIFF page.
		/// </summary>
		/// <param name="source">The data source to read from.</param>
		/// <param name="pageIndex">The page index.</param>
		/// <param name="load">Specifies whether page user data should be filled.</param>
		/// <param name="saveOptions">The save options structure.</param>
		/// <returns>The page information structure.</returns>
		public override IY WO(FH source, int pageIndex, bool load, CY saveOptions)
		{
			// The TIFF view always opens page 0; pageIndex, load and saveOptions are not passed
			// on.
			return new UQB.TiffPageInfo(source);
		}

		/// <summary>
		/// Reads a page opened as a TIFF page.
		/// </summary>
		/// <param name="info">The page information structure.</param>
		/// <returns>The raster page.</returns>
		public override ImGearRasterPage YO(IY info)
		{
			// info must be the TiffPageInfo created by WO, otherwise this cast throws.
			UQB.TiffPageInfo pageInfo = (UQB.TiffPageInfo)info;
			return pageInfo.Filter.RO(pageInfo.PageInfo);
		}

		/// <summary>
		/// Fills a raster page opened as a TIFF page.
		/// </summary>
		/// <param name="raster">The raster page to fill.</param>
		/// <param name="source">The data source to read from.</param>
		/// <param name="info">The page information structure.</param>
		public override void XO(ImGearRasterPage raster, FH source, IY info)
		{
			UQB.TiffPageInfo pageInfo = (UQB.TiffPageInfo)info;
			pageInfo.Filter.QO(raster, source, pageInfo.PageInfo);
		}

		/// <summary>
		/// Creates a raster page for the page information.
		/// </summary>
		/// <param name="info">The page information to create the page for.</param>
		/// <returns>The raster page.</returns>
		public override ImGearRasterPage RO(HY info)
		{
			// info is expected to be the RawPageInfo from OO; with any other type the as-cast
			// yields null and the next line throws.
			UQB.RawPageInfo temp = info as UQB.RawPageInfo;
			ImGearRasterPage dest = null;
			if (temp.IsDiagonalLayout)
			{
				// Diagonal 16-bit data get a one-channel gray page of RasterWidth × RasterHeight,
				// the grid StoreDiagonalPixel fills; for example ImageWidth 4 and ImageHeight 3
				// give a 5 × 4 page. Other diagonal cases use TiffInfo.K × L with the TIFF depths.
				if (temp.CfaLayout == 2 && temp.TiffInfo.JE[0] == 16)
				{
					dest = new ImGearRasterPage(temp.RasterWidth, temp.RasterHeight,
						new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new int[] { 16 }, false);
				}
				else
				{
					dest = new ImGearRasterPage(temp.TiffInfo.K, temp.TiffInfo.L,
						new ImGearColorSpace(ImGearColorSpaceIDs.Gy), temp.TiffInfo.JE, false);
				}
			}
			else
			{
				// Non-diagonal layouts let the TIFF filter size the page from its own page info.
				dest = ((KY)temp.TiffFilter).RO(temp.TiffInfo);
			}
			// WL is set only through SetMetadata, which OO calls when load is true; the resolution
			// always comes from the TIFF page info.
			dest.Metadata.Child = temp.WL;
			dest.DIB.ImageResolution = temp.TiffInfo.KB;
			return dest;
		}

		/// <summary>
		/// Returns the first direct child tagged 330 that is itself a tree, in collection order; a
		/// tag-330 leaf is skipped, and null makes ParseMetadata fall back to the main tree.
		/// </summary>
		private static ImGearMetadataTree FindRawSubIfd(ImGearMetadataTree tree)
		{
			ImGearMetadataTree result = null;
			ImGearMetadataNode node;
			foreach (object metadataNode in tree.Children)
			{
				node = (ImGearMetadataNode)metadataNode;
				if ((node.Tag == 330) && (node is ImGearMetadataTree))
				{
					ImGearMetadataTree temp = (ImGearMetadataTree)(node);
					return temp;
				}
			}
			return result;
		}

		/// <summary>
		/// Maps one source pixel onto the diagonal grid: after RowOffset and ColumnOffset are
		/// subtracted, destRow = row + DiagonalWidth − 1 − column/2 and destColumn = row + (column
		/// + 1)/2. With DiagonalWidth 2, (0,0)→(1,0), (0,1)→(1,1), (0,2)→(0,1), (0,3)→(0,2) and
		/// (1,0)→(2,1). When DiagonalWidth is 0 the coordinates pass through unchanged, and pixels
		/// outside RasterHeight × RasterWidth are dropped.
		/// </summary>
		private void StoreDiagonalPixel(int row, int column, short[] samples, ref int sampleIndex,
			short[] pixels, UQB.RawPageInfo info, int stride)
		{
			int rowOffset = info.RowOffset;
			int columnOffset = info.ColumnOffset;
			row -= rowOffset;
			column -= columnOffset;
			int destRow = row;
			int destColumn = column;
			if (info.DiagonalWidth > 0)
			{
				destRow = row + info.DiagonalWidth - 1 - (column >> 1);
				destColumn = row + ((column + 1) >> 1);
			}
			if (destRow < info.RasterHeight && destColumn < info.RasterWidth)
			{
				pixels[destRow * stride + destColumn] = samples[sampleIndex];
			}
			// sampleIndex always advances by 2, so only the first entry of each pair in samples is
			// stored.
			sampleIndex = sampleIndex + 2;
		}

		/// <summary>
		/// Depths below 9 bits and more than one GH entry are rejected before anything is read.
		/// Each row is read as a buffer of K × QH × 2 bytes, and its samples from BN.C are
		/// scattered into the single array of GetRaster(0).
		/// </summary>
		private void ReadDiagonalRaster(ImGearDIB dib, FH source, UQB.RawPageInfo info)
		{
			if (info.TiffInfo.JE[0] < 9)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ERR_INVALID_BITDEPTH, XRB.B(9349));
			}
			if (info.TiffInfo.GH.Length > 1)
			{
				ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, XRB.B(9440));
			}
			// Destination rows are addressed as destRow × stride within that one array rather than
			// through per-row GetRaster calls.
			int stride = ((SK)dib).P();
			int rowSize = info.TiffInfo.K * info.TiffInfo.QH * 2;
			byte[] buffer = new byte[rowSize];
			source.SB(info.TiffInfo.GH[0], EZ.A);
			ImGearArrayRef raster = ((ImGearDIB)dib).GetRaster(0);
			short[] pixels = (short[])raster.Content;
			for (int row = 0; row < info.ImageHeight; row++)
			{
				// Only 16-bit samples are handled; any other depth raises NOT_SUPPORTED on the
				// first row, before any pixel is stored.
				if (info.TiffInfo.JE[0] == 16)
				{
					source.VB(buffer, 0, rowSize);
					short[] samples = BN.C(info.TiffInfo.K * info.TiffInfo.QH, buffer, 0, source.FC);
					int sampleIndex = 0;
					for (int column = 0; column < info.ImageWidth; column++)
					{
						this.StoreDiagonalPixel(row, column, samples, ref sampleIndex, pixels, info, stride);
					}
				}
				else
				{
					ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, XRB.B(9533));
				}
			}
		}

		/// <summary>
		/// Uses the same checks and row reads as ReadDiagonalRaster, but each row goes into its own
		/// GetRaster(row) slice starting at raster.Offset.
		/// </summary>
		private void ReadInterleavedRaster(ImGearDIB dib, FH source, UQB.RawPageInfo info)
		{
			if (info.TiffInfo.JE[0] < 9)
			{
				ImGearException.ThrowError(ImGearErrorCodes.ERR_INVALID_BITDEPTH, XRB.B(9349));
			}
			if (info.TiffInfo.GH.Length > 1)
			{
				ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, XRB.B(9440));
			}
			int rowSize = info.TiffInfo.K * info.TiffInfo.QH * 2;
			byte[] buffer = new byte[rowSize];
			source.SB(info.TiffInfo.GH[0], EZ.A);
			for (int row = 0; row < info.TiffInfo.L; row++)
			{
				source.VB(buffer, 0, rowSize);
				short[] samples = BN.C(info.TiffInfo.K * info.TiffInfo.QH, buffer, 0, source.FC);
				ImGearArrayRef raster = ((ImGearDIB)dib).GetRaster(row);
				short[] pixels = (short[])raster.Content;
				for (int column = 0; column < info.TiffInfo.K; column++)
				{
					// Only the first of every QH samples is kept: with QH 2, samples 0, 2, 4 …
					// fill columns 0, 1, 2 ….
					pixels[raster.Offset + column] = samples[info.TiffInfo.QH * column];
				}
			}
		}

		/// <summary>
		/// Reads the raw data into the raster page and processes them.
		/// </summary>
		/// <param name="raster">The raster page to fill.</param>
		/// <param name="source">The data source to read from.</param>
		/// <param name="info">The page information structure.</param>
		/// <exception cref="ImGearException">The data are not supported.</exception>
		public override void QO(ImGearRasterPage raster, FH source, HY info)
		{
			UQB.RawPageInfo param = (UQB.RawPageInfo)info;
			ImGearDIB dib = raster.DIB;
			// Uncompressed two-sample data are read by this class, as diagonal when CfaLayout is 2
			// and interleaved otherwise, and other uncompressed layouts go to the TIFF filter.
			// Every compression other than Uncompressed takes the JPEG branch below.
			if (param.TiffInfo.VG == ImGearTIFFCompression.Uncompressed)
			{
				if (param.TiffInfo.QH == 2)
				{
					if (param.CfaLayout == 2)
					{
						this.ReadDiagonalRaster((ImGearDIB)raster.DIB, source, param);
					}
					else
					{
						this.ReadInterleavedRaster((ImGearDIB)raster.DIB, source, param);
					}
				}
				else
				{
					((KY)param.TiffFilter).QO(raster, source, param.TiffInfo);
				}
			}
			else
			{
				// Each frame is decoded by the registered JPEG filter through OO, RO and QO in
				// that order, with the decoded page's image allocated between RO and QO, and the
				// result is then placed into raster.
				for (int frameIndex = 0; frameIndex < param.TiffInfo.GH.GetLength(0); frameIndex++)
				{
					source.SB(param.TiffInfo.GH[frameIndex], EZ.A);
					byte[] data;
					// The length passed to PC is the gap to the next GH entry, and for the last
					// frame QB minus its entry; for example GH {1000, 5000} with QB 9000 gives
					// 4000 and 4000.
					if ((frameIndex + 1) < param.TiffInfo.GH.GetLength(0))
					{
						data = source.PC(param.TiffInfo.GH[frameIndex + 1] - param.TiffInfo.GH[frameIndex]);
					}
					else
					{
						data = source.PC((int)source.QB - param.TiffInfo.GH[frameIndex]);
					}
					KY jpegFilter = (KY)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
					FH JPEGData = FH.CC(data, 0, data.Length, XY.A);
					HY jpegInfo = jpegFilter.OO(JPEGData, 0, false, jpegFilter.MO());
					ImGearRasterPage pageRaster = jpegFilter.RO(jpegInfo);
					pageRaster.DIB.AllocateImage();
					jpegFilter.QO(pageRaster, JPEGData, jpegInfo);
					// With several frames each decoded tile goes to its grid position; with one
					// frame, raster takes the decoded samples only in the shape case below.
					if (param.TiffInfo.GH.GetLength(0) > 1)
					{
						int bitsPerChannel = pageRaster.DIB.BitsPerChannel;
						// isLinearRawTile requires 16 bits, RH equal to LinearRawPhotometric and
						// more than one sample per pixel. Such tiles are merged like 8-bit ones
						// instead of being copied sample by sample.
						bool isLinearRawTile = (bitsPerChannel == 16) &&
							((int)param.TiffInfo.RH == LinearRawPhotometric) &&
							(param.TiffInfo.QH > 1);
						if ((bitsPerChannel == 8) || isLinearRawTile)
						{
							// Tiles are numbered row by row across ceil(Width / AI) columns. For
							// example, Width 1000 and AI 256 give 4 columns, so frame 5 lands in
							// column 1, row 1, at x 256 and y BI.
							int css_width = raster.DIB.Width / param.TiffInfo.AI + ((raster.DIB.Width % param.TiffInfo.AI > 0) ? 1 : 0);
							int x_stripcount = frameIndex % css_width;
							int y_stripcount = frameIndex / css_width;
							int x_InDest = param.TiffInfo.AI * x_stripcount;
							int y_InDest = param.TiffInfo.BI * y_stripcount;
							ImGearRasterProcessing.Merge(raster, pageRaster, x_InDest, y_InDest, ImGearMergeModes.ImGearMergeOr);
						}
						else if (bitsPerChannel == 16)
						{
							// 16-bit tiles are written straight into the first raster array, seen
							// as rows of cur = Width × channels samples, where channels counts as
							// 3 for three-channel tiles and 1 otherwise.
							short[] data_ptr = (short[])raster.DIB.GetRaster(0).Content;
							short[] raster_ptr = (short[])pageRaster.DIB.GetRaster(0).Content;
							long countSamples_raster = raster_ptr.GetLength(0);
							long countSamples_data = data_ptr.GetLength(0);
							int channeldepth_raster = pageRaster.DIB.ChannelCount;
							if (channeldepth_raster != 3)
								channeldepth_raster = 1;
							ulong cur = (ulong)raster.DIB.Width * (ulong)channeldepth_raster;
							ulong width_strip = (ulong)param.TiffInfo.AI * (ulong)channeldepth_raster;
							// strip_row_ct is the tile count per row, rounded up, and
							// dataWritingIndex is the tile's top-left sample. Example: Width 100,
							// one channel and AI 64 give cur 100, width_strip 64 and two tiles per
							// row, so frame 1 starts at index 64.
							ulong strip_row_ct = cur / width_strip + (ulong)((cur % width_strip) > 0 ? 1 : 0);
							ulong dataWritingIndex = ((ulong)(frameIndex / (int)strip_row_ct)) * (ulong)param.TiffInfo.BI * cur + width_strip * ((ulong)frameIndex % strip_row_ct);
							// Every QH-th decoded sample is taken. A column whose widthSum reaches
							// cur lies past the right edge and is skipped: in the example, tile
							// column 36 of frame 1 gives widthSum 100 and is dropped, while tile
							// column 64 maps to 100 + 64 = 164 on the next row. Copying stops when
							// either array would be overrun.
							for (ulong i = 0; i < (ulong)raster_ptr.GetLength(0); i = i + (ulong)param.TiffInfo.QH)
							{
								ulong currentColumn = i / (ulong)param.TiffInfo.QH;
								ulong dataIndex = (currentColumn / width_strip) * cur + (currentColumn % width_strip) + dataWritingIndex;
								ulong widthSum = width_strip * ((ulong)frameIndex % strip_row_ct) + (i / (ulong)param.TiffInfo.QH) % width_strip;
								if (widthSum < cur)
								{
									if ((countSamples_data <= (long)dataIndex) ||
										(countSamples_raster <= (long)i))
										break;
									data_ptr[dataIndex] = raster_ptr[i];
								}
							}
						}
						else
						{
							// 8-bit, linear raw and 16-bit tiles are the only depths the
							// multi-frame path handles; any other depth is rejected.
							ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, XRB.B(9564));
						}
					}
					else
					{
						// A single frame is copied only when the decoded page has one channel,
						// twice the width and half the height of raster, the same depth and
						// exactly as many samples; otherwise raster is left as it was.
						if ((pageRaster.DIB.ChannelCount == 1) &&
							(pageRaster.DIB.Width == raster.DIB.Width * 2) &&
							(pageRaster.DIB.Height == raster.DIB.Height / 2) &&
							(pageRaster.DIB.BitsPerChannel == raster.DIB.BitsPerChannel))
						{
							ImGearArrayRef sourceRaster = pageRaster.DIB.GetRaster(0);
							Array sourceArr = (short[])sourceRaster.Content;
							ImGearArrayRef destRaster = raster.DIB.GetRaster(0);
							Array destArr = (short[])destRaster.Content;
							if (destArr.Length == sourceArr.Length)
							{
								Array.Copy(sourceArr, destArr, sourceArr.Length);
							}
						}
					}
				}
			}
			if (param.TiffInfo.QH == 2)
			{
				if (param.CfaLayout > 1)
				{
					param.Tone.BaselineExposure -= Math.Log(Math.Pow(2.0, param.Tone.BaselineExposure)) / Math.Log(2.0);
				}
			}
			// The crop starts centred from CropWidth × CropHeight, which ParseMetadata sets to the
			// image size, so the first offsets are 0. DefaultCropOrigin can only move the corner
			// right or down, and DefaultCropSize can only shrink the size.
			ImGearRectangle cropInfo = new ImGearRectangle(
				(param.ImageWidth - param.CropWidth) / 2,
				(param.ImageHeight - param.CropHeight) / 2,
				param.CropWidth,
				param.CropHeight
				);
			if (param.DefaultCropOrigin != null)
			{
				cropInfo.Left = Math.Max(cropInfo.Left, param.DefaultCropOrigin[0]);
				cropInfo.Top = Math.Max(cropInfo.Top, param.DefaultCropOrigin[1]);
			}
			if (param.DefaultCropSize != null)
			{
				cropInfo.Right = cropInfo.Left + Math.Min(cropInfo.Width, param.DefaultCropSize[0]);
				cropInfo.Bottom = cropInfo.Top + Math.Min(cropInfo.Height, param.DefaultCropSize[1]);
			}
			// cropInfo is applied only inside this block, so with raw processing off the page is
			// not cropped, rotated or rescaled.
			if (param.ApplyRawProcessing)
			{
				#region EstimateTable
				short[] table = (info as UQB.RawPageInfo).LinearizationTable;
				// Samples are widened to 16 bits when the page is already 16-bit or when the last
				// table entry, read unsigned, exceeds 255; widening comes before the table so that
				// outputs above 255 fit.
				if ((raster.DIB.BitsPerChannel == 16) || ((table != null) && (((ushort)table[table.Length - 1]) > 255)))
				{
					if (raster.DIB.ChannelDepths[0] < 16)
					{
						int[] depths = new int[raster.DIB.ChannelCount];
						for (int i = 0; i < raster.DIB.ChannelCount; i++)
						{
							depths[i] = 16;
						}
						ImGearRasterProcessing.ChangeChannelDepths(raster, depths, true);
					}
				}
				// dib is read again from raster after the depth change, so the table is applied to
				// the current sample array.
				dib = raster.DIB;
				if (table != null)
				{
					// Samples are read as unsigned indices, and values past the table end take the
					// last entry: a 4096-entry table maps 5000 to table[4095].
					short[] data = (short[])dib.GetRaster(0).Content;
					for (int i = 0; i < data.GetLength(0); ++i)
					{
						if ((ushort)data[i] < table.Length)
						{
							data[i] = table[(ushort)data[i]];
						}
						else
						{
							data[i] = table[table.Length - 1];
						}
					}
				}
				GQ blackAndWhiteLevel = (info as UQB.RawPageInfo).BlackLevels;
				int[] activeArea = (info as UQB.RawPageInfo).ActiveArea;
				ImGearRectangle activeAreaRect;
				// ActiveArea is read as top, left, bottom, right, so {10, 20, 3010, 4020} gives
				// left 20, top 10, width 4000 and height 3000. Diagonal layouts ignore it and use
				// the whole page.
				if ((activeArea != null) && (!param.IsDiagonalLayout))
				{
					activeAreaRect = new ImGearRectangle(
						activeArea[1],
						activeArea[0],
						activeArea[3] - activeArea[1],
						activeArea[2] - activeArea[0]);
				}
				else
				{
					activeAreaRect = new ImGearRectangle(
						raster.DIB.Width,
						raster.DIB.Height
						);
				}
				ImGearCameraRawProcessing.C(raster, blackAndWhiteLevel, activeAreaRect);
				uint level = (info as UQB.RawPageInfo).WhiteLevel;
				// Gray pages deeper than 16 bits are brought back to 16 before the contrast step,
				// whose scale targets 65535.
				if ((raster.DIB.ColorSpace.Value == ImGearColorSpaceIDs.Gy) &&
					(raster.DIB.ChannelDepths[0] > 16))
				{
					ImGearRasterProcessing.ChangeChannelDepths(raster, new int[] { 16 }, true);
				}
				// The black level for contrast is the mean of the repeat-pattern levels plus the
				// means of the horizontal and vertical deltas, truncated after those two means are
				// added. Example: A {{500, 520}, {510, 530}} gives 515, and deltas with means 2.5
				// and 1.0 add 3, so the level is 518.
				int averageBlackLevel = 0;
				if (blackAndWhiteLevel.A == null)
				{
					averageBlackLevel = 0;
				}
				else
				{
					for (int i = 0; i < blackAndWhiteLevel.A.GetLength(0); i++)
					{
						for (int j = 0; j < blackAndWhiteLevel.A.GetLength(1); j++)
						{
							averageBlackLevel += blackAndWhiteLevel.A[i, j];
						}
					}
				}
				// The division is skipped when the sum is not positive, which also covers a null
				// A, so a missing pattern never divides by zero.
				if (averageBlackLevel > 0)
				{
					averageBlackLevel = averageBlackLevel / (blackAndWhiteLevel.A.GetLength(0) * blackAndWhiteLevel.A.GetLength(1));
				}
				double horAvgOfBlacks = 0;
				double verAvgOfBlacks = 0;
				if (blackAndWhiteLevel.B != null)
				{
					for (int i = 0; i < blackAndWhiteLevel.B.GetLength(0); i++)
					{
						horAvgOfBlacks += blackAndWhiteLevel.B[i];
					}
					horAvgOfBlacks = horAvgOfBlacks / blackAndWhiteLevel.B.GetLength(0);
				}
				if (blackAndWhiteLevel.C != null)
				{
					for (int i = 0; i < blackAndWhiteLevel.C.GetLength(0); i++)
					{
						verAvgOfBlacks += blackAndWhiteLevel.C[i];
					}
					verAvgOfBlacks = verAvgOfBlacks / blackAndWhiteLevel.C.GetLength(0);
				}
				averageBlackLevel = averageBlackLevel + (int)(horAvgOfBlacks + verAvgOfBlacks);
				int maxD = 65535;
				// Contrast stretches the span from the black level to WhiteLevel onto 0–65535:
				// WhiteLevel 16383 with black 512 gives 65535 / 15871 ≈ 4.13. WhiteLevel is 65535
				// when its tag is missing.
				double contrast = (double)maxD / ((long)level - averageBlackLevel);
				ImGearRasterProcessing.AdjustContrast(raster, contrast, 0.0, 1.0);
				// Only gray pages with a CFA pattern go to KCB.A, which also receives the active
				// area and BayerGreenSplit.
				if ((raster.DIB.ColorSpace.Value == ImGearColorSpaceIDs.Gy) &&
					((info as UQB.RawPageInfo).CfaPattern != null))
				{
					KCB.A(raster, activeAreaRect, (info as UQB.RawPageInfo).CfaPattern, (info as UQB.RawPageInfo).BayerGreenSplit, new GCB());
				}
				// Diagonal pages are rotated 45° with expansion, and the crop is replaced by a
				// centred box of DiagonalWidth × √2 by (RasterHeight − DiagonalWidth) × √2;
				// DiagonalWidth 2000, for instance, gives a width of 2828.
				if (param.IsDiagonalLayout)
				{
					ImGearProcessing.Rotate(raster, 45.0, ImGearRotationModes.EXPAND, null);
					int nw = (int)(param.DiagonalWidth / Math.Sqrt(0.5));
					int nh = (int)((param.RasterHeight - param.DiagonalWidth) / Math.Sqrt(0.5));
					cropInfo.Left = (raster.DIB.Width - nw) / 2;
					cropInfo.Top = (raster.DIB.Height - nh) / 2;
					cropInfo.Right = cropInfo.Left + nw;
					cropInfo.Bottom = cropInfo.Top + nh;
				}
				CameraRawCodec.JX(raster);
				ImGearProcessing.Crop(raster, cropInfo.Left, cropInfo.Top, cropInfo.Width, cropInfo.Height);
				// Non-diagonal pages with DefaultScale[1] ≠ 1 get their height scaled by
				// DefaultScale[1] / DefaultScale[0], with the width unchanged: {1.0, 0.5} turns a
				// height of 3000 into 1500.
				if (!(info as UQB.RawPageInfo).IsDiagonalLayout)
				{
					if ((info as UQB.RawPageInfo).DefaultScale != null)
					{
						if ((info as UQB.RawPageInfo).DefaultScale[1] != 1.0)
						{
							ImGearProcessing.Resize(raster, raster.DIB.Width, 
								(int)(raster.DIB.Height * ((info as UQB.RawPageInfo).DefaultScale[1] / (info as UQB.RawPageInfo).DefaultScale[0])), 
								new ImGearInterpolationOptions(default(ImGearInterpolations)));
							cropInfo.Right = cropInfo.Left + raster.DIB.Width;
							cropInfo.Bottom = cropInfo.Top + raster.DIB.Height;
						}
					}
				}
				#endregion
			}
			if (param.ApplyWhiteBalance)
			{
				#region WhiteBalance
				// White balance applies only to multi-channel pages, and gray pages skip it.
				if (raster.DIB.ChannelCount > 1)
				{
					UQB.ColorCalibration wbInfo = (info as UQB.RawPageInfo).Calibration;
					// Calibration is null when ParseMetadata found no raw sub-tree. QO then
					// returns here, so the tone curve and orientation steps below are not reached
					// either.
					if (wbInfo == null)
					{
						return;
					}
					// The white anchor starts from AsShotWhiteXY; when no as-shot neutral exists
					// and the XY is (0, 0), the AWB preset's white XY is used.
					ImGearDoublePoint anchor = wbInfo.AsShotWhiteXY;
					if (wbInfo.AsShotNeutral == null)
					{
						if (anchor.X == 0.0 && anchor.Y == 0.0)
						{
							ImGearWhiteBalance autoWhiteBalance = new ImGearWhiteBalance(ImGearWhiteBalancePreset.AWB);
							anchor = autoWhiteBalance.GetWhiteXY();
						}
					}
					IGDoubleMatrix combinationOfScalings = null;
					if (wbInfo.AnalogBalance != null)
					{
						combinationOfScalings = new IGDoubleMatrix(wbInfo.AnalogBalance.Length, wbInfo.AnalogBalance.Length);
						for (int i = 0; i < wbInfo.AnalogBalance.Length; i++)
						{
							combinationOfScalings.SetElem(i, i, wbInfo.AnalogBalance[i]);
						}
					}
					// Each colour matrix is premultiplied by its camera calibration, when that
					// matrix is non-empty, and then by the diagonal analog-balance matrix, giving
					// AnalogBalance × CameraCalibration × ColorMatrix for each illuminant.
					IGDoubleMatrix combinationOfMatricesFA1 = null;
					if (wbInfo.CameraCalibration1 != null)
					{
						combinationOfMatricesFA1 = new IGDoubleMatrix(wbInfo.CameraCalibration1);
					}
					IGDoubleMatrix combinationOfMatricesFA2 = null;
					if (wbInfo.CameraCalibration2 != null)
					{
						combinationOfMatricesFA2 = new IGDoubleMatrix(wbInfo.CameraCalibration2);
					}
					IGDoubleMatrix forwardMatrix1Source = new IGDoubleMatrix(wbInfo.ColorMatrix1);
					IGDoubleMatrix forwardMatrix2Source = 
						wbInfo.ColorMatrix2 == null ? null : new IGDoubleMatrix(wbInfo.ColorMatrix2);
					IGDoubleMatrix forwardMatrix1Temp = forwardMatrix1Source;
					if ((combinationOfMatricesFA1 != null) && 
						(combinationOfMatricesFA1.GetRowCount() * combinationOfMatricesFA1.GetColCount() > 0))
					{
						forwardMatrix1Temp = combinationOfMatricesFA1 * forwardMatrix1Temp;
					}
					IGDoubleMatrix forwardMatrix2Temp = forwardMatrix2Source;
					if (combinationOfMatricesFA2 != null)
					{
						if (combinationOfMatricesFA2.GetRowCount() * combinationOfMatricesFA2.GetColCount() > 0)
						{
							forwardMatrix2Temp = combinationOfMatricesFA2 * forwardMatrix2Temp;
						}
					}
					if (combinationOfScalings != null)
					{
						forwardMatrix1Temp = combinationOfScalings * forwardMatrix1Temp;
						if (forwardMatrix2Temp != null)
						{
							forwardMatrix2Temp = combinationOfScalings * forwardMatrix2Temp;
						}
					}
					// When the as-shot neutral is not kept, it is replaced by the row sums of the
					// unmodified ColorMatrix2, or of ColorMatrix1 if there is none; a row {0.5,
					// 0.3, 0.2} yields 1.0. The result is stored on Calibration, overwriting the
					// tag value this page info holds.
					if (param.UseAsShotNeutral == false)
					{
						IGDoubleMatrix forwardMatrixSelect = forwardMatrix2Source ?? forwardMatrix1Source;
						if (forwardMatrixSelect != null)
						{
							wbInfo.AsShotNeutral = new double[forwardMatrixSelect.GetRowCount()];
							for (int i = 0; i < wbInfo.AsShotNeutral.Length; i++)
							{
								double tempSum = 0;
								for (int j = 0; j < forwardMatrixSelect.GetColCount(); j++)
								{
									tempSum += forwardMatrixSelect.GetElem(i, j);
								}
								wbInfo.AsShotNeutral[i] = tempSum;
							}
						}
					}
					// A neutral, whether read or derived, takes precedence over the XY anchor
					// chosen above: the white point is recomputed from the combined matrices and
					// both illuminants.
					if (wbInfo.AsShotNeutral != null)
					{
						anchor = ImGearCameraRawProcessing.CalculateWhitePoint(
							forwardMatrix1Temp, wbInfo.Illuminant1,
							forwardMatrix2Temp, wbInfo.Illuminant2, wbInfo.AsShotNeutral);
					}
					// The camera-to-RGB matrix is built from the same combined matrices and the
					// final anchor, and the raster is converted to RGB with it.
					double[,] resultedMatrix = 
						ImGearCameraRawProcessing.CalculateCameraToRGBMatrix(
						forwardMatrix1Temp, wbInfo.Illuminant1,
						forwardMatrix2Temp, wbInfo.Illuminant2, anchor
						);
					ImGearRasterProcessing.ConvertColorSpace(raster,
						new ImGearColorSpace(ImGearColorSpaceIDs.RGB),
						resultedMatrix);
				}
				#endregion
			}
			if (param.ApplyToneCurve)
			{
				#region ToneProcessing
				// The tone curve also touches only multi-channel pages. Its strength is ToneFactor
				// × ShadowScale, 5 × 1 by default, together with BaselineExposure, −0.5 by
				// default.
				if (raster.DIB.ChannelCount > 1)
				{
					UQB.ToneParameters parameter = (info as UQB.RawPageInfo).Tone;
					ImGearCameraRawProcessing.ApplyToneCurve(raster,
						parameter.ToneFactor * parameter.ShadowScale,
						parameter.BaselineExposure);
				}
				#endregion
			}
			// XE comes from the main tree's orientation tag through ParseMetadata, or keeps the
			// TIFF filter's value when that tag is absent.
			raster.Orientation.Value = (info as UQB.RawPageInfo).TiffInfo.XE;
		}

		/// <summary>
		/// Tests if raster can be saved using current format.
		/// </summary>
		/// <param name="raster">Raster to check.</param>
		/// <param name="saveOptions">Save options.</param>
		/// <param name="compression">Compression method to use.</param>
		/// <param name="options">The save options to test for compatibility.</param>
		/// <param name="createSupportData">Specifies whether support data have to be created by the filter or not.</param>
		/// <returns>Null to indicate that CameraRaw is not intended for writing.</returns>
		public override FX DP(ImGearRasterPage raster, 
			CY saveOptions, ImGearCompressions compression, 
			ImGearSaveOptions options, bool createSupportData)
		{
			return null;
		}

		/// <summary>
		/// Determines if the page can be saved by the filter directly from RAW.
		/// </summary>
		/// <param name="info">The page to determine if the direct saving is supported for.</param>
		/// <returns>False in all cases.</returns>
		public bool PO(HY info)
		{
			return false;
		}

		/// <summary>
		/// Writing is not supported by the CameraRaw file format filter; the method does nothing.
		/// </summary>
		/// <param name="raster">A source raster.</param>
		/// <param name="destination">The destination data source.</param>
		/// <param name="pageIndex">The page index.</param>
		/// <param name="compression">Compression method to use.</param>
		/// <param name="savingMode">Mode of saving process in case of multipage support.</param>
		/// <param name="options">The save options to save with.</param>
		/// <param name="formatOptions">Format specific save options.</param>
		public override void BP(ImGearRasterPage raster, FH destination, int pageIndex, 
			ImGearCompressions compression, 
			ImGearSavingModes savingMode, 
			ImGearSaveOptions options, CY formatOptions)
		{
		}

		/// <summary>
		/// ReadColorCalibration fills this object. Matrices have three columns, and the row count
		/// of ColorMatrix1, or of ColorMatrix2 when the first is absent, also sizes AnalogBalance
		/// and AsShotNeutral.
		/// </summary>
		internal class ColorCalibration
		{
			public double[] AnalogBalance;
			public double[,] CameraCalibration1;
			public double[,] ColorMatrix1;
			public ImGearIlluminant Illuminant1;
			public double[,] CameraCalibration2;
			public double[,] ColorMatrix2;
			public ImGearIlluminant Illuminant2;
			/// <summary>
			/// QO replaces this array when UseAsShotNeutral is false.
			/// </summary>
			public double[] AsShotNeutral;
			public ImGearDoublePoint AsShotWhiteXY;
			public bool Flag;

			public ColorCalibration()
			{
			}
		}

		/// <summary>
		/// Tone settings start from SetDefaults, and the constructor that takes a tree then sets
		/// BaselineExposure and multiplies ShadowScale by the tag values.
		/// </summary>
		internal class ToneParameters
		{
			private const double DefaultShadowScale = 1;
			public double BaselineExposure;
			public double ToneFactor;
			public double ShadowScale;

			public ToneParameters()
			{
				SetDefaults();
			}

			public ToneParameters(ImGearMetadataTree ifd)
			{
				SetDefaults();

				ImGearMetadataNode node = ifd.Children.L(ImGearTIFTagIDs.TIF_BASELINE_EXPOSURE);
				object data;
				if (node != null)
				{
					data = ((node as ImGearMetadataLeaf).Data);
					BaselineExposure = ((ImGearRationalInt)data).ToDouble();
				}
				node = ifd.Children.L(ImGearTIFTagIDs.TIF_SHADOW_SCALE);
				if (node != null)
				{
					data = ((node as ImGearMetadataLeaf).Data);
					// ShadowScale is multiplied, not assigned, so the result equals the tag value
					// only because the default is 1.
					ShadowScale *= ((ImGearRationalInt)data).ToDouble();
				}
			}

			private void SetDefaults()
			{
				BaselineExposure = -0.5;
				ToneFactor = 5.0;
				ShadowScale = DefaultShadowScale;
			}
		}

		/// <summary>
		/// Holds per-page state built by OO: the TIFF page info and filter, the raw sub-tree and
		/// everything ParseMetadata extracts. RO and QO read it, and QO also writes a derived
		/// AsShotNeutral back into Calibration.
		/// </summary>
		internal class RawPageInfo : HY
		{
			private const int Reserved1 = 2112;
			private const int Reserved2 = 2;
			public GTB.WSB TiffInfo;
			public GTB TiffFilter;
			public UQB.PQB Options;
			public int DiagonalWidth;
			public int OriginTop;
			public int OriginLeft;
			public int RasterHeight;
			public int RasterWidth;
			public double[] DefaultScale;
			public int[] DefaultCropSize;
			public int[] DefaultCropOrigin;
			public string Label1 = string.Empty;
			public string Label2 = string.Empty;
			public string Label3 = string.Empty;
			public int CropHeight;
			public int CropWidth;
			public int ImageHeight;
			public int ImageWidth;
			public int RowOffset;
			public int ColumnOffset;
			public double[] ExtraDoubles;
			public int[] ExtraInts;
			public ImGearRectangle ExtraRectangle = new ImGearRectangle(0, 0, 0, 0);
			public uint ExtraFlags;
			private int mode = -1;
			public int CfaLayout;
			public bool ApplyRawProcessing;
			public bool ApplyWhiteBalance;
			public bool ApplyToneCurve;
			public bool UseAsShotNeutral;
			public FH Source;
			public ImGearMetadataTree RawIfd;
			public ImGearCFAColor[,] CfaPattern;
			public GQ BlackLevels;
			public uint WhiteLevel;
			public int[] ActiveArea;
			public int BayerGreenSplit;
			public UQB.ColorCalibration Calibration;
			public UQB.ToneParameters Tone;
			public short[] LinearizationTable;

			public bool IsModeSet
			{
				get
				{
					return mode == 1;
				}
			}

			public bool IsSupported
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Mirrors the condition in ParseMetadata that sets DiagonalWidth and the raster size,
			/// and RO and QO use it to pick the diagonal path.
			/// </summary>
			public bool IsDiagonalLayout
			{
				get
				{
					if ((TiffInfo.VG == ImGearTIFFCompression.Uncompressed) &&
						(CfaLayout == 2) &&
						(TiffInfo.QH == 2))
					{
						return true;
					}
					return false;
				}
			}

			public RawPageInfo(FH source)
			{
				Source = source;
			}
			/// <summary>
			/// Repeat dimensions are rows × columns and the levels run row by row, so with dims {2,
			/// 2} and levels {a, b, c, d}, A[1, 0] is c. Short and int arrays become rationals with
			/// denominator 1, and a single rational becomes a one-element array. A non-positive
			/// dimension or too few levels raises a bad-format error, and each level is truncated
			/// to int.
			/// </summary>
			private GQ ReadBlackLevels(ImGearMetadataTree ifd)
			{
				GQ result;
				result = new GQ();
				ImGearMetadataNode dimNode = ifd.Children.L(ImGearTIFTagIDs.TIF_BLACK_LEVEL_REPEAT_DIM);
				ImGearMetadataNode levelNode = ifd.Children.L(ImGearTIFTagIDs.TIF_BLACK_LEVEL);
				if ((dimNode != null) && (levelNode != null))
				{
					short[] repeatDim = (short[])((dimNode as ImGearMetadataLeaf).Data);
					// Fewer than two dimensions is rejected before repeatDim[1] is indexed.
					if (repeatDim.Length < 2)
					{
						ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorBadFormatData);
					}
					ImGearRationalInt[] levels;
					if ((levelNode as ImGearMetadataLeaf).Data is ImGearRationalInt)
					{
						levels = new ImGearRationalInt[1] {(ImGearRationalInt)(levelNode as ImGearMetadataLeaf).Data};
					}
					else if ((levelNode as ImGearMetadataLeaf).Data is short[])
					{
						short[] shorts = (levelNode as ImGearMetadataLeaf).Data as short[];
						levels = new ImGearRationalInt[shorts.Length];
						for (int t = 0; t < shorts.Length; t++)
						{
							levels[t].Numerator = shorts[t];
							levels[t].Denominator = 1;
						}
					}
					else if ((levelNode as ImGearMetadataLeaf).Data is int[])
					{
						int[] intergers = (levelNode as ImGearMetadataLeaf).Data as int[];
						levels = new ImGearRationalInt[intergers.Length];
						for (int t = 0; t < intergers.Length; t++)
						{
							levels[t].Numerator = intergers[t];
							levels[t].Denominator = 1;
						}
					}
					else
					{
						levels = (ImGearRationalInt[])(levelNode as ImGearMetadataLeaf).Data;
					}
					if ((repeatDim[0] <= 0) || (repeatDim[1] <= 0) || (levels == null) ||
						((long)levels.Length < (long)repeatDim[0] * repeatDim[1]))
					{
						ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorBadFormatData);
					}
					result.A = new int[(int)repeatDim[0], (int)repeatDim[1]];
					for (int t = 0; t < repeatDim[0]; t++)
					{
						for (int j = 0; j < repeatDim[1]; j++)
						{
							result.A[t, j] = (int)levels[t * repeatDim[1] + j].ToDouble();
						}
					}
				}
				// Horizontal and vertical deltas fill B and C independently of the repeat pattern,
				// each truncated to int; a missing tag leaves the array null, which QO counts as
				// zero.
				dimNode = ifd.Children.L(ImGearTIFTagIDs.TIF_BLACK_LEVEL_DELTA_H);
				if (dimNode != null)
				{
					ImGearRationalInt[] deltas = (ImGearRationalInt[])((dimNode as ImGearMetadataLeaf).Data);
					result.B = new int[deltas.GetLength(0)];
					for (int t = 0; t < deltas.GetLength(0); ++t)
					{
						result.B[t] = (int)deltas[t].ToDouble();
					}
				}
				dimNode = ifd.Children.L(ImGearTIFTagIDs.TIF_BLACK_LEVEL_DELTA_V);
				if (dimNode != null)
				{
					ImGearRationalInt[] deltas = (ImGearRationalInt[])((dimNode as ImGearMetadataLeaf).Data);
					result.C = new int[deltas.GetLength(0)];
					for (int t = 0; t < deltas.GetLength(0); ++t)
					{
						result.C[t] = (int)deltas[t].ToDouble();
					}
				}
				return result;
			}

			/// <summary>
			/// A missing tag means 65535. Otherwise the value is narrowed to ushort, so only its
			/// low 16 bits are kept.
			/// </summary>
			private uint ReadWhiteLevel(ImGearMetadataTree ifd)
			{
				ImGearMetadataNode node = ifd.Children.L(ImGearTIFTagIDs.TIF_WHITE_LEVEL);
				if (node == null)
				{
					return ushort.MaxValue;
				}
				object data = (node as ImGearMetadataLeaf).Data;
				if (data is short[])
				{
					return (ushort)GTB.IAB(data)[0];
				}
				int result = GTB.FAB(data);
				return (ushort)result;
			}
			/// <summary>
			/// Dimensions are read as rows first and columns second, and the pattern bytes fill the
			/// array row by row, so with dims {2, 2} the third byte becomes pattern[1, 0]. Missing
			/// dims return null, which makes QO skip KCB.A, while bad dims or too few pattern bytes
			/// raise a bad-format error.
			/// </summary>
			private ImGearCFAColor[,] ReadCfaPattern(ImGearMetadataTree ifd)
			{
				ImGearMetadataNode node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_CFA_REPEAT_PATTERN_DIM);
				if (node == null)
				{
					return null;
				}
				int x;
				int y;
				object data = (node as ImGearMetadataLeaf).Data;
				short[] shorts = data as short[];
				if ((shorts == null) || (shorts.Length < 2) || (shorts[0] <= 0) || (shorts[1] <= 0))
				{
					ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorBadFormatData);
				}
				y = shorts[0];
				x = shorts[1];
				node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_CFA_PATTERN);
				byte[] pat = (node == null) ? null : (node as ImGearMetadataLeaf).Data as byte[];
				if ((pat == null) || ((long)pat.Length < (long)x * y))
				{
					ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorBadFormatData);
				}
				ImGearCFAColor[,] pattern = new ImGearCFAColor[y, x];
				for (int i = 0; i < y; i++)
				{
					for (int j = 0; j < x; j++)
					{
						pattern[i, j] = (ImGearCFAColor)pat[i * x + j];
					}
				}
				return pattern;
			}
			
			/// <summary>
			/// Every matrix is read as three columns with values.Length / 3 rows, and any remainder
			/// values are ignored.
			/// </summary>
			private UQB.ColorCalibration ReadColorCalibration(ImGearMetadataTree ifd)
			{
				UQB.ColorCalibration result = new UQB.ColorCalibration();
				ImGearMetadataLeaf node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_CAMERA_CALIBRATION1);
				ImGearRationalInt[] values;
				short illuminant;
				// rowCount starts at 3 but each matrix read overwrites it. matrixRows stays 0
				// until a colour matrix is found and then fixes the size of ColorMatrix2,
				// AnalogBalance and AsShotNeutral.
				int rowCount = 3;
				int matrixRows = 0;
				if (node != null)
				{
					values = node.Data as ImGearRationalInt[];
					rowCount = values.Length / 3;
					result.CameraCalibration1 = new double[rowCount, 3];
					for (int i = 0; i < rowCount; i++)
					{
						for (int j = 0; j < 3; j++)
						{
							result.CameraCalibration1[i, j] = values[i * 3 + j].ToDouble();
						}
					}
				}
				node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_CAMERA_CALIBRATION2);
				if (node != null)
				{
					values = node.Data as ImGearRationalInt[];
					rowCount = values.Length / 3;
					result.CameraCalibration2 = new double[rowCount, 3];
					for (int i = 0; i < rowCount; i++)
					{
						for (int j = 0; j < 3; j++)
						{
							result.CameraCalibration2[i, j] = values[i * 3 + j].ToDouble();
						}
					}
				}
				node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_COLOR_MATRIX1);
				if (node != null)
				{
					values = node.Data as ImGearRationalInt[];
					matrixRows = rowCount = values.Length / 3;
					result.ColorMatrix1 = new double[rowCount, 3];
					for (int i = 0; i < rowCount; i++)
					{
						for (int j = 0; j < 3; j++)
						{
							result.ColorMatrix1[i, j] = values[i * 3 + j].ToDouble();
						}
					}
				}
				node = ifd.Children.L(ImGearTIFTagIDs.TIF_CALIBRATION_ILLUMINANT_1);
				if (node != null)
				{
					illuminant = (short)(node.Data);
					result.Illuminant1 = (ImGearIlluminant)(illuminant);
				}
				else
				{
					// Missing illuminant tags default to STANDARD_LIGHT_A for the first matrix and
					// D65 for the second.
					result.Illuminant1 = ImGearIlluminant.STANDARD_LIGHT_A;
				}
				node = ifd.Children.L(ImGearTIFTagIDs.TIF_COLOR_MATRIX2);
				if (node != null)
				{
					values = node.Data as ImGearRationalInt[];
					rowCount = (values.Length) / 3;
					// ColorMatrix2 must match the first matrix's row count: extra rows are
					// dropped, and a shorter matrix is discarded, since rowCount 0 leaves
					// ColorMatrix2 null. For example, a 4-row first matrix with a 3-row second
					// gives no ColorMatrix2.
					if (matrixRows > 0)
					{
						if (rowCount > matrixRows)
						{
							rowCount = matrixRows;
						}
						else if (rowCount < matrixRows)
						{
							rowCount = 0;
						}
					}
					else
					{
						matrixRows = rowCount;
					}
					if (rowCount > 0)
					{
						result.ColorMatrix2 = new double[rowCount, 3];
						for (int i = 0; i < rowCount; i++)
						{
							for (int j = 0; j < 3; j++)
							{
								result.ColorMatrix2[i, j] = values[i * 3 + j].ToDouble();
							}
						}
					}
				}
				node = ifd.Children.L(ImGearTIFTagIDs.TIF_CALIBRATION_ILLUMINANT_2);
				if (node != null)
				{
					illuminant = (short)(node.Data);
					result.Illuminant2 = (ImGearIlluminant)(illuminant);
				}
				else
				{
					result.Illuminant2 = ImGearIlluminant.D65;
				}
				node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_ANALOG_BALANCE);
				ImGearRationalInt[] rational;
				if (node != null)
				{
					rational = node.Data as ImGearRationalInt[];
					// The balance array is sized to matrixRows when that is known, then padded
					// with 1.0 or truncated; with 3 matrix rows a 2-value tag gives {v0, v1, 1.0}.
					int count = (matrixRows > 0) ? matrixRows : rational.Length;
					int copyPatch = Math.Min(count, rational.Length);
					result.AnalogBalance = new double[count];
					for (int i = 0; i < copyPatch; i++)
					{
						result.AnalogBalance[i] = rational[i].ToDouble();
					}
					if (count > rational.Length)
					{
						for (int i = rational.Length; i < count; i++)
						{
							result.AnalogBalance[i] = 1.0;
						}
					}
				}
				node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_AS_SHOT_NEUTRAL);
				if (node != null)
				{
					rational = node.Data as ImGearRationalInt[];
					// AsShotNeutral follows the same sizing and 1.0 padding as AnalogBalance.
					int count = (matrixRows > 0) ? matrixRows : rational.Length;
					int copyPatch = Math.Min(count, rational.Length);
					result.AsShotNeutral = new double[count];
					for (int i = 0; i < copyPatch; i++)
					{
						result.AsShotNeutral[i] = rational[i].ToDouble();
					}
					if (count > rational.Length)
					{
						for (int i = rational.Length; i < count; i++)
						{
							result.AsShotNeutral[i] = 1.0;
						}
					}
				}
				node = ifd.Children.L(
					ImGearTIFTagIDs.TIF_AS_SHOT_WHITE_XY);
				if (node != null)
				{
					rational = node.Data as ImGearRationalInt[];
					// Only the first two rationals are used, as the white x and y.
					result.AsShotWhiteXY = new ImGearDoublePoint(rational[0].ToDouble(), rational[1].ToDouble());
				}
				result.Flag = false;
				return result;
			}

			/// <summary>
			/// Returns 0 when the tag is missing or its data is not a boxed int.
			/// </summary>
			private int ReadBayerGreenSplit(ImGearMetadataTree ifd)
			{
				ImGearMetadataNode node = ifd.Children.L(ImGearTIFTagIDs.TIF_BAYER_GREEN_SPLIT);
				if (node == null)
				{
					return 0;
				}
				object data = (node as ImGearMetadataLeaf).Data;
				if (!(data is int))
				{
					return 0;
				}
				return (int)(data);
			}
			/// <summary>
			/// Order matters here: the raw tags are copied into TiffInfo.WL and TiffInfo.PP runs
			/// before the image size is taken from TiffInfo.L and K. That size then feeds the
			/// diagonal geometry and the crop size.
			/// </summary>
			public void ParseMetadata(ImGearMetadataTree ifd, CY saveOptions)
			{
				// Without a raw sub-tree, the main tree supplies the raw tags and Calibration and
				// Tone stay null. With one, calibration and tone still come from the main tree,
				// while layout, level and crop tags come from the sub-tree.
				ImGearMetadataTree rawIfd = UQB.FindRawSubIfd(ifd);
				if (rawIfd == null)
				{
					rawIfd = ifd;
					this.Calibration = null;
					this.Tone = null;
				}
				else
				{
					this.Calibration = this.ReadColorCalibration(ifd);
					this.Tone = new UQB.ToneParameters(ifd);
				}
				if (rawIfd != null)
				{
					TiffInfo.WL = new ImGearMetadataTree(ImGearMetadataFormats.TIFF, 
						(int)ImGearMetadataFormats.TIFF);
					foreach (object metadataNode in rawIfd.Children)
					{
						ImGearMetadataNode child = (ImGearMetadataNode)(metadataNode);
						// WL receives a clone of each child rather than the child itself.
						TiffInfo.WL.Children.Add((ImGearMetadataNode)child.Clone());
					}
					TiffInfo.PP(new GTB.ZSB(), Source);
					RawIfd = rawIfd;
					ImageHeight = TiffInfo.L;
					ImageWidth = TiffInfo.K;
					ImGearMetadataLeaf node = rawIfd.Children.L(
						ImGearTIFTagIDs.TIF_DEFAULT_SCALE);

					if (node != null)
					{
						ImGearRationalInt[] values = (ImGearRationalInt[])(node.Data);
						this.DefaultScale = new double[2] {values[0].ToDouble(), values[1].ToDouble()};
					}
					node = rawIfd.Children.L(
						ImGearTIFTagIDs.TIF_DEFAULT_CROP_ORIGIN);
					if (node != null)
					{
						this.DefaultCropOrigin = GTB.HAB(node.Data);
					}
					node = rawIfd.Children.L(
						ImGearTIFTagIDs.TIF_DEFAULT_CROP_SIZE);
					if (node != null)
					{
						this.DefaultCropSize = GTB.HAB(node.Data);
					}
					// Orientation is read from the main tree, not the raw sub-tree.
					node = ifd.Children.L(
						ImGearTIFTagIDs.ORIENTATION);
					if (node != null)
					{
						TiffInfo.XE = (ImGearOrientationModes)GTB.FAB(node.Data);
					}
					node = rawIfd.Children.L(
						ImGearTIFTagIDs.TIF_LINEARIZATION_TABLE);
					if (node != null)
					{
						this.LinearizationTable = GTB.IAB(node.Data);
					}
					else
					{
						this.LinearizationTable = null;
					}
					node = rawIfd.Children.L(
						ImGearTIFTagIDs.TIF_ACTIVE_AREA);
					if (node != null)
					{
						this.ActiveArea = GTB.HAB(node.Data);
					}
					else
					{
						this.ActiveArea = null;
					}
					node = rawIfd.Children.L(
						ImGearTIFTagIDs.TIF_CFA_LAYOUT);
					if (node != null)
					{
						CfaLayout = GTB.FAB(node.Data);
					}
					// Uncompressed two-sample data with CfaLayout 2 are treated as diagonal:
					// DiagonalWidth = (ImageWidth + 1) / 2, RasterWidth = ImageHeight +
					// DiagonalWidth and RasterHeight is one less, so 4 × 3 gives 2, 5 and 4. These
					// data get a fixed 2 × 2 green/blue, red/green pattern instead of the CFA
					// tags.
					if ((CfaLayout == 2) && (TiffInfo.VG == ImGearTIFFCompression.Uncompressed) &&
						(TiffInfo.QH == 2))
					{
						this.DiagonalWidth = (this.ImageWidth + 1) / 2;
						this.RasterWidth = this.ImageHeight + this.DiagonalWidth;
						this.RasterHeight = this.RasterWidth - 1;
						this.OriginTop = 0;
						this.OriginLeft = 0;
						this.CfaPattern = new ImGearCFAColor[2, 2];
						this.CfaPattern[0, 0] = ImGearCFAColor.GREEN;
						this.CfaPattern[0, 1] = ImGearCFAColor.BLUE;
						this.CfaPattern[1, 0] = ImGearCFAColor.RED;
						this.CfaPattern[1, 1] = ImGearCFAColor.GREEN;
					}
					else
					{
						this.CfaPattern = this.ReadCfaPattern(rawIfd);
					}
					this.BlackLevels = this.ReadBlackLevels(rawIfd);
					this.WhiteLevel = this.ReadWhiteLevel(rawIfd);
					// The crop size equals the image size, so QO's centred crop starts at 0, 0
					// until the default-crop tags narrow it.
					this.CropWidth = this.ImageWidth;
					this.CropHeight = this.ImageHeight;
					this.BayerGreenSplit = this.ReadBayerGreenSplit(rawIfd);
				}
			}
			public override ImGearCompressions VL
			{
				get
				{
					return TiffInfo.VL;
				}
			}

			/// <summary>
			/// Stores the metadata tree of the page.
			/// </summary>
			public void SetMetadata(ImGearMetadataTree metadata)
			{
				WL = metadata;
			}
		}

		/// <summary>
		/// Opens the source as an ordinary TIFF page 0 with default options and a new detection
		/// structure, and keeps the TIFF filter and its page info for YO and XO.
		/// </summary>
		internal class TiffPageInfo : IY
		{
			public HY PageInfo;
			public KY Filter;
			public TiffPageInfo(FH source)
			{

				source.SB(0, EZ.A);
				Filter = (KY)ImGearFileFormats.Filters.Get(ImGearFormats.TIFF);
				PageInfo = Filter.OO(source, 0, true, Filter.MO(), new DY(),
					new ImGearLoadOptions());
			}

			public override ImGearCompressions VL
			{
				get
				{
					return PageInfo.VL;
				}
			}
		}
	}
}
