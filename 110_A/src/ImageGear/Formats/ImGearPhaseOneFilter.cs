/*
 * Recognizes and loads a camera-raw format by two routes: a stream whose first 32 bits match one
 * of two magic constants, or a TIFF file whose metadata tree carries the same header as a byte
 * blob. Detect and LoadInfo both pick the route the same way, and Detect caches the TIFF tree in
 * retData so LoadInfo can reuse it. PhaseOneData.ParseHeader walks the header's tag directory,
 * fills in geometry, orientation, multipliers, black level and offsets, and returns a model name
 * that is looked up in the models table; detection succeeds when the match is not UNKNOWN.
 * Handle-based page creation and reading are passed straight to the TIFF filter.
 */
using System;
using System.Text;

using ImageGear.Core;
using ImageGear.Formats;

namespace ImageGear.Formats
{
	#region class ImGearPhaseOneFilter : ImGearCameraRawFilter

	internal class ImGearPhaseOneFilter : ImGearCameraRawFilter // determines PhaseOne CameraRaw format
	{
		#region Constants
		private const int PHASE_ONE_MAGIC = 0x49494949;
		private const int PHASE_ONE_MAGIC_BENDIAN = 0x4D4D4D4D;
		#endregion Constants

		#region Fields
		/// <summary>
		/// A new CameraModelTable is built over this array on every GetModel call. The entries
		/// share every argument except name, id and the final value.
		/// </summary>
		private CameraModel[] models = new CameraModel[]
		{
			new CameraModel(ImGearFormatStrings.PHASE_ONE_H10_MODEL, "", CameraModelIDs.PHASEONE_H10, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_H20_MODEL, "", CameraModelIDs.PHASEONE_H20, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_H25_MODEL, "", CameraModelIDs.PHASEONE_H25, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_LIGHTPHASE_MODEL, "", CameraModelIDs.PHASEONE_LIGHTPHASE, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_P20_MODEL, "", CameraModelIDs.PHASEONE_P20, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_P25_MODEL, "", CameraModelIDs.PHASEONE_P25, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_P30_MODEL, "", CameraModelIDs.PHASEONE_P30, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_P45PLUS_MODEL, "", CameraModelIDs.PHASEONE_P45PLUS, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, -1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_P40PLUS_MODEL, "", CameraModelIDs.PHASEONE_P40PLUS, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, 1d),
			new CameraModel(ImGearFormatStrings.PHASE_ONE_P65PLUS_MODEL, "", CameraModelIDs.PHASEONE_P65PLUS, 12, LoadMethod.PhaseOne, 0, 0, 0, 0, 0, 0, 0, 0, 32767, 0.49)
		};
		#endregion Fields

		#region Constructor(s)
		public ImGearPhaseOneFilter()
		{
			InitPhaseOne();
		}
		#endregion Constructor(s)

		#region Private functions
		private void InitPhaseOne()
		{
			this.Format = ImGearFormats.PHASEONE;
			this.Name = ImGearFormatStrings.PHASE_ONE_NAME;
			this.Description = ImGearFormatStrings.PHASE_ONE_DESC;
			this.ShortDescription = ImGearFormatStrings.PHASE_ONE_SHORT_DESC;
		}

		/// <summary>
		/// Detection parses with detectOnly set, so ParseHeader skips the multipliers, embedded
		/// data, key words, strip offsets and black columns.
		/// </summary>
		private bool IsPhaseOne(ImGearMetadataTree tree)
		{
			PhaseOneData tagData;
			return GetModel(tree, out tagData, true).ModelId != CameraModelIDs.UNKNOWN;
		}

		private bool IsPhaseOne(ImGearIOStream stream)
		{
			PhaseOneData tagData;
			return GetModel(stream, out tagData, true).ModelId != CameraModelIDs.UNKNOWN;
		}

		/// <summary>
		/// Stream route. When the header held a black level, ParseHeader set Maximum to 65532 minus
		/// that level, and it replaces the table's 32767 in ModelInfo. Unlike the tree overload,
		/// this sets SanityLevel and leaves FullModelName unset.
		/// </summary>
		private CameraModel GetModel(ImGearIOStream stream, out PhaseOneData tagData, bool detectOnly)
		{
			CameraModelTable table = new CameraModelTable(models);
			tagData = new PhaseOneData();
			string modelName = tagData.ParseHeader(stream, detectOnly);
			CameraModel model = table.Find(modelName);
			tagData.ModelInfo = model;
			if (tagData.Maximum != 0)
			{
				tagData.ModelInfo.Maximum = tagData.Maximum;
			}
			tagData.SanityLevel = 1;
			return model;
		}

		/// <summary>
		/// Tree route. When the tree has no header blob, this returns CameraModelTable.Unknown with
		/// a null tagData. LoadInfo relies on that null to throw.
		/// </summary>
		private CameraModel GetModel(ImGearMetadataTree tree, out PhaseOneData tagData, bool detectOnly)
		{
			CameraModelTable table = new CameraModelTable(models);
			byte[] header = GetPhaseOneHeader(tree);
			if (header == null)
			{
				tagData = null;
				return CameraModelTable.Unknown;
			}
			tagData = new PhaseOneData();
			string modelName = tagData.ParseHeader(header, detectOnly);
			CameraModel model = table.Find(modelName);
			tagData.ModelInfo = model;
			if (tagData.Maximum != 0)
			{
				tagData.ModelInfo.Maximum = tagData.Maximum;
			}
			tagData.FullModelName = ImGearFormatStrings.PHASE_ONE_MAKE + ImGearFormatStrings.MODEL_SEPARATOR + model.Name;
			return model;
		}

		/// <summary>
		/// Descends from child 1100 to its child 1104 and returns the bytes of leaf 1000. It
		/// returns null if 1100 is not a tree, if 1104 is not a tree, if 1000 is not a leaf, or if
		/// the leaf data is not a byte array.
		/// </summary>
		private static byte[] GetPhaseOneHeader(ImGearMetadataTree tree)
		{
			ImGearMetadataTree subTree = null;
			ImGearMetadataNode node = tree.Children.LookUp(1100);
			if (node is ImGearMetadataTree)
			{
				subTree = (ImGearMetadataTree)node;
				node = subTree.Children.LookUp(1104);
				if (!(node is ImGearMetadataTree))
				{
					return null;
				}
				subTree = (ImGearMetadataTree)node;
			}
			byte[] data = null;
			if (subTree != null)
			{
				node = subTree.Children.LookUp(1000);
				if (node is ImGearMetadataLeaf)
				{
					data = ((ImGearMetadataLeaf)node).Data as byte[];
				}
			}
			return data;
		}
		#endregion Private functions

		#region Public methods
		/// <summary>
		/// Uses the TIFF tree that Detect cached in retData when there is one. Otherwise it sniffs
		/// the stream and either parses the raw header directly or reads a TIFF header to obtain
		/// the tree.
		/// </summary>
		public override ImGearFilterData LoadInfo(ImGearIOStream stream, int nPageNo, bool loadMetadata, ImGearRefData refData,
			ImGearIORetData retData, ImGearLoadOptions options)
		{
			ImGearMetadataTree tree = null;
			if (retData != null && retData.Node != null)
			{
				tree = (ImGearMetadataTree)retData.Node.Child;
			}
			PhaseOneData tagData = null;
			if (tree == null)
			{
				// Reads the magic and rewinds, so each parser starts from the original position.
				long ulStartOffset = stream.Position;
				Int32 dwMagic = stream.GetI32();
				stream.Seek(ulStartOffset, ImGearIOStreamSeekType.Begin);
				if (dwMagic == PHASE_ONE_MAGIC || dwMagic == PHASE_ONE_MAGIC_BENDIAN)
				{
					GetModel(stream, out tagData, false);
				}
				else
				{
					ImGearTIFFFilter filter = ((ImGearTIFFFilter)ImGearFileFormats.Filters.Get(ImGearFormats.TIF));
					tree = filter.ReadHeaderOnlyImpl(stream, 0L);
					if (tree == null)
					{
						ImGearException.ThrowError(ImGearErrorCodes.FORMAT_NOT_DETECTABLE, ImGearFormatStrings.UNSUPPORTED_FILE_TYPE);
					}
				}
			}
			// This branch runs both for a cached tree and for one just read from the TIFF header.
			// On the direct-magic path the tree stays null, so no TIFF tags are merged.
			if (tree != null)
			{
				GetModel(tree, out tagData, false);
				if (tagData != null)
				{
					tagData.ReadTiffMetadata(tree);
				}
			}
			if (tagData == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.FORMAT_NOT_DETECTABLE, ImGearFormatStrings.UNSUPPORTED_FILE_TYPE);
			}
			// Runs only after the header and any TIFF tags have filled in the fields.
			tagData.PrepareData();
			tagData.Make = ImGearFormatStrings.PHASE_ONE_MAKE;
			if (loadMetadata)
			{
				// The tree is cloned, so the metadata handed out is not the node object still held
				// in retData.
				if (tree == null)
					tagData.SetMetadata(null);
				else
					tagData.SetMetadata((ImGearMetadataTree)tree.Clone());
			}
			// refData must be a CameraRawRefData, or the cast throws.
			CameraRawRefData rawRefData = (CameraRawRefData)refData;
			tagData.WhiteBalanceMode = rawRefData.WhiteBalanceMode;
			tagData.InterpolationMode = rawRefData.InterpolationMode;
			tagData.OutputColorSpace = rawRefData.OutputColorSpace;
			return tagData;
		}

		/// <summary>
		/// Detection runs in three stages: a TIFF tree already cached in retData, then the raw
		/// magic, then full TIFF detection.
		/// </summary>
		public override bool Detect(ImGearIOStream stream, ref ImGearIORetData retData)
		{
			if (retData.Node != null && retData.Node.Format == ImGearMetadataFormats.TIFF)
			{
				return IsPhaseOne((ImGearMetadataTree)retData.Node.Child);
			}
			long ulStartOffset = stream.Position;
			Int32 dwMagic = stream.GetI32();
			stream.Seek(ulStartOffset, ImGearIOStreamSeekType.Begin);
			if (dwMagic == PHASE_ONE_MAGIC || dwMagic == PHASE_ONE_MAGIC_BENDIAN)
			{
				return IsPhaseOne(stream);
			}
			// The TIFF fallback loads page 0 with metadata. It then stores a clone of the tree in
			// retData and records offset 0, even when IsPhaseOne later returns false.
			ImGearTIFFFilter filter = ((ImGearTIFFFilter)ImGearFileFormats.Filters.Get(ImGearFormats.TIF));
			if (filter.Detect(stream, ref retData))
			{
				ImGearTIFFFilter.TIFFData tiffData = (ImGearTIFFFilter.TIFFData)filter.LoadInfo(stream, 0, true, filter.CreateRefData(), new ImGearIORetData(), new ImGearLoadOptions());
				if (tiffData.MetadataTree != null && tiffData.MetadataTree.Children.Count > 0)
				{
					ImGearMetadataHead head = new ImGearMetadataHead(ImGearMetadataFormats.TIFF);
					head.Child = tiffData.MetadataTree.Clone();
					retData.Node = head;
					StoreDetectionInfo(stream, retData, 0L);
					return IsPhaseOne(tiffData.MetadataTree);
				}
			}
			return false;
		}

		/// <summary>
		/// The orientation comes from the low two bits of header tag 0x100. data must be a
		/// PhaseOneData.
		/// </summary>
		public override ImGearRasterPage CreatePage(ImGearFilterData data)
		{
			ImGearRasterPage page = base.CreatePage(data);
			page.Orientation = new ImGearOrientation((data as PhaseOneData).OrientationMode);
			return page;
		}

		/// <summary>
		/// When tag 0x10f supplied embedded bytes, the base reader decodes them from memory using
		/// the outer stream's byte order. The field is cleared first, so a later call with the same
		/// data reads from the outer stream instead.
		/// </summary>
		public override void ReadRaster(ImGearRasterPage page, ImGearIOStream stream, ImGearFilterData data)
		{
			PhaseOneData tagData = data as PhaseOneData;
			if (tagData.EmbeddedData == null)
			{
				base.ReadRaster(page, stream, data);
				return;
			}

			using (ImGearIOStream embeddedStream = ImGearIOStream.FromBytes(tagData.EmbeddedData))
			{
				tagData.EmbeddedData = null;
				embeddedStream.ByteOrder = stream.ByteOrder;
				base.ReadRaster(page, embeddedStream, data);
			}
		}

		/// <summary>
		/// Any exception from loading the stream as TIFF gives a null handle instead of
		/// propagating.
		/// </summary>
		public override ImGearFilterHandle CreateHandle(ImGearIOStream stream, int nPageNo, bool loadMetadata, ImGearRefData refData)
		{
			try
			{
				return new PhaseOneHandle(stream);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The handle route treats the file as plain TIFF, using the data loaded in the
		/// PhaseOneHandle constructor.
		/// </summary>
		public override ImGearRasterPage CreatePage(ImGearFilterHandle handle)
		{
			PhaseOneHandle phaseOneHandle = (PhaseOneHandle)handle;
			return phaseOneHandle.TiffFilter.CreatePage(phaseOneHandle.TiffData);
		}

		public override void ReadRaster(ImGearRasterPage page, ImGearIOStream stream, ImGearFilterHandle handle)
		{
			PhaseOneHandle phaseOneHandle = (PhaseOneHandle)handle;
			phaseOneHandle.TiffFilter.ReadRaster(page, stream, phaseOneHandle.TiffData);
		}
		#endregion

		#region class PhaseOneData : CameraRawData

		internal class PhaseOneData : CameraRawData
		{
			/// <summary>
			/// Filled from tag 0x10f only when not in detect-only mode, and consumed and cleared by
			/// ReadRaster.
			/// </summary>
			public byte[] EmbeddedData;
			public short KeyWord0;
			public short KeyWord1;
			public int PhaseOneFormat;
			public int[] StripOffsets;
			public int BlackLevel;
			/// <summary>
			/// Holds two values per raw row, read from the offset in tag 0x223.
			/// </summary>
			public short[] BlackColumns;
			/// <summary>
			/// Relative to LeftMargin as it stood when tag 0x222 was reached in directory order.
			/// </summary>
			public int SplitColumn;
			public ImGearOrientationModes OrientationMode = ImGearOrientationModes.TOP_LEFT;

			public PhaseOneData()
			{
			}

			public override ImGearCompressions Compression
			{
				get
				{
					return ImGearCompressions.CAMERA_RAW;
				}
			}

			public string ParseHeader(byte[] header, bool detectOnly)
			{
				using (ImGearIOStream stream = ImGearIOStream.FromBytes(header))
				{
					return ParseHeader(stream, detectOnly);
				}
			}

			public string ParseHeader(ImGearIOStream stream, bool detectOnly)
			{
				// The byte order is still the stream's previous one at this read. That does not
				// matter, because 0x4949 reads the same in either order. Any other value selects
				// big-endian.
				ImGearByteOrder byteOrder = stream.GetI16() == 0x4949 ? ImGearByteOrder.LittleEndian : ImGearByteOrder.BigEndian;
				stream.ByteOrder = byteOrder;
				stream.GetI16();
				// Only the upper 24 bits of this word are compared. On a mismatch the method
				// returns an empty name at once, skipping the row-count fallback.
				if (stream.GetI32() >> 8 != 0x526177)
				{
					return string.Empty;
				}
				string modelName = string.Empty;
				// The next word is an absolute offset to the tag directory. The directory starts
				// with an entry count, followed by one word that is skipped.
				stream.Seek((long)stream.GetI32(), ImGearIOStreamSeekType.Begin);
				int entries = stream.GetI32();
				stream.GetI32();
				int stripOffset = -1;
				int blackColumnOffset = -1;
				// Each entry is four 32-bit words: tag, an unused word, size, and data, which is
				// either a value or an offset. Cases that seek elsewhere rely on savedPosition
				// being restored at the end of the loop.
				while (entries-- > 0)
				{
					int tag = stream.GetI32();
					stream.GetI32();
					int size = stream.GetI32();
					int data = stream.GetI32();
					long savedPosition = stream.Position;
					switch (tag)
					{
						case 0x100:
							// Only the low two bits count. For example, data 6 gives 6 & 3 = 2,
							// which is LEFT_TOP.
							switch (data & 3)
							{
								case 0:
									OrientationMode = ImGearOrientationModes.TOP_LEFT;
									break;
								case 1:
									OrientationMode = ImGearOrientationModes.RIGHT_TOP;
									break;
								case 2:
									OrientationMode = ImGearOrientationModes.LEFT_TOP;
									break;
								case 3:
									OrientationMode = ImGearOrientationModes.BOTTOM_RIGHT;
									break;
							}
							break;
						case 0x107:
							// Reads three 4-byte floats starting at offset data, converted with
							// the stream's byte order.
							if (!detectOnly)
							{
								byte[] buffer = new byte[4];
								stream.Seek((long)data, ImGearIOStreamSeekType.Begin);
								CameraMultipliers = new double[3];
								for (int i = 0; i < 3; i++)
								{
									stream.Read(buffer, 0, 4);
									CameraMultipliers[i] = ImGearByteConverter.ToFloat(buffer, 0, stream.ByteOrder);
								}
							}
							break;
						case 0x108:
							RawWidth = data;
							break;
						case 0x109:
							RawHeight = data;
							break;
						case 0x10a:
							LeftMargin = data;
							break;
						case 0x10b:
							TopMargin = data;
							break;
						case 0x10c:
							Width = data;
							break;
						case 0x10d:
							Height = data;
							break;
						case 0x10e:
							PhaseOneFormat = data;
							break;
						case 0x10f:
							if (!detectOnly)
							{
								// The range is checked before allocating, so a bad size or offset
								// throws instead of allocating or over-reading.
								CheckRange(stream, data, size);
								EmbeddedData = new byte[size];
								stream.Seek((long)data, ImGearIOStreamSeekType.Begin);
								stream.Read(EmbeddedData, 0, size);
							}
							break;
						case 0x112:
							if (!detectOnly)
							{
								// Steps back over the data word and rereads it as two 16-bit
								// halves, in the stream's byte order.
								stream.Seek(-4L, ImGearIOStreamSeekType.Current);
								KeyWord0 = stream.GetI16();
								KeyWord1 = stream.GetI16();
							}
							break;
						case 0x21c:
							stripOffset = data;
							break;
						case 0x21d:
							BlackLevel = data;
							// For example, a black level of 256 gives a Maximum of 65532 - 256 =
							// 65276.
							Maximum = 65532 - BlackLevel;
							break;
						case 0x222:
							SplitColumn = data - LeftMargin;
							break;
						case 0x223:
							blackColumnOffset = data;
							break;
						case 0x301:
							// Reads everything from the offset to the end of the stream as UTF-8,
							// then cuts the name at the model terminator if it is present.
							stream.Seek((long)data, ImGearIOStreamSeekType.Begin);
							byte[] modelBytes = stream.ReadBytes((int)(stream.Length - data));
							modelName = Encoding.UTF8.GetString(modelBytes, 0, modelBytes.Length);
							int end = modelName.IndexOf(ImGearFormatStrings.MODEL_TERMINATOR);
							if (end != -1)
							{
								modelName = modelName.Substring(0, end);
							}
							break;
					}
					stream.Seek(savedPosition, ImGearIOStreamSeekType.Begin);
				}
				// Strip offsets and black columns are read after the loop because RawHeight may
				// come from any entry, including one later than 0x21c or 0x223.
				if (!detectOnly)
				{
					if (stripOffset != -1)
					{
						// Needs RawHeight 32-bit offsets, one per raw row.
						CheckRange(stream, stripOffset, (long)RawHeight * sizeof(int));
						stream.Seek((long)stripOffset, ImGearIOStreamSeekType.Begin);
						StripOffsets = new int[RawHeight];
						stream.Read(StripOffsets, 0, StripOffsets.Length);
					}
					if (blackColumnOffset != -1)
					{
						CheckRange(stream, blackColumnOffset, (long)RawHeight * 2 * sizeof(short));
						stream.Seek((long)blackColumnOffset, ImGearIOStreamSeekType.Begin);
						BlackColumns = new short[RawHeight * 2];
						stream.Read(BlackColumns, 0, BlackColumns.Length);
					}
				}
				// With no model-name tag, four known raw heights pick a model. Any other height
				// leaves the name empty.
				if (string.IsNullOrEmpty(modelName))
				{
					switch (RawHeight)
					{
						case 2060:
							modelName = ImGearFormatStrings.PHASE_ONE_LIGHTPHASE_MODEL;
							break;
						case 2682:
							modelName = ImGearFormatStrings.PHASE_ONE_H10_MODEL;
							break;
						case 4128:
							modelName = ImGearFormatStrings.PHASE_ONE_H20_MODEL;
							break;
						case 5488:
							modelName = ImGearFormatStrings.PHASE_ONE_H25_MODEL;
							break;
					}
				}
				return modelName;
			}

			private static void CheckRange(ImGearIOStream stream, long offset, long count)
			{
				// The remaining length is compared instead of offset + count, so a huge count
				// cannot overflow. For example, length 1000, offset 900 and count 200 throws,
				// because 200 > 100.
				if (offset < 0 || count < 0 || offset > stream.Length || count > stream.Length - offset)
				{
					ImGearException.ThrowError(ImGearErrorCodes.FORMAT_NOT_DETECTABLE, ImGearFormatStrings.UNSUPPORTED_FILE_TYPE);
				}
			}

			public void ReadTiffMetadata(ImGearMetadataTree tree)
			{
				ImGearCameraRawFilter.ReadTiffTags(this, tree);
			}

			/// <summary>
			/// Builds a root whose children are, in order: this data's own node, the TIFF tree when
			/// given, and an EXIF tree when BuildExifTree returns one.
			/// </summary>
			public void SetMetadata(ImGearMetadataTree tiffTree)
			{
				MetadataRoot = new ImGearMetadataTree(ImGearMetadataFormats.CAMERA_RAW, 1300);
				MetadataRoot.Children.Add(CreateMetadataNode(false));
				if (tiffTree != null)
				{
					MetadataRoot.Children.Add(tiffTree);
				}
				ImGearMetadataTree exifTree = BuildExifTree(ref ExifData);
				if (exifTree != null)
				{
					MetadataRoot.Children.Add(exifTree);
				}
			}
		}
		#endregion class PhaseOneData : CameraRawData

		#region class PhaseOneHandle : ImGearFilterHandle

		internal class PhaseOneHandle : ImGearFilterHandle
		{
			public ImGearFilterData TiffData;
			public ImGearRasterFilter TiffFilter;

			/// <summary>
			/// Rewinds to the start and loads page 0 as TIFF with metadata. Exceptions propagate to
			/// CreateHandle, which turns them into a null handle.
			/// </summary>
			public PhaseOneHandle(ImGearIOStream stream)
			{
				stream.Seek(0L, ImGearIOStreamSeekType.Begin);
				TiffFilter = (ImGearRasterFilter)ImGearFileFormats.Filters.Get(ImGearFormats.TIF);
				TiffData = TiffFilter.LoadInfo(stream, 0, true, TiffFilter.CreateRefData(), new ImGearIORetData(), new ImGearLoadOptions());
			}

			/// <summary>
			/// Reports the TIFF data's compression rather than CAMERA_RAW.
			/// </summary>
			public override ImGearCompressions Compression
			{
				get
				{
					return TiffData.Compression;
				}
			}
		}
		#endregion class PhaseOneHandle : ImGearFilterHandle
	}
	#endregion class ImGearPhaseOneFilter : ImGearCameraRawFilter
}
