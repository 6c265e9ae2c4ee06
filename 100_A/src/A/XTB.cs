using System;
using System.Text;

using ImageGear.Core;
using ImageGear.Formats;

namespace A {
	internal class XTB {
		/// <summary>
		/// Byte that must open every dataset; 28 is 0x1C, the IPTC IIM tag marker. Reading stops at
		/// the first byte that differs.
		/// </summary>
		private const int TagMarker = 28;

		/// <summary>
		/// Lookup table keyed by record and dataset number. FindDataSetInfo scans it linearly and
		/// takes the first match, so a duplicate pair added later would never be seen.
		/// </summary>
		private static XTB.DataSetInfo[] DataSetInfos;

		/// <summary>
		/// The private constructor blocks instances; every member is used statically.
		/// </summary>
		private XTB() {}

		/// <summary>
		/// One table row: the native type that a record/dataset pair decodes to, and a length that
		/// FindDataSetInfo hands back as maxLength.
		/// </summary>
		private class DataSetInfo {
			public int Record;
			public int DataSet;
			public ImGearNativeDataTypes DataType;
			public int Length;

			public DataSetInfo(int record, int dataSet, ImGearNativeDataTypes dataType, int length) {
				this.Record = record;
				this.DataSet = dataSet;
				this.DataType = dataType;
				this.Length = length;
			}
		}

		/// <summary>
		/// Header and payload of one dataset. Length holds the raw two-byte length field: when its
		/// top bit is set, the low 15 bits count the length bytes that follow instead of giving the
		/// data length.
		/// </summary>
		private class DataSetEntry {
			public byte Record;
			public byte DataSet;
			public short Length;
			public byte[] Data;

			public DataSetEntry() {}

			public void Read(FH reader) {
				this.Record = reader.UB();
				DataSet = reader.UB();
				Length = reader.HC();
			}
		}

		/// <summary>
		/// Text encoding state shared across a pass. Only Utf8 is switched to by the code shown;
		/// the Unicode branches are taken only if that value is passed in.
		/// </summary>
		private enum TextEncoding : int {
			Default = 0,
			Unicode = 1,
			Utf8 = 2,
		}

		/// <summary>
		/// Builds the table once, before any member is used. A Length of 0 or a type of
		/// UNDEFINED_TYPE marks rows whose size or type is found from the data itself.
		/// </summary>
		static XTB() {
			DataSetInfos = new XTB.DataSetInfo[] {
				new XTB.DataSetInfo(1, 0, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(1, 5, ImGearNativeDataTypes.Text, 1024),
				new XTB.DataSetInfo(1, 20, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(1, 22, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(1, 30, ImGearNativeDataTypes.Text, 10),
				new XTB.DataSetInfo(1, 40, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(1, 50, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(1, 60, ImGearNativeDataTypes.Text, 1),
				new XTB.DataSetInfo(1, 70, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(1, 80, ImGearNativeDataTypes.Text, 11),
				new XTB.DataSetInfo(1, 90, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(1, 100, ImGearNativeDataTypes.Text, 80),
				new XTB.DataSetInfo(1, 120, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(1, 122, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(2, 0, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(2, 3, ImGearNativeDataTypes.Text, 67),
				new XTB.DataSetInfo(2, 4, ImGearNativeDataTypes.Text, 68),
				new XTB.DataSetInfo(2, 5, ImGearNativeDataTypes.Text, 64),
				new XTB.DataSetInfo(2, 7, ImGearNativeDataTypes.Text, 64),
				new XTB.DataSetInfo(2, 8, ImGearNativeDataTypes.Text, 2),
				new XTB.DataSetInfo(2, 10, ImGearNativeDataTypes.Text, 1),
				new XTB.DataSetInfo(2, 12, ImGearNativeDataTypes.Text, 236),
				new XTB.DataSetInfo(2, 15, ImGearNativeDataTypes.Text, 3),
				new XTB.DataSetInfo(2, 20, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 22, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 25, ImGearNativeDataTypes.Text, 64),
				new XTB.DataSetInfo(2, 26, ImGearNativeDataTypes.Text, 3),
				new XTB.DataSetInfo(2, 27, ImGearNativeDataTypes.Text, 64),
				new XTB.DataSetInfo(2, 30, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(2, 35, ImGearNativeDataTypes.Text, 11),
				new XTB.DataSetInfo(2, 37, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(2, 38, ImGearNativeDataTypes.Text, 11),
				new XTB.DataSetInfo(2, 40, ImGearNativeDataTypes.Text, 256),
				new XTB.DataSetInfo(2, 42, ImGearNativeDataTypes.Text, 2),
				new XTB.DataSetInfo(2, 45, ImGearNativeDataTypes.Text, 10),
				new XTB.DataSetInfo(2, 47, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(2, 50, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(2, 55, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(2, 60, ImGearNativeDataTypes.Text, 11),
				new XTB.DataSetInfo(2, 62, ImGearNativeDataTypes.Text, 8),
				new XTB.DataSetInfo(2, 63, ImGearNativeDataTypes.Text, 11),
				new XTB.DataSetInfo(2, 65, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 70, ImGearNativeDataTypes.Text, 10),
				new XTB.DataSetInfo(2, 75, ImGearNativeDataTypes.Text, 1),
				new XTB.DataSetInfo(2, 80, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 85, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 90, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 92, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 95, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 100, ImGearNativeDataTypes.Text, 3),
				new XTB.DataSetInfo(2, 101, ImGearNativeDataTypes.Text, 64),
				new XTB.DataSetInfo(2, 103, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 105, ImGearNativeDataTypes.Text, 256),
				new XTB.DataSetInfo(2, 110, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 115, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 116, ImGearNativeDataTypes.Text, 128),
				new XTB.DataSetInfo(2, 118, ImGearNativeDataTypes.Text, 128),
				new XTB.DataSetInfo(2, 120, ImGearNativeDataTypes.Text, 2000),
				new XTB.DataSetInfo(2, 122, ImGearNativeDataTypes.Text, 32),
				new XTB.DataSetInfo(2, 125, ImGearNativeDataTypes.UNDEFINED, 7360),
				new XTB.DataSetInfo(2, 130, ImGearNativeDataTypes.Text, 2),
				new XTB.DataSetInfo(2, 131, ImGearNativeDataTypes.Text, 1),
				new XTB.DataSetInfo(2, 135, ImGearNativeDataTypes.Text, 3),
				new XTB.DataSetInfo(2, 150, ImGearNativeDataTypes.Text, 2),
				new XTB.DataSetInfo(2, 151, ImGearNativeDataTypes.Text, 6),
				new XTB.DataSetInfo(2, 152, ImGearNativeDataTypes.Text, 2),
				new XTB.DataSetInfo(2, 153, ImGearNativeDataTypes.Text, 6),
				new XTB.DataSetInfo(2, 154, ImGearNativeDataTypes.Text, 64),
				new XTB.DataSetInfo(2, 200, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(2, 201, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(2, 202, ImGearNativeDataTypes.UNDEFINED, 0),
				new XTB.DataSetInfo(3, 0, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(3, 10, ImGearNativeDataTypes.UNDEFINED, 16),
				new XTB.DataSetInfo(3, 20, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(3, 30, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(3, 40, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(3, 50, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(3, 55, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 60, ImGearNativeDataTypes.BYTE, 2),
				new XTB.DataSetInfo(3, 64, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 65, ImGearNativeDataTypes.BYTE, 4),
				new XTB.DataSetInfo(3, 66, ImGearNativeDataTypes.UNDEFINED, 0),
				new XTB.DataSetInfo(3, 70, ImGearNativeDataTypes.UNDEFINED, 0),
				new XTB.DataSetInfo(3, 80, ImGearNativeDataTypes.UNDEFINED, 131072),
				new XTB.DataSetInfo(3, 84, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(3, 85, ImGearNativeDataTypes.UNDEFINED, 0),
				new XTB.DataSetInfo(3, 86, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 90, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 100, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 102, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 110, ImGearNativeDataTypes.UNDEFINED, 4),
				new XTB.DataSetInfo(3, 120, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 125, ImGearNativeDataTypes.BYTE, 0),
				new XTB.DataSetInfo(3, 130, ImGearNativeDataTypes.BYTE, 1),
				new XTB.DataSetInfo(3, 135, ImGearNativeDataTypes.BYTE, 0),
				new XTB.DataSetInfo(3, 140, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(3, 145, ImGearNativeDataTypes.SHORT, 1),
				new XTB.DataSetInfo(7, 10, ImGearNativeDataTypes.SBYTE, 1),
				new XTB.DataSetInfo(7, 20, ImGearNativeDataTypes.UNDEFINED_TYPE, 0),
				new XTB.DataSetInfo(7, 90, ImGearNativeDataTypes.UNDEFINED_TYPE, 0),
				new XTB.DataSetInfo(7, 95, ImGearNativeDataTypes.UNDEFINED_TYPE, 0),
				new XTB.DataSetInfo(8, 10, ImGearNativeDataTypes.UNDEFINED, 0),
				new XTB.DataSetInfo(9, 10, ImGearNativeDataTypes.UNDEFINED_TYPE, 0),
			};
		}

		/// <summary>
		/// Returns the child subtree of root for a record number, creating and appending it if none
		/// exists. If several children share the tag, the last one wins.
		/// </summary>
		private static ImageGear.Core.ImGearMetadataTree GetRecordTree(ImageGear.Core.ImGearMetadataTree root, int record) {
			ImageGear.Formats.ImGearIPTCRecordTags recordTag = (ImageGear.Formats.ImGearIPTCRecordTags)999;

			// Record numbers other than 1, 2, 3, 7, 8 and 9 keep the tag 999, so datasets from all
			// unlisted records share one subtree tagged 999.
			switch (record) {
				case 1:
					recordTag = ImageGear.Formats.ImGearIPTCRecordTags.EnvelopeRecord;
					break;
				case 2:
					recordTag = ImageGear.Formats.ImGearIPTCRecordTags.AplicationRecord;
					break;
				case 3:
					recordTag = ImageGear.Formats.ImGearIPTCRecordTags.NewsPhotoRecord;
					break;
				case 7:
					recordTag = ImageGear.Formats.ImGearIPTCRecordTags.PreObjectDataDescriptionRecord;
					break;
				case 8:
					recordTag = ImageGear.Formats.ImGearIPTCRecordTags.ObjectDataDescriptionRecord;
					break;
				case 9:
					recordTag = ImageGear.Formats.ImGearIPTCRecordTags.PostDataDescriptionRecord;
					break;
			}
			ImageGear.Core.ImGearMetadataTree recordTree = null;
			for (int i = 0; i < root.Children.Count; i++) {
				ImageGear.Core.ImGearMetadataNode child = root.Children[i];
				if (child is ImageGear.Core.ImGearMetadataTree) {
					if (child.Tag == (int)recordTag) {
						recordTree = (ImageGear.Core.ImGearMetadataTree)child;
					}
				}
			}
			// Creating the subtree on first use means the order of subtrees under root follows the
			// order in which records first appear in the input.
			if (recordTree == null) {
				recordTree = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.IptcC, (int)recordTag);
				int index = root.Children.Add(recordTree);
			}
			return recordTree;
		}

		/// <summary>
		/// Chooses a numeric type from the payload size. For example, 1 byte gives BYTE and 2 give
		/// SHORT; 3, 4 or any other size, including 0, gives LONG.
		/// </summary>
		private static ImageGear.Formats.ImGearNativeDataTypes GetTypeByLength(XTB.DataSetEntry entry) {
			ImageGear.Formats.ImGearNativeDataTypes dataType = ImageGear.Formats.ImGearNativeDataTypes.UNDEFINED;

			// Reached only for table rows typed UNDEFINED_TYPE, which are record 7 datasets 20, 90
			// and 95, and record 9 dataset 10.
			switch (entry.Data.Length) {
				case 1:
					dataType = ImageGear.Formats.ImGearNativeDataTypes.BYTE;
					break;
				case 2:
					dataType = ImageGear.Formats.ImGearNativeDataTypes.SHORT;
					break;
				case 3:
					dataType = ImageGear.Formats.ImGearNativeDataTypes.LONG;
					break;
				case 4:
				default:
					dataType = ImageGear.Formats.ImGearNativeDataTypes.LONG;
					break;
			}
			return dataType;
		}

		/// <summary>
		/// Write-side counterpart of GetTypeByLength. It infers the type from the CLR array type of
		/// the leaf value, so a signed and an unsigned array of the same width map to the same
		/// type.
		/// </summary>
		private static ImageGear.Formats.ImGearNativeDataTypes GetTypeByValue(XTB.DataSetEntry entry, object value) {
			ImageGear.Formats.ImGearNativeDataTypes dataType = ImageGear.Formats.ImGearNativeDataTypes.UNDEFINED;

			if (value is byte[] || value is sbyte[]) {
				dataType = ImageGear.Formats.ImGearNativeDataTypes.BYTE;
			}
			else if (value is short[] || value is ushort[]) {
				dataType = ImageGear.Formats.ImGearNativeDataTypes.SHORT;
			}
			else if (value is int[] || value is uint[]) {
				dataType = ImageGear.Formats.ImGearNativeDataTypes.LONG;
			}
			else {
				// Any value that is not a byte, short or int array, a string for example, raises
				// WRONG_DATA_TYPE. The return below is reached only for the three array kinds.
				ImGearException.ThrowError(ImGearErrorCodes.WRONG_DATA_TYPE);
			}
			return dataType;
		}

		/// <summary>
		/// Looks up entry's record and dataset in DataSetInfos and returns that row's dataset
		/// number, length and type.
		/// </summary>
		private static void FindDataSetInfo(XTB.DataSetEntry entry, out int dataSet, out int length, out ImageGear.Formats.ImGearNativeDataTypes dataType) {
			int i = 0;

			// Defaults for a pair not in the table. The leaf tag becomes 999 rather than the
			// entry's own dataset number, and the type UNDEFINED makes ConvertData and EncodeEntry
			// pass the raw bytes through.
			dataSet = 999;
			dataType = ImGearNativeDataTypes.UNDEFINED;
			length = entry.Data.Length;
			// The first matching row returns at once, so the defaults above apply only when no row
			// matches.
			for (i = 0; i < XTB.DataSetInfos.Length; i++) {
				if (XTB.DataSetInfos[i].Record == entry.Record && XTB.DataSetInfos[i].DataSet == entry.DataSet) {
					dataSet = XTB.DataSetInfos[i].DataSet;
					dataType = XTB.DataSetInfos[i].DataType;
					length = XTB.DataSetInfos[i].Length;
					return;
				}
			}
		}

		/// <summary>
		/// Maps a record subtree's tag to the per-record leaf format. Tags other than 1, 2, 3, 7, 8
		/// and 9, such as the 999 catch-all, keep the subtree's own Format.
		/// </summary>
		private static ImageGear.Formats.ImGearMetadataFormats GetRecordFormat(ImageGear.Core.ImGearMetadataTree recordTree) {
			ImageGear.Formats.ImGearMetadataFormats format = recordTree.Format;

			switch (recordTree.Tag) {
				case 1:
					format = ImageGear.Formats.ImGearMetadataFormats.IptcRecord1C;
					break;
				case 2:
					format = ImageGear.Formats.ImGearMetadataFormats.IptcRecord2C;
					break;
				case 3:
					format = ImageGear.Formats.ImGearMetadataFormats.IptcRecord3C;
					break;
				case 7:
					format = ImageGear.Formats.ImGearMetadataFormats.IptcRecord7C;
					break;
				case 8:
					format = ImageGear.Formats.ImGearMetadataFormats.IptcRecord8C;
					break;
				case 9:
					format = ImageGear.Formats.ImGearMetadataFormats.IptcRecord9C;
					break;
			}
			return format;
		}

		/// <summary>
		/// Turns raw dataset bytes into the leaf value for a type. Short and long types give
		/// arrays, Text gives a string, and every other type returns the byte array itself.
		/// </summary>
		private static object ConvertData(byte[] data, ImageGear.Formats.ImGearNativeDataTypes dataType, XTB.TextEncoding encoding) {
			object result;
			switch (dataType) {
				case ImageGear.Formats.ImGearNativeDataTypes.SSHORT:
				case ImageGear.Formats.ImGearNativeDataTypes.SHORT:
					// The array is sized by rounding up. For example, 5 bytes give 3 shorts: two
					// built from byte pairs 0-1 and 2-3, and a last one holding byte 4 on its own.
					short[] shorts = new short[(data.Length + 1) >> 1];
					int i = 0;
					int j = 0;
					while (j < data.Length / 2) {
						shorts[j] = ZY.C(data, i, XY.B);
						j++;
						i += 2;
					}
					// An odd trailing byte is stored as its plain value, not combined with another
					// byte.
					if ((data.Length & 1) == 1) {
						shorts[shorts.Length - 1] = data[data.Length - 1];
					}
					result = shorts;
					break;
				case ImageGear.Formats.ImGearNativeDataTypes.LONG:
					// Rounds up to whole ints. For example, 6 bytes give 2 ints: the first from
					// bytes 0-3, the second from bytes 4-5 padded with zeros.
					int[] longs = new int[(data.Length + 3) >> 2];
					i = 0;
					int k = 0;
					while (k < data.Length / 4) {
						longs[k] = ZY.G(data, i, XY.B);
						k++;
						i += 4;
					}
					// Leftover bytes go to the front of a zeroed four-byte buffer, which is then
					// converted like a full group, so the missing low-order positions read as
					// zero.
					if ((data.Length & 3) > 0) {
						byte[] tail = new byte[4];
						int l = 0;
						for (; i < data.Length; i++) {
							tail[l] = data[i];
							l++;
						}
						longs[longs.Length - 1] = ZY.G(tail, 0, XY.B);
					}
					result = longs;
					break;
				// Unicode and Utf8 use the framework encodings; Default is handed to NQ.E with the
				// full data length.
				case ImageGear.Formats.ImGearNativeDataTypes.Text:
					switch (encoding) {
						case TextEncoding.Unicode:
							result = System.Text.Encoding.Unicode.GetString(data);
							break;
						case TextEncoding.Utf8:
							result = System.Text.Encoding.UTF8.GetString(data);
							break;
						case TextEncoding.Default:
						default:
							result = NQ.E(data.Length, data, 0);
							break;
					}
					break;
				// Covers UNDEFINED, BYTE, SBYTE and the others: the value stays the byte array,
				// with no copy made here.
				default:
					result = data;
					break;
			}
			return result;
		}

		/// <summary>
		/// Reads datasets from reader until PB reaches QB, a non-marker byte appears, or an
		/// extended length is malformed. It returns a root tree tagged with format and tag, with
		/// one subtree per record.
		/// </summary>
		public static ImageGear.Core.ImGearMetadataTree I(FH reader, ImageGear.Formats.ImGearMetadataFormats format, int tag) {
			byte marker = 0;
			int i = 0;
			int dataSet = 0;
			int dataLength = 0;
			int maxLength = 0;
			ImGearNativeDataTypes dataType = ImGearNativeDataTypes.UNDEFINED_TYPE;
			ImGearMetadataTree root = null;
			XTB.TextEncoding encoding = TextEncoding.Default;
			XY savedByteOrder = reader.FC;
			// Multi-byte values here are read big-endian, as the IPTC records store them; the
			// caller's byte order is restored in the finally block even when reading throws.
			reader.FC = XY.B;
			XTB.DataSetEntry entry = new XTB.DataSetEntry();
			try {
				ImGearMetadataTree recordTree = null;
				root = new ImGearMetadataTree(format, tag);
				// The loop does not check that a whole header fits before reading it; it only
				// checks where the data length is resolved.
				while (reader.PB < reader.QB) {
					marker = reader.UB();
					// Any byte other than the marker ends parsing quietly; what was read so far is
					// still returned.
					if (marker != XTB.TagMarker) {
						break;
					}
					// entry is reused across iterations, so each field is overwritten for each
					// dataset.
					entry.Read(reader);
					// Standard form: the top bit is clear, so the 15-bit field is the data length
					// itself, 0 to 32767.
					if ((entry.Length & 32768) == 0) {
						dataLength = entry.Length;
					}
					else {
						// Extended form. For example, a field of 0x8004 means the next 4 bytes
						// hold the length, and bytes 00 01 00 00 give 65536.
						int lengthCount = entry.Length & 32767;
						// More than four length bytes, or length bytes running past QB, end
						// parsing instead of throwing.
						if (lengthCount > 4 || (long)reader.PB + lengthCount > (long)reader.QB) {
							break;
						}
						entry.Data = null;
						byte[] lengthBytes = reader.PC(lengthCount);
						dataLength = 0;
						// The length bytes are combined big-endian, most significant first.
						for (i = 0; i < lengthCount; i++) {
							dataLength = (dataLength << 8) + lengthBytes[i];
						}
					}
					// A four-byte length with its top bit set comes out negative. That dataset
					// then gets no leaf and its data is not consumed, so the next loop pass reads
					// from where its length bytes ended.
					if (dataLength >= 0) {
						recordTree = XTB.GetRecordTree(root, (int)entry.Record);
						// A length that runs past QB is cut to the bytes left, so a truncated
						// final dataset still yields a shortened leaf.
						if ((long)reader.PB + dataLength > (long)reader.QB) {
							dataLength = (int)(reader.QB - reader.PB);
						}
						entry.Data = reader.PC(dataLength);
						// maxLength is fetched here but not used on the read path; only dataSet
						// and dataType steer the conversion.
						FindDataSetInfo(entry, out dataSet, out maxLength, out dataType);
						// Only rows typed UNDEFINED_TYPE fall back to length-based typing. Pairs
						// missing from the table come back as UNDEFINED and stay raw bytes.
						if (dataType == ImageGear.Formats.ImGearNativeDataTypes.UNDEFINED_TYPE) {
							dataType = GetTypeByLength(entry);
						}
						object value;
						// Only records 2 to 6 and 8 use the running encoding; the envelope and the
						// other records always decode text with Default.
						if ((entry.Record >= 2 && entry.Record <= 6) || entry.Record == 8) {
							value = ConvertData(entry.Data, dataType, encoding);
						}
						else {
							value = ConvertData(entry.Data, dataType, TextEncoding.Default);
						}
						// The record 1, dataset 90 value is decoded with Default before it is
						// tested. A match switches later records 2 to 6 and 8 to UTF-8, but
						// earlier datasets keep their Default decoding.
						if (entry.Record == 1 && dataSet == 90) {
							string characterSet = value as string;
							if (characterSet != null) {
								if (characterSet.EndsWith(KBC.B(6977))) {
									encoding = TextEncoding.Utf8;
								}
							}
						}
						// The leaf tag is the table's dataset number, so for pairs missing from
						// the table it is 999 rather than the dataset byte that was read.
						recordTree.Children.Add(new ImageGear.Core.ImGearMetadataLeaf(XTB.GetRecordFormat(recordTree), dataSet, value, dataType, false));
					}
				}
			}
			finally {
				reader.FC = savedByteOrder;
			}
			return root;
		}

		/// <summary>
		/// Serializes every leaf of every record subtree whose tag lies from EnvelopeRecord to
		/// PostDataDescriptionRecord, in tree order. Other children and nested subtrees are
		/// skipped, and an empty root gives an empty array.
		/// </summary>
		private static byte[] WriteRecords(ImageGear.Core.ImGearMetadataTree root) {
			byte[] result = new byte[0];
			ImGearMetadataNode node = null;
			XTB.DataSetEntry entry = new XTB.DataSetEntry();
			XTB.TextEncoding encoding = TextEncoding.Default;
			for (int i = 0; i < root.Children.Count; i++) {
				node = (ImGearMetadataNode)(root.Children[i]);
				// Record numbers are written as node.Tag cast to a byte and dataset numbers as
				// leaf.Tag cast to a byte, so tags above 255 would be truncated.
				if (node is ImageGear.Core.ImGearMetadataTree && node.Tag >= (int)ImGearIPTCRecordTags.EnvelopeRecord) {
					if (node.Tag <= (int)ImGearIPTCRecordTags.PostDataDescriptionRecord) {
						ImageGear.Core.ImGearMetadataNode child = null;
						for (int j = 0; j < ((ImGearMetadataTree)node).Children.Count; j++) {
							child = (ImGearMetadataNode)(((ImGearMetadataTree)node).Children[j]);
							if (child is ImageGear.Core.ImGearMetadataLeaf) {
								ImageGear.Core.ImGearMetadataLeaf leaf = (ImageGear.Core.ImGearMetadataLeaf)child;
								// Data is reset for each leaf because EncodeEntry appends to it,
								// and an extended-length prefix from the previous leaf must not
								// carry over.
								entry.Data = new byte[0];
								// Output grows one leaf at a time: the marker byte, then record,
								// dataset and a big-endian two-byte length, then the data
								// bytes.
								result = (byte[])BN.K(result, result.Length + 1);
								result[result.Length - 1] = XTB.TagMarker;
								entry.Record = (byte)node.Tag;
								entry.DataSet = (byte)leaf.Tag;
								PrepareEntry(entry, leaf.Data, encoding);
								result = (byte[])BN.K(result, result.Length + 4);
								result[result.Length - 4] = entry.Record;
								result[result.Length - 3] = entry.DataSet;
								short[] lengths = new short[1];
								lengths[0] = (short)entry.Length;
								byte[] lengthBytes = BN.A(2, lengths, 0, XY.B);
								result[result.Length - 2] = lengthBytes[0];
								result[result.Length - 1] = lengthBytes[1];
								result = (byte[])BN.K(result, result.Length + entry.Data.Length);
								// Copies backwards from the end so the payload fills the last
								// Data.Length positions of the newly grown result.
								for (int k = entry.Data.Length - 1, l = result.Length - 1;k >= 0;k--, l--) {
									result[l] = entry.Data[k];
								}
								// The encoding check runs after the envelope leaf is written, so
								// it changes only the leaves that follow. Because PrepareEntry
								// gets the encoding for every record, it also affects envelope
								// leaves that come later.
								if (node.Tag == (int)ImGearIPTCRecordTags.EnvelopeRecord && leaf.Tag == 90) {
									if (leaf.Data is string) {
										string characterSet = (string)leaf.Data;
										if (characterSet.EndsWith(KBC.B(6984))) {
											encoding = TextEncoding.Utf8;
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Works out the type for a leaf from the table, inferring it from the value only for rows
		/// typed UNDEFINED_TYPE, then encodes it into entry.
		/// </summary>
		private static void PrepareEntry(XTB.DataSetEntry entry, object value, XTB.TextEncoding encoding) {
			int dataSet, maxLength;
			ImGearNativeDataTypes dataType;
			FindDataSetInfo(entry, out dataSet, out maxLength, out dataType);
			// As on the read side, pairs missing from the table come back as UNDEFINED, not
			// UNDEFINED_TYPE, so their value must already be a byte array or the cast in
			// EncodeEntry throws.
			if (dataType == ImGearNativeDataTypes.UNDEFINED_TYPE) {
				dataType = GetTypeByValue(entry, value);
			}
			EncodeEntry(entry, dataType, maxLength, value, encoding);
		}

		/// <summary>
		/// Turns value into bytes for dataType and appends them, plus any extended-length prefix,
		/// to entry.Data. It sets entry.Length to the value the header needs; maxLength does not
		/// limit the output.
		/// </summary>
		private static void EncodeEntry(XTB.DataSetEntry entry, ImageGear.Formats.ImGearNativeDataTypes dataType, int maxLength, object value, XTB.TextEncoding encoding) {
			byte[] encoded = new byte[10];
			XY byteOrder = XY.B;
			int i, j;

			// Each branch casts value to the array or string type it expects, so a value of
			// another CLR type throws InvalidCastException.
			switch (dataType) {
				case ImageGear.Formats.ImGearNativeDataTypes.SSHORT:
					short[] signedShorts = (short[])value;
					encoded = BN.A(signedShorts.Length * 2, signedShorts, 0, byteOrder);
					break;
				case ImageGear.Formats.ImGearNativeDataTypes.SHORT:
					short[] shorts = (short[])value;
					encoded = BN.A(shorts.Length * 2, shorts, 0, byteOrder);
					break;
				case ImageGear.Formats.ImGearNativeDataTypes.SLONG:
					int[] signedLongs = (int[])value;
					encoded = BN.A(signedLongs.Length * 4, signedLongs, 0, byteOrder);
					break;
				case ImageGear.Formats.ImGearNativeDataTypes.LONG:
					int[] longs = (int[])value;
					encoded = BN.A(longs.Length * 4, longs, 0, byteOrder);
					break;
				case ImageGear.Formats.ImGearNativeDataTypes.Text:
					switch (encoding) {
						case TextEncoding.Utf8:
							encoded = NQ.C((string)value);
							break;
						case TextEncoding.Unicode:
							encoded = NQ.B((string)value, byteOrder);
							break;
						case TextEncoding.Default:
						default:
							encoded = NQ.A((string)value);
							break;
					}
					break;
				// UNDEFINED, BYTE and other types must already hold a byte array, which is written
				// unchanged.
				default:
					encoded = (byte[])value;
					break;
			}
			// Lengths below this limit fit in the plain two-byte length field. Larger data gets an
			// extended-length form: a 4-byte length is placed before the data and the length field
			// holds the top bit and the count of those bytes, 4.
			if (encoded.Length < 32768) {
				entry.Length = (short)encoded.Length;
			}
			else {
				int[] lengths = new int[1];
				lengths[0] = encoded.Length;
				// For example, a 40000-byte payload gets the field 0x8004, stored as a negative
				// short, and 4 big-endian bytes holding 40000 placed ahead of the data.
				entry.Length = unchecked((short)(32768 | 4));
				entry.Data = (byte[])BN.K((Array)entry.Data, 4);
				byte[] lengthBytes = BN.A(4, lengths, 0, byteOrder);
				lengthBytes.CopyTo(entry.Data, 0);
			}
			// The payload is appended after anything already in Data, which is empty or the 4-byte
			// length prefix.
			entry.Data = (byte[])BN.K(entry.Data, entry.Data.Length + encoded.Length);
			for (i = encoded.Length - 1, j = entry.Data.Length - 1; i >= 0;i--, j--) {
				entry.Data[j] = encoded[i];
			}
		}

		/// <summary>
		/// Public entry point for writing: a null root gives null rather than an empty array.
		/// </summary>
		public static byte[] M(ImageGear.Core.ImGearMetadataTree root) {
			byte[] result = null;
			if (root != null) {
				result = WriteRecords(root);
			}
			return result;
		}

		/// <summary>
		/// Returns the IPTC subtree held under head for TIFF, Photoshop and JFIF children; any
		/// other format gives null.
		/// </summary>
		internal static ImageGear.Core.ImGearMetadataTree N(ImageGear.Core.ImGearMetadataHead head) {
			ImageGear.Core.ImGearMetadataTree result = null;
			System.Enum[] path = null;
			// Each branch passes its own tag id or tag path: the XMP tag id for TIFF, a TIFF then
			// XMP path for Photoshop, and APP13, then HNHD, then IPTC for JFIF.
			switch (head.Child.Format) {
				case ImageGear.Formats.ImGearMetadataFormats.TIFF:
					result = (head.Child as ImGearMetadataTree).Children.M(ImageGear.Formats.ImGearTIFTagIDs.XMP);
					break;
				case ImageGear.Formats.ImGearMetadataFormats.Photoshop:
					path = new System.Enum[]{(ImageGear.Formats.ImGearTIFTagIDs)ImageGear.Formats.ImGearMetadataFormats.TIFF, ImageGear.Formats.ImGearTIFTagIDs.XMP};
					result = head.JC(path) as ImageGear.Core.ImGearMetadataTree;
					break;
				case ImageGear.Formats.ImGearMetadataFormats.JFIF:
					path = new System.Enum[]{ImageGear.Formats.ImGearJPEGTagIDs.MarkerAPP13, ImageGear.Formats.ImGearJPEGTagIDs.HNHD, ImageGear.Formats.ImGearPHOTOSHOPTagIDs.IPTC};
					ImageGear.Core.ImGearMetadataTree resourceTree = (ImageGear.Core.ImGearMetadataTree)(head.JC(path));
					if (resourceTree != null) {
						result = resourceTree.Children.M(ImageGear.Formats.ImGearPHOTOSHOPTagIDs.IPTC);
					}
					break;
			}
			return result;
		}

		/// <summary>
		/// Replaces the IPTC subtree under head with iptc. A null iptc only removes the existing
		/// one, and formats other than TIFF, Photoshop and JFIF are left unchanged.
		/// </summary>
		internal static void O(ImageGear.Core.ImGearMetadataHead head, ImageGear.Core.ImGearMetadataTree iptc) {
			// ThrowError raises an exception here, so the cast below never sees a null child.
			if (head.Child == null) {
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, KBC.B(1259));
			}
			ImageGear.Core.ImGearMetadataTree root = (ImageGear.Core.ImGearMetadataTree)(head.Child);
			ImageGear.Core.ImGearMetadataTree resourceTree = null;
			// The TIFF and Photoshop branches share code: a TIFF head is itself the TIFF tree, and
			// a Photoshop head holds one as a child.
			switch (head.Child.Format) {
				case ImageGear.Formats.ImGearMetadataFormats.TIFF:
				case ImageGear.Formats.ImGearMetadataFormats.Photoshop:
					ImageGear.Core.ImGearMetadataTree tiffTree = null;
					if (head.Child.Format == ImGearMetadataFormats.TIFF) {
						tiffTree = root;
					}
					else {
						// A Photoshop head with no TIFF child gets one, even when iptc is null and
						// nothing else is added.
						tiffTree = root.Children.M(ImageGear.Formats.ImGearMetadataFormats.TIFF);
						if (tiffTree == null) {
							tiffTree = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.TIFF, (int)ImageGear.Formats.ImGearMetadataFormats.TIFF);
							int tiffIndex = root.Children.Add(tiffTree);
						}
					}
					if (tiffTree == null) {
						break;
					}
					// Both places the IPTC tree can sit under TIFF are cleared first, so a tree
					// already present is not left next to the new one.
					tiffTree.Children.Remove((int)ImageGear.Formats.ImGearTIFTagIDs.XMP);
					resourceTree = tiffTree.Children.M(ImageGear.Formats.ImGearTIFTagIDs.PRIVATE__PHOTOSHOP);
					if (resourceTree != null) {
						resourceTree.Children.Remove((int)ImageGear.Formats.ImGearPHOTOSHOPTagIDs.IPTC);
					}
					// With null iptc, the removals above are the whole effect.
					if (iptc == null) {
						break;
					}
					// iptc is added as given and then takes the TIFF format and XMP tag id, so the
					// same object moved out of another tree keeps none of its old format or tag.
					int index = tiffTree.Children.Add(iptc);
					iptc.Format = ImageGear.Formats.ImGearMetadataFormats.TIFF;
					iptc.Tag = (int)ImageGear.Formats.ImGearTIFTagIDs.XMP;
					break;
				// JFIF layout: APP13 marker, then HNHD resource tree, then an AdobeAPP13 wrapper
				// tagged IPTC, which holds iptc.
				case ImageGear.Formats.ImGearMetadataFormats.JFIF:
					ImageGear.Core.ImGearMetadataTree jpegTree = (ImageGear.Core.ImGearMetadataTree)(head.Child);
					System.Enum[] path = new System.Enum[]{ImageGear.Formats.ImGearJPEGTagIDs.MarkerAPP13, ImageGear.Formats.ImGearJPEGTagIDs.HNHD};
					resourceTree = jpegTree.Children.M(path);
					// Only the IPTC resource is removed; other resources under HNHD stay.
					if (resourceTree != null) {
						resourceTree.Children.Remove((int)ImageGear.Formats.ImGearPHOTOSHOPTagIDs.IPTC);
					}
					if (iptc != null) {
						ImageGear.Core.ImGearMetadataTree markerTree;
						// When no HNHD resource tree exists, one is obtained through L under
						// APP13, after the marker's DataLength leaf is replaced with a Text leaf
						// holding the KBC.B(6989) value.
						if (resourceTree == null) {
							ImageGear.Core.ImGearMetadataTree parentTree = jpegTree;
							HL[] markerPath = new HL[1];
							markerPath[0] = new HL(ImageGear.Formats.ImGearMetadataFormats.JFIF, ImageGear.Formats.ImGearJPEGTagIDs.MarkerAPP13);
							markerTree = (ImageGear.Core.ImGearMetadataTree)(parentTree.L(markerPath));
							markerTree.Children.Remove((int)ImageGear.Formats.ImGearJPEGTagIDs.DataLength);
							int leafIndex = markerTree.Children.AddOrdered(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.JFIF, (int)ImageGear.Formats.ImGearJPEGTagIDs.DataLength, KBC.B(6989), ImageGear.Formats.ImGearNativeDataTypes.Text, false));
							ImageGear.Core.ImGearMetadataTree markerParent = markerTree;
							HL[] resourcePath = new HL[1];
							resourcePath[0] = new HL(ImageGear.Formats.ImGearMetadataFormats.JFIF, ImageGear.Formats.ImGearJPEGTagIDs.HNHD);
							resourceTree = (ImageGear.Core.ImGearMetadataTree)(markerParent.L(resourcePath));
						}
						// markerTree is reused for the new IPTC wrapper, which is placed among the
						// resources with AddOrdered.
						markerTree = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.AdobeAPP13, (int)ImageGear.Formats.ImGearPHOTOSHOPTagIDs.IPTC);
						int resourceIndex = resourceTree.Children.AddOrdered(markerTree);
						int iptcIndex = markerTree.Children.Add(iptc);
						// iptc takes the wrapper's AdobeAPP13 format and the IPTC tag, just as the
						// TIFF branch retags it.
						iptc.Format = markerTree.Format;
						iptc.Tag = (int)ImageGear.Formats.ImGearPHOTOSHOPTagIDs.IPTC;
					}
					break;
			}
		}
	}
}
