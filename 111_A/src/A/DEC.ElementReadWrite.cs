/*
 * Reads and writes DICOM data elements. On the read side, ZDC's CD and DD parse one element
 * header, with AD taking the value representation and BD taking the length, and AD must run first
 * because BD sizes the length field from the VR that AD leaves in F. CD then either runs a per-VR
 * reader delegate or, for recorded pixel data, stores a one-byte placeholder. CEC writes elements
 * through QDC and stacks the positions of group length fields in G, which O fills in once the
 * group ends. EEC decodes PackBits-style runs, and DB can carry a run that overflows one call into
 * the next.
 */
using UU = A.FH;
using KK = A.KY;
using LS = A.FX;
using QCB = A.EZ;
using EDC = A.DicomCharacterSet;
using VEC = A.ValueRepresentationInfos;
using XEC = A.TransferSyntaxInfo;
using UEC = A.TransferSyntaxInfos;
using ImageGear.Formats.DICOM;
using ImageGear.Core;

namespace A
{
	internal partial class DEC : KK
	{

		internal partial class AEC
		{
			internal partial class ZDC
			{
				/// <summary>
				/// Scratch byte buffer with a logical size C that can differ from the array length.
				/// It starts with 512 bytes.
				/// </summary>
				internal class YDC
				{
					private byte[] buffer;

					private int size;
					public YDC()
					{
						this.buffer = new byte[this.size = 512];
					}

					public int C
					{
						get { return this.size; }

						set
						{
							this.size = value;
							if (this.size > this.buffer.Length)
							{
								// Growth replaces the array with a new one sized by DV.G from
								// double the requested size and 8, so earlier bytes are not kept.
								// Lowering C never shrinks the array.
								this.buffer = new byte[DV.G(this.size << 1, 8)];
							}
						}
					}

					public byte[] D
					{
						get
						{
							return this.buffer;
						}
					}
				}


				private delegate void XDC();

				/// <summary>
				/// In explicit VR, reads the two VR bytes that follow the tag, except for Item and
				/// the two delimitation tags. DICOM encodes those tags without a VR. If RB fails, K
				/// is set to MEC.C.
				/// </summary>
				private void AD(bool explicitVR)
				{
					if (explicitVR)
					{
						if (this.A != ImGearDICOMTagsIDs.Item && this.A != ImGearDICOMTagsIDs.ItemDelimitationItem && this.A != ImGearDICOMTagsIDs.SequenceDelimitationItem)
						{
							if (this.B.RB(this.B.PB + 2L))
							{
								this.B.VB(this.J.D, 0, 2);
								// F is looked up again only when both bytes are nonzero. Otherwise
								// F keeps the VR it already had.
								if (this.J.D[0] != 0)
								{
									if (this.J.D[1] != 0)
									{
										this.F = VEC.Find(EAB.E(2, this.J.D, 0));
									}
								}
								if (DEC.FO)
								{
									DEC.TOB(StringTable.Get(10318));
									DEC.TOB(this.F.ValueRepresentation.ToString());
									DEC.TOB(StringTable.Get(10318));
									DEC.TOB(this.PC.ToString());
									DEC.TOB(StringTable.Get(10318));
								}
							}
							else
							{
								this.K = MEC.C;
							}
						}
						// DICOM explicit VR puts two reserved bytes after these six VR codes (OB,
						// OF, OW, SQ, UT, UN), and SB is passed 2 to step over them before BD
						// reads the 4-byte length.
						if (this.F.ValueRepresentation == ImGearDICOMValueRepresentations.OtherByteString || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.OtherFloatString || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.OtherWordString || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.SequenceOfItems || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.UnlimitedText || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.Unknown)
						{
							if (this.A != ImGearDICOMTagsIDs.Item && this.A != ImGearDICOMTagsIDs.ItemDelimitationItem && this.A != ImGearDICOMTagsIDs.SequenceDelimitationItem)
							{
								if (this.B.RB(this.B.PB + 2L))
								{
									this.B.SB(2L, QCB.B);
									return;
								}
								this.K = MEC.C;
							}
						}
					}
				}

				/// <summary>
				/// Reads the element length into G. Implicit VR always uses a 4-byte field.
				/// Explicit VR uses 2 bytes, or 4 bytes for the six long-form VRs and the item and
				/// delimitation tags, which matches the reserved-byte case in AD.
				/// </summary>
				private void BD(bool explicitVR)
				{
					int lengthSize = explicitVR ? 2 : 4;
					if (explicitVR)
					{
						if (this.F.ValueRepresentation == ImGearDICOMValueRepresentations.OtherByteString || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.OtherFloatString || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.OtherWordString || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.SequenceOfItems || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.UnlimitedText || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.Unknown)
						{
							lengthSize = 4;
						}
						if (this.A == ImGearDICOMTagsIDs.Item || this.A == ImGearDICOMTagsIDs.ItemDelimitationItem || this.A == ImGearDICOMTagsIDs.SequenceDelimitationItem)
						{
							lengthSize = 4;
						}
					}
					if (this.B.RB(this.B.PB + lengthSize))
					{
						if (lengthSize == 2)
						{
							// HC serves the 2-byte case and JC serves the 4-byte case. Both
							// results are cast to uint.
							this.G = (uint)this.B.HC();
						}
						else
						{
							this.G = (uint)this.B.JC();
						}
						if (this.A != ImGearDICOMTagsIDs.Item)
						{
							if (this.E.ValueRepresentation == ImGearDICOMValueRepresentations.None || this.E.ValueRepresentation == ImGearDICOMValueRepresentations.Unknown)
							{
								// An element whose VR is None or Unknown in E and whose length
								// equals CO is retyped as a sequence, so CD later selects the
								// sequence reader DC.
								if (this.G == CO)
								{
									this.E.ValueRepresentation = ImGearDICOMValueRepresentations.SequenceOfItems;
									this.PC = ImGearDICOMValueRepresentations.SequenceOfItems;
								}
							}
						}
						if (DEC.FO)
						{
							DEC.TOB(StringTable.Get(10341));
							DEC.TOB(System.Convert.ToString((int)this.RC, 10));
						}
					}
					else
					{
						this.K = MEC.C;
					}
				}

				/// <summary>
				/// Reads one element and returns K. It stops early whenever K becomes 0 or MEC.C
				/// after ZC, AD or BD. The previous tag and VR are saved in U and V before ZC runs.
				/// </summary>
				public MEC CD(bool explicitVR)
				{
					this.U = this.A;
					this.V = this.PC;
					this.ZC();
					if (this.K == 0 || this.K == MEC.C)
					{
						return this.K;
					}
					// For NumberOfFrames, when M is 0 and N is set, R records PB minus 4, the
					// value PB had four bytes earlier.
					if (this.A == ImGearDICOMTagsIDs.NumberOfFrames && this.M == 0 && this.N)
					{
						this.R = this.B.PB - 4L;
					}
					this.AD(explicitVR);
					if (this.K == 0 || this.K == MEC.C)
					{
						return this.K;
					}
					this.BD(explicitVR);
					if (this.K == 0 || this.K == MEC.C)
					{
						return this.K;
					}
					if (this.PC == ImGearDICOMValueRepresentations.Unknown && this.A != ImGearDICOMTagsIDs.Item && this.A != ImGearDICOMTagsIDs.ItemDelimitationItem && this.A != ImGearDICOMTagsIDs.SequenceDelimitationItem && this.G > BO && this.G != CO && DEC.FO)
					{
						DEC.SOB(StringTable.Get(12797));
					}
					long dataStart;
					int itemTag;
					int itemLength;
					uint dataLength;
					if (this.A == ImGearDICOMTagsIDs.PixelData)
					{
						if (this.RC == CO)
						{
							// Walks consecutive items whose tag from VOB is -73728, passing over
							// each body by its 4-byte length. The walk stops at the first other
							// tag, or at a length that is negative or would pass QB.
							if (this.M != 0 && this.N)
							{
								dataStart = this.B.PB;
								itemTag = DEC.VOB(this.B);
								while (itemTag == -73728)
								{
									itemLength = this.B.JC();
									if (itemLength < 0 || this.B.PB + (long)itemLength > this.B.QB)
									{
										break;
									}
									this.B.SB((long)itemLength, QCB.B);
									itemTag = DEC.VOB(this.B);
								}
								// The length is measured back from the last tag read, then
								// dataStart is passed back to SB. Example: dataStart 1000 and PB
								// 1508 after the walk give 504. If the result is 0, G falls back
								// to L.D.
								dataLength = (uint)(this.B.PB - dataStart - 4L);
								this.B.SB(dataStart, QCB.A);
								this.G = dataLength > 0u ? dataLength : this.L.D;
							}
							else
							{
								// Without M and N, the value is taken to run to QB. Its start and
								// length go into O and P, and Q is set.
								this.G = (uint)(this.B.QB - this.B.PB);
								this.O = (uint)this.B.PB;
								this.P = this.G;
								this.Q = true;
							}
						}
						else
						{
							// For a defined-length PixelData, when M is 0 and N is set, only its
							// position and length are recorded in O and P.
							if (this.M == 0 && this.N)
							{
								this.O = (uint)this.B.PB;
								this.P = this.G;
							}
						}
					}
					byte[] placeholder;
					string characterSet;
					// A reader is chosen only when no position is recorded in O, or when S is set.
					// Each listed VR maps to its own handler, and any other VR falls to KB.
					if (this.O == 0u || this.S)
					{
						switch (this.PC)
						{
							case ImGearDICOMValueRepresentations.ApplicationEntity:
								this.X = new XDC(this.LB);
								break;
							case ImGearDICOMValueRepresentations.AgeString:
								this.X = new XDC(this.MB);
								break;
							case ImGearDICOMValueRepresentations.AttributeTag:
								this.X = new XDC(this.NB);
								break;
							case ImGearDICOMValueRepresentations.CodeString:
								this.X = new XDC(this.OB);
								break;
							case ImGearDICOMValueRepresentations.Date:
								this.X = new XDC(this.PB);
								break;
							case ImGearDICOMValueRepresentations.DecimalString:
								this.X = new XDC(this.QB);
								break;
							case ImGearDICOMValueRepresentations.DateTime:
								this.X = new XDC(this.RB);
								break;
							case ImGearDICOMValueRepresentations.FloatingPointSingle:
								this.X = new XDC(this.SB);
								break;
							case ImGearDICOMValueRepresentations.FloatingPointDouble:
								this.X = new XDC(this.TB);
								break;
							case ImGearDICOMValueRepresentations.IntegerString:
								this.X = new XDC(this.UB);
								break;
							case ImGearDICOMValueRepresentations.LongString:
								this.X = new XDC(this.VB);
								break;
							case ImGearDICOMValueRepresentations.LongText:
								this.X = new XDC(this.WB);
								break;
							case ImGearDICOMValueRepresentations.OtherByteString:
								this.X = new XDC(this.XB);
								break;
							case ImGearDICOMValueRepresentations.OtherFloatString:
								this.X = new XDC(this.YB);
								break;
							case ImGearDICOMValueRepresentations.OtherWordString:
								this.X = new XDC(this.ZB);
								break;
							case ImGearDICOMValueRepresentations.PersonName:
								this.X = new XDC(this.AC);
								break;
							case ImGearDICOMValueRepresentations.ShortString:
								this.X = new XDC(this.BC);
								break;
							case ImGearDICOMValueRepresentations.SignedLong:
								this.X = new XDC(this.CC);
								break;
							case ImGearDICOMValueRepresentations.SequenceOfItems:
								this.X = new XDC(this.DC);
								break;
							case ImGearDICOMValueRepresentations.SignedShort:
								this.X = new XDC(this.EC);
								break;
							case ImGearDICOMValueRepresentations.ShortText:
								this.X = new XDC(this.FC);
								break;
							case ImGearDICOMValueRepresentations.Time:
								this.X = new XDC(this.GC);
								break;
							case ImGearDICOMValueRepresentations.UniqueIdentifier:
								this.X = new XDC(this.HC);
								break;
							case ImGearDICOMValueRepresentations.UnsignedLong:
								this.X = new XDC(this.IC);
								break;
							case ImGearDICOMValueRepresentations.UnsignedShort:
								this.X = new XDC(this.JC);
								break;
							case ImGearDICOMValueRepresentations.Unknown:
								this.X = new XDC(this.KC);
								break;
							case ImGearDICOMValueRepresentations.UnlimitedText:
								this.X = new XDC(this.LC);
								break;
							default:
								this.X = new XDC(this.KB);
								break;
						}
					}

					if (this.O == 0u || this.S)
					{
						if (this.RC != CO)
						{
							if (this.SC != ImGearDICOMTagsIDs.Item)
							{
								// The chosen reader runs only when RB accepts PB plus RC.
								// Otherwise K becomes MEC.C and the value is left unread.
								if (this.B.RB(this.B.PB + this.RC))
								{
									this.X.Invoke();
								}
								else
								{
									this.K = MEC.C;
								}
								if (DEC.FO)
								{
									DEC.TOB(StringTable.Get(12846));
									DEC.SOB(System.Convert.ToString(this.I));
								}
							}
						}
					}
					else
					{
						// Elements with a recorded position are not read here. H gets a single
						// zero byte and the result is MEC.D.
						this.H = System.Array.CreateInstance(typeof(byte), 1);
						placeholder = (byte[])this.H;
						placeholder[0] = 0;
						this.K = MEC.D;
					}
					// A SpecificCharacterSet value may come back as a single string or a string
					// array. W is rebuilt from whichever one H holds, so values read after it use
					// that set.
					if (this.A == ImGearDICOMTagsIDs.SpecificCharacterSet)
					{
						characterSet = this.H as string;
						this.W = characterSet != null ? new EDC(characterSet) : new EDC(this.H as string[]);
					}
					return this.K;
				}

				/// <summary>
				/// Reads an element header like CD but reads no value. Between AD and BD it
				/// compares the VR read into F with E and logs one of two messages when they
				/// differ.
				/// </summary>
				public void DD(bool explicitVR, bool flag)
				{
					this.ZC();
					this.AD(explicitVR);
					if (explicitVR)
					{
						bool matches = true;
						if (this.F.ValueRepresentation != ImGearDICOMValueRepresentations.Unknown || this.F.ValueRepresentation != ImGearDICOMValueRepresentations.None)
						{
							if (this.F.ValueRepresentation != this.E.ValueRepresentation)
							{
								switch (this.A)
								{
									case ImGearDICOMTagsIDs.SmallestImagePixelValue:
									case ImGearDICOMTagsIDs.LargestImagePixelValue:
									case ImGearDICOMTagsIDs.PixelPaddingValue:
									case ImGearDICOMTagsIDs.SmallestPixelValueInSeries:
									case ImGearDICOMTagsIDs.LargestPixelValueInSeries:
									case ImGearDICOMTagsIDs.RedPaletteColorLookupTableDescriptor:
									case ImGearDICOMTagsIDs.GreenPaletteColorLookupTableDescriptor:
									case ImGearDICOMTagsIDs.BluePaletteColorLookupTableDescriptor:
									case ImGearDICOMTagsIDs.RedPaletteColorLookupTableData:
									case ImGearDICOMTagsIDs.GreenPaletteColorLookupTableData:
									case ImGearDICOMTagsIDs.BluePaletteColorLookupTableData:
									case ImGearDICOMTagsIDs.LUTDescriptor:
										matches = this.F.ValueRepresentation != ImGearDICOMValueRepresentations.SignedShort || this.F.ValueRepresentation != ImGearDICOMValueRepresentations.UnsignedShort;
										break;
									case ImGearDICOMTagsIDs.PixelData:
										matches = this.F.ValueRepresentation != ImGearDICOMValueRepresentations.OtherByteString || this.F.ValueRepresentation != ImGearDICOMValueRepresentations.OtherWordString;
										break;
									default:
										matches = false;
										break;
								}
								// A swap between ShortString and LongString, in either direction,
								// counts as a match whatever the tag-based result was.
								if (this.F.ValueRepresentation == ImGearDICOMValueRepresentations.ShortString && this.E.ValueRepresentation == ImGearDICOMValueRepresentations.LongString || this.F.ValueRepresentation == ImGearDICOMValueRepresentations.LongString && this.E.ValueRepresentation == ImGearDICOMValueRepresentations.ShortString)
								{
									matches = true;
								}
								// A zero VR in F also counts as a match when E expects LongString
								// or ShortString.
								if (this.F.ValueRepresentation == 0)
								{
									if (this.E.ValueRepresentation == ImGearDICOMValueRepresentations.LongString || this.E.ValueRepresentation == ImGearDICOMValueRepresentations.ShortString)
									{
										matches = true;
									}
								}
								if (matches)
								{
									if (DEC.FO)
									{
										DEC.SOB(StringTable.Get(12865));
									}
								}
								else
								{
									if (DEC.FO)
									{
										DEC.SOB(StringTable.Get(13037));
									}
								}
							}
						}
					}
					this.BD(explicitVR);
				}
			}
		}

		internal class BEC
		{

			private const int BufferSize = 262144;


			private byte[] buffer;


			private UU stream;


			private int offset;


			private int length;

			public BEC(UU stream, int offset, int length)
			{
				this.stream = stream;
				this.offset = offset;
				this.length = length;
				this.buffer = new byte[BufferSize];
				this.stream.SB((long)this.offset, QCB.A);
			}

			public byte[] F
			{
				get { return this.buffer; }
			}

			public int G
			{
				get { return BufferSize; }
			}

			public int H
			{
				get { return this.length; }
			}

			public void I(int count)
			{
				this.stream.VB(this.buffer, 0, count);
			}
		}
		/// <summary>
		/// Writer state for one output stream. G holds the positions of group length values still
		/// to be filled in. currentGroup is 65535 while no group length is open.
		/// </summary>
		private class CEC
		{

			public System.Collections.Generic.Stack<long> G = new System.Collections.Generic.Stack<long>();


			public UU A;


			public DicomFormat.DicomSaveOptions C;


			private RDC context;


			public int E;


			public QDC F;


			private TDC dataInfo;


			private LS lut;


			private XEC encoder;


			private ImGearRasterPage page;


			private BEC pixelBuffer;

			private ushort currentGroup = 65535;


			private EDC characterSet = EDC.Default;

			/// <summary>
			/// Source-backed writer: pixelBuffer covers info.K bytes of source starting at info.J,
			/// both cast to int. This sends Q(leaf) down the pixelBuffer branch.
			/// </summary>
			public CEC(UU output, UU source, TDC info, DicomFormat.DicomSaveOptions options)
			{
				this.Init(output, options);
				this.pixelBuffer = new BEC(source, (int)info.J, (int)info.K);
				this.dataInfo = info;
			}

			public CEC(UU output)
			{
				this.A = output;
				this.C = null;
				this.context = new RDC();
			}

			public CEC(UU output, DicomFormat.DicomSaveOptions options)
			{
				this.Init(output, options);
			}

			public CEC(UU output, DicomFormat.DicomSaveOptions options, ImGearRasterPage page, LS lut, TDC info)
			{
				this.A = output;
				this.C = options;
				this.context = new RDC(options.SaveTransferSyntax);
				this.encoder = UEC.Find(options.SaveTransferSyntax);
				this.dataInfo = info;
				this.lut = lut;
				this.page = page;
			}

			private void Init(UU output, DicomFormat.DicomSaveOptions options)
			{
				this.currentGroup = 65535;
				this.A = output;
				this.C = options;
				this.context = new RDC(options.SaveTransferSyntax);
			}

			/// <summary>
			/// Closes the innermost open group length. The value written through XB is the span
			/// from the stacked position to PB, minus 4. Example: stacked 100 and PB 160 give 56.
			/// PB is then restored to 160 so writing can continue.
			/// </summary>
			public void O()
			{
				if (this.G.Count > 0)
				{
					long endPosition;
					long lengthPosition = this.G.Pop();
					endPosition = this.A.PB;
					this.A.SB(lengthPosition, QCB.A);
					this.A.XB((uint)(endPosition - lengthPosition - 4L));
					this.A.SB(endPosition, QCB.A);
				}
			}

			/// <summary>
			/// Any open group is closed first, then the new group's element-zero tag is written
			/// with CO as its value. The position returned by AB is pushed so O can replace that
			/// value later.
			/// </summary>
			public void P(ushort group, bool explicitVR)
			{
				if (this.currentGroup != 65535)
				{
					this.O();
				}
				this.currentGroup = group;
				// Shifting the group into the upper 16 bits gives element 0. Group 8 gives 524288.
				int tag = group << 16;
				QDC lengthElement = new QDC(this.A, tag, ImGearDICOMValueRepresentations.UnsignedLong, (object)CO, explicitVR);
				this.G.Push(lengthElement.AB());
			}

			public void Q(int tag, ImGearDICOMValueRepresentations valueRepresentation, object value, bool explicitVR)
			{
				QDC element = new QDC(this.A, tag, valueRepresentation, value, explicitVR);
				element.Z();
			}

			/// <summary>
			/// A new group length is wanted only when the group rises past the current one, or none
			/// is open, and depth equals E. A current group of 65534 blocks it.
			/// </summary>
			private bool NeedsGroupLength(ushort group, int depth)
			{
				if (this.currentGroup < group || this.currentGroup == 65535)
				{
					if (depth == this.E && this.currentGroup != 65534)
					{
						return true;
					}
				}
				return false;
			}

			public void Q(ImGearMetadataLeaf leaf, bool explicitVR)
			{
				// A leaf with tag 524293 replaces characterSet from its string or string-array
				// Data. This affects this element and every later one.
				if (((ImGearMetadataNode)leaf).Tag == 524293)
				{
					string value = leaf.Data as string;
					this.characterSet = value != null ? new EDC(value) : new EDC(leaf.Data as string[]);
				}
				if (this.pixelBuffer != null)
				{
					this.F = new QDC(this.A, leaf, explicitVR, this.encoder, this.pixelBuffer, this.dataInfo, this.C, this.E, this.characterSet);
				}
				else
				{
					this.F = new QDC(this.A, leaf, explicitVR, this.page, this.lut, this.encoder, this.dataInfo, this.C, this.E, this.characterSet);
				}
				if (this.F.R)
				{
					// Group lengths are opened for every group when SaveLossy is set, and
					// otherwise only for group 2. The element itself is written by Z only when F.R
					// is set.
					if (this.C.SaveLossy || this.F.Q == 2)
					{
						if (this.NeedsGroupLength(this.F.Q, this.E))
						{
							this.P(this.F.Q, explicitVR);
						}
					}
					this.F.Z();
				}
			}
		}
	}

	/// <summary>
	/// Decodes PackBits-style runs. A header byte h gives a literal run of h+1 bytes copied from
	/// the stream, or a repeat run of 1-h copies of the next byte. Example: h = 3 copies 4 bytes,
	/// and h = -3 writes one byte 4 times.
	/// </summary>
	internal class EEC : WJ
	{
		private bool spansRows;

		private int pendingCount;

		private byte[] pendingBuffer;
		/// <summary>
		/// Row-spanning detection reads ahead only when detect is true. Otherwise spansRows is
		/// false.
		/// </summary>
		public EEC(bool detect, UU stream, int rowCount, int rowLength)
		{
			this.spansRows = detect ? this.DetectRowSpanning(stream, rowCount, rowLength) : false;
		}

		public bool MB
		{
			get { return this.spansRows; }
		}

		/// <summary>
		/// Always true, so in this class no header stops DB, NB or MeasureRow.
		/// </summary>
		public override bool FB(sbyte A, long B)
		{
			return true;
		}

		public override int HB(sbyte A)
		{
			return -A + 1;
		}

		public override void EB()
		{
		}

		public override int GB(sbyte A)
		{
			return A + 1;
		}

		/// <summary>
		/// Fills exactly count bytes. Bytes left over from the previous call are placed first. A
		/// run that ends past count is cut at count, and its overflow is kept for the next call.
		/// </summary>
		public override void DB(UU stream, byte[] buffer, int offset, int count)
		{
			sbyte header;
			byte value;
			int runLength;
			long start = stream.PB;
			this.EB();
			int written = 0;
			if (this.pendingCount != 0)
			{
				System.Array.Copy(this.pendingBuffer, 0, buffer, offset, this.pendingCount);
				written += this.pendingCount;
				this.pendingCount = 0;
			}
			while (written < count)
			{
				header = (sbyte)stream.UB();
				if (!this.FB(header, stream.PB - start))
				{
					return;
				}
				if ((header & 128) == this.C)
				{
					runLength = this.GB(header);
					// A literal overflow is split: the first part is read into buffer and the rest
					// into pendingBuffer. Example: written 6, count 8 and a run of 5 give 2 bytes
					// now and 3 pending.
					if (written + runLength > count)
					{
						this.pendingCount = written + runLength - count;
						runLength = count - written;
					}
					stream.VB(buffer, offset + written, runLength);
					if (this.pendingCount != 0)
					{
						this.EnsurePendingBuffer();
						stream.VB(this.pendingBuffer, 0, this.pendingCount);
					}
				}
				else
				{
					runLength = this.HB(header);
					if (written + runLength > count)
					{
						this.pendingCount = written + runLength - count;
						runLength = count - written;
						// When rows are not detected as spanning, the pending count also includes
						// the part just written. In the example above it becomes 5 instead of 3.
						if (!this.spansRows)
						{
							this.pendingCount += runLength;
						}
					}
					value = stream.UB();
					SM.O(buffer, offset + written, runLength, value);
					if (this.pendingCount != 0)
					{
						this.EnsurePendingBuffer();
						SM.O(this.pendingBuffer, 0, this.pendingCount, value);
					}
				}
				written += runLength;
			}
		}

		/// <summary>
		/// Like DB but with no carry-over between calls. Literal runs are cut at count, and repeat
		/// runs that overflow are clipped inside this call.
		/// </summary>
		public void NB(UU stream, byte[] buffer, int offset, int count)
		{
			sbyte header;
			byte value = 0;
			int runLength;
			long start = stream.PB;
			this.EB();
			int written = 0;
			while (written < count)
			{
				header = (sbyte)stream.UB();
				if (!this.FB(header, stream.PB - start))
				{
					return;
				}
				if ((header & 128) == this.C)
				{
					runLength = this.GB(header);
					if (written + runLength > count)
					{
						runLength = count - written;
					}
					stream.VB(buffer, offset + written, runLength);
				}
				else
				{
					runLength = this.HB(header);
					if (written + runLength <= count)
					{
						value = stream.UB();
						SM.O(buffer, offset + written, runLength, value);
					}
					else
					{
						// With 1 or 2 bytes left, those bytes reuse the last repeat value (0 if
						// none) without reading a new one. SB is then passed -1.
						if (written >= count - 2)
						{
							SM.O(buffer, offset + written, count - written, value);
							written = count;
							stream.SB(-1L, QCB.B);
						}
						else
						{
							// This header makes HB return exactly the remaining bytes. Example:
							// written 5 and count 10 give header -4 and a run of 5.
							header = (sbyte)(written - count + 1);
							runLength = this.HB(header);
							value = stream.UB();
							SM.O(buffer, offset + written, runLength, value);
						}
					}
				}
				written += runLength;
			}
		}

		/// <summary>
		/// Samples up to 10 rows. Rows are treated as spanning once 3 of them decode past
		/// rowLength. start is then passed back to SB, so decoding begins at the same PB.
		/// </summary>
		private bool DetectRowSpanning(UU stream, int rowCount, int rowLength)
		{
			long start = stream.PB;
			int rowsToCheck = System.Math.Min(10, rowCount);
			int overruns = 0;
			for (int row = 0; row < rowsToCheck; row++)
			{
				if (this.MeasureRow(stream, rowLength) - rowLength > 0)
				{
					overruns++;
				}
				if (overruns >= 3)
				{
					break;
				}
			}
			stream.SB(start, QCB.A);
			return overruns >= 3;
		}

		/// <summary>
		/// Adds run lengths without storing any data until the total reaches rowLength. The result
		/// can overshoot: runs of 96 and then 8 against a rowLength of 100 give 104.
		/// </summary>
		private int MeasureRow(UU stream, int rowLength)
		{
			sbyte header;
			int runLength;
			long start = stream.PB;
			int decoded = 0;
			this.EB();
			while (decoded < rowLength)
			{
				header = (sbyte)stream.UB();
				if (!this.FB(header, stream.PB - start))
				{
					break;
				}
				if ((header & 128) == this.C)
				{
					runLength = this.GB(header);
					stream.SB((long)runLength, QCB.B);
				}
				else
				{
					runLength = this.HB(header);
					stream.SB(1L, QCB.B);
				}
				decoded += runLength;
			}
			return decoded;
		}

		/// <summary>
		/// A new array starts at exactly pendingCount, and a later larger need doubles it. Old
		/// contents are dropped, which is fine because callers fill the array right after.
		/// </summary>
		private void EnsurePendingBuffer()
		{
			if (this.pendingBuffer == null)
			{
				this.pendingBuffer = new byte[this.pendingCount];
				return;
			}
			if (this.pendingBuffer.Length < this.pendingCount)
			{
				this.pendingBuffer = new byte[this.pendingCount * 2];
			}
		}
	}
}
namespace ImageGear.Core
{

	/// <summary>
	/// Dictionary entry pairing a DICOM tag and name with its value representation and maximum
	/// value multiplicity. Tag and Name are settable after construction.
	/// </summary>
	public class ImGearDICOMMetadataDictRecord : IImGearMetadataDictRecord
	{
		private int tag;

		private string name;

		public ImGearDICOMValueRepresentations ValueRepresentation;

		public int MaxMultiplicity;
		public ImGearDICOMMetadataDictRecord(int tag, string name, ImGearDICOMValueRepresentations valueRepresentation, int maxValueMultiplicity)
		{
			this.tag = tag;
			this.name = name;
			this.ValueRepresentation = valueRepresentation;
			this.MaxMultiplicity = maxValueMultiplicity;
		}

		public int Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}
	}
}
