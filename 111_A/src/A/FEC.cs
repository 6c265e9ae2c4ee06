using ImGear = ImageGear.Formats.DICOM;

namespace A
{
	internal class FEC : CCB
	{
		/// <summary>
		/// Base records sit first, at the same positions as in the supplied array, followed by the
		/// generated ones. The array is filled once in the constructor and its length is always
		/// baseRecords.Length + 109450.
		/// </summary>
		private ImageGear.Core.ImGearDICOMMetadataDictRecord[] records;

		/// <summary>
		/// baseRecords must not be null, because its Length is read while sizing the array. Its
		/// elements are placed at indices 0 to baseRecords.Length - 1 before anything is generated.
		/// </summary>
		public FEC(ImageGear.Formats.ImGearMetadataFormats format, string name, ImageGear.Core.ImGearDICOMMetadataDictRecord[] baseRecords) : base(format, name)
		{
			// The single template's tag has its low 8 bits clear, so OR-ing in 0..255 below gives
			// 256 distinct tags, including the template's own tag when i is 0.
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group0020Records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[1]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2109696, StringTable.Get(13142), ImGear.ImGearDICOMValueRepresentations.CodeString, 0)
			};
			// These templates are expanded only for blocks 1 to 15, so their unmodified tags are
			// never added from this array.
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group0028LowRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[4]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622464, StringTable.Get(13187), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622465, StringTable.Get(13262), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622466, StringTable.Get(13343), ImGear.ImGearDICOMValueRepresentations.LongString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622467, StringTable.Get(13392), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0)
			};
			// Unlike the low set, these are expanded for blocks 0 to 15, so block 0 adds each
			// template with its tag unchanged.
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group0028HighRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[5]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623488, StringTable.Get(13459), ImGear.ImGearDICOMValueRepresentations.CodeString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623490, StringTable.Get(13492), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623491, StringTable.Get(13537), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623492, StringTable.Get(13588), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623496, StringTable.Get(13637), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0)
			};
			// Expanded over 4096 blocks, with the single combination block 0, entry 0 skipped;
			// that skip is the -1 in the size formula.
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group1000Records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[6]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435456, StringTable.Get(13688), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435457, StringTable.Get(13729), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435458, StringTable.Get(13778), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435459, StringTable.Get(13827), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435460, StringTable.Get(13882), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435461, StringTable.Get(13927), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3)
			};
			// Expanded into 65535 variants by OR-ing element values 1 to 65535 into the tag's low
			// 16 bits, which are zero in the template.
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group1010Records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[1]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(269484032, StringTable.Get(13978), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0)
			};
			// Each of these templates is repeated for 256 groups by AppendRepeatingGroups, as are
			// the overlay and pixel data templates below.
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] curveRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[27]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177280, StringTable.Get(14009), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177285, StringTable.Get(14056), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177296, StringTable.Get(14101), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177312, StringTable.Get(14146), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177314, StringTable.Get(14183), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177328, StringTable.Get(14230), ImGear.ImGearDICOMValueRepresentations.ShortString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177344, StringTable.Get(14263), ImGear.ImGearDICOMValueRepresentations.ShortString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177539, StringTable.Get(14298), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177540, StringTable.Get(14361), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177541, StringTable.Get(14422), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177542, StringTable.Get(14483), ImGear.ImGearDICOMValueRepresentations.ShortString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177552, StringTable.Get(14518), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177554, StringTable.Get(14573), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177556, StringTable.Get(14630), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342181377, StringTable.Get(14685), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185472, StringTable.Get(14742), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185474, StringTable.Get(14775), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185476, StringTable.Get(14826), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185478, StringTable.Get(14875), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185480, StringTable.Get(14922), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185482, StringTable.Get(14957), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185484, StringTable.Get(14990), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185486, StringTable.Get(15037), ImGear.ImGearDICOMValueRepresentations.LongText, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342186752, StringTable.Get(15078), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342187008, StringTable.Get(15113), ImGear.ImGearDICOMValueRepresentations.SequenceOfItems, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342187024, StringTable.Get(15192), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342189568, StringTable.Get(15265), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] overlayRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[41]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612736, StringTable.Get(15298), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612752, StringTable.Get(15345), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612753, StringTable.Get(15370), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612754, StringTable.Get(15401), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612757, StringTable.Get(15442), ImGear.ImGearDICOMValueRepresentations.IntegerString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612770, StringTable.Get(15497), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612800, StringTable.Get(15536), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612805, StringTable.Get(15561), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612816, StringTable.Get(15592), ImGear.ImGearDICOMValueRepresentations.SignedShort, 2),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612817, StringTable.Get(15621), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612818, StringTable.Get(15658), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612832, StringTable.Get(15711), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612833, StringTable.Get(15772), ImGear.ImGearDICOMValueRepresentations.ShortString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612834, StringTable.Get(15845), ImGear.ImGearDICOMValueRepresentations.ShortString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612835, StringTable.Get(15908), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612838, StringTable.Get(15983), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612840, StringTable.Get(16062), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612841, StringTable.Get(16121), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612992, StringTable.Get(16174), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612994, StringTable.Get(16219), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610613008, StringTable.Get(16260), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610613248, StringTable.Get(16301), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614784, StringTable.Get(16346), ImGear.ImGearDICOMValueRepresentations.CodeString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614786, StringTable.Get(16395), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614787, StringTable.Get(16456), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614788, StringTable.Get(16523), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610616833, StringTable.Get(16588), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617088, StringTable.Get(16637), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617089, StringTable.Get(16700), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617090, StringTable.Get(16761), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617091, StringTable.Get(16826), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617344, StringTable.Get(16889), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617345, StringTable.Get(16932), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617346, StringTable.Get(16973), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617347, StringTable.Get(17018), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617601, StringTable.Get(17061), ImGear.ImGearDICOMValueRepresentations.IntegerString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617602, StringTable.Get(17078), ImGear.ImGearDICOMValueRepresentations.DecimalString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617603, StringTable.Get(17095), ImGear.ImGearDICOMValueRepresentations.DecimalString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610618112, StringTable.Get(17140), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610625024, StringTable.Get(17167), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610629120, StringTable.Get(17192), ImGear.ImGearDICOMValueRepresentations.LongText, 1)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] pixelDataRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[6]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706432, StringTable.Get(17237), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706448, StringTable.Get(17284), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706449, StringTable.Get(17335), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706464, StringTable.Get(17396), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706480, StringTable.Get(17461), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706496, StringTable.Get(17526), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1)
			};
			// The size must match exactly what the loops write: 256 + 4*15 + 5*16 + (6*4096 - 1) +
			// 65535 + (41 + 27 + 6)*256 = 256 + 60 + 80 + 24575 + 65535 + 18944 = 109450 beyond
			// the base records. If a loop writes more, an IndexOutOfRangeException results. If it
			// writes fewer, the trailing slots stay null and D would return them.
			this.records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[baseRecords.Length + 256 + group0028LowRecords.Length * 15 + group0028HighRecords.Length * 16 + group1000Records.Length * 4096 - 1 + 65535 + (overlayRecords.Length + curveRecords.Length + pixelDataRecords.Length) * 256];
			// Array.Copy copies the element references, so the base record objects are shared with
			// the caller's array rather than duplicated.
			global::System.Array.Copy(baseRecords, this.records, baseRecords.Length);
			// This running index is shared by every loop below and by AppendRepeatingGroups
			// through ref. The order of the blocks therefore fixes each generated record's
			// position.
			int index = baseRecords.Length;
			for (int i = 0; i < 256; i++)
			{
				// Example: i = 5 gives 2109696 | 5 = 2109701. The name, value representation and
				// multiplicity are taken unchanged from the template.
				ImageGear.Core.ImGearDICOMMetadataDictRecord record = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group0020Records[0].Tag | i, group0020Records[0].Name, group0020Records[0].ValueRepresentation, group0020Records[0].MaxMultiplicity);
				this.records[index++] = record;
			}
			// Starting at 1 rather than 0 is what leaves out the unmodified low-set tags; 15
			// blocks of 4 templates add 60 records.
			for (int block = 1; block <= 15; block++)
			{
				for (int entry = 0; entry < group0028LowRecords.Length; entry++)
				{
					// The templates differ only in bits 0 and 1, and block << 4 sets bits 4 to 7,
					// so the OR never collides. Example: block = 3 with entry 0 gives 2622464 | 48
					// = 2622512.
					ImageGear.Core.ImGearDICOMMetadataDictRecord record2 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group0028LowRecords[entry].Tag | (block << 4), group0028LowRecords[entry].Name, group0028LowRecords[entry].ValueRepresentation, group0028LowRecords[entry].MaxMultiplicity);
					this.records[index++] = record2;
				}
			}
			// Block 0 is included here, so 16 blocks of 5 templates add 80 records, the first 5
			// being the templates' own tags.
			for (int block2 = 0; block2 < 16; block2++)
			{
				for (int entry2 = 0; entry2 < group0028HighRecords.Length; entry2++)
				{
					// The template tags use only bits 0 to 3, which block2 << 4 never touches.
					// Example: block2 = 1 with entry2 = 4 gives 2623496 | 16 = 2623512.
					ImageGear.Core.ImGearDICOMMetadataDictRecord record3 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group0028HighRecords[entry2].Tag | (block2 << 4), group0028HighRecords[entry2].Name, group0028HighRecords[entry2].ValueRepresentation, group0028HighRecords[entry2].MaxMultiplicity);
					this.records[index++] = record3;
				}
			}
			for (int block3 = 0; block3 < 4096; block3++)
			{
				for (int entry3 = 0; entry3 < group1000Records.Length; entry3++)
				{
					// Only the very first pairing is skipped, so template 0's own tag 268435456 is
					// not added. The other five templates are still added unchanged in block 0,
					// since OR-ing with 0 leaves them as they are.
					if (block3 != 0 || entry3 != 0)
					{
						// block3 << 4 reaches at most 65520, which stays inside the low 16 bits,
						// where the templates set only bits 0 to 2. Example: block3 = 2 with
						// entry3 = 1 gives 268435457 | 32 = 268435489.
						ImageGear.Core.ImGearDICOMMetadataDictRecord record4 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group1000Records[entry3].Tag | (block3 << 4), group1000Records[entry3].Name, group1000Records[entry3].ValueRepresentation, group1000Records[entry3].MaxMultiplicity);
						this.records[index++] = record4;
					}
				}
			}
			// The loop starts at 1 because element 0 would reproduce the template's own tag; the
			// result is 65535 records.
			for (int element = 1; element <= 65535; element++)
			{
				ImageGear.Core.ImGearDICOMMetadataDictRecord record5 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group1010Records[0].Tag | element, group1010Records[0].Name, group1010Records[0].ValueRepresentation, group1010Records[0].MaxMultiplicity);
				this.records[index++] = record5;
			}
			// The three calls run in this order, so the curve, then overlay, then pixel data
			// variants occupy consecutive ranges after the earlier blocks.
			AppendRepeatingGroups(curveRecords, 256, ref index);
			AppendRepeatingGroups(overlayRecords, 256, ref index);
			AppendRepeatingGroups(pixelDataRecords, 256, ref index);
		}

		/// <summary>
		/// Emits the records group by group: for each i from 0 to groupCount - 1, every template is
		/// emitted with i * 65536 added, which steps the tag's upper 16 bits. Example: for i = 2
		/// the curve tag 1342177280 becomes 1342177280 + 131072 = 1342308352. The records array
		/// must have templates.Length * groupCount free slots from index onward. The index is
		/// advanced through ref, so the caller continues right after the last record written.
		/// </summary>
		private void AppendRepeatingGroups(ImageGear.Core.ImGearDICOMMetadataDictRecord[] templates, int groupCount, ref int index)
		{
			// The ordering is group-major: all templates for group 0 come first, then all for
			// group 1, and so on. With 256 groups the largest addition is 255 * 65536 = 16711680.
			for (int i = 0; i < groupCount; i++)
			{
				for (int j = 0; j < templates.Length; j++)
				{
					// Addition is used here rather than OR. The largest template, 2130706496, plus
					// 16711680 gives 2147418176, which is still below int.MaxValue, so none of the
					// calls in the constructor overflow.
					ImageGear.Core.ImGearDICOMMetadataDictRecord record = new ImageGear.Core.ImGearDICOMMetadataDictRecord(templates[j].Tag + 65536 * i, templates[j].Name, templates[j].ValueRepresentation, templates[j].MaxMultiplicity);
					this.records[index++] = record;
				}
			}
		}

		/// <summary>
		/// Positional access for the base class. The index must be in the range 0 to E() - 1, and
		/// anything else throws IndexOutOfRangeException. The positions follow the construction
		/// order, with the base records first.
		/// </summary>
		protected override ImageGear.Core.IImGearMetadataDictRecord D(int index)
		{
			return records[index];
		}

		/// <summary>
		/// The count is fixed once the constructor finishes, since the array is never replaced or
		/// resized.
		/// </summary>
		protected override int E()
		{
			return records.Length;
		}

		/// <summary>
		/// Never returns null: it returns either the record found through the inherited F or a new
		/// placeholder for the same tag.
		/// </summary>
		public ImageGear.Core.ImGearDICOMMetadataDictRecord I(int tag)
		{
			ImageGear.Core.IImGearMetadataDictRecord found = F(tag);
			// The is test is false both for null and for records that are not DICOM dictionary
			// records, and both cases go to the fallback.
			if (found is ImageGear.Core.ImGearDICOMMetadataDictRecord)
			{
				return (ImageGear.Core.ImGearDICOMMetadataDictRecord)found;
			}
			// A new placeholder is built on every miss and is not stored in records, so repeated
			// misses give separate objects. It echoes the requested tag and uses the
			// ApplicationEntity value representation with multiplicity 0.
			ImageGear.Core.ImGearDICOMMetadataDictRecord fallback = new ImageGear.Core.ImGearDICOMMetadataDictRecord(tag, StringTable.Get(12782), ImGear.ImGearDICOMValueRepresentations.ApplicationEntity, 0);
			return fallback;
		}
	}
}
