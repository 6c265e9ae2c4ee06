/*
 * Loads and saves DICOM data through the ImageGear metadata tree model. Reading paths (OO, TN)
 * build a VDC reader on a stream, store the options in its DK field only when they are
 * DicomSaveOptions, and call FM before using its state. QO then fills a page through the reader's
 * Y callback. BP either appends a frame to an existing file or rebuilds a data set from the page
 * metadata. In the rebuild, PPB refreshes the image tags, JPB optionally emits the preamble and
 * file meta group, and DPB walks the tree recursively, handing each element to a CEC writer. The
 * static KPB/LPB/MPB/NPB/OPB helpers replace a single tag's leaf in a tree, and RPB/SPB count and
 * extract separator-delimited fields.
 */
using UU = A.FH;
using CK = A.CY;
using KK = A.KY;
using HK = A.HY;
using DK = A.DY;
using LS = A.FX;
using XEC = A.TransferSyntaxInfo;
using UEC = A.TransferSyntaxInfos;
using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;
namespace A
{
		using HEC = DicomFormat.DicomSaveOptions;
		internal partial class DEC : KK
		{
						/// <summary>
						/// Writes a new DICOM stream from metadata that a VDC reader produced,
						/// re-stamping the image tags from info.CS before serializing the DataSet
						/// level.
						/// </summary>
						public void ZOB(
				UU source,
				UU destination,
				ImGearMetadataHead metadata,
				VDC info)
			{
				// DK is null whenever OO received options that were not DicomSaveOptions, so such
				// readers cannot be re-saved here.
				if(info.DK == null)
					ImGearException.ThrowError(ImGearErrorCodes.
						FormatNotSupported,
						StringTable.Get(9208));

				HEC
					options = info.DK;
				int
					index;
				ImGearMetadataTree
					root = new ImGearMetadataTree(
						ImGearMetadataFormats.DICOM, 
						(int)ImGearDICOMTagsIDs.FORMAT);

				// The metadata child is cloned and attached under a fresh FORMAT root. The
				// look-ups below search from that root.
				index = root.Children.Add((ImGearMetadataNode)metadata.Child.Clone());

				// SaveTransferSyntax on the options object is overwritten with info.XJ.C before
				// Find, so the caller's own syntax choice does not apply here and the options
				// instance is left changed.
				options.SaveTransferSyntax = info.XJ.C;
				XEC
					syntax = UEC.Find(options.SaveTransferSyntax);
				ImGearMetadataTree
					dataSet = root.Children.M((Enum) ImGearDICOMTagsIDs.
						FORMAT);
				// PPB runs only when both the FORMAT level and its DataSet level are found;
				// otherwise the image tags stay as they were in the clone.
				if(dataSet != null)
					dataSet = dataSet.Children.M((Enum)
						ImGearDICOMTagsIDs.DataSet);
				if(dataSet != null)
					PPB(dataSet, info.CS, false);

				ImGearMetadataNode
					node = root.Children.LookUp((int)ImGearDICOMTagsIDs.
						FORMAT);
				// With compact storage the preamble and file meta group are written to destination
				// before the data set.
				if(options.UseCompactStorage)
					JPB(destination, (ImGearMetadataTree)node, options);
				node = ((ImGearMetadataTree)node).Children.LookUp(
					(int)ImGearDICOMTagsIDs.DataSet);
				if(node == null)
				{
					ImGearException.ThrowError(ImGearErrorCodes.
						FormatNotSupported,
						StringTable.Get(9255));
					return ;
				}

				CEC
					writer = new CEC(destination, source, info.CS, options);

				// The explicit-VR flag of the chosen syntax is passed through DPB to every
				// writer.Q call.
				DPB(writer, (ImGearMetadataTree) node, syntax.IsExplicitVR);
			}

						/// <summary>
						/// Builds a VDC reader for one page. FM must run after DK is set, and WL is
						/// filled from YJ.H only when loadInfo is true.
						/// </summary>
						public override HK OO(
				UU stream,
				int pageIndex,
				bool loadInfo,
				CK options)
			{
				VDC
					reader = new VDC(stream, pageIndex);

				reader.DK = options as HEC;
				reader.FM();

				if(loadInfo)
					reader.WL = reader.YJ.H;
				return reader;
			}

						/// <summary>
						/// Reports FormatNotSupported through ImGearException.ThrowError instead of
						/// supplying format options.
						/// </summary>
						public override CK MO()
			{
				ImGearException.ThrowError(ImGearErrorCodes.
					FormatNotSupported);
				return null;
			}

						/// <summary>
						/// Counts pages from a freshly parsed reader.
						/// </summary>
						public override int TN(
				UU stream, 
				CK options)
			{
				int
					pageCount = 0;

				VDC
					reader = new VDC(stream);
				reader.DK = options as HEC;
				reader.FM();

				pageCount = (int)reader.CS.L;
				// A file whose frame count CS.L is 0 but whose CS.J is positive is counted as one
				// page. For example, L=0 and J=1024 gives 1, while L=0 and J=0 gives 0.
				if(pageCount == 0 && reader.CS.J > 0)
					pageCount = 1;

				return pageCount;
			}




						private void UQ(
				ImGearRasterPage page,
				UU stream)
			{
				ImGearMetadataNode
					node = page.Metadata.Child;
			}







						/// <summary>
						/// Delegates to the node overload so trees and leaves share one rule set.
						/// </summary>
						private ImGearDICOMValueRepresentations APB(
				ImGearMetadataTree tree)
			{
				return APB((ImGearMetadataNode)tree);
			}

						/// <summary>
						/// Chooses the VR for an element. A tree tagged Item gets Unknown and any
						/// other tree gets SequenceOfItems. A leaf takes the dictionary VR when the
						/// dictionary record has a non-zero tag, else its NativeType when that
						/// holds a VR value, else Unknown.
						/// </summary>
						private ImGearDICOMValueRepresentations APB(
				ImGearMetadataNode node)
			{
				ImGearDICOMValueRepresentations
					vr = ImGearDICOMValueRepresentations.
					Unknown;

				if(node is ImGearMetadataTree)
				{
					if(node.Tag == (int)ImGearDICOMTagsIDs.Item)
						vr = ImGearDICOMValueRepresentations.
							Unknown;
					else
						vr = ImGearDICOMValueRepresentations.
							SequenceOfItems;
				}
				else
				{
					IImGearMetadataDictRecord
						record = ImGearMetadataDictionary.LookUp(
							ImGearMetadataFormats.DICOM,
							node.Tag);
					// The record is used without a null check, so LookUp is expected to return a
					// record with Tag 0 for unknown tags.
					if(record.Tag != 0)
						vr = ((ImGearDICOMMetadataDictRecord)
							record).ValueRepresentation;
					else
					{
						ImGearMetadataLeaf
							leaf = (ImGearMetadataLeaf)node;
						if(leaf.NativeType is
							ImGearDICOMValueRepresentations)
							vr = (ImGearDICOMValueRepresentations)
								leaf.NativeType;
					}
				}

				return vr;
			}

						/// <summary>
						/// Emits the opening element of a nested tree, with value 0 and the VR
						/// chosen by APB. DPB calls it before recursing into the tree.
						/// </summary>
						private void BPB(
				CEC writer,
				ImGearMetadataTree tree,
				bool flag)
			{
				writer.Q(
					tree.Tag,
					APB(tree),
					(object)0,
					flag);
			}

						/// <summary>
						/// Emits the closing element after DPB has recursed into a tree. Item trees
						/// close with ItemDelimitationItem, sequences close with
						/// SequenceDelimitationItem (VR Unknown), and any other tree gets no
						/// closing element.
						/// </summary>
						private void CPB(
				CEC writer,
				ImGearMetadataTree tree,
				bool flag)
			{
				IImGearMetadataDictRecord
					record = ImGearMetadataDictionary.LookUp(
						ImGearMetadataFormats.DICOM,
						tree.Tag);
				ImGearDICOMValueRepresentations
					vr = APB(tree);
				if(tree.Tag == (int)ImGearDICOMTagsIDs.Item)
				{
					writer.Q(
						(int)ImGearDICOMTagsIDs.
						ItemDelimitationItem,
						vr,
						(object)0,
						flag);
					return ;
				}

				if(vr == ImGearDICOMValueRepresentations.
					SequenceOfItems)
					writer.Q(
						(int)ImGearDICOMTagsIDs.SequenceDelimitationItem,
						ImGearDICOMValueRepresentations.Unknown,
						(object)0,
						flag);
			}








						/// <summary>
						/// Serializes a DICOM tree in child order. Non-DICOM and null trees write
						/// nothing, but the SaveLossy step at the end still runs.
						/// </summary>
						private void DPB(
				CEC writer,
				ImGearMetadataTree tree,
				bool flag)
			{
				// The first flag ensures the first leaf is written even when its tag equals the
				// initial previousTag of 0.
				int
					previousTag = 0;
				bool
					first = true;

				if(tree != null)
				{
					if(tree.Format == ImGearMetadataFormats.DICOM)
					{
						foreach(ImGearMetadataNode node in tree.Children)
						{
							if(node is ImGearMetadataLeaf)
							{
								ImGearMetadataLeaf
									leaf = (ImGearMetadataLeaf) node;
								// Only the first leaf of a run of equal consecutive tags is
								// written. For tags A, A, B the second A only raises the
								// OverwriteTag warning, while A and B are written.
								if(
									leaf.Tag != previousTag ||
									first)
								{
									if(first)
										first = false;
									writer.Q(leaf, flag);
								}
								else
								{
									ImGearWarning.D(
										ImGearErrorCodes.OverwriteTag,
										StringTable.Get(9308));
									// When FO is set, the skipped tag is also passed to SOB as
									// hexadecimal text, e.g. 0x7FE00010 becomes "7fe00010".
									if(FO)
										SOB(StringTable.Get(9351) +
											Convert.ToString(
												previousTag,
												16));
								}
								previousTag = leaf.Tag;
							}
							else if(node is ImGearMetadataTree)
							{
								// writer.E is raised for the open/children/close sequence of a
								// nested tree and lowered afterwards, so it is balanced on return.
								writer.E++;
								BPB(writer, (ImGearMetadataTree) node, flag);
								DPB(writer, (ImGearMetadataTree) node, flag);
								CPB(writer, (ImGearMetadataTree) node, flag);
								writer.E--;
							}
						}
					}
				}

				// This runs at the end of every DPB call, nested calls included, so with SaveLossy
				// set writer.O is called once per tree visited.
				if(writer.C.SaveLossy)
					writer.O();
			}

						/// <summary>
						/// Returns the first leaf with the given tag. Direct children are searched
						/// in order; when shallow is false, subtrees are searched depth-first at
						/// the point they appear. The result is null for a null tree, a non-DICOM
						/// tree or a missing tag.
						/// </summary>
						private static ImGearMetadataLeaf EPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag,
				bool shallow)
			{
				ImGearMetadataLeaf
					result = null;

				if(tree != null)
				{
					if(tree.Format ==
						ImGearMetadataFormats.DICOM)
					{
						foreach(ImGearMetadataNode node in tree.Children)
						{
							if(node is ImGearMetadataLeaf)
							{
								ImGearMetadataLeaf
									leaf = (ImGearMetadataLeaf) node;
								if(leaf.Tag != (int)tag)
									continue;
								result = leaf;
								break;
							}
							else
							{
								if(!shallow)
								{
									ImGearMetadataTree
										subTree = (ImGearMetadataTree) node;
									result = EPB(subTree, tag, false);
									if(result != null)
										break;
								}
							}
						}
					}
				}

				return result;
			}

						/// <summary>
						/// Writes a file meta element. An existing leaf is written as it stands,
						/// except that TransferSyntaxUID is always replaced. A missing or replaced
						/// tag is stored in the tree with defaultValue via NPB and then written
						/// through GPB.
						/// </summary>
						private void FPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag,
				CEC writer,
				bool flag,
				object defaultValue)
			{
				ImGearMetadataLeaf
					leaf = EPB(tree, tag, true);

				if(
					leaf != null &&
					tag != ImGearDICOMTagsIDs.TransferSyntaxUID)
					writer.Q(leaf, flag);
				else
				{
					NPB(tree, tag, defaultValue);
					GPB(tree, tag, writer, flag);
				}
			}

						/// <summary>
						/// Writes the tag only when a direct child leaf carries it; nothing is
						/// written otherwise.
						/// </summary>
						private void GPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag,
				CEC writer,
				bool flag)
			{
				ImGearMetadataLeaf
					leaf = EPB(tree, tag, true);

				if(leaf != null)
					writer.Q(leaf, flag);
			}

						/// <summary>
						/// Writes the file meta group through its own CEC writer, in the fixed
						/// order of the FPB calls below.
						/// </summary>
						private void HPB(
				UU stream,
				ImGearMetadataTree tree,
				HEC options)
			{
					bool
						savedFlag = options.SaveLossy;

					CEC
						writer = new CEC(stream, options);

					ImGearMetadataNode
						node = tree.Children.LookUp(
							(int)ImGearDICOMTagsIDs.
							FileMetaInformation);
					ImGearMetadataTree
						fileMeta;
					// When the tree has no FileMetaInformation subtree, a new one is built. It is
					// not attached to tree, so the defaults added to it stay out of the caller's
					// metadata.
					if(node is ImGearMetadataTree)
						fileMeta = (ImGearMetadataTree)node;
					else
						fileMeta = new ImGearMetadataTree(
							ImGearMetadataFormats.DICOM,
							(int)ImGearDICOMTagsIDs.
							FileMetaInformation);

					byte[]
						version = {0x00, 0x01};
					FPB(
						fileMeta, 
						ImGearDICOMTagsIDs.FileMetaInformationVersion,
						writer,
						true,
						version);


					string
						uid = new string((char) 0, 64);
					FPB(
						fileMeta, 
						ImGearDICOMTagsIDs.MediaStorageSOPClassUID,
						writer,
						true,
						uid);
					FPB(
						fileMeta, 
						ImGearDICOMTagsIDs.MediaStorageSOPInstanceUID,
						writer,
						true,
						uid);
					// Because FPB ignores an existing TransferSyntaxUID leaf, the written UID
					// always comes from options.SaveTransferSyntax.
					FPB(
						fileMeta, 
						ImGearDICOMTagsIDs.TransferSyntaxUID,
						writer,
						true,
						TransferSyntaxTools.IdToUid(options.SaveTransferSyntax));
					FPB(
						fileMeta, 
						ImGearDICOMTagsIDs.ImplementationClassUID,
						writer,
						true,
						uid);

					string
						shortText = new string((char) 0, 16);
					FPB(
						fileMeta, 
						ImGearDICOMTagsIDs.ImplementationVersionName,
						writer,
						true,
						shortText);
					FPB(
						fileMeta, 
						ImGearDICOMTagsIDs.
						SourceApplicationEntityTitle,
						writer,
						true,
						shortText);
					// PrivateInformation has no default and is written only if present.
					GPB(
						fileMeta, 
						ImGearDICOMTagsIDs.PrivateInformation,
						writer,
						true);
	
					writer.O();

					// SaveLossy is restored to the value read on entry to this method.
					options.SaveLossy = savedFlag;
			}


						/// <summary>
						/// Writes the preamble followed by the bytes that EAB.A produces from
						/// string 9199.
						/// </summary>
						private void IPB(
				UU stream, 
				ImGearMetadataTree tree)
			{
				byte[]
					preamble = new byte[TNA];
				SM.O(preamble, 0);
				ImGearMetadataLeaf
					leaf = EPB(
						tree, 
						ImGearDICOMTagsIDs.Preamble,
						true);
				// The preamble leaf's bytes are copied up to the shorter of the two lengths.
				// Longer data is cut to TNA bytes, and shorter data leaves the remaining bytes as
				// SM.O left them.
				if(leaf != null)
				{
					byte[] 
						data = (byte[])leaf.Data;
					for(int i = 0; 
						i < preamble.Length && i < data.Length;
						i++)
					{
						preamble[i] = data[i];
					}
				}
				stream.XB(preamble);

				stream.XB(
					EAB.A(StringTable.Get(9199)));
			}

						/// <summary>
						/// Sets stream.FC to 0 before the preamble and meta group. BP assigns the
						/// syntax's ByteOrder to FC only after this returns.
						/// </summary>
						private void JPB(
				UU stream, 
				ImGearMetadataTree tree,
				HEC options)
			{
				stream.FC = 0;
				IPB(stream, tree);
				HPB(stream, tree, options);
			}

						/// <summary>
						/// Removes only the first direct child leaf carrying the tag, and only when
						/// that leaf has a Parent. Deeper or duplicate copies remain.
						/// </summary>
						internal static void KPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag)
			{
				ImGearMetadataLeaf
					leaf = EPB(tree, tag, true);

				if(leaf != null && leaf.Parent != null)
					tree.Children.Remove(leaf);
			}

						/// <summary>
						/// Replaces the tag's leaf and appends the new one at the end of the child
						/// list, unlike MPB, which inserts it with AddOrdered.
						/// </summary>
						internal static void LPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag,
				ImGearDICOMValueRepresentations vr,
				object value)
			{
				KPB(tree, tag);
				tree.Children.Add(new ImGearMetadataLeaf(
					ImGearMetadataFormats.DICOM,
					(int)tag,
					value,
					(ImGearNativeDataTypes)vr,
					true));
			}

						internal static void MPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag,
				ImGearDICOMValueRepresentations vr,
				object value)
			{
				KPB(tree, tag);
				tree.Children.AddOrdered(new ImGearMetadataLeaf(
					ImGearMetadataFormats.DICOM,
					(int)tag,
					value,
					(ImGearNativeDataTypes)vr,
					true));
			}

						/// <summary>
						/// Takes the VR from the DICOM dictionary. The cast requires the tag to
						/// have a DICOM dictionary record.
						/// </summary>
						internal static void NPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag,
				object value)
			{
				IImGearMetadataDictRecord
					record = ImGearMetadataDictionary.LookUp(
						ImGearMetadataFormats.DICOM,
						(int)tag);
				ImGearDICOMValueRepresentations
					vr = ((ImGearDICOMMetadataDictRecord)record).
						ValueRepresentation;
				LPB(tree, tag, vr, value);
			}

						/// <summary>
						/// Same as NPB but inserts through MPB, so the new leaf is placed with
						/// AddOrdered.
						/// </summary>
						internal static void OPB(
				ImGearMetadataTree tree,
				ImGearDICOMTagsIDs tag,
				object value)
			{
				IImGearMetadataDictRecord
					record = ImGearMetadataDictionary.LookUp(
						ImGearMetadataFormats.DICOM,
						(int) tag);
				ImGearDICOMValueRepresentations
					vr = ((ImGearDICOMMetadataDictRecord)record).
						ValueRepresentation;
				MPB(tree, tag, vr, value);
			}

						/// <summary>
						/// Rewrites the image-describing tags of a data set from a TDC. Each NPB
						/// call replaces any existing leaf for its tag.
						/// </summary>
						private void PPB(
				ImGearMetadataTree tree,
				TDC info,
				bool withPixelRange)
			{
				NPB(tree, ImGearDICOMTagsIDs.SamplesPerPixel, info.A);
				NPB(tree,
					ImGearDICOMTagsIDs.PhotometricInterpretation,
					PhotoInterpretationNames.GetName(info.B));
				// PlanarConfiguration is kept only for multi-sample pixels; with one sample any
				// existing leaf is removed.
				if(info.A > 1)
					NPB(tree, ImGearDICOMTagsIDs.PlanarConfiguration,
						(ushort)info.R);
				else
				{
					ImGearMetadataLeaf
						leaf = EPB(
							tree, 
							ImGearDICOMTagsIDs.PlanarConfiguration,
							true);
					if(leaf != null)
						tree.Children.Remove(leaf);
				}

				// NumberOfFrames is written only for a positive count; an existing leaf is left
				// untouched otherwise.
				if(info.L > 0)
					NPB(tree, ImGearDICOMTagsIDs.NumberOfFrames, info.L);

				NPB(tree, ImGearDICOMTagsIDs.Rows, info.C);
				NPB(tree, ImGearDICOMTagsIDs.Columns, info.D);
				NPB(tree, ImGearDICOMTagsIDs.BitsAllocated, info.E);
				NPB(tree, ImGearDICOMTagsIDs.BitsStored, info.F);
				NPB(tree, ImGearDICOMTagsIDs.HighBit, info.G);
				NPB(tree, ImGearDICOMTagsIDs.PixelRepresentation, (ushort)info.H);

				bool
					removeSpacing = false;
				// With unspecified units, PixelAspectRatio needs both P and O non-zero. With units
				// set, PixelSpacing needs either to be non-zero. For example, P=0 and O=0.5 give
				// PixelSpacing {0, 0.5} with units set, but remove both tags when units are
				// unspecified.
				if(info.Q == ImGearResolutionUnits.UNSPECIFIED)
				{
					if(info.P != 0 && info.O != 0)
					{
						int[] 
							ratio = {
								(int)info.P, (int)info.O
							};
						NPB(tree, ImGearDICOMTagsIDs.PixelAspectRatio,
							ratio);
					}
					else
						removeSpacing = true;
				}
				else
				{
					if(info.P != 0 || info.O != 0)
					{
						double[] 
							spacing = {
								info.P, info.O
							};
						NPB(tree, ImGearDICOMTagsIDs.PixelSpacing,
							spacing);
					}
					else
						removeSpacing = true;
				}

				if(removeSpacing)
				{
					KPB(tree, ImGearDICOMTagsIDs.PixelAspectRatio);
					KPB(tree, ImGearDICOMTagsIDs.PixelSpacing);
				}

				// PixelData holds the length from info.AB, not the pixels. Its VR is OW when
				// BitsAllocated exceeds 8 and OB otherwise.
				int
					pixelDataLength = info.AB;
				if(info.E > 8)
					LPB(tree, ImGearDICOMTagsIDs.PixelData,
						ImGearDICOMValueRepresentations.
							OtherWordString, pixelDataLength);
				else
					LPB(tree, ImGearDICOMTagsIDs.PixelData,
						ImGearDICOMValueRepresentations.
							OtherByteString, pixelDataLength);

				// The palette tags are written only when all three channel tables exist and each
				// first descriptor value is non-zero.
				if(info.T != null && info.U != null && info.V != null &&
					info.T.A != 0 && info.U.A != 0 && info.V.A != 0)
				{
					ushort[]
						descriptor = {
							(ushort)info.T.A, (ushort)info.T.B, (ushort)info.T.C
						};
					NPB(tree, ImGearDICOMTagsIDs.
						RedPaletteColorLookupTableDescriptor, descriptor);
					descriptor[0] = (ushort)info.U.A;
					descriptor[1] = (ushort)info.U.B;
					descriptor[2] = (ushort)info.U.C;
					NPB(tree, ImGearDICOMTagsIDs.
						GreenPaletteColorLookupTableDescriptor, descriptor);
					descriptor[0] = (ushort)info.V.A;
					descriptor[1] = (ushort)info.V.B;
					descriptor[2] = (ushort)info.V.C;
					NPB(tree, ImGearDICOMTagsIDs.
						BluePaletteColorLookupTableDescriptor, descriptor);


					NPB(tree, ImGearDICOMTagsIDs.
						RedPaletteColorLookupTableData, info.T.D);
					NPB(tree, ImGearDICOMTagsIDs.
						GreenPaletteColorLookupTableData, info.U.D);
					NPB(tree, ImGearDICOMTagsIDs.
						BluePaletteColorLookupTableData, info.V.D);
				}


				// The smallest and largest pixel values are added only on request; BP asks for
				// them when SaveFragmented or SaveStudyRootDirectory is set.
				if(withPixelRange)
				{
					NPB(tree, ImGearDICOMTagsIDs.
						SmallestImagePixelValue, info.W.Min);
					NPB(tree, ImGearDICOMTagsIDs.
						LargestImagePixelValue, info.W.Max);
				}
			}

						/// <summary>
						/// Calls stream.SB with position. If stream.PB then differs, a buffer of
						/// position minus PB bytes is cleared with SM.O and written. For example,
						/// position 1000 with PB 900 writes 100 bytes.
						/// </summary>
						private void QPB(
				UU stream, 
				long position)
			{
				stream.SB(position, 0);
				if(stream.PB != position)
				{
					byte[] 
						padding = new byte[position - stream.PB];
					SM.O(padding, 0);
					stream.XB(padding);
				}
			}

						/// <summary>
						/// Saves a page as DICOM. The context from DP is disposed in the finally
						/// block on every path.
						/// </summary>
						public override void BP(
				ImGearRasterPage page,
				UU stream,
				int pageIndex,
				ImGearCompressions compression,
				ImGearSavingModes savingMode,
				ImGearSaveOptions saveOptions,
				CK formatOptions)
			{
				HEC
					options = (HEC) formatOptions;

				LS
					context = DP(page, formatOptions, compression, saveOptions);

				try
				{
					int
						frames = 0;
					VDC
						reader = new VDC(stream);
					reader.DK = options;
					XEC
						syntax = UEC.Find(options.SaveTransferSyntax);
					// Image info exists only for a non-empty DIB, so PPB and the append checks
					// assume pixel data.
					TDC
						imageInfo = !page.DIB.IsEmpty() ? new TDC(context, options, page) : 
						null;
					CEC
						writer = new CEC(stream, options, page, context, imageInfo);
					DK
						existing = new DK();
					// The append path is taken only when the mode is not OVERWRITE, MP accepts the
					// existing stream and the page has pixels. Otherwise a full data set is
					// written from the page metadata.
					if(
						savingMode != ImGearSavingModes.OVERWRITE &&
						MP(stream, ref existing, options, new ImGearLoadOptions()) &&
						!page.DIB.IsEmpty())
					{
						bool
							isEmpty = page.DIB.IsEmpty();
						if(isEmpty)
							ImGearException.ThrowError(
								ImGearErrorCodes.NoDIBData,
								StringTable.Get(9398));

						stream.SB(0, 0);
						reader.FM();
						frames = (int)reader.CS.L;
						// The file's syntax must equal the requested one, with two exceptions:
						// JPEG_LOSSY may extend a JPEG_BASELINE_PR_1 file, and JPEG_LS_LOSSLESS
						// may extend a JPEG_LOSSLESS_NONH_PR_14 file. Any other mismatch throws
						// error code EO.
						if(
							(syntax.TransferSyntax != reader.XJ.C) &&
							((syntax.TransferSyntax != ImGearDICOMTransferSyntaxes.
								JPEG_LOSSY) ||
							(reader.XJ.C != ImGearDICOMTransferSyntaxes.
								JPEG_BASELINE_PR_1)) &&
							((syntax.TransferSyntax != ImGearDICOMTransferSyntaxes.
								JPEG_LS_LOSSLESS) ||
							(reader.XJ.C != ImGearDICOMTransferSyntaxes.
								JPEG_LOSSLESS_NONH_PR_14)))
							ImGearException.ThrowError(
								(ImGearErrorCodes)EO,
								StringTable.Get(9748));
						else
						{
							// APPEND is the only mode this path accepts; any other mode that is
							// not OVERWRITE throws NotSupported.
							if(savingMode == ImGearSavingModes.
								APPEND)
							{
								frames += 1;
								// A CS.M of 0 is rejected before CS.Y compares the new image
								// against the existing one.
								if(reader.CS.M == 0)
									ImGearException.ThrowError(
										ImGearErrorCodes.
										OverwriteTag,
										StringTable.Get(9449));
								else
								{
									if(
										reader.CS.Y(imageInfo))
									{
										stream.FC = syntax.ByteOrder;
										long
											position;
										position = stream.SB(reader.CS.M, 0);
										reader.YJ.I((uint)frames);
										reader.CS.S = (int)
											(frames - 1);
										// CCITT syntaxes hand the stream, from offset CS.J, to a
										// fax encoder after reader.AS runs.
										if(
											syntax.Compression ==
												ImGearCompressions.
													CCITT_G3_2D ||
											syntax.Compression ==
												ImGearCompressions.
													CCITT_G3 ||
											syntax.Compression == 
												ImGearCompressions.
													CCITT_G4)
										{
											PDC
												faxEncoder = new PDC (
													stream,
													page, context, syntax,
													imageInfo,
													options);
											long
												offset = stream.SB(
													(long)reader.CS.J, 0);
											reader.AS();
											faxEncoder.H(true);
										}
										else
										{
											// For the other syntaxes the 4 bytes before CS.J
											// receive CS.AB times the new frame count, and the
											// stream is padded to the end of the last existing
											// frame. With AB=1000 and 2 existing frames, 3000 is
											// written and QPB targets J+2000.
											stream.SB((long)
												(reader.CS.J - 4), 0);
											stream.XB((uint)((uint)reader.CS.AB *
												frames));
											QPB(stream, (long)reader.CS.J +
												reader.CS.AB *
												(frames - 1));
											PDC
												encoder = new PDC(
													stream,
													page, context, syntax,
													imageInfo,
													options);
											encoder.H(false);
										}
									}
									else
										ImGearException.
											ThrowError(
											ImGearErrorCodes.
												NoDIBData,
											StringTable.Get(9572));
								}
							}
							else
								ImGearException.ThrowError(
									ImGearErrorCodes.
										NotSupported,
									StringTable.Get(9665));
						}
					}
					else
					{
						ImGearMetadataHead
							metadataHead = page.Metadata;
						ImGearMetadataTree
							tree;
						ImGearMetadataNode
							node;
						// Page metadata is edited through a clone; a page without a metadata tree
						// gets an empty one.
						if(metadataHead.Child is ImGearMetadataTree)
						{
							ImGearMetadataNode
								clone = (ImGearMetadataNode)page.Metadata.Child.Clone();
							node = clone;
							tree = (ImGearMetadataTree) node;
						}
						else
							tree = new ImGearMetadataTree();

						if(options.UseCompactStorage)
							JPB(
								stream, 
								tree,
								options);

						// Byte order is set only after JPB, so the meta group and the data set are
						// written with different FC values.
						stream.FC = syntax.ByteOrder;

						ImGearMetadataTree
							dataSet;
						ImGearMetadataNode
							dataSetNode = tree.Children.LookUp(
								(int)ImGearDICOMTagsIDs.
								DataSet);
						// A missing DataSet becomes a detached tree that is passed straight to
						// DPB.
						if(dataSetNode is ImGearMetadataTree)
							dataSet = (ImGearMetadataTree)dataSetNode;
						else
							dataSet = new ImGearMetadataTree(
								ImGearMetadataFormats.DICOM,
								(int)ImGearDICOMTagsIDs.
								DataSet);

						if(!page.DIB.IsEmpty())
						{
							PPB(dataSet, imageInfo, 
								(options.SaveFragmented | options.SaveStudyRootDirectory));
							ImGearColorSpaceIDs
								colorSpace = context.A.Value;
							// For colour space I, existing display settings update the data set
							// only when context.D is true. Otherwise fresh settings with rescale
							// (1,0) and a VOI window from channel 0 replace the Modality and VOI
							// LUT sequences.
							if(colorSpace == ImGearColorSpaceIDs.I)
							{
								IImGearDICOMDisplaySettings
									settings = page.DICOMDisplaySettings;
								if(settings != null && context.D)
								{
									IImGearDICOMDisplaySettings 
										existingSettings = page.DICOMDisplaySettings;
									(existingSettings as
										ImGearDICOMDisplaySettings).UpdateMetadata(dataSet);
								}
								else
								{
									ImGearDICOMDisplaySettings
										newSettings = new
										    ImGearDICOMDisplaySettings();
									newSettings.Modality = new ImGearModalityTransform();
									newSettings.Modality.Rescale = new ImGearLinearTransform(1,0);

									newSettings.VOI = new ImGearVOITransform();
									newSettings.VOI.Window = ImGearVOIWindow.CreateFromChannelSpec(context.C[0],false);

									dataSet.Children.Remove((int)ImGearDICOMTagsIDs.
										ModalityLUTSequence);
									dataSet.Children.Remove((int)ImGearDICOMTagsIDs.
										VOILUTSequence);
									IImGearDICOMDisplaySettings
										pageSettings = page.DICOMDisplaySettings;
									// Inversion is copied from the page only when settings exist,
									// context.D is false and context.H.A is true; otherwise it is
									// cleared.
									if(pageSettings != null && !context.D && context.H.A)
										newSettings.Inverted =
											page.DICOMDisplaySettings.
											Inverted;
									else
										newSettings.Inverted = false;
									newSettings.UpdateMetadata(dataSet);
								}

							}
						    ImGearMetadataNodeList
								children = dataSet.Children;
							// Children are sorted after PPB and the display settings have been
							// added, so the new tags are in order before DPB writes them.
							children.Sort();
						}

						DPB(writer, dataSet, syntax.IsExplicitVR);
					}
				}
				finally
				{
					if(context != null)
						((IDisposable) context).Dispose();
				}
			}


						private void WQ()
			{
			}



						/// <summary>
						/// Sets the format identifier to DICOM and fills B, C and D from the string
						/// table.
						/// </summary>
						private void LQ()
			{
				A = ImGearFormats.DICOM;

				B= StringTable.Get(9869);

				C= StringTable.Get(9880);

				D = StringTable.Get(9985);
			}

						/// <summary>
						/// Counts fields as separators plus one, with 0 for an empty string. For
						/// example, "1\2\3" with '\\' gives 3 and "a," gives 2.
						/// </summary>
						public static int RPB(string text, char separator)
			{
				int
					count = text.Length == 0 ? 0 : 1;
				for(int i = 0; i < text.Length; i++)
					if(text.ToCharArray()[i] == separator)
						count++;
				return count;
			}

						/// <summary>
						/// Returns the zero-based field index, or an empty string when there are
						/// too few separators. A negative index yields the first field.
						/// </summary>
						public static string SPB(string text, char separator, int index)
			{
				int
					start = 0,
					end = text.Length;
				for(int i = 0;
					i < text.Length && index > 0 ; i++)
				{
					if(text.ToCharArray()[i] == separator)
					{
						index--;
					}
					if(index == 0)
						start = i+1;
				}
				if(index > 0)
					return "";
				for(int j = start ;j < text.Length; j++)
				{
					if(text.ToCharArray()[j] == separator)
					{
						end = j;
						break;
					}
				}

				char[] 
					chars = new char[end - start];
				text.ToCharArray(start, chars.Length).CopyTo(chars,0);
				// Characters outside digits, '.', '+', '-', 'E' and 'e' become spaces, keeping the
				// length. For example, "1.5,2x,3" with index 1 yields "2 ".
				for(int k = 0; k < chars.Length; k++)
				{
					if(
						!Char.IsDigit(chars[k]) && chars[k] != '.' &&
						chars[k] != '+' && chars[k] != '-' &&
						chars[k] != 'E' && chars[k] != 'e')
						chars[k] = ' ';
				}
				string
					result = new string(chars,0,chars.Length);

				return result;
			}





						/// <summary>
						/// Loads pixels through the reader's Y callback with its stored options. A
						/// reader without Y throws DontUseIt.
						/// </summary>
						public override void QO(
				ImGearRasterPage page,
				UU stream,
				HK info)
			{
				VDC
					reader = (VDC)info;
				ImGearDIB
					dib = page.DIB;
				if(reader.Y != null)
					reader.Y(page, reader.DK);
				else
					ImGearException.ThrowError(ImGearErrorCodes.
						DontUseIt,
						StringTable.Get(10026));

				// Set default VOI transform if one doesn't exsist
				ImGearDICOMDisplaySettings
					settings = page.DICOMDisplaySettings as ImGearDICOMDisplaySettings ;
				if(settings != null)
				{
					if(settings.VOI==null)  settings.SetAutoVOITransform(page);
					// The summary LUT is rebuilt whenever DICOM display settings exist, whether or
					// not a VOI was just set.
					settings.UpdateDisplaySummaryLUT(page.DIB);
				}
			}









			#region DEC::MDC

			internal partial class MDC
			{
				public int A;
				public int B;
				public int C;
				public ushort[] D;

				/// <summary>
				/// Starts with count zeroed entries, B at 0 and C at 16.
				/// </summary>
				public MDC(int count)
				{
					this.A = count;
					B = 0;
					C = 16;
					D = new ushort[count];
				}

				/// <summary>
				/// Reads a palette from a descriptor leaf and a data leaf. The descriptor sets A, B
				/// and C only when it holds at least three values. A data array then sets A to its
				/// own length and fills D, so A always matches D when data is present. Without
				/// data, D stays null.
				/// </summary>
				public MDC(
					ImGearMetadataTree tree,
					ImGearDICOMTagsIDs descriptorTag,
					ImGearDICOMTagsIDs dataTag,
					bool flag)
				{
					ImGearMetadataNode
						node = tree.Children.LookUp((int) descriptorTag);

					if(node is ImGearMetadataLeaf)
					{
						ImGearMetadataLeaf
							leaf = (ImGearMetadataLeaf) node;
						if(leaf.Data is Array)
						{
							Array
								values = (Array) leaf.Data;
							if(values.Length > 2)
							{
								this.A = Convert.ToInt32(values.GetValue(0));
								this.B = Convert.ToInt32(values.GetValue(1));
								this.C = Convert.ToInt32(values.GetValue(2));
							}
						}
					}

					node = tree.Children.LookUp((int) dataTag);
					if(node is ImGearMetadataLeaf)
					{
						ImGearMetadataLeaf
							leaf = (ImGearMetadataLeaf) node;
						if(leaf.Data is Array)
						{
							Array
								values = (Array) leaf.Data;
							this.A = values.Length;
							this.D = new ushort[this.A];
							for(int i = 0; i < values.Length; i++)
								this.D[i] = Convert.ToUInt16(values.GetValue(i));
						}
					}
				}
			}

			#endregion
		}
}
