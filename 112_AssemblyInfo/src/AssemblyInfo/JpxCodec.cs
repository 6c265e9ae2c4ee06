/*
 * Connects JPEG 2000 (JPX) reading and writing to a format-plugin framework by calling native jpx
 * functions. Each native call copies a PageState struct into an unmanaged block and frees it in a
 * finally. Reading is a three-step path: LoadPage reads only the header into a JpxPageData,
 * CreateRasterPage builds an empty raster from it, and WriteRasterPage has the native reader fill
 * that raster using the parameters captured in LoadPage. Saving goes through CreateSaveContext,
 * then SavePage, which hands the page to JpxPageData.WriteEncodedData. CopyMetadata pairs a source
 * and a target state for a native metadata update.
 */
namespace AssemblyInfo
{
	using System;
	using System.Collections;
	using ImageGear.Core;
	using ImageGear.Formats;
	using ImageGear.Formats.JPEG2K;

	internal class JpxCodec : FormatPluginBase
	{
		/// <summary>
		/// InitializeParameters must finish here, because CreateDefaultOptions reads the defaults
		/// it stores in G.
		/// </summary>
		public JpxCodec()
		{
			InitializeDescription();
			InitializeParameters();
		}


		/// <summary>
		/// Returns a new instance on every call, so instances share no state.
		/// </summary>
		public static IImGearFormat Create()
		{
			return new JpxCodec();
		}


		/// <summary>
		/// Sets the format id to JPX and loads the inherited fields B, C, D and F from numbered
		/// entries in the embedded string table.
		/// </summary>
		private void InitializeDescription()
		{
			this.A = ImGearFormats.JPX;
			B = EmbeddedStringTable.ReadString(2185);
			C = EmbeddedStringTable.ReadString(2192);
			D = EmbeddedStringTable.ReadString(2233);
			F = EmbeddedStringTable.ReadString(2244);
		}


		private void InitializeParameters()
		{
			// Writes default JPEG 2000 parameters into G. CreateDefaultOptions and CopyMetadata
			// later read options back from G.
			ImGearJPEG2K.SetDefaultParameters(G);
		}


		override public CodecHandle CreateDefaultOptions()
		{
			// CopyMetadata casts this result to Jpeg2KOptions, so ReadOptions must return that
			// type.
			return ImGearJPEG2K.ReadOptions(G);
		}


		/// <summary>
		/// Reports true only when at least 23 bytes are available and seven fixed byte values
		/// match: offsets 4 through 7 and 20 through 22. All other bytes are ignored.
		/// </summary>
		override public bool IsJpeg2KFile(DataSource source)
		{
			bool Result = false;
			// This value goes back to source.SB in the finally, so the check ends in the same
			// place whether it matches, misses or throws.
			long pos = source.PB;
			// Any exception from the reads is swallowed, so a failing source gives false rather
			// than an error.
			try
			{
				if (source.QB >= 23)
				{
					byte[] Buffer = source.PC(23);
					if (Buffer[4] == 106 && Buffer[5] == 80 && Buffer[6] == (byte)' ' &&
						Buffer[7] == (byte)' ' && Buffer[20] == 106 && Buffer[21] == 112 && Buffer[22] == 120)
					{
						Result = true;
					}
				}
			}
			catch (Exception) { }
			finally
			{
				source.SB(pos, StreamSeekMode.A);
			}
			return Result;
		}


		/// <summary>
		/// Wraps a ChannelKind so it can travel inside a ChannelDescriptor; CreateSaveContext casts
		/// it back to read the kind.
		/// </summary>
		private class ChannelTag
		{
			public ChannelKind Kind;


			public ChannelTag(ChannelKind Kind)
			{
				this.Kind = Kind;
			}
		}


		/// <summary>
		/// Asks the native codec for the page count of the source.
		/// </summary>
		override public int GetPageCount(DataSource source, CodecHandle handle)
		{
			// Throws InvalidCastException if the handle is not a Jpeg2KOptions.
			ImGearJPEG2K.Jpeg2KOptions Options = (ImGearJPEG2K.Jpeg2KOptions)handle;
			// Uses page index 0 and LOSSY, because the count does not depend on any one page.
			ImGearJPEG2K.NativeOptions Data = new ImGearJPEG2K.NativeOptions(Options,
				ImGearJPEG2KCompressions.LOSSY, 0);
			Jpeg2kNativeMethods.PageState c_Data;
			c_Data = default(Jpeg2kNativeMethods.PageState);
			IntPtr p_Data = IntPtr.Zero;
			int Result = 0;
			try
			{
				c_Data.Context = source;

				// The managed struct is copied into unmanaged memory because the native function
				// takes a pointer. Its size comes from the marshaled layout, not the managed one.
				p_Data = System.Runtime.InteropServices.Marshal.AllocHGlobal(
					System.Runtime.InteropServices.Marshal.SizeOf(c_Data));
				System.Runtime.InteropServices.Marshal.StructureToPtr(c_Data, p_Data, false);
				// The native return value is returned unchanged as the page count.
				Result = Jpeg2kNativeMethods.ig_net_jpx_count_pages(p_Data, ref Data);
			}
			finally
			{
				if (p_Data != IntPtr.Zero)
				{
					// DestroyStructure releases memory owned by the marshaled fields; FreeHGlobal
					// alone would free only the block itself.
					System.Runtime.InteropServices.Marshal.DestroyStructure(p_Data,
						typeof(Jpeg2kNativeMethods.PageState));
					System.Runtime.InteropServices.Marshal.FreeHGlobal(p_Data);
				}
				// Runs even if allocation failed, because Context was assigned before the
				// allocation.
				c_Data.Dispose();
			}
			return Result;
		}


		/// <summary>
		/// Reads only the header of one page: size, channel count and depth, color space, palette
		/// and metadata tree; pixel data is decoded later in WriteRasterPage using the options stored
		/// on the result.
		/// </summary>
		override public PageInfo LoadPage(DataSource source, int pageIndex, bool flag, CodecHandle handle)
		{
			ImGearJPEG2K.Jpeg2KOptions Options = (ImGearJPEG2K.Jpeg2KOptions)handle;
			JpxPageData Decompress_Tree = new JpxPageData();
			ImGearJPEG2K.NativeOptions Data = new ImGearJPEG2K.NativeOptions(Options,
				ImGearJPEG2KCompressions.LOSSY, pageIndex);
			Jpeg2kNativeMethods.PageState c_Data;
			c_Data = default(Jpeg2kNativeMethods.PageState);
			IntPtr p_Data = IntPtr.Zero;
			// WriteRasterPage later reads Weights from this, so it must be set before the page info
			// is returned.
			Decompress_Tree.SourceImage = Options;
			try
			{
				c_Data.Context = source;
				// A new JPX metadata head goes to the native reader; after the header call its
				// Child is kept only if it is an ImGearMetadataTree.
				c_Data.MetadataHead = new ImGearMetadataHead(ImGearMetadataFormats.JPX);
				IntPtr p_Out;
				long SizeB4 = source.PB;
				int Counter = 0;
				int Depth = 1;
				int Num_Components = 0;
				p_Data = System.Runtime.InteropServices.Marshal.AllocHGlobal(
					System.Runtime.InteropServices.Marshal.SizeOf(c_Data));
				System.Runtime.InteropServices.Marshal.StructureToPtr(c_Data, p_Data, false);
				// Fills Data by ref and returns a DibBuffer pointer in p_Out. Data is kept as
				// EncodeParams so WriteRasterPage can decode with the same parameters.
				Jpeg2kNativeMethods.get_ig_jpx_net_header(p_Data, ref Data, Options.Weights, out p_Out);
				Decompress_Tree.EncodeParams = Data;

				Jpeg2kNativeMethods.DibBuffer c_Out = (Jpeg2kNativeMethods.DibBuffer)
					System.Runtime.InteropServices.Marshal.PtrToStructure(p_Out,
					typeof(Jpeg2kNativeMethods.DibBuffer));
				Decompress_Tree.WL = c_Data.MetadataHead.Child as ImGearMetadataTree;
				((ImGearMetadataNode)Decompress_Tree.WL).K();

				// Counter is 0, so SampleCount equals ChannelCount, and every sample takes the
				// depth of channel 0. Example: 3 channels with ChannelDepths[0] = 8 give
				// SampleCount 3 and PixelValue 8.
				Depth = c_Out.ChannelCount;
				Decompress_Tree.PixelValue = c_Out.ChannelDepths[0];
				Decompress_Tree.SampleCount = Depth - Counter;
				Decompress_Tree.Width = c_Out.Width;
				Decompress_Tree.Height = c_Out.Height;
				Decompress_Tree.ColorSpace = c_Out.ColorSpace;

				if (Num_Components != 0)
				{
					Decompress_Tree.IsTopDown = true;
				}
				else
				{
					Decompress_Tree.IsTopDown = false;
				}

				// Palette bytes come in groups of four, ordered blue, green, red, reserved.
				// Example: bytes {10,20,30,0} give Red 30, Green 20, Blue 10. Integer division
				// drops any leftover bytes past a multiple of four.
				if (c_Out.PixelData != null)
				{
					Decompress_Tree.YL = new ImGearRGBQuad[c_Out.PixelData.Length/4];
					for (int i = 0; i < Decompress_Tree.YL.Length; i++)
					{
						Decompress_Tree.YL[i].Red = c_Out.PixelData[i*4 + 2];
						Decompress_Tree.YL[i].Green = c_Out.PixelData[i*4 + 1];
						Decompress_Tree.YL[i].Blue = c_Out.PixelData[i*4];
						Decompress_Tree.YL[i].Reserved = c_Out.PixelData[i*4 + 3];
					}
				}
			}
			catch (ImGearException gex)
			{
				// Re-raises with the same code and message. Other exception types pass through
				// untouched, and the finally runs in both cases.
				ImGearException.ThrowError(gex.ErrorCode, gex.Message);
			}
			finally
			{
				if (p_Data != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.DestroyStructure(p_Data,
						typeof(Jpeg2kNativeMethods.PageState));
					System.Runtime.InteropServices.Marshal.FreeHGlobal(p_Data);
				}
				c_Data.Dispose();
			}
			return Decompress_Tree;
		}


		/// <summary>
		/// Per-page state passed between LoadPage, CreateRasterPage and WriteRasterPage, and used in
		/// SavePage to drive the write.
		/// </summary>
		private class JpxPageData : PageInfo
		{
			int width;
			int height;
			int sampleCount;
			int pixelValue;
			int componentCount;
			int resolutionX;
			int resolutionY;
			ImGearColorSpaceIDs colorSpace;
			bool isModified;
			bool isComplete;
			int streamCount;
			ushort[] channelTags;
			bool isTopDown;
			/// <summary>
			/// A public field rather than a property so it can be passed by ref to the native read
			/// call.
			/// </summary>
			public ImGearJPEG2K.NativeOptions EncodeParams;
			public ImGearJPEG2K.Jpeg2KOptions SourceImage;
			public byte[] RawBytes;
			/// <summary>
			/// Starts at -1 so the first pre-increment in SavePage yields component 0.
			/// </summary>
			int lastComponentIndex = -1;


			public JpxPageData() { }


			public bool IsTopDown
			{
				get { return isTopDown; }
				set { isTopDown = value; }
			}


			public int LastComponentIndex
			{
				get { return lastComponentIndex; }
				set { lastComponentIndex = value; }
			}


			public int PixelValue
			{
				get { return pixelValue; }
				set { pixelValue = value; }
			}


			public int SampleCount
			{
				get { return sampleCount; }
				set { sampleCount = value; }
			}


			public int ResolutionX
			{
				get { return resolutionX; }
				set { resolutionX = value; }
			}


			public int ResolutionY
			{
				get { return resolutionY; }
				set { resolutionY = value; }
			}


			public int Width
			{
				get { return width; }
				set { width = value; }
			}


			public int Height
			{
				get { return height; }
				set { height = value; }
			}


			public int ComponentCount
			{
				get { return componentCount; }
			}


			public bool IsModified
			{
				get { return isModified; }
				set { isModified = value; }
			}


			public bool IsComplete
			{
				get { return isComplete; }
				set { isComplete = value; }
			}


			public int StreamCount
			{
				get { return streamCount; }
				set { streamCount = value; }
			}


			public ushort[] ChannelTags
			{
				get { return channelTags; }
				set { channelTags = value; }
			}


			public ImGearColorSpaceIDs ColorSpace
			{
				get { return colorSpace; }
				set { colorSpace = value; }
			}


			/// <summary>
			/// Encodes the page into target through ig_net_jpx_write, using LOSSY and page 0. The
			/// page, the target and the page's own metadata head travel in the PageState.
			/// </summary>
			public void WriteEncodedData(ImGearRasterPage page, TextMetadata text, ImGearJPEG2K.Jpeg2KOptions options,
				DataSource target, SaveContext context)
			{
				ImGearJPEG2K.NativeOptions Data = new ImGearJPEG2K.NativeOptions(options,
					ImGearJPEG2KCompressions.LOSSY, 0);
				Jpeg2kNativeMethods.PageState c_Data;
				c_Data = default(Jpeg2kNativeMethods.PageState);
				IntPtr p_Data = IntPtr.Zero;
				try
				{
					c_Data.Raster = page;
					c_Data.Context = target;
					c_Data.MetadataHead = page.Metadata;

					p_Data = System.Runtime.InteropServices.Marshal.AllocHGlobal(
						System.Runtime.InteropServices.Marshal.SizeOf(c_Data));
					System.Runtime.InteropServices.Marshal.StructureToPtr(c_Data,
						p_Data, true);
					int Result = Jpeg2kNativeMethods.ig_net_jpx_write(p_Data, ImGearJPEG2KCompressions.LOSSY,
						ref Data, options.Weights, 0, 0);
				}
				finally
				{
					c_Data.Dispose();
					if (p_Data != IntPtr.Zero)
					{
						System.Runtime.InteropServices.Marshal.DestroyStructure(p_Data,
							typeof(Jpeg2kNativeMethods.PageState));
						System.Runtime.InteropServices.Marshal.FreeHGlobal(p_Data);
					}
				}
			}


			/// <summary>
			/// Reports JPEG_2000 whatever options were used.
			/// </summary>
			public override ImGearCompressions Compression
			{
				get { return ImGearCompressions.JPEG_2000; }
			}
		}


		/// <summary>
		/// Filled by ReadTextMetadata with string data only; a field stays null when no matching
		/// leaf is found.
		/// </summary>
		private class TextMetadata
		{
			public Object Title;
			public Object Description;
		}


		/// <summary>
		/// Values start at 1, so default(ChannelKind), which is 0, matches no member and falls to
		/// the default branch in CreateSaveContext.
		/// </summary>
		private enum ChannelKind
		{
			Indexed1Bit = 1,
			Indexed4Bit = 2,
			Indexed8Bit = 3,
			Rgb8 = 4,
			Rgb16 = 5,
			Gray8 = 6,
			Extra8 = 7,
		}


		override public PageInfo LoadPageWithOptions(
			DataSource source, 
			int pageIndex, 
			bool flag, 
			CodecHandle handle, 
			ReadContext context, 
			ImGearLoadOptions loadOptions)
		{
			// The header read comes first so the XMP step has a metadata tree to work on.
			PageInfo Result = LoadPage(source, pageIndex, flag, handle);

			// Replaces the metadata tree gathered by LoadPage with the result of XMP parsing under
			// the caller's load options.
			ImGearJPEG2K.ParseXmpMetadata(Result.WL, loadOptions, 28, 29,
				30, ImGearMetadataFormats.JPX, 
				31);

			return Result;
		}


		override public ImGearRasterPage CreateRasterPage(PageInfo info)
		{
			int[] BitsPerSample;
			ImGearRasterPage Page = null;
			JpxPageData Input = (JpxPageData)info;
			// One entry per sample, each set to the page depth. Example: SampleCount 3 and
			// PixelValue 8 give {8, 8, 8}.
			BitsPerSample = new int[Input.SampleCount];

			for (int x = 0; x < Input.SampleCount; x++)
			{
				BitsPerSample[x] = Input.PixelValue;
			}

			Page = new ImGearRasterPage(Input.Width, Input.Height, 
				new ImGearColorSpace(Input.ColorSpace),
				BitsPerSample, false);

			// Resolution is given as the fractions X/1 and Y/1 in inches.
			Page.DIB.ImageResolution = new ImGearResolution(Input.ResolutionX, 1, Input.ResolutionY, 1,
				ImGearResolutionUnits.INCHES);
			// The palette stays null when LoadPage found no PixelData.
			Page.DIB.Palette = Input.YL;
			Page.Metadata.Child = Input.WL;

			return Page;
		}


		override public void WriteRasterPage(ImGearRasterPage page, DataSource source, PageInfo info)
		{
			source.PB = 0;
			JpxPageData POutput = (JpxPageData)info;
			Jpeg2kNativeMethods.PageState c_Data;
			c_Data = default(Jpeg2kNativeMethods.PageState);
			IntPtr p_Data = IntPtr.Zero;
			c_Data.Context = source;
			// The raster built by CreateRasterPage goes to the native reader, so decoded pixels
			// land in that page.
			c_Data.Raster = page;
			// A new head is used here; the tree from LoadPage is already attached to the page by
			// CreateRasterPage.
			c_Data.MetadataHead = new ImGearMetadataHead(ImGearMetadataFormats.JPX);
			long SizeB4 = source.PB;
			try
			{
				p_Data = System.Runtime.InteropServices.Marshal.AllocHGlobal(
					System.Runtime.InteropServices.Marshal.SizeOf(c_Data));
				System.Runtime.InteropServices.Marshal.StructureToPtr(c_Data, p_Data, false);
				// Uses the EncodeParams and SourceImage captured in LoadPage; page info that lacks
				// them makes this call fail.
				int Result = Jpeg2kNativeMethods.ig_net_jpx_read(p_Data, ref POutput.EncodeParams, POutput.SourceImage.Weights, 1);
			}
			finally
			{
				if (p_Data != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.DestroyStructure(p_Data,
						typeof(Jpeg2kNativeMethods.PageState));
					System.Runtime.InteropServices.Marshal.FreeHGlobal(p_Data);
				}
				c_Data.Dispose();
			}
		}


		/// <summary>
		/// Looks only at a JPX tree with tag 47 under the page metadata and scans its leaf
		/// children; non-leaf nodes are skipped. A string BRAND leaf sets Title and a string
		/// COLOR_SPACE leaf sets Description. A later matching leaf overwrites an earlier one.
		/// </summary>
		private TextMetadata ReadTextMetadata(ImGearRasterPage page)
		{
			TextMetadata Result = new TextMetadata();
			ImGearMetadataNode Child = page.Metadata.Child;

			if (Child != null && Child is ImGearMetadataTree)
			{
				ImGearMetadataTree tmp1 = (ImGearMetadataTree)Child;
				if (tmp1.Format == ImGearMetadataFormats.JPX && tmp1.Tag == 47)
				{
					foreach (ImGearMetadataNode Node in tmp1.Children)
					{
						if (Node is ImGearMetadataLeaf)
						{
							ImGearMetadataLeaf tmp2 = (ImGearMetadataLeaf)Node;
							if (tmp2.Format != ImGearMetadataFormats.JPX)
							{
								// This break is outside the switch, so it ends the whole foreach
								// at the first non-JPX leaf, and no later leaves are read.
								break;
							}
							switch ((ImGearJPXTagIDs)tmp2.Tag)
							{
								case ImGearJPXTagIDs.BRAND:
									if (tmp2.Data is string)
									{
										Result.Title = tmp2.Data;
									}
									break;
								case ImGearJPXTagIDs.COLOR_SPACE:
									if (tmp2.Data is string)
									{
										Result.Description = tmp2.Data;
									}
									break;
								default:
									break;
							}
						}
					}
				}
			}
			return Result;
		}


		/// <summary>
		/// Builds an ordered list of candidate descriptors and lets SaveHelper.U pick one for the
		/// page.
		/// </summary>
		override public SaveContext CreateSaveContext(
			ImGearRasterPage page,
			CodecHandle handle, 
			ImGearCompressions compression, 
			ImGearSaveOptions saveOptions, 
			bool flag)
		{
			ArrayList PutLast = new ArrayList();
			ImGearJPEG2K.Jpeg2KOptions Options = (ImGearJPEG2K.Jpeg2KOptions)handle;

			// The three indexed descriptors are added only for FILE_FORMAT. FILE_FORMAT therefore
			// offers seven candidates and CODESTREAM offers four.
			if (Options.FileFormat == ImGearJPEG2KType.FILE_FORMAT)
			{
				PutLast.Add(new ChannelDescriptor(ImGearColorSpaceIDs.I, 1, 0,
					new ChannelTag(ChannelKind.Indexed1Bit)));
				PutLast.Add(new ChannelDescriptor(ImGearColorSpaceIDs.I, 4, 0,
					new ChannelTag(ChannelKind.Indexed4Bit)));
				int UnusedStream = PutLast.Add(new ChannelDescriptor(
					ImGearColorSpaceIDs.I, 8, 0, new ChannelTag(ChannelKind.Indexed8Bit)));
			}

			int Dex1 = PutLast.Add(new ChannelDescriptor(ImGearColorSpaceIDs.RGB, 8, 0,
				new ChannelTag(ChannelKind.Rgb8)));
			int Dex2 = PutLast.Add(new ChannelDescriptor(ImGearColorSpaceIDs.RGB, 16, 0,
				new ChannelTag(ChannelKind.Rgb16)));
			int Dex3 = PutLast.Add(new ChannelDescriptor(ImGearColorSpaceIDs.I, 8, 0,
				new ChannelTag(ChannelKind.Gray8)));
			PutLast.Add(new ChannelDescriptor(ImGearColorSpaceIDs.YCbCr, 8, 0,
				new ChannelTag(ChannelKind.Extra8)));

			// A null from the helper is returned as is, with no error.
			SaveContext Set = SaveHelper.U(page, PutLast, saveOptions, flag);
			if (Set == null)
			{
				return null;
			}

			ChannelTag tmp3 = (ChannelTag)Set.G;
			switch (tmp3.Kind)
			{
				case ChannelKind.Indexed1Bit:
					{
						break;
					}
				case ChannelKind.Indexed4Bit:
					{
						break;
					}
				case ChannelKind.Indexed8Bit:
					{
						break;
					}
				case ChannelKind.Rgb8:
					{
						break;
					}
				case ChannelKind.Rgb16:
					{
						break;
					}
				case ChannelKind.Gray8:
					{
						break;
					}
				case ChannelKind.Extra8:
					{
						break;
					}
				// Any kind outside the seven members raises UNSUPPORTED_FORMAT.
				default:
				{
					ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FORMAT,
						EmbeddedStringTable.ReadString(2263));
					break;
				}
			}
			return Set;
		}


		override public void SavePage(ImGearRasterPage page, DataSource target, int pageIndex,
			ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions,
			CodecHandle handle)
		{
			// The using disposes the context on every exit, including a throw from the native
			// write.
			using (SaveContext Input = base.CreateSaveContext(page, handle, compression, saveOptions))
			{
				// The mask keeps only values 0 to 3. Example: a color space value of 2 passes, but
				// 4 leaves bit 2 set and is rejected.
				if (Input == null || ((int)page.DIB.ColorSpace.Value & ~3) != 0)
				{
					ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FORMAT,
						EmbeddedStringTable.ReadString(2047), 47, (int)compression);
				}

				ImGearJPEG2K.Jpeg2KOptions Options = (ImGearJPEG2K.Jpeg2KOptions)handle;

				JpxPageData POutput = new JpxPageData();
				TextMetadata ExtraData = ReadTextMetadata(page);

				POutput.IsComplete = true;
				int Count = 0;
				// Gives one stream whose ChannelTags is {0}, since LastComponentIndex goes from -1
				// to 0.
				POutput.StreamCount = Count + 1;
				POutput.ChannelTags = new ushort[POutput.StreamCount];
				POutput.ChannelTags[Count] = (ushort)++POutput.LastComponentIndex;

				// Runs before the write. Its returned tree is set back on the page only after
				// WriteEncodedData has passed page.Metadata to the native writer.
				ImGearMetadataNode TemporaryTree = ImGearJPEG2K.UpdatePageMetadata(page, Input, 28,
					29, 30, ImGearMetadataFormats.JPX,
					ImGearFormats.JPX, 31);

				POutput.WriteEncodedData(page, ExtraData, Options, target, Input);
				ImGearJPEG2K.SetMetadataChild(page, TemporaryTree);

				POutput.IsComplete = true;
			}
		}


		/// <summary>
		/// Builds two native states: c_A holds only the source, and c_Data holds the target
		/// together with the caller's head and its child tree. Both go to
		/// ig_net_jpx_update_page_metadata.
		/// </summary>
		override public void CopyMetadata(DataSource source, DataSource target, ImGearMetadataHead head, int index)
		{
			Jpeg2kNativeMethods.PageState c_A;
			c_A = default(Jpeg2kNativeMethods.PageState);
			Jpeg2kNativeMethods.PageState c_Data;
			c_Data = default(Jpeg2kNativeMethods.PageState);
			IntPtr p_A = IntPtr.Zero;
			IntPtr p_Out = IntPtr.Zero;
			IntPtr p_Data = IntPtr.Zero;
			try
			{
				c_A.Context = source;
				c_Data.Context = target;
				c_Data.MetadataHead = head;
				// Throws InvalidCastException if head.Child is not an ImGearMetadataTree.
				c_Data.CurrentTree = (ImGearMetadataTree)head.Child;
				// A raster with no pixels that only carries the metadata head, so the native side
				// can reach the head through the page.
				c_Data.Raster = new ImGearRasterPage((ImGearDIB)null, (ImGearROI)null, c_Data.MetadataHead,
					(IImGearOrientation)null, (IImGearDICOMDisplaySettings)null, (ImGearColorProfile)null);

				p_A = System.Runtime.InteropServices.Marshal.AllocHGlobal(
					System.Runtime.InteropServices.Marshal.SizeOf(c_A));
				System.Runtime.InteropServices.Marshal.StructureToPtr(c_A, p_A, false);
				p_Data = System.Runtime.InteropServices.Marshal.AllocHGlobal(
					System.Runtime.InteropServices.Marshal.SizeOf(c_Data));
				System.Runtime.InteropServices.Marshal.StructureToPtr(c_Data, p_Data, false);
				// Starts from fresh defaults on every call, independent of any caller handle.
				ImGearJPEG2K.NativeOptions Data = new ImGearJPEG2K.NativeOptions(
					(ImGearJPEG2K.Jpeg2KOptions)CreateDefaultOptions(), ImGearJPEG2KCompressions.LOSSY, 0);
				Data.FileFormat = 0;
				int Result = Jpeg2kNativeMethods.ig_net_jpx_update_page_metadata(p_A, p_Data, ref Data, 0);
			}
			finally
			{
				// Each block is released on its own, so a failure while setting up the second
				// block still frees the first.
				if (p_A != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.DestroyStructure(p_A,
						typeof(Jpeg2kNativeMethods.PageState));
					System.Runtime.InteropServices.Marshal.FreeHGlobal(p_A);
				}
				c_A.Dispose();
				if (p_Data != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.DestroyStructure(p_Data,
						typeof(Jpeg2kNativeMethods.PageState));
					System.Runtime.InteropServices.Marshal.FreeHGlobal(p_Data);
				}
				c_Data.Dispose();
			}
		}
	}


	/// <summary>
	/// Names six box kinds numbered 0 to 5 in declaration order.
	/// </summary>
	internal enum JpxBoxType
	{
		Signature,
		FileType,
		Header,
		ColorSpec,
		Codestream,
		Xml,
	}
}
