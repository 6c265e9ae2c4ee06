/*
 * Parses a DICOM stream into ImGear metadata trees. ZDC holds the state of one data element as it
 * is read: group, element, tag, dictionary record, value length and decoded value, plus a nesting
 * depth kept across sequences. Its per-VR helpers turn the value length into a count and a typed
 * value: a scalar when there is one value, otherwise an array. In AEC, V picks or detects the
 * transfer syntax and resets the stream position. For Part 10 input, L reads the group 2 meta
 * elements, after first probing them with K and J. U then reads the main data set. T and S recurse
 * into sequences and items, and O adds each leaf, merging repeated values into the previous leaf
 * through P and Q.
 */
using UU = A.FH;
using KK = A.KY;
using QCB = A.EZ;
using RL = A.XY;
using EDC = A.DicomCharacterSet;
using WEC = A.ValueRepresentationInfo;
using VEC = A.ValueRepresentationInfos;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace A
{
	internal partial class DEC : KK
	{
		internal partial class AEC
		{
			internal partial class ZDC
			{
				/// <summary>
				/// Tag built in ZC from the group (high 16 bits) and element (low 16 bits).
				/// </summary>
				private ImGearDICOMTagsIDs A;

				private UU B;

				private ushort C;

				private ushort D;

				private ImGearDICOMMetadataDictRecord E;

				/// <summary>
				/// VR info found from the dictionary record's VR, or VEC.Unknown for tags the
				/// dictionary lacks; the PC setter writes through to it.
				/// </summary>
				private WEC F;

				/// <summary>
				/// Value length in bytes; each reader divides it by its value size to get the count
				/// I.
				/// </summary>
				private uint G;

				/// <summary>
				/// Decoded value: a boxed scalar when the count is one, otherwise an array.
				/// </summary>
				private object H;

				private int I;

				/// <summary>
				/// Scratch buffer: J.C is set to the byte count before J.D is filled by B.VB.
				/// </summary>
				private YDC J;

				/// <summary>
				/// Status, set to MEC.B by XC and to MEC.A by ZC when B.RB rejects the next header
				/// position.
				/// </summary>
				private MEC K;

				private SDC L;

				/// <summary>
				/// Nesting depth, raised by EB and lowered by FB around each S or T call, so zero
				/// means top level.
				/// </summary>
				private int M;

				private bool N;

				private uint O;

				private uint P;

				private bool Q;

				private long R;

				private bool S;

				private bool T;

				private ImGearDICOMTagsIDs U;

				private ImGearDICOMValueRepresentations V;

				private XDC X;

				private EDC W = EDC.Default;

				public long Y => R;

				public uint Z => O;

				/// <summary>
				/// Returns CO while Q is set, otherwise P, which BB returns unchanged.
				/// </summary>
				public uint AB
				{
					get
					{
						if (Q)
						{
							return CO;
						}
						return P;
					}
				}

				public uint BB => P;

				public bool CB => T;

				public ZDC(UU A, SDC B)
				{
					XC(A, B, false, false);
				}

				public ZDC(UU A, SDC B, bool C, bool D)
				{
					XC(A, B, C, D);
				}

				/// <summary>
				/// For array values only the first entry is converted, so a multi-valued element
				/// yields its first value.
				/// </summary>
				public ushort DB()
				{
					if (H is Array)
					{
						Array array = (Array)H;
						return Convert.ToUInt16(array.GetValue(0));
					}
					return Convert.ToUInt16(H);
				}

				public void EB()
				{
					M++;
				}

				public void FB()
				{
					M--;
				}

				public int GB => M;

				public bool HB
				{
					get
					{
						return N;
					}
					set
					{
						N = value;
					}
				}

				private void IB(ImGearDICOMValueRepresentations A)
				{
					I = (int)(G / 1u);
					J.C = I;
					B.VB(J.D, 0, I);
					H = W.DecodeValue(J.D, 0, I, A);
				}

				private void JB()
				{
					I = (int)(G / 1u);
					H = B.PC(I);
				}

				private void KB()
				{
					I = 1;
					if (SC != ImGearDICOMTagsIDs.Item && RC != CO)
					{
						IB(ImGearDICOMValueRepresentations.None);
					}
				}

				private void LB()
				{
					IB(ImGearDICOMValueRepresentations.ApplicationEntity);
				}

				private void MB()
				{
					IB(ImGearDICOMValueRepresentations.AgeString);
				}

				/// <summary>
				/// Reads 16-bit words through JC, then joins each pair with the first word as the
				/// high half. For example, words 0x0001 and 0x0002 give 0x00010002. A single
				/// resulting value is stored as a scalar, not a one-element array.
				/// </summary>
				private void NB()
				{
					JC();
					I = (int)G / 4;
					if (H == null)
					{
						return;
					}
					if (H is Array)
					{
						ushort[] array = (ushort[])H;
						uint[] array2 = new uint[array.Length / 2];
						for (int i = 0; i < array2.Length; i++)
						{
							array2[i] = (uint)((array[i * 2] << 16) | array[i * 2 + 1]);
						}
						if (array2.Length == 1)
						{
							H = array2[0];
						}
						else
						{
							H = array2;
						}
					}
					else
					{
						H = (uint)H;
					}
				}

				private void OB()
				{
					IB(ImGearDICOMValueRepresentations.CodeString);
				}

				private void PB()
				{
					IB(ImGearDICOMValueRepresentations.Date);
				}

				private void QB()
				{
					// DS strings are parsed with the invariant culture; empty or unparsable
					// entries stay 0.0, so "1.5" gives 1.5 and "" gives 0.
					IB(ImGearDICOMValueRepresentations.DecimalString);
					if (H is Array)
					{
						string[] array = (string[])H;
						double[] array2 = new double[array.Length];
						for (int i = 0; i < array.Length; i++)
						{
							if (!string.IsNullOrEmpty(array[i]))
							{
								double.TryParse(array[i], NumberStyles.Any, CultureInfo.InvariantCulture, out array2[i]);
							}
						}
						H = array2;
						return;
					}
					double result = 0.0;
					string s = (string)H;
					if (!string.IsNullOrEmpty(s))
					{
						double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
					}
					H = result;
				}

				private void RB()
				{
					IB(ImGearDICOMValueRepresentations.DateTime);
				}

				private void SB()
				{
					// Four bytes per value: G = 4 takes the single-value path through B.NC, while
					// G = 12 fills J.D and converts offsets 0, 4 and 8 with TL.M.
					I = (int)(G / 4u);
					if (I == 1)
					{
						H = (float)B.NC();
						return;
					}
					H = Array.CreateInstance(typeof(float), I);
					J.C = I * 4;
					B.VB(J.D, 0, J.C);
					float[] array = (float[])H;
					for (int i = 0; i < I; i++)
					{
						array[i] = TL.M(J.D, i * 4);
					}
				}

				private void TB()
				{
					// Same pattern as SB with eight-byte values, e.g. G = 24 gives three doubles
					// read from offsets 0, 8 and 16.
					I = (int)(G / 8u);
					if (I == 1)
					{
						H = (double)B.OC();
						return;
					}
					H = Array.CreateInstance(typeof(double), I);
					J.C = I * 8;
					B.VB(J.D, 0, J.C);
					double[] array = (double[])H;
					for (int i = 0; i < I; i++)
					{
						array[i] = TL.N(J.D, i * 8);
					}
				}

				private void UB()
				{
					// In the array case, one entry that fails with FormatException or
					// InvalidCastException replaces the whole result with a single 0. Any other
					// SystemException, such as an overflow, is rethrown.
					IB(ImGearDICOMValueRepresentations.IntegerString);
					if (H is Array)
					{
						string[] array = (string[])H;
						long[] array2 = new long[array.Length];
						try
						{
							for (int i = 0; i < array.Length; i++)
							{
								array2[i] = Convert.ToInt64(array[i]);
							}
						}
						catch (SystemException ex)
						{
							array2 = new long[1];
							if (!(ex is FormatException) && !(ex is InvalidCastException))
							{
								throw;
							}
						}
						H = array2;
						return;
					}
					long result = 0L;
					try
					{
						// Convert.ToInt64 on a null string gives 0, and a format error leaves
						// result at 0 as well.
						result = Convert.ToInt64((string)H);
					}
					catch (SystemException ex2)
					{
						if (!(ex2 is FormatException) && !(ex2 is InvalidCastException))
						{
							throw;
						}
					}
					H = result;
				}

				private void VB()
				{
					IB(ImGearDICOMValueRepresentations.LongString);
				}

				private void WB()
				{
					IB(ImGearDICOMValueRepresentations.LongText);
				}

				private void XB()
				{
					if (RC != CO)
					{
						JB();
					}
					I = 1;
				}

				private void YB()
				{
					if (RC != CO)
					{
						TB();
					}
					I = 1;
				}

				/// <summary>
				/// Same rule as XB, reading 16-bit words through JC.
				/// </summary>
				private void ZB()
				{
					if (RC != CO)
					{
						JC();
					}
					I = 1;
				}

				private void AC()
				{
					IB(ImGearDICOMValueRepresentations.PersonName);
				}

				private void BC()
				{
					IB(ImGearDICOMValueRepresentations.ShortString);
				}

				private void CC()
				{
					// Multi-value path passes B.FC to TL.G for every four-byte value, whereas a
					// single value comes straight from B.JC.
					I = (int)(G / 4u);
					if (I == 1)
					{
						H = (int)B.JC();
						return;
					}
					H = Array.CreateInstance(typeof(int), I);
					J.C = I * 4;
					B.VB(J.D, 0, J.C);
					int[] array = (int[])H;
					for (int i = 0; i < I; i++)
					{
						array[i] = TL.G(J.D, i * 4, B.FC);
					}
				}

				private void DC()
				{
					I = 1;
				}

				private void EC()
				{
					// Two bytes per value, e.g. G = 6 gives three shorts taken from offsets 0, 2
					// and 4.
					I = (int)(G / 2u);
					if (I == 1)
					{
						H = (short)B.HC();
						return;
					}
					H = Array.CreateInstance(typeof(short), I);
					J.C = I * 2;
					B.VB(J.D, 0, J.C);
					short[] array = (short[])H;
					for (int i = 0; i < I; i++)
					{
						array[i] = TL.C(J.D, i * 2, B.FC);
					}
				}

				private void FC()
				{
					IB(ImGearDICOMValueRepresentations.ShortText);
				}

				private void GC()
				{
					IB(ImGearDICOMValueRepresentations.Time);
				}

				private void HC()
				{
					IB(ImGearDICOMValueRepresentations.UniqueIdentifier);
				}

				private void IC()
				{
					I = (int)(G / 4u);
					if (I == 1)
					{
						H = (uint)B.JC();
						return;
					}
					H = Array.CreateInstance(typeof(uint), I);
					J.C = I * 4;
					B.VB(J.D, 0, J.C);
					uint[] array = (uint[])H;
					for (int i = 0; i < I; i++)
					{
						array[i] = (uint)TL.G(J.D, i * 4, B.FC);
					}
				}

				private void JC()
				{
					// Used by NB and ZB as well as for its own VR, so H may be a ushort scalar or
					// a ushort array here.
					I = (int)(G / 2u);
					if (I == 1)
					{
						H = (ushort)B.HC();
						return;
					}
					H = Array.CreateInstance(typeof(ushort), I);
					J.C = I * 2;
					B.VB(J.D, 0, J.C);
					ushort[] array = (ushort[])H;
					for (int i = 0; i < I; i++)
					{
						array[i] = (ushort)TL.C(J.D, i * 2, B.FC);
					}
				}

				private void KC()
				{
					if (RC != CO)
					{
						JB();
					}
					I = 1;
				}

				private void LC()
				{
					if (RC != CO)
					{
						IB(ImGearDICOMValueRepresentations.UnlimitedText);
					}
				}

				public MEC MC => K;

				public ImGearDICOMValueRepresentations NC => E.ValueRepresentation;

				public object OC => H;

				public ImGearDICOMValueRepresentations PC
				{
					get
					{
						return F.ValueRepresentation;
					}
					set
					{
						F.ValueRepresentation = value;
					}
				}

				public ImGearDICOMValueRepresentations QC => V;

				public uint RC => G;

				public ImGearDICOMTagsIDs SC => A;

				public ImGearDICOMTagsIDs TC => U;

				/// <summary>
				/// Recombines group and element, e.g. group 0x0028 and element 0x0010 give
				/// 0x00280010.
				/// </summary>
				public uint UC => (uint)((C << 16) | D);

				public ushort VC => C;

				public ushort WC => D;

				/// <summary>
				/// Resets header state for reuse; C and D become S and T, which U fills from
				/// UpdateAllSlices and AddOriginalDataSet.
				/// </summary>
				internal void XC(UU A, SDC B, bool C, bool D)
				{
					this.B = A;
					this.D = 0;
					this.C = 0;
					G = 0u;
					K = MEC.B;
					L = B;
					M = 0;
					O = 0u;
					J = new YDC();
					S = C;
					T = D;
				}

				public void YC()
				{
					D = 0;
					C = 0;
					A = ImGearDICOMTagsIDs.CommandGroupLength;
					G = 0u;
				}

				/// <summary>
				/// Reads a four-byte header: the group comes from offset 0 and the element from
				/// offset 2. Tags the dictionary does not know get a placeholder record with
				/// Unknown VR, so E and F are never left over from the previous element.
				/// </summary>
				public void ZC()
				{
					YC();
					if (B.RB(B.PB + 4))
					{
						if (FO)
						{
							TOB(Convert.ToString(B.PB, 10));
							TOB(StringTable.Get(10318));
						}
						B.VB(J.D, 0, 4);
						C = (ushort)TL.C(J.D, 0, B.FC);
						D = (ushort)TL.C(J.D, 2, B.FC);
						A = (ImGearDICOMTagsIDs)((int)((uint)C << 16) | D);
						IImGearMetadataDictRecord iImGearMetadataDictRecord = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, (int)A);
						if (iImGearMetadataDictRecord is ImGearDICOMMetadataDictRecord)
						{
							E = (ImGearDICOMMetadataDictRecord)iImGearMetadataDictRecord;
							F = VEC.Find(E.ValueRepresentation);
						}
						else
						{
							E = new ImGearDICOMMetadataDictRecord(8, StringTable.Get(12782), ImGearDICOMValueRepresentations.Unknown, 1);
							F = VEC.Unknown;
						}
						if (FO)
						{
							TOB(StringTable.Get(10321));
							TOB(Convert.ToString((int)A, 16));
							TOB(StringTable.Get(10318));
							TOB(A.ToString());
							TOB(StringTable.Get(10318));
						}
					}
					else
					{
						K = MEC.A;
					}
				}
			}

			/// <summary>
			/// Checks up to B elements and reports whether they look consistent. A fails when: C is
			/// false and a group is below 1; groups decrease; a group exceeds 32767 or a length is
			/// odd; or, with A set, the dictionary VR differs from the read VR. With B = 0 it
			/// returns false.
			/// </summary>
			public bool J(bool A, int B, bool C)
			{
				bool result = false;
				ushort firstGroup = 0;
				ushort firstElement = 0;
				bool repeatsFirstTag = false;
				bool hasZeroTag = false;
				ushort lastGroup = 0;
				ZDC element = new ZDC(this.B, D);
				for (int i = 0; i < B; i++)
				{
					element.DD(A, C);
					if (i == 0)
					{
						firstGroup = element.VC;
						firstElement = element.WC;
					}
					else if (i == 1)
					{
						// Both groups must be 0 and the second element must not exceed the first,
						// e.g. (0000,0010) then (0000,0000).
						if (C && firstGroup == 0 && firstGroup == element.VC && firstElement >= element.WC)
						{
							repeatsFirstTag = true;
						}
						if (C && element.UC == 0)
						{
							hasZeroTag = true;
						}
					}
					if (!C && element.VC < 1)
					{
						if (FO)
						{
							SOB((object)StringTable.Get(11936), Convert.ToString(element.VC, 10));
						}
						result = false;
						break;
					}
					if (lastGroup > element.VC)
					{
						if (FO)
						{
							SOB(StringTable.Get(12041));
						}
						result = false;
						break;
					}
					lastGroup = element.VC;
					try
					{
						if (element.VC > 32767 || (element.RC & 1) > 0)
						{
							if (FO)
							{
								SOB(StringTable.Get(12134));
							}
							result = false;
							break;
						}
						if (A)
						{
							if (element.NC == element.PC)
							{
								result = true;
							}
							else
							{
								if (FO)
								{
									SOB(StringTable.Get(12201));
								}
								result = false;
								break;
							}
						}
						else
						{
							result = true;
						}
						if (result && !this.B.RB(this.B.PB + element.RC))
						{
							result = false;
							break;
						}
						// The value length is handed to this.B.SB with QCB.B before the next
						// element's DD call.
						this.B.SB(element.RC, QCB.B);
					}
					catch (EndOfStreamException ex)
					{
						ImGearWarning.D(ImGearErrorCodes.InvalidArgument, StringTable.Get(12288));
						if (FO)
						{
							SOB((object)ex.Message, StringTable.Get(12381));
						}
					}
				}
				if (result && repeatsFirstTag)
				{
					if (FO)
					{
						SOB(StringTable.Get(12458));
					}
					result = false;
				}
				if (result && hasZeroTag)
				{
					if (FO)
					{
						SOB(StringTable.Get(12555));
					}
					result = false;
				}
				return result;
			}

			/// <summary>
			/// Probes three elements with the VR check on, then passes the saved start position
			/// back to B.SB, so the caller sees the position K started from.
			/// </summary>
			private bool K()
			{
				long position = B.PB;
				bool result = J(true, 3, false);
				_ = B.SB(position, QCB.A);
				return result;
			}

			private ImGearMetadataTree L()
			{
				bool explicitVr = K();
				bool hasGroupLength = false;
				int groupLength = 0;
				long groupStart = 0L;
				bool done = false;
				ushort lastElement = 0;
				long elementStart = 0L;
				ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 6);
				ZDC element = new ZDC(B, D);
				// At most ten meta elements are taken. The loop stops on status MEC.C or MEC.A, on
				// a non-group-2 element, on a decreasing element number, or once the bytes after
				// the group length element equal its value.
				for (int i = 0; i < 10 && !done; i++)
				{
					elementStart = B.PB;
					element.CD(explicitVr);
					done = element.MC == MEC.C || element.MC == MEC.A;
					if (!done)
					{
						if (element.VC != 2)
						{
							done = true;
							// The bytes consumed by the foreign element are passed back as a
							// negative offset, so U can start from that element.
							_ = B.SB(0 - (B.PB - elementStart), QCB.B);
						}
						if (element.SC == ImGearDICOMTagsIDs.FileMetaInformationGroupLength)
						{
							hasGroupLength = true;
							groupLength = Convert.ToInt32(element.OC);
							groupStart = B.PB;
						}
						else if (element.SC == ImGearDICOMTagsIDs.TransferSyntaxUID)
						{
							string uid = (string)element.OC;
							C.H(uid);
						}
						if (lastElement > element.WC)
						{
							done = true;
						}
					}
					if (!done)
					{
						O(imGearMetadataTree, element);
						// E.g. a group length of 190 stops the loop once 190 bytes follow
						// groupStart.
						if (hasGroupLength && B.PB - groupStart == groupLength)
						{
							break;
						}
					}
					lastElement = element.WC;
				}
				return imGearMetadataTree;
			}

			private void M(ZDC A)
			{
				if (A.VC == 40)
				{
					// HB is set by the first group 0x0028 element seen at depth zero.
					if (A.GB == 0 && !A.HB)
					{
						A.HB = true;
					}
					// Reduces to HB && GB != 0, so Rows, Columns and BitsAllocated reach D only
					// for group 0x0028 elements inside a sequence after HB was set.
					if ((A.GB != 0 || !A.HB) && A.HB)
					{
						switch (A.SC)
						{
						case ImGearDICOMTagsIDs.Rows:
							D.A = A.DB();
							break;
						case ImGearDICOMTagsIDs.Columns:
							D.B = A.DB();
							break;
						case ImGearDICOMTagsIDs.BitsAllocated:
							D.C = A.DB();
							break;
						}
					}
				}
			}

			/// <summary>
			/// Chooses OW when the leaf stored at key 2621696 holds a value above 8, e.g. 16; a
			/// missing leaf or 8 gives OB.
			/// </summary>
			private ImGearDICOMValueRepresentations N(ImGearMetadataTree A)
			{
				int bitsAllocated = 0;
				if (A.Children.LookUp(2621696) is ImGearMetadataLeaf imGearMetadataLeaf)
				{
					if (imGearMetadataLeaf.Data is Array)
					{
						Array array = (Array)imGearMetadataLeaf.Data;
						bitsAllocated = Convert.ToInt32(array.GetValue(0));
					}
					else
					{
						bitsAllocated = Convert.ToInt32(imGearMetadataLeaf.Data);
					}
				}
				if (bitsAllocated > 8)
				{
					return ImGearDICOMValueRepresentations.OtherWordString;
				}
				return ImGearDICOMValueRepresentations.OtherByteString;
			}

			private void O(ImGearMetadataTree A, ZDC B)
			{
				M(B);
				if (B.SC == ImGearDICOMTagsIDs.PixelData && B.GB == 0)
				{
					// Only depth-zero PixelData and NumberOfFrames feed E, so copies nested in
					// sequences do not overwrite them.
					E.J = B.Z;
					E.K = B.BB;
				}
				if (B.SC == ImGearDICOMTagsIDs.NumberOfFrames && B.GB == 0)
				{
					E.M = B.Y;
				}
				// Element number 0 and the two delimiters never become leaves. With CB set and U
				// and V matching this tag and VR, a successful merge through P replaces adding a
				// new leaf.
				if (B.WC == 0 || B.SC == ImGearDICOMTagsIDs.SequenceDelimitationItem || B.SC == ImGearDICOMTagsIDs.ItemDelimitationItem || (B.CB && B.TC == B.SC && B.QC == B.PC && P(A, B.OC, B.PC)))
				{
					return;
				}
				A.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, (int)B.SC, B.OC, (ImGearNativeDataTypes)B.PC, R(B.SC)));
			}

			/// <summary>
			/// Appends B to the last child leaf's data and returns true, or returns false so O adds
			/// a new leaf. An empty array counts as merged and is dropped. A last leaf with null
			/// data, or scalar data Q cannot wrap, is removed first. For example, {1, 2} merged
			/// with {3} gives {1, 2, 3}.
			/// </summary>
			private bool P(ImGearMetadataTree A, object B, ImGearDICOMValueRepresentations C)
			{
				if (A.Children.Count == 0 || B == null)
				{
					return false;
				}
				if (B is Array)
				{
					Array array = B as Array;
					if (array.Length == 0)
					{
						return true;
					}
					if (!(A.Children[A.Children.Count - 1] is ImGearMetadataLeaf imGearMetadataLeaf))
					{
						return false;
					}
					if (imGearMetadataLeaf.Data == null)
					{
						A.Children.RemoveAt(A.Children.Count - 1);
						return false;
					}
					Array array2 = imGearMetadataLeaf.Data as Array;
					if (array2 == null)
					{
						array2 = Q(imGearMetadataLeaf.Data, C);
						if (array2 == null)
						{
							A.Children.RemoveAt(A.Children.Count - 1);
							return false;
						}
						imGearMetadataLeaf.Data = array2;
					}
					if (array2.Length == 0)
					{
						A.Children.RemoveAt(A.Children.Count - 1);
						return false;
					}
					Array array3;
					if (array2 is byte[])
					{
						array3 = new byte[array.Length + array2.Length];
					}
					else if (array2 is short[])
					{
						array3 = ((C != ImGearDICOMValueRepresentations.SignedShort) ? ((Array)new ushort[array.Length + array2.Length]) : ((Array)new short[array.Length + array2.Length]));
					}
					else if (array2 is int[])
					{
						array3 = ((C != ImGearDICOMValueRepresentations.SignedLong) ? ((Array)new uint[array.Length + array2.Length]) : ((Array)new int[array.Length + array2.Length]));
					}
					else if (array2 is float[])
					{
						array3 = new float[array.Length + array2.Length];
					}
					else if (array2 is double[])
					{
						array3 = new double[array.Length + array2.Length];
					}
					else
					{
						if (!(array2 is string[]))
						{
							return false;
						}
						array3 = new string[array.Length + array2.Length];
					}
					Array.Copy(array2, 0, array3, 0, array2.Length);
					Array.Copy(array, 0, array3, array2.Length, array.Length);
					imGearMetadataLeaf.Data = array3;
					return true;
				}
				// Scalar input is wrapped by Q and retried; a null from Q makes the retry return
				// false.
				return P(A, Q(B, C), C);
			}

			/// <summary>
			/// Wraps a scalar in a one-element array. Short and int become unsigned unless the VR
			/// is SS or SL; other types, such as long, give null.
			/// </summary>
			private Array Q(object A, ImGearDICOMValueRepresentations B)
			{
				if (A is byte)
				{
					return new byte[1] { (byte)A };
				}
				if (A is short)
				{
					if (B == ImGearDICOMValueRepresentations.SignedShort)
					{
						return new short[1] { (short)A };
					}
					return new ushort[1] { (ushort)A };
				}
				if (A is int)
				{
					if (B == ImGearDICOMValueRepresentations.SignedLong)
					{
						return new int[1] { (int)A };
					}
					return new uint[1] { (uint)A };
				}
				if (A is float)
				{
					return new float[1] { (float)A };
				}
				if (A is double)
				{
					return new double[1] { (double)A };
				}
				if (A is string)
				{
					return new string[1] { (string)A };
				}
				return null;
			}

			private bool R(ImGearDICOMTagsIDs A)
			{
				return ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, (int)A) != null;
			}

			/// <summary>
			/// Builds a subtree keyed by the item tag. An undefined length (RC equal to CO) reads
			/// until ItemDelimitationItem or a status change. Otherwise it reads until the byte
			/// count is used up: a length of 20 starting at 100 stops at 120. The subtree is added
			/// only after its contents, then the depth is restored.
			/// </summary>
			private MEC S(ImGearMetadataTree A, ZDC B)
			{
				bool explicitVr = C.J;
				ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)B.SC);
				B.EB();
				MEC result;
				if (B.RC == CO)
				{
					while (B.SC != ImGearDICOMTagsIDs.ItemDelimitationItem && B.MC == MEC.B)
					{
						B.CD(explicitVr);
						if (B.MC != MEC.C && B.MC != 0)
						{
							if (B.PC == ImGearDICOMValueRepresentations.SequenceOfItems)
							{
								T(imGearMetadataTree, B);
							}
							else if (B.SC == ImGearDICOMTagsIDs.Item)
							{
								S(imGearMetadataTree, B);
							}
							else
							{
								O(imGearMetadataTree, B);
							}
						}
					}
				}
				else
				{
					uint start = (uint)this.B.PB;
					uint length = B.RC;
					while (length > this.B.PB - start && B.MC == MEC.B)
					{
						B.CD(explicitVr);
						if (B.MC != MEC.C && B.MC != 0)
						{
							if (B.PC == ImGearDICOMValueRepresentations.SequenceOfItems)
							{
								T(imGearMetadataTree, B);
							}
							else
							{
								O(imGearMetadataTree, B);
							}
						}
					}
				}
				A.Children.Add(imGearMetadataTree);
				B.FB();
				result = B.MC;
				return result;
			}

			/// <summary>
			/// Mirrors S for sequences, ending at SequenceDelimitationItem; in both branches Item
			/// tags go to S.
			/// </summary>
			private MEC T(ImGearMetadataTree A, ZDC B)
			{
				bool explicitVr = C.J;
				ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)B.SC);
				B.EB();
				MEC result;
				if (B.RC == CO)
				{
					while (B.SC != ImGearDICOMTagsIDs.SequenceDelimitationItem && B.MC == MEC.B)
					{
						B.CD(explicitVr);
						if (B.MC != MEC.C && B.MC != 0)
						{
							if (B.PC == ImGearDICOMValueRepresentations.SequenceOfItems)
							{
								T(imGearMetadataTree, B);
							}
							else if (B.SC == ImGearDICOMTagsIDs.Item)
							{
								S(imGearMetadataTree, B);
							}
							else
							{
								O(imGearMetadataTree, B);
							}
						}
					}
				}
				else
				{
					uint start = (uint)this.B.PB;
					uint length = B.RC;
					while (length > this.B.PB - start && B.MC == MEC.B)
					{
						B.CD(explicitVr);
						if (B.MC != MEC.C && B.MC != 0)
						{
							if (B.PC == ImGearDICOMValueRepresentations.SequenceOfItems)
							{
								T(imGearMetadataTree, B);
							}
							else if (B.SC == ImGearDICOMTagsIDs.Item)
							{
								S(imGearMetadataTree, B);
							}
							else
							{
								O(imGearMetadataTree, B);
							}
						}
					}
				}
				A.Children.Add(imGearMetadataTree);
				B.FB();
				result = B.MC;
				return result;
			}

			/// <summary>
			/// Reads the main data set after setting B.FC from C.I. Elements with status MEC.B or
			/// MEC.D are dispatched, and the loop ends once the status leaves MEC.B.
			/// </summary>
			private ImGearMetadataTree U(DicomFormat.DicomSaveOptions A)
			{
				bool explicitVr = C.J;
				B.FC = C.I;
				ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 7);
				ZDC element = new ZDC(B, D, A.UpdateAllSlices, A.AddOriginalDataSet);
				while (element.MC == MEC.B)
				{
					element.CD(explicitVr);
					if (element.MC == MEC.B || element.MC == MEC.D)
					{
						if (element.PC == ImGearDICOMValueRepresentations.SequenceOfItems)
						{
							T(imGearMetadataTree, element);
						}
						else if (element.SC == ImGearDICOMTagsIDs.Item)
						{
							S(imGearMetadataTree, element);
						}
						else
						{
							O(imGearMetadataTree, element);
						}
					}
				}
				return imGearMetadataTree;
			}

			public void V(DicomFormat.DicomSaveOptions A)
			{
				ImGearDICOMTransferSyntaxes syntax = A.LoadTransferSyntax;
				bool forceSyntax = A.RecalculateSliceThickness;
				bool useForcedSyntax = false;
				bool detected = false;
				// A concrete LoadTransferSyntax is used directly only when
				// RecalculateSliceThickness is set; AUTODETECT, PART_10 and UNKNOWN still go
				// through YOB detection.
				if (forceSyntax)
				{
					if (syntax != ImGearDICOMTransferSyntaxes.AUTODETECT && syntax != ImGearDICOMTransferSyntaxes.PART_10 && syntax != ImGearDICOMTransferSyntaxes.UNKNOWN)
					{
						useForcedSyntax = true;
						C = new RDC(syntax);
					}
					else
					{
						detected = YOB(B, C, A);
					}
				}
				else
				{
					detected = YOB(B, C, A);
				}
				if (!useForcedSyntax && !detected)
				{
					// Without a forced or detected syntax, this.A is left as it was and nothing is
					// read.
					return;
				}
				_ = B.SB(0L, QCB.A);
				this.A = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 48);
				ImGearMetadataTree imGearMetadataTree;
				if (detected)
				{
					if (C.D == ImGearDICOMTransferSyntaxes.PART_10)
					{
						Array preamble = Array.CreateInstance(typeof(byte), TNA);
						this.A.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 5, preamble, (ImGearNativeDataTypes)TNA, true));
						// The offsets 128 and 4 match the Part 10 layout: a 128-byte preamble
						// followed by a four-byte prefix. Meta elements are then read with B.FC
						// set to RL.A.
						_ = B.SB(128L, QCB.A);
						_ = B.SB(4L, QCB.B);
						B.FC = RL.A;
						imGearMetadataTree = L();
						this.A.Children.Add(imGearMetadataTree);
					}
					else if (syntax != ImGearDICOMTransferSyntaxes.AUTODETECT)
					{
						// A detected non-Part 10 stream takes a requested syntax only if C.F
						// accepts it; otherwise a NotSupported error is thrown.
						if (C.F(syntax))
						{
							C.C = syntax;
						}
						else
						{
							ImGearException.ThrowError(ImGearErrorCodes.NotSupported, StringTable.Get(12689));
						}
					}
				}
				imGearMetadataTree = U(A);
				this.A.Children.Add(imGearMetadataTree);
			}
		}
	}
}
