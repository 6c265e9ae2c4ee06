using ImGear = ImageGear.Formats.DICOM;

namespace A
{
	internal class FEC : BAB
	{
		private ImageGear.Core.ImGearDICOMMetadataDictRecord[] records;

		public FEC(ImageGear.Formats.ImGearMetadataFormats format, string name, ImageGear.Core.ImGearDICOMMetadataDictRecord[] baseRecords) : base(format, name)
		{
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group0020Records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[1]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2109696, JFC.B(13142), ImGear.ImGearDICOMValueRepresentations.CodeString, 0)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group0028LowRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[4]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622464, JFC.B(13187), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622465, JFC.B(13262), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622466, JFC.B(13343), ImGear.ImGearDICOMValueRepresentations.LongString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2622467, JFC.B(13392), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group0028HighRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[5]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623488, JFC.B(13459), ImGear.ImGearDICOMValueRepresentations.CodeString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623490, JFC.B(13492), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623491, JFC.B(13537), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623492, JFC.B(13588), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2623496, JFC.B(13637), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group1000Records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[6]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435456, JFC.B(13688), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435457, JFC.B(13729), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435458, JFC.B(13778), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435459, JFC.B(13827), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435460, JFC.B(13882), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(268435461, JFC.B(13927), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 3)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] group1010Records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[1]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(269484032, JFC.B(13978), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] curveRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[27]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177280, JFC.B(14009), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177285, JFC.B(14056), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177296, JFC.B(14101), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177312, JFC.B(14146), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177314, JFC.B(14183), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177328, JFC.B(14230), ImGear.ImGearDICOMValueRepresentations.ShortString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177344, JFC.B(14263), ImGear.ImGearDICOMValueRepresentations.ShortString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177539, JFC.B(14298), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177540, JFC.B(14361), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177541, JFC.B(14422), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177542, JFC.B(14483), ImGear.ImGearDICOMValueRepresentations.ShortString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177552, JFC.B(14518), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177554, JFC.B(14573), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342177556, JFC.B(14630), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342181377, JFC.B(14685), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185472, JFC.B(14742), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185474, JFC.B(14775), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185476, JFC.B(14826), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185478, JFC.B(14875), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185480, JFC.B(14922), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185482, JFC.B(14957), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185484, JFC.B(14990), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342185486, JFC.B(15037), ImGear.ImGearDICOMValueRepresentations.LongText, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342186752, JFC.B(15078), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342187008, JFC.B(15113), ImGear.ImGearDICOMValueRepresentations.SequenceOfItems, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342187024, JFC.B(15192), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1342189568, JFC.B(15265), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] overlayRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[41]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612736, JFC.B(15298), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612752, JFC.B(15345), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612753, JFC.B(15370), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612754, JFC.B(15401), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612757, JFC.B(15442), ImGear.ImGearDICOMValueRepresentations.IntegerString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612770, JFC.B(15497), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612800, JFC.B(15536), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612805, JFC.B(15561), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612816, JFC.B(15592), ImGear.ImGearDICOMValueRepresentations.SignedShort, 2),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612817, JFC.B(15621), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612818, JFC.B(15658), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612832, JFC.B(15711), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612833, JFC.B(15772), ImGear.ImGearDICOMValueRepresentations.ShortString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612834, JFC.B(15845), ImGear.ImGearDICOMValueRepresentations.ShortString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612835, JFC.B(15908), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612838, JFC.B(15983), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612840, JFC.B(16062), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612841, JFC.B(16121), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612992, JFC.B(16174), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610612994, JFC.B(16219), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610613008, JFC.B(16260), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610613248, JFC.B(16301), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614784, JFC.B(16346), ImGear.ImGearDICOMValueRepresentations.CodeString, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614786, JFC.B(16395), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614787, JFC.B(16456), ImGear.ImGearDICOMValueRepresentations.AttributeTag, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610614788, JFC.B(16523), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610616833, JFC.B(16588), ImGear.ImGearDICOMValueRepresentations.CodeString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617088, JFC.B(16637), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617089, JFC.B(16700), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617090, JFC.B(16761), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617091, JFC.B(16826), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617344, JFC.B(16889), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617345, JFC.B(16932), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617346, JFC.B(16973), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617347, JFC.B(17018), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 0),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617601, JFC.B(17061), ImGear.ImGearDICOMValueRepresentations.IntegerString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617602, JFC.B(17078), ImGear.ImGearDICOMValueRepresentations.DecimalString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610617603, JFC.B(17095), ImGear.ImGearDICOMValueRepresentations.DecimalString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610618112, JFC.B(17140), ImGear.ImGearDICOMValueRepresentations.LongString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610625024, JFC.B(17167), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(1610629120, JFC.B(17192), ImGear.ImGearDICOMValueRepresentations.LongText, 1)
			};
			ImageGear.Core.ImGearDICOMMetadataDictRecord[] pixelDataRecords = new ImageGear.Core.ImGearDICOMMetadataDictRecord[6]
			{
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706432, JFC.B(17237), ImGear.ImGearDICOMValueRepresentations.UnsignedLong, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706448, JFC.B(17284), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706449, JFC.B(17335), ImGear.ImGearDICOMValueRepresentations.UnsignedShort, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706464, JFC.B(17396), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706480, JFC.B(17461), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1),
				new ImageGear.Core.ImGearDICOMMetadataDictRecord(2130706496, JFC.B(17526), ImGear.ImGearDICOMValueRepresentations.OtherWordString, 1)
			};
			// The size must equal exactly what the loops below write, or the last write throws
			// IndexOutOfRangeException (too small) or trailing null slots are left that D and E
			// still expose (too large). Each term matches one loop: 256 for group 0x0020, 15
			// blocks for the low 0x0028 set, 16 blocks for the high set, 4096 × 6 − 1 for group
			// 0x1000 (its first template is skipped), 65535 for group 0x1010 (element 0 is
			// skipped), and 256 groups each for curves, overlays and pixel data.
			this.records = new ImageGear.Core.ImGearDICOMMetadataDictRecord[baseRecords.Length + 256 + group0028LowRecords.Length * 15 + group0028HighRecords.Length * 16 + group1000Records.Length * 4096 - 1 + 65535 + (overlayRecords.Length + curveRecords.Length + pixelDataRecords.Length) * 256];
			// Base records come first, so their indexes stay unchanged and every expanded entry
			// follows them.
			global::System.Array.Copy(baseRecords, this.records, baseRecords.Length);
			int index = baseRecords.Length;
			// Tag 2109696 is 0x00203100; OR-ing 0–255 into the low byte gives 0x00203100 through
			// 0x002031FF. This count must stay in step with the 256 in the size formula.
			for (int i = 0; i < 256; i++)
			{
				ImageGear.Core.ImGearDICOMMetadataDictRecord record = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group0020Records[0].Tag | i, group0020Records[0].Name, group0020Records[0].ValueRepresentation, group0020Records[0].MaxMultiplicity);
				this.records[index++] = record;
			}
			// Blocks start at 1, so the template tags themselves (block 0) are never added from
			// this set. The low 0x0028 templates start at 0x00280400, so block 1 gives 0x00280410
			// through 0x00280413 and block 15 gives 0x002804F0 through 0x002804F3.
			for (int block = 1; block <= 15; block++)
			{
				for (int entry = 0; entry < group0028LowRecords.Length; entry++)
				{
					ImageGear.Core.ImGearDICOMMetadataDictRecord record2 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group0028LowRecords[entry].Tag | (block << 4), group0028LowRecords[entry].Name, group0028LowRecords[entry].ValueRepresentation, group0028LowRecords[entry].MaxMultiplicity);
					this.records[index++] = record2;
				}
			}
			// Unlike the low set, block 0 is included here, so the templates from 0x00280800 are
			// added unchanged along with 15 shifted copies. For example, block 2 turns 0x00280808
			// into 0x00280828.
			for (int block2 = 0; block2 < 16; block2++)
			{
				for (int entry2 = 0; entry2 < group0028HighRecords.Length; entry2++)
				{
					ImageGear.Core.ImGearDICOMMetadataDictRecord record3 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group0028HighRecords[entry2].Tag | (block2 << 4), group0028HighRecords[entry2].Name, group0028HighRecords[entry2].ValueRepresentation, group0028HighRecords[entry2].MaxMultiplicity);
					this.records[index++] = record3;
				}
			}
			// Block numbers 0–4095 shifted left by 4 fill bits 4–15 of the element, covering
			// 0x10000000 through 0x1000FFF5 in steps that keep each template's low nibble.
			for (int block3 = 0; block3 < 4096; block3++)
			{
				for (int entry3 = 0; entry3 < group1000Records.Length; entry3++)
				{
					// Only the first template at block 0 (tag 0x10000000) is left out. That is the
					// −1 in the size formula, so removing this check overruns the array by one.
					if (block3 != 0 || entry3 != 0)
					{
						ImageGear.Core.ImGearDICOMMetadataDictRecord record4 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group1000Records[entry3].Tag | (block3 << 4), group1000Records[entry3].Name, group1000Records[entry3].ValueRepresentation, group1000Records[entry3].MaxMultiplicity);
						this.records[index++] = record4;
					}
				}
			}
			// Element 0 is excluded, so group 0x1010 gets 0x10100001 through 0x1010FFFF, which is
			// 65535 entries and matches the size term.
			for (int element = 1; element <= 65535; element++)
			{
				ImageGear.Core.ImGearDICOMMetadataDictRecord record5 = new ImageGear.Core.ImGearDICOMMetadataDictRecord(group1010Records[0].Tag | element, group1010Records[0].Name, group1010Records[0].ValueRepresentation, group1010Records[0].MaxMultiplicity);
				this.records[index++] = record5;
			}
			// The order of these calls sets the order of the tail of the array. The sizes do not
			// depend on it, but the indexes returned by D do.
			AppendRepeatingGroups(curveRecords, 256, ref index);
			AppendRepeatingGroups(overlayRecords, 256, ref index);
			AppendRepeatingGroups(pixelDataRecords, 256, ref index);
		}

		/// <summary>
		/// Copies every template into groupCount consecutive groups by adding 0x10000 per copy, so
		/// the element part is kept and the group number rises. With groupCount 256, the curve
		/// template 0x50000000 becomes 0x50000000, 0x50020000 … wait, no: it becomes 0x50000000,
		/// 0x50010000 … 0x50FF0000.
		/// </summary>
		private void AppendRepeatingGroups(ImageGear.Core.ImGearDICOMMetadataDictRecord[] templates, int groupCount, ref int index)
		{
			for (int i = 0; i < groupCount; i++)
			{
				for (int j = 0; j < templates.Length; j++)
				{
					// Addition is used here rather than OR. This is only equivalent because every
					// template has 0x00 in the low byte of its group.
					ImageGear.Core.ImGearDICOMMetadataDictRecord record = new ImageGear.Core.ImGearDICOMMetadataDictRecord(templates[j].Tag + 65536 * i, templates[j].Name, templates[j].ValueRepresentation, templates[j].MaxMultiplicity);
					this.records[index++] = record;
				}
			}
		}

		/// <summary>
		/// The index is not bounds-checked here. A value outside 0 through E() − 1 throws
		/// IndexOutOfRangeException.
		/// </summary>
		protected override ImageGear.Core.IImGearMetadataDictRecord D(int index)
		{
			return records[index];
		}

		protected override int E()
		{
			return records.Length;
		}

		/// <summary>
		/// Always returns a record and never null. Any tag F does not resolve to a DICOM record
		/// gets the generic fallback, including when F returns null.
		/// </summary>
		public ImageGear.Core.ImGearDICOMMetadataDictRecord I(int tag)
		{
			ImageGear.Core.IImGearMetadataDictRecord found = F(tag);
			if (found is ImageGear.Core.ImGearDICOMMetadataDictRecord)
			{
				return (ImageGear.Core.ImGearDICOMMetadataDictRecord)found;
			}
			// The fallback is built fresh on each call with the caller's tag and a multiplicity of
			// 0, so it is never stored in records and two calls never return the same instance.
			ImageGear.Core.ImGearDICOMMetadataDictRecord fallback = new ImageGear.Core.ImGearDICOMMetadataDictRecord(tag, JFC.B(12782), ImGear.ImGearDICOMValueRepresentations.ApplicationEntity, 0);
			return fallback;
		}
	}
}
