/*
 * Decodes DICOM pixel data for one image. FM builds an AEC through PP. Unless DK.UpdateAllSlices
 * is set, HS then copies image attributes from the metadata into AK (exposed as CS), FS settles
 * the samples per pixel, GS stores the matching UDC converter in Y, and JS turns palette tables
 * into the YL palette. For RLE data BS is the converter. It uses AS to move past the frame offset
 * table, reads the segment offsets, decodes each segment with ZR, WR or XR, and lets YR expand
 * palette indices into three channels.
 */
using UU = A.FH;
using KK = A.KY;
using HK = A.HY;
using DK = A.DY;
using QCB = A.EZ;
using System;
using System.Globalization;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;

namespace A
{
	internal partial class DEC : KK
	{
		public partial class VDC : HK
		{
			#region Internal

			/// <summary>
			/// Common signature of every converter GS can store in Y, BS among them, so each
			/// converter receives the target page and the save options.
			/// </summary>
			public delegate void UDC(ImageGear.Core.ImGearRasterPage page, DicomFormat.DicomSaveOptions opts);

			/// <summary>
			/// CS returns the AK field itself, so values HS and FS write through AK are what the
			/// decoding methods read through CS.
			/// </summary>
			public DEC.TDC CS
			{
				get
				{
					return AK;
				}
			}

			public DEC.SDC DS
			{
				get
				{
					return ZJ;
				}
			}

			/// <summary>
			/// Turns each palette index in the DIB into red, green and blue values in place. It
			/// does nothing unless CS.T, CS.U and CS.V are all set, and it clears all three at the
			/// end, so a repeated call has no effect.
			/// </summary>
			private void YR(ImageGear.Core.ImGearDIB dib)
			{
				#region  read palette & fill

				if ((this.CS.T != null)
					&& (this.CS.U != null)
					&& (this.CS.V != null)
					)
				{
					ImageGear.Core.ImGearMetadataNode n = this.WL.Children.LookUp(7);
					if (n is ImageGear.Core.ImGearMetadataTree)
					{
						// The three MDC objects are rebuilt from the DICOM tree with true as the
						// last argument, replacing the ones IS built with ZE.FC.
						this.CS.T =
							new MDC(
							(ImageGear.Core.ImGearMetadataTree)n,
							ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
							RedPaletteColorLookupTableDescriptor,
							ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
							RedPaletteColorLookupTableData,
							true);

						this.CS.U =
							new MDC(
							(ImageGear.Core.ImGearMetadataTree)n,
							ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
							GreenPaletteColorLookupTableDescriptor,
							ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
							GreenPaletteColorLookupTableData,
							true);

						this.CS.V =
							new MDC(
							(ImageGear.Core.ImGearMetadataTree)n,
							ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
							BluePaletteColorLookupTableDescriptor,
							ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
							BluePaletteColorLookupTableData,
							true);
					}


					// When the red table has no data, all three tables become the identity map of
					// 65536 entries, so index j gives j in every channel; for example sample 300
					// becomes (300, 300, 300).
					if (this.CS.T.D == null)
					{
						//fill with constant palette
						this.CS.T.D = new ushort[65536];
						this.CS.U.D = new ushort[65536];
						this.CS.V.D = new ushort[65536];
						for (int i = 0; i < 65536; i++)
						{
							this.CS.T.D[i] = this.CS.U.D[i] = this.CS.V.D[i] =
								(ushort)(i & 0xFFFF);
						}
					}

					short v;
					// There are CS.C raster lines of CS.D samples. Columns run backward so the
					// index at h is read before slots 3h to 3h+2 are written. For example h = 1
					// writes slots 3 to 5 and leaves slot 0 unread until h = 0.
					for (int g = 0; g < CS.C; g++)
					{
						ImageGear.Core.ImGearArrayRef rr = dib.GetRaster(g);
						short[] samples = (short[])(rr.Content);
						for (int h = CS.D - 1; h >= 0; h--)
						{
							// The signed sample is read as unsigned, so -1 becomes index 65535. An
							// index past the end of a table gives 0 for that channel.
							ushort j = (ushort)samples[rr.Offset + h];
							if (this.CS.T.D.Length > j)
							{
								v = (short)this.CS.T.D[j];
							}
							else
							{
								v = (short)(0);
							}
							samples[rr.Offset + (3 * h) + 0] = (short)v;

							if (this.CS.U.D.Length > j)
							{
								v = (short)this.CS.U.D[j];
							}
							else
							{
								v = (short)(0);
							}
							samples[rr.Offset + (3 * h) + 1] = (short)v;

							if (this.CS.V.D.Length > j)
							{
								v = (short)this.CS.V.D[j];
							}
							else
							{
								v = (short)(0);
							}
							samples[rr.Offset + (3 * h) + 2] = (short)v;
						}
					}

					this.CS.T = null;
					this.CS.U = null;
					this.CS.V = null;
				}
				#endregion
			}

			/// <summary>
			/// Decodes one segment for a page that BS sends here: a single channel of at most 8
			/// bits. The EEC is built from the stream, CS.C and CS.Z. When decoder.MB is set, a
			/// warning is added and the whole buffer of raster 0 goes to NB in one call. Otherwise
			/// DB is called once for each of the CS.C raster lines with CS.Z as its length. Running
			/// out of data adds a warning instead of failing, plus a DEC.SOB call when DEC.FO is
			/// set. The finally block repositions the stream whether or not decoding succeeded.
			/// </summary>
			private void ZR(ImageGear.Core.ImGearRasterPage page, UU stream, DicomFormat.DicomSaveOptions options)
			{
				EEC decoder = new EEC(
					options.CalculateCharacterSet,
					stream,
					this.CS.C,
					this.CS.Z
					);

				try
				{
					if (decoder.MB)
					{
						ImageGear.Core.ImGearWarning.AddWarning.Invoke(
							(ImageGear.Core.ImGearErrorCodes)DEC.EO, StringTable.Get(11171));
						ImageGear.Core.ImGearArrayRef rb = page.DIB.GetRaster(0);
						byte[] rb2 = (byte[])rb.Content;
						decoder.NB(stream, rb2, rb.Offset, rb2.Length);
					}
					else
					{
						for (int r = 0; r < this.CS.C; r++)
						{
							ImageGear.Core.ImGearArrayRef g1 =
								page.DIB.GetRaster(r);
							byte[] g2 = (byte[])g1.Content;
							decoder.DB(stream, g2, g1.Offset, this.CS.Z);
						}
					}
				}
				catch (System.IO.EndOfStreamException ex)
				{
					ImageGear.Core.ImGearWarning.D(
						(ImageGear.Core.ImGearErrorCodes)WJ, StringTable.Get(10815));
					if (DEC.FO)
					{
						DEC.SOB(ex.Message, StringTable.Get(10902));
					}
				}
				finally
				{
					//seek back to start
					long z = stream.SB(0, QCB.A);
				}
			}



			/// <summary>
			/// Expects the DICOM item tag 0xFFFEE000 that opens the frame offset table, and raises
			/// an error otherwise. The frame index is CS.S, or -1 when CS.L is 0. With an empty
			/// table, each of the first frameCount items is checked for the item tag and its length
			/// is passed to SB. An index of -1 makes that loop run zero times.
			/// </summary>
			public void AS()
			{
				int tag = DEC.VOB(ZE);
				int frameCount = 0;
				if (CS.L == 0)
				{
					frameCount = -1;
				}
				else
				{
					frameCount = this.CS.S;
				}

				if (tag != unchecked((int)0xFFFEE000))
				{
					ImageGear.Core.ImGearException.ThrowError(
						(ImageGear.Core.ImGearErrorCodes)10,
						StringTable.Get(10973));
					return;
				}
				uint tableLength = (uint)ZE.JC();
				long tableStart = ZE.PB;
				if (tableLength == 0)
				{
					for (int i = 0; i < frameCount; i++)
					{
						tag = DEC.VOB(ZE);
						if (tag != unchecked((int)0xFFFEE000))
						{
							ImageGear.Core.ImGearException.ThrowError(
								(ImageGear.Core.ImGearErrorCodes)10,
								StringTable.Get(11319));
							return;
						}
						uint itemLength = (uint)ZE.JC();
						ZE.SB(itemLength, QCB.B);
					}
				}
				else
				{
					// Table entries are four bytes each, so frame 3 reads the entry at tableStart
					// + 12. With a 12-byte table that entry is out of range and an error is
					// raised. Index -1 reads the first entry.
					long target = 0;
					if (frameCount < 0)
					{
						target = tableStart;
					}
					else
					{
						target = tableStart + ((long)frameCount * 4);
					}

					if ((target - tableStart) >= tableLength)
					{
						ImageGear.Core.ImGearException.ThrowError(
								(ImageGear.Core.ImGearErrorCodes)10,
								StringTable.Get(11319));
						return;
					}

					long lastEl = ZE.SB(target, QCB.A);

					uint SEQLength = (uint)ZE.JC();

					// Table entries count from the end of the table. For example, a table of 8
					// bytes starting at 1000 with entry 4096 gives position 5104.
					ZE.SB(tableStart + tableLength + SEQLength, QCB.A);
					return;
				}
			}

			/// <summary>
			/// RLE converter stored by GS. After AS has run, a further item tag is required. Its
			/// data starts with a segment count followed by segment offsets, and those offsets are
			/// measured from headerStart. Each segment is decoded starting at headerStart plus its
			/// offset. Three-channel pages deeper than 8 bits are then passed to YR.
			/// </summary>
			private void BS(ImageGear.Core.ImGearRasterPage page, DicomFormat.DicomSaveOptions options)
			{
				UU stream = ZE;
				uint[] segmentOffsets = new uint[WJ];
				long headerStart = 0;
				uint segmentCount = 0;
				try
				{
					AS();
					int tag = DEC.VOB(stream);
					if (tag != unchecked((int)0xFFFEE000))
					{
						ImageGear.Core.ImGearException.ThrowError(
							(ImageGear.Core.ImGearErrorCodes)10,
							StringTable.Get(10973));
					}
					// The item length is read and dropped. headerStart is recorded from stream.PB
					// before the segment count is read, so segment offsets are counted from the
					// count's own position.
					stream.JC();
					headerStart = stream.PB;
					segmentCount = (uint)stream.JC();
					for (int i = 0; i < DEC.EO; i++)
					{
						segmentOffsets[i] = (uint)stream.JC();
					}
				}
				catch (System.IO.EndOfStreamException ex)
				{
					ImageGear.Core.ImGearWarning.D(
						(ImageGear.Core.ImGearErrorCodes)WJ, StringTable.Get(10815));
					if (DEC.FO)
					{
						DEC.SOB(ex.Message, StringTable.Get(10902));
					}
					stream.SB(0, QCB.A);
					return;
				}

				// A larger stored count is clamped to the array size. For example, a header
				// claiming 20 segments with room for 15 decodes only 15.
				if (segmentCount > (uint)segmentOffsets.Length)
				{
					segmentCount = (uint)segmentOffsets.Length;
				}

				for (int s = 0; s < segmentCount; s++)
				{
					stream.SB(headerStart + segmentOffsets[s], QCB.A);
					// One channel of at most 8 bits goes to ZR, more channels of at most 8 bits go
					// to WR with the segment index, and any deeper data goes to XR.
					if (page.DIB.ChannelCount == 1)
					{
						if (page.DIB.ChannelDepths[0] < 9)
						{
							ZR(page, stream, options);
						}
						else
						{
							this.XR(page, stream, s, options);
						}
					}
					else if (page.DIB.ChannelDepths[0] < 9)
					{
						WR(page, stream, s, options);
					}
					else
					{
						this.XR(page, stream, s, options);
					}
				}

				if (page.DIB.ChannelCount == 3)
				{
					if (page.DIB.ChannelDepths[0] > 8)
					{
						YR(page.DIB);
					}
				}
			}

			/// <summary>
			/// Replaces the header, data set and pixel-data objects with new ones. PP passes these
			/// three objects to the AEC it creates.
			/// </summary>
			private void ES()
			{
				XJ = new DEC.RDC();
				ZJ = new DEC.SDC();
				AK = new DEC.TDC();
			}

			/// <summary>
			/// Sets the samples per pixel AK.A from AK.F, which HS reads from 0x00280101,
			/// overriding the value HS took from 0x00280002. A value of 0 gives 0, and 9 to 16 give
			/// 1. Any other value gives 1 for MONOCHROME1, MONOCHROME2 and PALETTE_COLOR, and 3
			/// otherwise. For example 8 with YBR_FULL gives 3.
			/// </summary>
			private void FS()
			{
				switch (AK.F)
				{
					case 0:
						AK.A = 0;
						return;

					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
					case 15:
					case 16:
						AK.A = 1;
						return;

					default:
						if (AK.B == ImGearDICOMPhotoInterpretations.MONOCHROME1 ||
							AK.B == ImGearDICOMPhotoInterpretations.MONOCHROME2 ||
							AK.B == ImGearDICOMPhotoInterpretations.PALETTE_COLOR)
						{
							AK.A = 1;
							return;
						}
						AK.A = 3;
						return;
				}
			}

			/// <summary>
			/// Chooses the converter in Y from the transfer syntax XJ.C. For native syntaxes, one
			/// sample uses CR when CS.F is 1, otherwise DR for 8, JR for 9 to 16 and KR for 32 in
			/// CS.I. Other values leave Y unchanged. JPEG syntaxes use RR, JPEG 2000 uses UR and
			/// RLE uses BS. Any syntax not listed leaves Y as it was.
			/// </summary>
			private void GS()
			{
				switch (XJ.C)
				{
					case ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE:
					case ImGearDICOMTransferSyntaxes.EXPLICIT_VR_LE:
					case ImGearDICOMTransferSyntaxes.EXPLICIT_VR_BE:
					case ImGearDICOMTransferSyntaxes.DEFAULT:
						switch (CS.A)
						{
							case 1:
								if (CS.F == 1)
								{
									Y = new UDC(CR);
									return;
								}
								switch (CS.I)
								{
									case 8:
										Y = new UDC(DR);
										return;
									case 9:
									case 10:
									case 11:
									case 12:
									case 13:
									case 14:
									case 15:
									case 16:
										Y = new UDC(JR);
										return;
									case 32:
										Y = new UDC(KR);
										return;
								}
								return;

							// With three samples, a CS.R of 0 uses MR for the 4:2:2 YBR
							// interpretations and NR for the rest. Any other CS.R uses PR, and
							// 4:2:2 YBR raises an error there.
							case 3:
								if ((int)CS.R == 0)
								{
									switch (CS.B)
									{
										case ImGearDICOMPhotoInterpretations.YBR_FULL_422:
										case ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422:
											Y = new UDC(MR);
											return;
										default:
											Y = new UDC(NR);
											return;
									}
								}
								switch (CS.B)
								{
									case ImGearDICOMPhotoInterpretations.YBR_FULL_422:
									case ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422:
										string message = string.Format(
											CultureInfo.InvariantCulture,
											StringTable.Get(11424),
											CS.B.ToString());
										ImageGear.Core.ImGearException.ThrowError(
											(ImageGear.Core.ImGearErrorCodes)DEC.EO,
											message);
										return;
									default:
										Y = new UDC(PR);
										return;
								}
						}
						return;

					case ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1:
					case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4:
					case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_3_5:
					case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_6_8:
					case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_7_9:
					case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_10_12:
					case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_11_13:
					case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14:
					case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_15:
					case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_16_18:
					case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_17_19:
					case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_20_22:
					case ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_21_23:
					case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_24_26:
					case ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_25_27:
					case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_28:
					case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_29:
					case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14:
					case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
					case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS:
						Y = new UDC(RR);
						return;

					case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
					case ImGearDICOMTransferSyntaxes.JPEG_2K:
						Y = new UDC(UR);
						return;

					case ImGearDICOMTransferSyntaxes.RLE:
						Y = new UDC(BS);
						return;

					default:
						return;
				}
			}

			/// <summary>
			/// Copies image attributes from the DICOM tree under child 7 of YJ.H into AK. Each
			/// element is read only when it is present as a leaf, and for multi-valued data the
			/// first value is taken. Absent elements leave earlier values in place. Rows
			/// (0x00280010), columns (0x00280011) and the photometric interpretation (0x00280004)
			/// are taken only when single-valued. HS finishes by calling IS.
			/// </summary>
			public void HS()
			{
				ImageGear.Core.ImGearMetadataNode n =
					this.YJ.H.Children.LookUp(7);
				if (n is ImageGear.Core.ImGearMetadataTree)
				{
					if (n.Format == ImGearMetadataFormats.DICOM)
					{
						ImageGear.Core.ImGearMetadataTree tr = (
							ImageGear.Core.ImGearMetadataTree)n;

						ImageGear.Core.ImGearMetadataNode n1;
						n1 = tr.Children.LookUp(0x00280002);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf1 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf1.Data is System.Array)
							{
								Array oAR = (Array)lf1.Data;
								AK.A = System.Convert.ToInt32(oAR.GetValue(0));
							}
							else
							{
								AK.A = System.Convert.ToInt32(lf1.Data);
							}
						}

						n1 =
							tr.Children.LookUp(0x00280004);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf2 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (!(lf2.Data is System.Array))
							{
								string pstr = System.Convert.ToString(lf2.Data);
								AK.B = PhotoInterpretationNames.GetInterpretation(pstr);
							}
						}

						n1 =
							tr.Children.LookUp(0x00280006);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf3 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf3.Data is System.Array)
							{
								Array oAR = (Array)lf3.Data;
								AK.R = (ImGearDICOMPlanarConfigurations)
									System.Convert.ToInt32(oAR.GetValue(0));
							}
							else
							{
								AK.R = (ImGearDICOMPlanarConfigurations)
									System.Convert.ToInt32(lf3.Data);
							}
						}


						n1 =
							tr.Children.LookUp(0x00280008);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf4 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf4.Data is System.Array)
							{
								Array oAR = (Array)lf4.Data;
								AK.L = System.Convert.ToUInt32(oAR.GetValue(0));
							}
							else
							{
								AK.L = System.Convert.ToUInt32(lf4.Data);
							}
						}
						n1 =
							tr.Children.LookUp(0x00280010);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf5 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (!(lf5.Data is System.Array))
							{
								AK.C = System.Convert.ToInt32(lf5.Data);
							}
						}
						n1 =
							tr.Children.LookUp(0x00280011);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf6 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (!(lf6.Data is System.Array))
							{
								AK.D = System.Convert.ToInt32(lf6.Data);
							}
						}
						n1 =
							tr.Children.LookUp(0x00280100);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf7 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf7.Data is System.Array)
							{
								Array oAR = (Array)lf7.Data;
								// The value from 0x00280100 goes to both AK.E and AK.I: JS tests E
								// for 8, while GS chooses a converter by I.
								AK.E = AK.I = System.Convert.ToInt32(oAR.GetValue(0));
							}
							else
							{
								AK.E = AK.I = System.Convert.ToInt32(lf7.Data);
							}
						}
						n1 =
							tr.Children.LookUp(0x00280101);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf8 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf8.Data is System.Array)
							{
								Array oAR = (Array)lf8.Data;
								AK.F = System.Convert.ToInt32(oAR.GetValue(0));
							}
							else
							{
								AK.F = System.Convert.ToInt32(lf8.Data);
							}
						}
						n1 =
							tr.Children.LookUp(0x00280102);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf9 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf9.Data is System.Array)
							{
								Array oAR = (Array)lf9.Data;
								AK.G = System.Convert.ToInt32(oAR.GetValue(0));
							}
							else
							{
								AK.G = System.Convert.ToInt32(lf9.Data);
							}
						}
						n1 =
							tr.Children.LookUp(0x00280103);

						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf10 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf10.Data is System.Array)
							{
								Array oAR = (Array)lf10.Data;
								AK.H = (ImGearDICOMPixelRepresenations)
									System.Convert.ToInt32(oAR.GetValue(0));
							}
							else
							{
								AK.H = (ImGearDICOMPixelRepresenations)
									System.Convert.ToInt32(lf10.Data);
							}
						}

						// Pixel spacing (0x00280030) is used only with at least two values: the
						// first goes to AK.P and the second to AK.O. A negative value adds a
						// warning and resets both to 0, which lets the aspect ratio below be
						// tried. Nonzero, non-negative spacing sets resolution unit 1.
						n1 =
							tr.Children.LookUp(0x00280030);
						if (n1 is ImageGear.Core.ImGearMetadataLeaf)
						{
							ImageGear.Core.ImGearMetadataLeaf lf11 =
								(ImageGear.Core.ImGearMetadataLeaf)n1;
							if (lf11.Data is System.Array)
							{
								Array oAR = (Array)lf11.Data;
								if (oAR.Length > 1)
								{
									AK.P = System.Convert.ToDouble(oAR.GetValue(0));
									AK.O = System.Convert.ToDouble(oAR.GetValue(1));
									if ((0 != AK.O) || (0 != AK.P))
									{
										if (0.0 > AK.O || 0.0 > AK.P)
										{
											if ((null !=
												ImageGear.Core.ImGearWarning.AddWarning))
											{
												ImageGear.Core.ImGearWarning.D(
													(ImageGear.Core.ImGearErrorCodes)3,
													StringTable.Get(11586));
											}
											AK.O = AK.P = 0;
										}
										else
										{
											AK.Q = (ImageGear.Core.ImGearResolutionUnits)1;
										}
									}
								}
							}
						}
						// Falls back to the pixel aspect ratio (0x00280034) when no usable spacing
						// was found. Unit 0 is set whenever both values are non-negative, even if
						// both are 0.
						if (0 == AK.O && 0 == AK.P)
						{
							n1 =
								tr.Children.LookUp(0x00280034);
							if (n1 is ImageGear.Core.ImGearMetadataLeaf)
							{
								ImageGear.Core.ImGearMetadataLeaf lf11 =
									(ImageGear.Core.ImGearMetadataLeaf)n1;
								if (lf11.Data is System.Array)
								{
									Array oAR = (Array)lf11.Data;
									if (oAR.Length > 1)
									{
										AK.P = System.Convert.ToDouble(oAR.GetValue(0));
										AK.O = System.Convert.ToDouble(oAR.GetValue(1));
										if (0.0 > AK.O || 0.0 > AK.P)
										{
											if ((null !=
												ImageGear.Core.ImGearWarning.AddWarning))
											{
												ImageGear.Core.ImGearWarning.D(
													(ImageGear.Core.ImGearErrorCodes)3,
													StringTable.Get(11695));
											}
											AK.O = AK.P = 0;
										}
										else
										{
											AK.Q = (ImageGear.Core.ImGearResolutionUnits)0;
										}
									}
								}
							}
						}
						IS();
					}
				}
			}

			/// <summary>
			/// Builds the red, green and blue MDC palette objects in AK.T, AK.U and AK.V from the
			/// descriptor and data tags of the DICOM tree. ZE.FC is passed as the last argument,
			/// where YR later passes true.
			/// </summary>
			private void IS()
			{
				ImageGear.Core.ImGearMetadataNode n =
					this.YJ.H.Children.LookUp(7);
				if ((n is ImageGear.Core.ImGearMetadataTree) &&
					n.Format == ImGearMetadataFormats.DICOM)
				{
					this.AK.T = new MDC(
						(ImageGear.Core.ImGearMetadataTree)n,
						ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
						RedPaletteColorLookupTableDescriptor,
						ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
						RedPaletteColorLookupTableData,
						this.ZE.FC);

					this.AK.U = new MDC(
						(ImageGear.Core.ImGearMetadataTree)n,
						ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
						GreenPaletteColorLookupTableDescriptor,
						ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
						GreenPaletteColorLookupTableData,
						this.ZE.FC);

					this.AK.V = new MDC(
						(ImageGear.Core.ImGearMetadataTree)n,
						ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
						BluePaletteColorLookupTableDescriptor,
						ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.
						BluePaletteColorLookupTableData,
						this.ZE.FC);
				}
			}

			/// <summary>
			/// Builds the 256-entry YL palette only for single-sample data with AK.E of 8 and all
			/// three tables set. CS.T.C picks how entries are narrowed. For 0x08, 0xFF and 0x1008
			/// the cast keeps the low byte. For 0x10 the high byte is kept, so 0xAB12 becomes 0xAB.
			/// Any other value raises an error. Entries past a table's end become 0.
			/// </summary>
			private void JS()
			{
				if (this.AK.T != null)
				{
					if ((this.AK.U != null) &&
						(this.AK.V != null) &&
						(this.AK.A == 1) &&
						(this.AK.E == 8)
						)
					{
						this.YL = new ImageGear.Core.ImGearRGBQuad[256];
						switch (this.CS.T.C)
						{
							case 0x08:
							case 0xFF:
							case 0x1008:
								for (int i = 0; i < 256; i++)
								{
									this.YL[i].Red = (this.CS.T.D.Length > i) ?
										(byte)(this.CS.T.D[i]) : (byte)(0);
									this.YL[i].Green = (this.CS.U.D.Length > i) ?
										(byte)(this.CS.U.D[i]) : (byte)(0);
									this.YL[i].Blue = (this.CS.V.D.Length > i) ?
										(byte)(this.CS.V.D[i]) : (byte)(0);
									this.YL[i].Reserved = (byte)(0);
								}
								break;

							case 0x10:
								for (int i = 0; i < 256; i++)
								{
									this.YL[i].Red = (this.CS.T.D.Length > i) ?
										(byte)((this.CS.T.D[i]) >> 8) : (byte)(0);
									this.YL[i].Green = (this.CS.U.D.Length > i) ?
										(byte)((this.CS.U.D[i]) >> 8) : (byte)(0);
									this.YL[i].Blue = (this.CS.V.D.Length > i) ?
										(byte)((this.CS.V.D[i]) >> 8) : (byte)(0);
									this.YL[i].Reserved = (byte)(0);
								}
								break;


							default:
								ImageGear.Core.ImGearException.ThrowError(
									(ImageGear.Core.ImGearErrorCodes)10,
									StringTable.Get(11812));
								break;

						}
					}
				}
			}
			#endregion

			//Proceed IOLevel methods
			public void PP()
			{
				// Creates the AEC over ZE, XJ, DS and CS and hands DK to its V method. HS reads
				// the metadata through this object's H, which is why FM and WDC.X call PP before
				// HS.
				this.YJ = new AEC(
					this.ZE,
					this.XJ,
					this.DS,
					this.CS
					);
				YJ.V(this.DK);
			}

			/// <summary>
			/// With DK.UpdateAllSlices set, only PP runs. Otherwise the order matters: FS reads the
			/// AK.F that HS sets, GS reads the CS.A that FS decides, and JS reads the tables that
			/// IS builds. A frame count CS.L of 0 skips the final check. Otherwise a warning is
			/// added when CS.L is not greater than CS.S; for example 4 frames with CS.S of 4 warns.
			/// </summary>
			public void FM()
			{
				this.PP();
				if (DK.UpdateAllSlices == false)
				{
					//fill panel
					this.HS();

					//prepare spp value
					this.FS();

					//Get proper converter
					this.GS();

					if (AK.B == ImGearDICOMPhotoInterpretations.PALETTE_COLOR)
					{
						this.JS();
					}

					// Only the table data arrays are dropped after JS has copied what it needs
					// into YL. The T, U and V objects stay set, and YR needs all three set before
					// it rebuilds them.
					CS.T.D = null;
					CS.U.D = null;
					CS.V.D = null;

					if (this.CS.L == 0x00)
					{
						return;
					}

					if ((long)CS.L <= CS.S)
					{
						ImageGear.Core.ImGearWarning.D(
							(ImageGear.Core.ImGearErrorCodes)WJ,
							StringTable.Get(11905));
					}
				}
			}

			public override ImGearCompressions VL
			{
				get
				{
					return XJ.K;
				}
			}
		}
	}
}
