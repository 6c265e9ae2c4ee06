/*
 * Serializes DICOM data elements and their pixel data through a shared writer. QDC holds one
 * element. Its constructors split the tag into group and element, choose the VR and convert the
 * value ahead of time: strings go through the character-set encoder, and numbers become
 * DecimalString text or float or double arrays. Z or AB then emit the tag, an optional VR, the
 * length field and the value. For pixel data, QDC hands off to a PDC whose H delegate is bound
 * when it is constructed. For a raster page, H runs GB, which writes uncompressed rows by bit
 * depth and planar layout, or an encapsulated item holding RLE, JPEG or JPEG 2000 data. For batch
 * data, H runs FB, which copies pre-filled chunks. MDC reads a three-value descriptor and a data
 * array from a metadata tree into a ushort table.
 */
using UU = A.FH;
using GK = AssemblyInfo.FormatPluginBase;
using CK = A.CY;
using KK = A.KY;
using LS = A.FX;
using QCB = A.EZ;
using RL = A.XY;
using EDC = A.DicomCharacterSet;
using WEC = A.ValueRepresentationInfo;
using VEC = A.ValueRepresentationInfos;
using XEC = A.TransferSyntaxInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;

namespace A
{
	internal partial class DEC : KK
	{
		/// <summary>
		/// The constructor that is used fixes the whole pixel output path, because it decides
		/// whether H runs GB (page rows or compressed item) or FB (batch chunks).
		/// </summary>
		internal class PDC 
		{
			private delegate void WriteHandler();

			private UU writer;
			private TDC imageInfo;
			private LS layout;				
			private XEC transfer;
			private ImGearRasterPage page;
			private DicomFormat.DicomSaveOptions saveSettings;
			private BEC batchData;
			public delegate void ODC (bool AppendingInMultipage);
			/// <summary>
			/// The bool argument is consulted only by GB, where true skips the leading empty item.
			/// </summary>
			public ODC H;

            /// <summary>
            /// Without batch data, this is CO when WOB accepts the transfer syntax, and
            /// imageInfo.AB otherwise. With batch data, it is CO when imageInfo.X is set, and
            /// imageInfo.K otherwise.
            /// </summary>
            public uint I {get { return (batchData == null ? (DEC.WOB(Transfer) ? CO : (uint)imageInfo.AB) : imageInfo.X ? CO : imageInfo.K); }}

			private UU Writer							{get {return writer; } }
			public DEC.TDC K							{get {return imageInfo; } }
			private LS Layout							{get {return layout; } }
			private XEC Transfer								{get {return transfer; } }
			private ImGearRasterPage Page							{get {return page; } }
		

			/// <summary>
			/// Writes Width bytes per row, taken from the row reference that Layout.K returns for
			/// each row index.
			/// </summary>
			private void Write8BitRows ()
			{
				int row;
				ImGearArrayRef rowRef;
			
				for (row = 0; row < Page.DIB.Height; row++)
				{
					rowRef = Layout.K (Page.DIB, row, Layout);
					Writer.XB ((byte[])(rowRef.Content), rowRef.Offset, Page.DIB.Width);			
				}

				// DICOM values must have an even length, so an odd pixel count gets one zero byte;
				// a 3 by 5 page gives 15 bytes plus 1 pad, for 16.
				if (((ImGearPage)Page).DIB.Height * ((ImGearPage)Page).DIB.Width % 2 > 0) 
				{
					Writer.XB ((byte)0);
				}
			}

			/// <summary>
			/// The upper 16 bits are the group and the lower 16 are the element; tag 0x00280010 is
			/// written as 0x0028 then 0x0010.
			/// </summary>
			private void WriteTag (ImGearDICOMTagsIDs tag)
			{
                ushort group = (ushort)((int)tag >> 16);
                ushort element = (ushort)((int)tag & 0xffff);
			
				writer.XB (group);
				writer.XB (element);
			}

			/// <summary>
			/// An Item tag with a zero length, used by GB as the first item before compressed
			/// fragments when not appending.
			/// </summary>
			private void WriteEmptyItem ()
			{
                WriteTag(ImGearDICOMTagsIDs.Item);
								
                uint length = 0;

				writer.XB (length);
				writer.SB (length, QCB.B);
			}

			/// <summary>
			/// Picks one interleaved sample per pixel. With 3 channels and channel 1, it reads
			/// offset+1, offset+4, offset+7, and so on, for Width pixels.
			/// </summary>
			private void ExtractChannel (byte[] source, int offset, byte[] target, int channel)
			{
				int channelCount;
			
				channelCount = layout.C.Length;
			
				for (int i = 0; i < Page.DIB.Width; ++i)
					target[i] = source[offset + i * channelCount + channel]; 
			}

 			
			/// <summary>
			/// Splits 16-bit samples into bytes: channel 0 takes the high byte and any other
			/// channel the low byte, so 0x1234 yields 0x12 or 0x34.
			/// </summary>
			private void ExtractChannel (short[] source, int offset, byte[] target, int channel)
			{
				if (channel == 0)
				{
					for (int i = 0; i < Page.DIB.Width; ++i) 
					{
						target[i] = (byte)(source[offset + i] >> 8);
					}
				}
				else 
				{
					for (int i = 0; i < Page.DIB.Width; ++i) 
					{
						target[i] = (byte)(source[offset + i] & 0xff);
					}
				}
			}

			/// <summary>
			/// A new encoder is created per segment, and each row (Width bytes) is passed to its P
			/// method in row order.
			/// </summary>
			private void WriteRleSegment (int channel)
			{
				int row;
                ImGearArrayRef rowRef;
                byte[] rowBytes;
                EQ encoder = new MQ();
                byte[] buffer = new byte[((ImGearPage)Page).DIB.Width];

				for (row = 0; row < Page.DIB.Height; row++)
				{
					rowRef = Layout.K (Page.DIB, row, Layout);
					
					// Only byte[] and short[] row contents produce output; a row of any other
					// array type adds nothing to the segment.
					if (rowRef.Content is byte[])
					{
						rowBytes = (byte[])(rowRef.Content as byte[]);
						
						// Single-channel byte rows are handed over in place; multi-channel rows
						// are first gathered into buffer, so buffer holds exactly one channel of
						// one row.
						if (layout.C.Length == 1)
						{
							encoder.P (writer, rowBytes, rowRef.Offset, buffer.Length);
						}
						else 
						{
							ExtractChannel (rowBytes, rowRef.Offset, buffer, channel);
							encoder.P (writer, buffer, 0, buffer.Length);
						}
					}
					else if (rowRef.Content is short[])
					{
						ExtractChannel ((short[])(rowRef.Content as short[]), rowRef.Offset, buffer, channel);
						encoder.P (writer, buffer, 0, buffer.Length);
					}
				}
			}

			private void WriteCompressedData ()
			{
                ImGearDICOMTransferSyntaxes syntax = Transfer.TransferSyntax;

                // Chooses the encoder from the transfer syntax; both JPEG groups take the same
                // path.
                switch (syntax)
				{
                    case ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1:
                    case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4:
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14:
							WriteJpeg ();
							// FC is set to RL.A only after the JPEG and JPEG 2000 writers finish;
							// the RLE path leaves FC as it was.
							writer.FC = RL.A;
							break;
						
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14:
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
                    case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS:
                            WriteJpeg ();
                            writer.FC = RL.A;
                            break;

                    case ImGearDICOMTransferSyntaxes.RLE:
                            WriteRle ();
                            break;

                    case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
                    case ImGearDICOMTransferSyntaxes.JPEG_2K:
                        WriteJpeg2k();
						writer.FC = RL.A;
						break;
						
                    // JPEG-LS syntaxes share the default case and raise error code EO.
                    case ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSLESS:
                    case ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSY:
					default:
						ImGearException.ThrowError ((ImGearErrorCodes)EO, "Unknown error.");
						break;
				}	
			}

			/// <summary>
			/// Looks up the registered JPEG 2000 filter and saves the page straight into writer,
			/// passing the DEC.UOB context for the save transfer syntax plus layout.
			/// </summary>
			private void WriteJpeg2k ()
			{
				ImGearSaveOptions csoStringSaveOptions = new ImGearSaveOptions ();
				GK filter = (GK)ImGearFileFormats.Filters.Get (ImGearFormats.JPEG2K);
				CK ck = DEC.UOB (saveSettings.SaveTransferSyntax);

				filter.SavePageWithContext (page, writer, 0, ImGearCompressions.JPEG_2000, ImGearSavingModes.OVERWRITE, csoStringSaveOptions, ck, layout);
			}

			private void WriteJpeg ()
			{
				ImGearSaveOptions csoStringSaveOptions = new ImGearSaveOptions ();
				PZB.BYB acl;
				
				// The three lossy JPEG syntaxes select CYB.A; the remaining JPEG syntaxes select
				// CYB.B.
				if (saveSettings.SaveTransferSyntax == ImGearDICOMTransferSyntaxes.JPEG_LOSSY ||
                    saveSettings.SaveTransferSyntax == ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1 ||
                    saveSettings.SaveTransferSyntax == ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4)
                    acl = DEC.KT (PZB.CYB.A);
				else
                    acl = DEC.KT (PZB.CYB.B);

				PZB.JD (Page, writer, csoStringSaveOptions, acl, layout);
			}

			private void WriteRle ()
			{
				int segmentCount, i;
				uint headerPosition, segmentPosition;
                uint[] offsets;

				// One segment per byte plane: 8-bit gray gives 1*8/8 = 1, 16-bit gray gives 1*16/8
				// = 2, and 8-bit RGB gives 3*8/8 = 3.
				segmentCount = layout.C.Length * Page.DIB.BitsPerChannel / 8;

				if (layout.A.Color == ImGearColorSpaceIDs.RGB)
				{
					// For RGB with 8-bit layout channels but a wider DIB channel, the count is
					// scaled back; BitsPerChannel 16 gives 3*16/8 = 6, then 6 / 2 = 3.
					if (((ImGearPage)Page).DIB.BitsPerChannel > 8 && layout.C.Length == 3 && layout.C[0] == 8)
						segmentCount /= ((ImGearPage)Page).DIB.BitsPerChannel / 8;
				}
				
				// Offsets in the table are measured from this value, so it is taken before the
				// count is written.
				headerPosition = (uint)writer.PB;
				writer.XB (segmentCount);

				// The table always has EO entries, so segmentCount must not exceed EO. Unused
				// entries stay 0.
				offsets = new uint[EO];
				SM.O (offsets, 0u);
				
				for (i = 0; i < EO; ++i)		
					writer.XB (offsets[i]);

				for (i = 0; i < segmentCount; ++i)
				{
					segmentPosition = (uint)writer.PB;

					// Each segment's offset is its start minus headerPosition; the first one
					// therefore equals the size of the count plus the whole table.
					offsets[i] = segmentPosition - headerPosition;					
					WriteRleSegment (i);
				}

				long endPosition = writer.PB;

				// headerPosition + 4 lands past the int segment count, so only the table is
				// rewritten with the real offsets, and the final SB call returns to the end value
				// recorded after the last segment.
				writer.SB (headerPosition + 4, QCB.A);
				
				for (i = 0; i < EO; ++i)		
					writer.XB (offsets[i]);

				writer.SB (endPosition, QCB.A);
			}

			/// <summary>
			/// The length is not known until the compressed data is written, so a zero length goes
			/// out first and is overwritten afterward.
			/// </summary>
			private void WriteEncapsulatedItem ()
			{
                WriteTag(ImGearDICOMTagsIDs.Item);

				long lengthPosition;
                uint length = 0;
				
				lengthPosition = writer.PB;
				writer.XB (length);

				uint startPosition, endPosition;

				startPosition = (uint)writer.PB;

				WriteCompressedData ();
				endPosition = (uint)writer.PB;
				
				length = endPosition - startPosition;
				// Odd data gets a zero pad byte to meet DICOM's even-length rule: 1001 bytes
				// become a length of 1002, and endPosition moves with it.
				if ((length & 1) > 0) 
				{
					writer.XB ((byte)0);
					length++;
					endPosition++;
				}

				// Goes back to the placeholder, writes the final length, then returns to
				// endPosition so the following delimiter lands after the data.
				writer.SB (lengthPosition, QCB.A);

				writer.XB (length);

				writer.SB (endPosition, QCB.A);
				// A Sequence Delimitation tag with a zero length follows every item this method
				// writes.
				WriteTag (ImGearDICOMTagsIDs.SequenceDelimitationItem);

				length = 0;
				writer.XB (length);
			}

			/// <summary>
			/// Two-byte samples always give an even total, so unlike the 8-bit path no pad byte is
			/// needed.
			/// </summary>
			private void Write16BitRows ()
			{
				int row;
				ImGearArrayRef rowRef;
				
				for (row = 0; row < Page.DIB.Height; row++)
				{
					rowRef = Layout.K (Page.DIB, row, Layout);
					Writer.XB ((short[])(rowRef.Content), rowRef.Offset, Page.DIB.Width);
				}
			}

			private void Write32BitRows ()
			{
				int row;
				ImGearArrayRef rowRef;
			
				for (row = 0; row < Page.DIB.Height; row++)
				{
					rowRef = Layout.K (Page.DIB, row, Layout);
					Writer.XB ((int[])(rowRef.Content), rowRef.Offset, Page.DIB.Width);					
				}
			}

			/// <summary>
			/// Writes count bytes spaced stride apart starting at channel; with stride 3 and
			/// channel 2 it takes indices 2, 5, 8, and so on.
			/// </summary>
			private void WriteChannelBytes (byte[] source, int offset, int channel, int stride, int count)
			{
				for (int i = 0; i < count; i++)
					Writer.XB (source[offset + i * stride + channel]);
			}

			private void WritePlanarRows ()
			{
				int rowSize = ((ImGearPage)Page).DIB.Width * Layout.C.Length;
				
				// Changes the photometric interpretation stored in the shared TDC, so every later
				// reader of K.B sees YBR_FULL instead of a 422 variant.
				if (K.B == ImGearDICOMPhotoInterpretations.YBR_FULL_422 || K.B == ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422)
					K.B = ImGearDICOMPhotoInterpretations.YBR_FULL;

				// Planar order: all rows of channel 0, then all rows of channel 1, and so on. Both
				// switch branches write the same bytes.
				for (int channel = 0; channel < Layout.C.Length; channel++)
				{
					for (int row = 0; row < Page.DIB.Height; row++)
					{
						ImGearArrayRef rowRef = Layout.K (Page.DIB, row, Layout);
					
						switch (K.B)
						{
							case ImGearDICOMPhotoInterpretations.YBR_FULL:
								WriteChannelBytes ((byte[])(rowRef.Content), rowRef.Offset, channel, Layout.C.Length, ((ImGearPage)Page).DIB.Width);
								break;
							default:
								WriteChannelBytes ((byte[])(rowRef.Content), rowRef.Offset, channel, Layout.C.Length, ((ImGearPage)Page).DIB.Width);
								break;							
						}						
					}
				}

				// rowSize counts all channels, so a 3 by 3 RGB page gives 27 bytes and receives
				// one pad byte.
				if (rowSize * Page.DIB.Height % 2 > 0) 
				{
					Writer.XB ((byte)0);
				}
			}

			private void WriteInterleavedRows ()
			{
				// Assumes 3 bytes per pixel; GB only reaches this method through its 24-bit case
				// with planar configuration 0.
				int rowSize = ((ImGearPage)Page).DIB.Width * 3;
				
				if (K.B == ImGearDICOMPhotoInterpretations.YBR_FULL_422 || 
                    K.B == ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422)
					K.B = ImGearDICOMPhotoInterpretations.YBR_FULL;

				for (int row = 0; row < Page.DIB.Height; row++)
				{
					ImGearArrayRef rowRef;

                    switch (K.B) 
					{
						case ImGearDICOMPhotoInterpretations.YBR_FULL:
                            rowRef = Layout.K(Page.DIB, row, Layout);
                            Writer.XB((byte[])(rowRef.Content), rowRef.Offset, rowSize);
							break;

						default:
                            rowRef = Layout.K(Page.DIB, row, Layout);
							Writer.XB((byte[])(rowRef.Content), rowRef.Offset, rowSize);
							break;														
					}										
				}

                // Example: width 5 and height 3 give 5*3*3 = 45 bytes, which is odd, so one zero
                // byte is appended.
                if ((rowSize * Page.DIB.Height % 2) > 0) 
				{
					Writer.XB ((byte)0);
				}
			}

			/// <summary>
			/// The fallback handler in GB, used when the compression matches no case; it raises
			/// string 10130 as an error.
			/// </summary>
			private void ThrowDataChanged ()
			{
				ImGearException.ThrowError (ImGearErrorCodes.ImGearException, StringTable.Get (10130));
			}

            /// <summary>
            /// Raster-page form: keeps the page, layout, transfer info and save settings, and binds
            /// H to GB.
            /// </summary>
            public PDC(UU writer, ImGearRasterPage page, LS layout, XEC transfer, TDC imageInfo, DicomFormat.DicomSaveOptions saveSettings)
			{			
				this.writer	= writer;
				this.page = page;
				this.layout = layout;
				this.imageInfo	= imageInfo;
				this.transfer = transfer;
				this.saveSettings = saveSettings;
				H = new ODC (GB);
			}

            /// <summary>
            /// Batch form: page, layout and save settings stay null, and H is bound to FB, which
            /// never touches them.
            /// </summary>
            public PDC (UU writer, BEC batchData, TDC imageInfo)
			{
				this.writer = writer;
				page = null;
				layout = null;
				this.imageInfo = imageInfo;				
				saveSettings = null;				
				H = new ODC (FB);
                this.batchData = batchData;
			}

			public void FB (bool appending)
			{
				// Rounds up: with H = 10 and G = 4, this gives 2 + 1 = 3 chunks of sizes 4, 4 and
				// 2.
				int chunkCount = batchData.H / batchData.G + ((batchData.H % batchData.G > 0) ? 1 : 0);
                int chunk;
                
                for (chunk = 0; chunk < chunkCount; chunk++) 
				{
                    int size = System.Math.Min (batchData.G, batchData.H - chunk * batchData.G);
					
					// batchData.I is called with the chunk size before its F buffer is written,
					// and only the first size bytes of F are sent.
					batchData.I (size);

					writer.XB (batchData.F, 0, size);
				}
			}

			public void GB (bool appending)
			{
				// Stays ThrowDataChanged unless a case below replaces it, so an unlisted
				// compression ends in an error.
				WriteHandler handler = new WriteHandler (ThrowDataChanged);

                switch (Transfer.Compression)
				{
                    case ImGearCompressions.NONE:
                        // The bit total for the layout's channels selects the row writer: 8 gives
                        // bytes, 9 to 16 give shorts, 24 gives three-byte pixels, and 32 gives
                        // ints.
                        int bpc = DEC.TW (Layout.C);
                        switch (bpc) {
                            case 8 :
                                handler = new WriteHandler (Write8BitRows);
                                break;
                            case 9 :
                            case 10 :
                            case 11 :
                            case 12 :
                            case 13 :
                            case 14 :
                            case 15 :
                            case 16 :
                                handler = new WriteHandler (Write16BitRows);
                                break;
                            case 32 :
                                handler = new WriteHandler (Write32BitRows);
                                break;
                            case 24 :
                                // Planar configuration 0 keeps samples interleaved per pixel; any
                                // other value writes each channel as its own plane.
                                if ((int)saveSettings.PlanarConfiguration == 0) {
                                    handler = new WriteHandler (WriteInterleavedRows);
                                }
                                else
                                    handler = new WriteHandler (WritePlanarRows);
                                break;
                            default:
                                ImGearException.ThrowError (ImGearErrorCodes.ImGearExceptionNotImplemented, StringTable.Get (10247));
                                break;
                        }
 						break;

					case ImGearCompressions.RLE:
					case ImGearCompressions.JPEG:
					case ImGearCompressions.JPEG_2000:
						// The empty leading item is written only for the first frame, so appended
						// frames add just their own encapsulated item.
						if (!appending)
							WriteEmptyItem ();
						handler = new WriteHandler (WriteEncapsulatedItem);						
						break;

					default:
						break;
				}
	
				handler ();
			}
		}

		internal partial class QDC 
		{
			private const byte A = 32;
            /// <summary>
            /// Encodes string values in EB; the leaf constructors replace this default with the
            /// encoder they are given.
            /// </summary>
            private readonly EDC B = EDC.Default;
			private UU C;
			/// <summary>
			/// D and E hold the group and element that BB splits from the tag.
			/// </summary>
			private ushort D;
			private ushort E;
			/// <summary>
			/// Stays None when no VR is found, which makes the leaf constructors skip value
			/// conversion.
			/// </summary>
			private ImGearDICOMValueRepresentations F = ImGearDICOMValueRepresentations.None;
			/// <summary>
			/// The value length that U writes; it is forced to -1 or 0 for sequences and the three
			/// special tag values.
			/// </summary>
			private int G;
			private int H;
			/// <summary>
			/// The value converted by NB, written later by Y as an array or a scalar.
			/// </summary>
			private object I;
			/// <summary>
			/// Selects explicit VR output, which adds the VR code and uses the short or long length
			/// form.
			/// </summary>
			private bool J;
			
			private bool K;
			private bool L;
			private int M = 0;
		
			private BEC N;
			private PDC O;
			private bool P;

			public ushort Q {get {return D;}}

			public bool R {get {return K;}}

			public int S {get {return M;}}


			/// <summary>
			/// Builds an element directly from a tag, a VR and a value; CB splits the tag, converts
			/// the value and passes the byte length to TB.
			/// </summary>
			public QDC (UU writer, int tag, ImGearDICOMValueRepresentations vr, object value, bool explicitVr)
			{
				this.C = writer;
				J = explicitVr;
				CB (tag, vr, value);
			}

			/// <summary>
			/// Used with batch pixel data, so O always writes through FB.
			/// </summary>
			public QDC (UU writer, ImGearMetadataLeaf leaf, bool explicitVr, XEC transfer, BEC batchData, DEC.TDC imageInfo, DicomFormat.DicomSaveOptions saveSettings, int index, EDC encoder)
			{
                this.B = encoder;

				if (batchData == null) {
					ImGearException.ThrowError (ImGearErrorCodes.ImGearInvalidStatusException, "Null BatchDICOMDataContainer");
				}
				N = batchData;
				UB (writer, leaf.Tag, explicitVr, index);

				P = saveSettings.UpdateAllSlices;

				O = new DEC.PDC (this.C, batchData, imageInfo);

				if (leaf.Format == ImGearMetadataFormats.DICOM)
				{
					// A VR stored on the leaf wins; otherwise OB derives one from the tag.
					if (leaf.NativeType is ImGearDICOMValueRepresentations)
						F = (ImGearDICOMValueRepresentations)leaf.NativeType;
					else 
						F = OB (leaf.Tag);
                    int length = 0;

					// Non-pixel tags are converted only when both the element and the VR are
					// nonzero; pixel data keeps length 0 unless the condition below sets it to -1.
					if (leaf.Tag != (int)ImGearDICOMTagsIDs.PixelData) 
					{						
						BB (leaf.Tag);
						if (E != 0 && F != ImGearDICOMValueRepresentations.None)
							I = NB (leaf.Data, out length);
					}
					else					
					{						
						// Length -1 is chosen only for the first slice when updating all slices
						// and WOB accepts the transfer syntax.
						if (P)
                        {
                            if (index == 0)
                            {
                                if (DEC.WOB(transfer))
                                {
                                    length = -1;
                                }
                            }
                        }							
					}
					// Not reached for leaves whose format is not DICOM, so such leaves never get a
					// length through TB.
					TB (length);
				}
			}

			/// <summary>
			/// Page form: O is created for pixel data only when slices are not all updated, because
			/// Y uses O only in that case.
			/// </summary>
			public QDC (UU writer, ImGearMetadataLeaf leaf, bool explicitVr, ImGearRasterPage page, LS layout, XEC transfer, DEC.TDC imageInfo, DicomFormat.DicomSaveOptions saveSettings, int index, EDC encoder)
			{
				this.B = encoder;
				UB (writer, leaf.Tag, explicitVr, index);

				P = saveSettings.UpdateAllSlices;

				bool isPixelData = false;

				if (PB ()) 
				{
					isPixelData = true;
					if (!P)
						O = new DEC.PDC (this.C, page, layout, transfer, imageInfo, saveSettings);					
				}
				
				if (leaf.Format == ImGearMetadataFormats.DICOM)
				{
					if (leaf.NativeType is ImGearDICOMValueRepresentations)
						this.F = (ImGearDICOMValueRepresentations)leaf.NativeType;
					else 
						this.F = OB (leaf.Tag);
                    int length = 0;

					BB (leaf.Tag);
					if (this.E != 0 && this.F != ImGearDICOMValueRepresentations.None) 
						this.I = NB (leaf.Data, out length);

					// Unlike the batch constructor, value conversion above also runs for pixel
					// data; here length becomes -1 only for pixel data under UpdateAllSlices with
					// a transfer syntax that WOB accepts.
					if (P)					                        
						if (isPixelData)
							if (DEC.WOB (transfer)) 
								length = -1;
						   						
				  TB (length);				
				}
			}			

			/// <summary>
			/// Writes the group then the element; Z and AB both call it first.
			/// </summary>
			private void T ()
			{
				this.C.XB (D);
				this.C.XB (E);
			}

			/// <summary>
			/// Writes the length field. In explicit mode the listed VRs (OB, OF, OW, SQ, UT, UN)
			/// get two zero bytes and a 32-bit length, and other VRs get 16 bits. In implicit mode
			/// the length is always 32 bits.
			/// </summary>
			private void U ()
			{
				int tag = RB;

				if (J)
				{
					// These three negative tag values carry fixed lengths (-1 for the first, 0 for
					// the other two) and never get a VR.
					if (-73728 == tag)
					{
						G = -1;
						C.XB (G);
					}
					else if ((-73715 == tag) || (-73507 == tag))
					{
						G = 0;
						C.XB (G);
					}
					else
					{
						var padding = new byte[2];
						if (F == ImGearDICOMValueRepresentations.OtherByteString
						|| F == ImGearDICOMValueRepresentations.OtherFloatString
						|| F == ImGearDICOMValueRepresentations.OtherWordString
						|| F == ImGearDICOMValueRepresentations.SequenceOfItems
						|| F == ImGearDICOMValueRepresentations.UnlimitedText
						|| F == ImGearDICOMValueRepresentations.Unknown)
						{
							padding = new byte[2];
							C.XB (padding);

							// Sequences are written with length -1 whatever G held before.
							if (F == ImGearDICOMValueRepresentations.SequenceOfItems)
								G = -1;

							C.XB (G);
						}
						else
						{
							// G must fit in 16 bits here; a length of 70000 would be written as
							// 4464.
							ushort length = (ushort)G;
							
							C.XB (length);
						}
					}
				}
				else
				{
					if (F == ImGearDICOMValueRepresentations.SequenceOfItems)
						G = -1;
					else if (-73728 == tag)
						G = -1;
					else if ((-73715 == tag) || (-73507 == tag))
						G = 0;
					
					C.XB (G);
				}
			}

			private void V ()
			{
				// Looks up the VR's code, traces it when DEC.FO is set, and writes the result of
				// EAB.A on that code.
				WEC vrInfo = VEC.Find (F);
                if (DEC.FO)
                {
                    DEC.TOB(" ");
                    DEC.TOB(vrInfo.Code);
                    DEC.TOB(" ");
                }

				C.XB (EAB.A (vrInfo.Code));
			}

			/// <summary>
			/// Dispatches on the runtime type; any other type, including null, string or long,
			/// writes nothing.
			/// </summary>
			private void W (object value)
			{
				if (value is byte)
					C.XB ((byte)value);
				else if (value is ushort)
					C.XB ((ushort)value);
				else if (value is short)
					C.XB ((short)value);
				else if (value is uint)
					C.XB ((uint)value);
				else if (value is int)
					C.XB ((int)value);
				else if (value is float)
					C.XB ((float)value);
				else if (value is double)
					C.XB ((double)value);
			}

			private void X (Array values)
			{
				// Empty arrays write nothing.
				if (values.Length < 1)
					return;

				int offset = 0;
				
				byte[] bytes;
				Object first = values.GetValue (0);

				// A byte[] is written in one call; an object array whose first item is a byte
				// reaches the else branch below and writes nothing.
				if (first is byte)
				{
					bytes = values as byte[];
				
					if (bytes != null)
					{
						C.XB (bytes); return;
					}
				}

				do
				{
					// Converts at most 0x40000 elements per pass in the writer's FC byte order;
					// 600000 ushorts go out as 262144, 262144 and 75712.
					int count = Math.Min (0x40000, values.Length - offset);

					if (first is ushort)
						bytes = SM.A (count * 2, values as ushort[], offset, C.FC);
					else if (first is short)
						bytes = SM.A (count * 2, values as short[], offset, C.FC);
					else if (first is uint)
						bytes = SM.A (count * 4, values as uint[], offset, C.FC);
					else if (first is int)
						bytes = SM.A (count * 4, values as int[], offset, C.FC);
					else if (first is float)
						bytes = SM.A (count * 4, values as float[], offset, C.FC);
					else if (first is double)
						bytes = SM.A (count * 8, values as double[], offset, C.FC);
					else
						break;

					if (bytes != null)
						C.XB (bytes);

					offset += count;
				}
                while (offset < values.Length);
			}

			private void Y ()
			{
                // Pixel data not under UpdateAllSlices is produced by O.H, which runs GB or FB
                // depending on how O was built; everything else writes I.
                if (PB () && !P)
				{
					O.H (false);
				}
				else
				{
				    if (I is Array)
					    X ((Array)I);
				    else
					    W (I);
				}
			}

			/// <summary>
			/// Writes a full element: tag, VR (explicit mode only), length, then value, followed by
			/// SB when L is set.
			/// </summary>
			public void Z ()
			{
                if (DEC.FO)
                {
                    DEC.TOB("AddElementToDataSet() ");
                    DEC.TOB(Convert.ToString(RB, 16));
                    DEC.TOB(Convert.ToString(C.PB), " size ");
                }

                int tag = RB;
                T ();
				// The three special tag values never get a VR, even in explicit mode.
				if ( J && (-73728) != tag && (-73715) != tag && (-73507) != tag   )
					V ();
				
                if (DEC.FO)
                    DEC.SOB(Convert.ToString(G), " setValLen ");

				U ();

				// Sequences and the special tags write no value here; only their header and length
				// go out.
				if (-73728 != tag && -73715 != tag && -73507 != tag && F != ImGearDICOMValueRepresentations.SequenceOfItems)
					Y ();
				
				if (L)
					C.XB (SB);						
			}

			/// <summary>
			/// Unlike Z, this always writes the VR in explicit mode and always writes the value.
			/// </summary>
			public long AB ()
			{
                if (DEC.FO)
				{
					DEC.TOB ("AddElementToDataSet() ");
					DEC.TOB (Convert.ToString (RB, 16));
					DEC.TOB ("   size " + C.PB.ToString ());
					DEC.SOB (" setValLen " + G.ToString ());
				}
				
				long position = 0;

				T ();
				if ( J ) V ();

				U ();

				// Recorded after the length field, so the returned value is where the value bytes
				// begin.
				position = C.PB;

				Y ();

				return (position);
			}

			private void BB (int tag)
			{
				// Example: tag 0x7FE00010 gives D = 0x7FE0 and E = 0x0010.
				D = (ushort)(tag >> 16);
				E = (ushort)(tag & 0xffff);
			}

			private void CB (int tag, ImGearDICOMValueRepresentations vr, object value)
			{
				BB (tag);
				F = vr;
                int length;
				I = NB (value, out length);
				TB (length);
			}

			/// <summary>
			/// Strings longer than MaxLength are cut to MaxLength; shorter ones either raise a
			/// warning or, for tag (0028,1050) with TEC.A, are padded with spaces.
			/// </summary>
			private string DB (string value, WEC vrInfo)
			{
				if (vrInfo.MaxLength < value.Length)
					value = value.Remove (vrInfo.MaxLength, value.Length - vrInfo.MaxLength);
				else if (vrInfo.MaxLength > value.Length)
				{
					switch (vrInfo.LengthSize)
					{
						case TEC.B:
							ImGearWarning.D (ImGearErrorCodes.ImGearWarningOther, "AddElementToDataSet() " + Convert.ToString (RB) +
								" <-ERROR: TOO_LONG because the "
								+ "VR is not one of the special VRs");
							break;

						case TEC.A:
							// With MaxLength 16, the value "40" gets 14 spaces added.
							if (D == 0x0028 && E == 0x1050)
							{
								//Added a space to 'Window Center' as per Section 2.9 of Document 'PS3.11-2000' 
								string spaces = new string (' ', vrInfo.MaxLength - value.Length);
								value += spaces;
							}
							break;
					}
				}
				
				return value;
			}

			private byte[] EB (object value, out int length)
			{
				bool adjust = false;
				WEC vrInfo = VEC.Find (F);
				
				// Length adjustment applies only when the VR's LengthSize is TEC.B or 0.
				if (vrInfo.LengthSize == TEC.B || (int)vrInfo.LengthSize == 0) 
					adjust = true;
				
				List<string> strings;
				
				if (value is Array)
				{
					Array items = value as Array;

					strings = new List<string> (items.Length);

					// Non-string items are dropped, and a null or non-string scalar leaves the
					// list empty.
					foreach (Object item in items)
						if (item is string)
						{
							string text = item as string;
							if (adjust)
								text = DB (text, vrInfo);
							strings.Add (text);
						}
				}
				else 
				{
					strings = new List<string> (1);

					string text = value as string;
					if (text != null)
					{
						if (adjust)
							text = DB (text, vrInfo);
						strings.Add (text);
					}

				}

				// The byte count of the encoded result becomes the element length.
				byte[] encoded = B.Encode (strings, F);

				length = encoded.Length;

				return encoded;
			}

			/// <summary>
			/// Turns a scalar or an array into doubles, then shapes them by VR: DecimalString
			/// becomes invariant-culture text through HB, FloatingPointSingle becomes floats (4
			/// bytes each), and anything else stays doubles (8 bytes each).
			/// </summary>
			private object FB (object value, out int length)
			{
				object result = null;
                double[] numbers = null;
				length = 0;
				if (value is Array)
				{
					Array items = (Array)value;
					// The array is allocated before conversion, so a failing item leaves 0.0 in
					// its slot and in every later slot, and the result is still produced; an
					// OverflowException propagates.
					try
					{
						numbers = new double[items.Length];
                        SM.O(numbers, 0.0);

                        for (var i = 0; i < items.Length; i++)
                        {
                            numbers[i] = Convert.ToDouble(items.GetValue(i));
                        }
                    }
                    catch (Exception e) when (e is FormatException || e is InvalidCastException)
                    {
                    }
                }
                else
                {
                    try
                    {
						numbers = new double[1];
						numbers[0] = Convert.ToDouble (value);
					}
                    catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
                    {
                    }
				}

                if (numbers != null)
                {
					switch (F)
					{
						case ImGearDICOMValueRepresentations.DecimalString:
							{
								var texts = new string[numbers.Length];

								for (var i = 0; i < numbers.Length; i++)
								{
									texts[i] = numbers[i].ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
								}

								// HB encodes the text through EB, so the length is the encoded
								// byte count, not the number count.
								result = HB(texts, out length);
							}
							break;

						case ImGearDICOMValueRepresentations.FloatingPointSingle:
							{
								var singles = new float[numbers.Length];

								for (var i = 0; i < numbers.Length; i++)
								{
									singles[i] = Convert.ToSingle(numbers[i]);
								}

								result = singles;
								length = (singles == null ? 0 : (singles.Length * 4));
							}
							break;

						case ImGearDICOMValueRepresentations.FloatingPointDouble:
						default:
							result = numbers;
							length = numbers == null ? 0 : numbers.Length * 8;
							break;
					}
                }

                return result;
			}

			/// <summary>
			/// True only for non-array byte, ushort, short, uint, int, ulong or long values.
			/// </summary>
			private bool GB (object value)
			{
				bool isInteger = false;
				
				if (!(value is Array))
				{
					if (value is byte
					|| value is ushort
					|| value is short
					|| value is uint
					|| value is int
					|| value is ulong
					|| value is long)
						isInteger = true;
				}

				return isInteger;
			}



			/// <summary>
			/// Gathers strings, and the text of integer values, from a scalar or an array; other
			/// items are skipped. Nothing collected gives a null result with length 0.
			/// </summary>
			private object HB (object value, out int length)
			{
				Object result = null;
				length = 0;
				ArrayList texts = new ArrayList ();
				if (value is Array)
				{
					Array items = (Array)value;
					foreach (Object item in items)
						if (item is string)
							texts.Add (item as string);
						else if (this.GB (item))
							try
							{
								texts.Add (Convert.ToString (item));
							}
							catch (Exception e) when (e is FormatException || e is InvalidCastException)
							{
							}
				}
				else if (value is string)
					texts.Add (Convert.ToString (value as string));
				else if (this.GB (value))
					try
					{
						texts.Add (Convert.ToString (value));
					}
					catch (Exception e)
					{
						if (!(e is FormatException) && !(e is InvalidCastException))
							throw;
					}

				if (texts.Count > 0)
					result = EB (texts.ToArray (), out length);

				return result;
			}
		}

        internal partial class MDC
        {
            /// <summary>
            /// Reads the descriptor leaf into A, B and C, then copies up to A entries of the data
            /// leaf into the ushort array D. Missing or non-array leaves leave the fields
            /// unchanged.
            /// </summary>
            public MDC (ImGearMetadataTree tree, ImGearDICOMTagsIDs descriptorTag, ImGearDICOMTagsIDs dataTag, RL byteOrder) 
            {
                ImGearMetadataNode node = tree.Children.LookUp ((int)descriptorTag);

                if (node is ImGearMetadataLeaf) {
                    var leaf = (ImGearMetadataLeaf)node;
                    if (leaf.Data is Array) {
                        Array descriptor = (Array)leaf.Data;
                        // Needs at least three entries; a shorter descriptor leaves A, B and C
                        // unchanged.
                        if (descriptor.Length > 2) {
                            this.A = Convert.ToInt32 (descriptor.GetValue (0));
                            this.B = Convert.ToInt32 (descriptor.GetValue (1));
                            this.C = Convert.ToInt32 (descriptor.GetValue (2));
                        }
                    }
                }

                node = tree.Children.LookUp ((int)dataTag);
                if (node is ImGearMetadataLeaf) {
                    var leaf = (ImGearMetadataLeaf)node;
                    if (leaf.Data is Array) {
                        Array data = (Array)leaf.Data;
                        ushort[] ushortData = data as ushort[];
                        // Element count, doubled for ushort or short arrays, so 256 shorts count
                        // as 512 bytes.
                        int bytesCount = data.Length;
                        if (bytesCount > 0) {
                            if (ushortData != null || data is short[]) {
                                bytesCount <<= 1;
                            }
                        }
                        switch (this.C) {
                            case 8:
                                break;
                            case 16:
                                // A is clamped to the data length, and A = 0 is also replaced by
                                // it unless the data holds exactly 0x10000 entries; 0 with 4096
                                // entries becomes 4096.
                                if (this.A > data.Length || this.A == 0 && data.Length != 0x10000) {
                                    this.A = data.Length;
                                }
                                break;
                            case 255:
                                // When A equals the byte count, C becomes DO and 16-bit data is
                                // converted with SM.A in the given byte order; otherwise A is
                                // clamped as in case 16.
                                if (this.A == bytesCount) {
                                    this.C = DO;
                                    if (bytesCount == data.Length << 1) {
                                        if (ushortData != null) {
                                            data = SM.A (bytesCount, ushortData, 0, byteOrder);
                                        }
                                        else {
                                            data = SM.A (bytesCount, (short[])data, 0, byteOrder);
                                        }
                                    }
                                }
                                else if (this.A > data.Length) {
                                    this.A = data.Length;
                                }
                                break;
                        }
                        // With A = 0 no table is created; otherwise D has A slots and any slots
                        // beyond the data stay 0.
                        if (this.A > 0) {
                            this.D = new ushort[this.A];
                            for (int i = 0; i < data.Length && i < this.D.Length; ++i) {
                                this.D[i] = Convert.ToUInt16 (data.GetValue (i));
                            }
                        }
                    }
                }
            }
		}
	}
}
