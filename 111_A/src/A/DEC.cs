using UU = A.FH;
using GK = AssemblyInfo.FormatPluginBase;
using CK = A.CY;
using KK = A.KY;
using HK = A.HY;
using JK = A.JY;
using DK = A.DY;
using LS = A.FX;
using QCB = A.EZ;
using RL = A.XY;
using SS = A.MX;
using US = A.ACB;
using XEC = A.TransferSyntaxInfo;
using System;
using System.Collections;
using System.Globalization;

using ImageGear.Core;

using ImageGear.Formats.DICOM;
using ImageGear.Formats;

#region Used Namespaces

namespace A
{
   using ImageGear.Formats;

   #region DEC

   internal partial class DEC
      : KK
   {
      #region Constructors / Destructor

      public DEC()
         : base()
      {
         this.LQ();
         this.WQ();
      }
      #endregion

      #region Protected / Internal fields
      protected const int TNA = 128;
      protected const int UN = 4;
      protected const string XN = "DICM";
      protected const int YN = 7;
      protected const string ZN = "PAPYRUS";
      protected const int AO = 12;
      protected const uint BO = 1024000000;
      protected const uint CO = 0xffffffff;
      protected const int DO = 4104;
      protected const int EO = 15;
      #endregion //Protected / Internal fields

      #region Generic TRACE
      private static void SOB(string message) { }
      private static void SOB(object source, string message) { }
      private static void TOB(object source, string message) { }
      private static void TOB(string message) { }
      protected static bool FO = false;
      #endregion //Generic TRACE

      private static CK UOB(ImGearDICOMTransferSyntaxes transferSyntax)
      {
         GK jpeg2000Filter =
             (GK)ImGearFileFormats.Filters.Get(ImGearFormats.JPEG2K);
         AssemblyInfo.FormatTypes.Jpeg2KOptionFlags encoderOptions =
             new AssemblyInfo.FormatTypes.Jpeg2KOptionFlags();
         encoderOptions.A = true;
         // The encoder is set to lossless only when the JPEG 2000 lossless-only syntax is
         // requested.
         encoderOptions.B = transferSyntax == ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY;

         return jpeg2000Filter.ApplyOptions(encoderOptions);
      }
      private static PZB.BYB KT(PZB.CYB kind)
      {
         NVB.LVB jpegOptions = new NVB.LVB();
         PZB.BYB settings = new PZB.BYB();
         settings.B = (int)kind;
         settings.A = jpegOptions.OB;
         settings.D = jpegOptions.PB;
         settings.E = false;
         settings.C = jpegOptions.RB;

         return settings;
      }

      internal static int VOB(UU stream)
      {
         short high = stream.HC();
         short low = stream.HC();
         // Two 16-bit reads form one 32-bit value, high word first; low is masked so that its sign
         // bit does not spread into the high half.
         return ((high << 16) | (low & 0x0000ffff));
      }

      private static bool WOB(XEC options)
      {
         switch (options.Compression)
         {
            case ImGearCompressions.JPEG:
            case ImGearCompressions.JPEG_2000:
            case ImGearCompressions.RLE:
               return true;
         }
         return false;
      }

      //---------------------------------------------
      //Save Handlers
      //---------------------------------------------

      private bool XOB()
      {
         return ImGearFileFormats.Filters.Contains(ImGearFormats.JPEG2K);
      }

      //===========================================
      //  Save Handlers
      //===========================================
      public override LS DP(
          ImGearRasterPage A, CK B, ImGearCompressions C,
          ImGearSaveOptions D, bool E)
      {
         //---------------------------------
         // Save Handlers
         //---------------------------------
         DicomFormat.DicomSaveOptions dicomOptions = (DicomFormat.DicomSaveOptions)B;

         //Create a new ColorSpace array.
         ArrayList colorSpaces = new ArrayList();

         //#### BIG HACK #### Talking care of implicit compression/decompression
         //#### but honoring explicit compression/decompression for DICOM files
         #region [BIG HACK]

         if (C == ImGearCompressions.NONE)
         {
            // If the destination page want's to compress, check its transfer
            // syntax. We don't want to compress if it's set to a transfer
            // syntax with default compression family.
            // i.e. if we want to compress it, check that it's either a private
            // or lossless syntax.
            //
            if (!dicomOptions.UpdateAllSlices)
            {
               // Each syntax listed before the break is accepted as it is; any other syntax throws
               // INVALID_DICOM, naming the syntax.
               switch (dicomOptions.SaveTransferSyntax)
               {
                  case ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE:
                  case ImGearDICOMTransferSyntaxes.EXPLICIT_VR_LE:
                  case ImGearDICOMTransferSyntaxes.EXPLICIT_VR_BE:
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
                  case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
                  case ImGearDICOMTransferSyntaxes.JPEG_2K:
                  case ImGearDICOMTransferSyntaxes.RLE:
                  case ImGearDICOMTransferSyntaxes.DEFAULT:
                  case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
                  case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS:
                     break;
                  case ImGearDICOMTransferSyntaxes.DEFLATED_EXPLICIT_VR_LE:
                  case ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSLESS:
                  case ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSY:
                  case ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION_Lossless_Only:
                  case ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION:
                  case ImGearDICOMTransferSyntaxes.JPIP_REFERENCED:
                  case ImGearDICOMTransferSyntaxes.JPIP_REFERENCED_DEFLATE:
                  case ImGearDICOMTransferSyntaxes.MPEG2_MAIN_PROFILE:
                  case ImGearDICOMTransferSyntaxes.RFC_2557_MIME_ENCAPSULATION:
                  case ImGearDICOMTransferSyntaxes.XML:
                  case ImGearDICOMTransferSyntaxes.UNKNOWN:
                  case ImGearDICOMTransferSyntaxes.PART_10:
                  case ImGearDICOMTransferSyntaxes.AUTODETECT:
                  default:
                     ImGearException.ThrowError(ImGearErrorCodes.INVALID_DICOM,
                         String.Format(CultureInfo.InvariantCulture,
                         StringTable.Get(0x2398),
                         (dicomOptions.SaveTransferSyntax).ToString(System.Globalization.
                         CultureInfo.InvariantCulture)));
                     break;
               }
               // Don't change data if the original destination encoding is
               // now trying to compress. Let the encoder do so.
               // NONE is included in the below to allow the encoder to
               // possibly decompress a file, for whatever reason.
            }
         }
         else
         {
            // An explicit compression overrides the transfer syntax; compressions not listed leave
            // it unchanged.
            switch (C)
            {
               case ImGearCompressions.NONE:
                  dicomOptions.SaveTransferSyntax = ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE;
                  break;
               case ImGearCompressions.JPEG:
                  dicomOptions.SaveTransferSyntax = ImGearDICOMTransferSyntaxes.JPEG_LOSSY;
                  break;
               case ImGearCompressions.JPEG_2000:
                  dicomOptions.SaveTransferSyntax = ImGearDICOMTransferSyntaxes.JPEG_2K;
                  break;
               case ImGearCompressions.RLE:
                  dicomOptions.SaveTransferSyntax = ImGearDICOMTransferSyntaxes.RLE;
#pragma warning disable 162
                  break;
               default:
                  // Intentionally do nothing for the other compressions.
                  break;
#pragma warning restore 162
            }
         }
         #endregion //[BIG HACK]
         //-------------------------------------------------------------
         LS result = null;

         //Loop thru the DIB bands and setup thecolorspace array.
         bool defaultSignedness = true;
         ImGearColorSpace color = A.DIB.ColorSpace;
         bool isGrayscale = color.Value == ImGearColorSpaceIDs.I;
         switch (dicomOptions.SaveTransferSyntax)
         {
            case ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1:
               colorSpaces.Add(new SS(ImGearColorSpaceIDs.RGB, 8, 0, null));
               colorSpaces.Add(
                   new SS(ImGearColorSpaceIDs.I, 8, 0, null));
               break;
            case ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4:
            case ImGearDICOMTransferSyntaxes.JPEG_LOSSY:
               colorSpaces.Add(new SS(ImGearColorSpaceIDs.RGB, 8, 0, null));
               colorSpaces.Add(
                   new SS(ImGearColorSpaceIDs.I, 8, 0, null));
               // Lossy JPEG grayscale is offered only up to AO bits, 12, while the lossless
               // syntaxes below go up to 16.
               for (int depth = 9; depth <= AO; depth++)
               {
                  colorSpaces.Add(
                     new SS(ImGearColorSpaceIDs.I, depth, 0, null));
               }
               // A signed source page clears the default signedness, and the metadata check below
               // is skipped.
               if (A.DIB.Signed)
               {
                  defaultSignedness = false;
                  break;
               }
               if (A.Metadata.Child != null)
               {
                  ImGearMetadataTree dataset = A.Metadata.Child
                      as ImGearMetadataTree;
                  if (dataset != null)
                  {
                     // Look in the group whose number is in YN for the tags 0x00283000 and
                     // 0x00283010; when either is present, default signedness is turned off as
                     // well.
                     ImGearMetadataTree group = dataset.Children.LookUp(YN)
                         as ImGearMetadataTree;
                     if (group != null)
                     {
                        if (group.Children.LookUp(0x00283000) != null
                           || group.Children.LookUp(0x00283010) != null)
                        {
                           defaultSignedness = false;
                        }
                     }
                  }
               }
               break;
            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14:
            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14:
            case ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS:
               colorSpaces.Add(new SS(ImGearColorSpaceIDs.RGB, 8, 0, null));
               colorSpaces.Add(
                   new SS(ImGearColorSpaceIDs.I, 8, 0, null));
               colorSpaces.Add(
                   new SS(ImGearColorSpaceIDs.I, 8, 0, null));
               for (int depth = 9; depth <= 16; depth++)
               {
                  colorSpaces.Add(
                      new SS(ImGearColorSpaceIDs.I, depth, 0, null));
               }
               break;
            case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
            case ImGearDICOMTransferSyntaxes.JPEG_2K:
               // The JPEG 2000 layouts are offered only when that filter is registered and returns
               // encoder options; otherwise the list stays empty.
               if (XOB())
               {
                  CK encoderOptions = UOB(dicomOptions.SaveTransferSyntax);

                  if (encoderOptions != null)
                  {
                     colorSpaces.Add(new SS(ImGearColorSpaceIDs.I,
                       8, 0, null));
                     colorSpaces.Add(
                       new SS(ImGearColorSpaceIDs.RGB,
                       8, 0, null));

                     for (int depth = 9; depth <= 16; depth++)
                     {
                        colorSpaces.Add(
                          new SS(ImGearColorSpaceIDs.I,
                          depth, 0, null));
                     }
                  }
               }
               break;
            case ImGearDICOMTransferSyntaxes.RLE:
               ImGearColorSpaceIDs planeColorSpace = ImGearColorSpaceIDs.RGB;

               colorSpaces.Add(new SS(ImGearColorSpaceIDs.I,
                   8, 0, null));
               colorSpaces.Add(new SS(ImGearColorSpaceIDs.I, 8, 0, null));
               // With plane-by-plane RLE, the 8-bit colour entry takes the page's own colour space
               // instead of RGB, provided the page has a DIB.
               if (dicomOptions.PlanarConfiguration == ImGearDICOMPlanarConfigurations.PLANE_BY_PLANE)
               {
                  if (A.DIB != null)
                  {
                     planeColorSpace = A.DIB.ColorSpace.Value;
                  }
               }

               colorSpaces.Add(new SS(planeColorSpace, 8, 0, null));
               for (int depth = 9; depth <= 16; depth++)
               {
                  colorSpaces.Add(new SS(ImGearColorSpaceIDs.I, depth, 0, null));
               }

               break;
            case ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSLESS:
            case ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSY:
            // JPEG-LS and any other syntax get the widest list, grayscale from 8 to 32 bits plus
            // palette and RGB.
            default:
               colorSpaces.Add(
                   new SS(ImGearColorSpaceIDs.I, 8, 0, null));
               for (int depth = 9; depth <= 32; depth++)
               {
                  colorSpaces.Add(
                      new SS(ImGearColorSpaceIDs.I, depth, 0, null));
               }
               colorSpaces.Add(new SS(ImGearColorSpaceIDs.I, 8, 0, null));
               colorSpaces.Add(new SS(ImGearColorSpaceIDs.RGB, 8, 0, null));
               break;
         }

         // Tell the sub-bands what signed they are.
#if DICOM_SIGN_INFO
         PS signInfo = new PS();
         signInfo.A = defaultSignedness;
         signInfo.B = isGrayscale;
         // Only grayscale entries carry the sign information; colour entries keep whatever the
         // constructor gave them.
         foreach (SS band in colorSpaces)
         {
            if (band.B.Value == ImGearColorSpaceIDs.I)
            {
               band.F = signInfo;
            }
         }
#endif

         // Call the compression
         result = US.U(A, colorSpaces, D, E);

         // After encoding, the transfer syntax is made to match the depth actually written: lossy
         // JPEG deeper than 8 bits becomes extended, and extended at 8 bits or less becomes
         // baseline.
         if (dicomOptions.SaveTransferSyntax == ImGearDICOMTransferSyntaxes.JPEG_LOSSY &&
             result.C[0] > 8)
         {
            dicomOptions.SaveTransferSyntax = ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4;
         }
         else if (dicomOptions.SaveTransferSyntax == ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4 &&
             result.C[0] <= 8)
         {
            dicomOptions.SaveTransferSyntax = ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1;
         }

         return result;
      }
      //-------------------
      private static int TW(int[] values)
      {
         int sum = 0;
         for (int i = 0; i < values.Length; i++)
         {
            sum += values[i];
         }
         return sum;
      }
      //-----------------------------------------------------------------------
      public override ImGearRasterPage RO(HK A)
      {
         VDC decoderData = (VDC)A;
         int[] bitsPerChannel = new int[1];
         ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.I);
         ImGearRasterPage decodedPage = null;
         bool decodedPageHasBeenCreated = false;

         // [Big Hack] This is the ImGearLLC decoder kicking into the &other
         // decoders
         if (decoderData.CS.A != 0)
         {
            ImGearColorSpace decodedColorSpace;
            switch (decoderData.XJ.C)
            {
               case ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY:
               case ImGearDICOMTransferSyntaxes.JPEG_2K:
                  {
                     // The nested filter changes the shared stream's byte order, so it is saved
                     // before the call and restored right after it.
                     RL savedByteOrder = decoderData.ZE.FC;
                     UU stream = decoderData.TR();
                     KK jpeg2000Filter = (KK)ImGearFileFormats.Filters.
                         Get(ImGearFormats.JPEG2K);
                     CK jpeg2000Options = ((GK)jpeg2000Filter).CreateDefaultOptions();
                     // The page counts as created even if the filter is missing, which leaves
                     // decodedPage null.
                     if (jpeg2000Filter != null)
                     {
                        decoderData.BK = jpeg2000Filter.OO(stream, decoderData.CS.S, false, jpeg2000Options);
                        decoderData.ZE.FC = savedByteOrder;
                        decodedPage = jpeg2000Filter.RO((HK)decoderData.BK);
                     }
                     decodedPageHasBeenCreated = true;
                     break;
                  }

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
                  {
                     RL savedByteOrder = decoderData.ZE.FC;
                     UU stream =
                         decoderData.TR();
                     NVB jpegFilter = new NVB();
                     NVB.LVB jpegOptions = new NVB.LVB();

                     if (jpegFilter != null)
                     {
                        decoderData.CK = jpegFilter.OO(stream, decoderData.CS.S, false, jpegOptions);
                        decoderData.ZE.FC = savedByteOrder;
                        decodedPage = jpegFilter.RO(decoderData.CK);

                        // A palette image that the JPEG filter returns as grayscale is rebuilt as
                        // a palette page with the same size, depths, profile, metadata and
                        // resolution.
                        if (decoderData.CS.B == ImGearDICOMPhotoInterpretations.PALETTE_COLOR)
                        {
                           decodedColorSpace = decodedPage.DIB.ColorSpace;
                           if (decodedColorSpace.Value == ImGearColorSpaceIDs.I)
                           {
                              ImGearRasterPage xrpgPage = new ImGearRasterPage(
                                 decodedPage.DIB.Width, decodedPage.DIB.Height,
                                 new ImGearColorSpace(ImGearColorSpaceIDs.I),
                                 decodedPage.DIB.ChannelDepths,
                                 false
                              );
                              xrpgPage.ColorProfile = decodedPage.ColorProfile;
                              if (decodedPage.Metadata != null)
                                 xrpgPage.Metadata.Child = (ImGearMetadataNode)decodedPage.Metadata.Child.Clone();
                              xrpgPage.DIB.ImageResolution = decodedPage.DIB.ImageResolution;
                              decodedPage = xrpgPage;
                           }
                        }
                     }
                     decodedPageHasBeenCreated = true;
                     break;
                  }
            }
            if (!decodedPageHasBeenCreated)
            {
               switch (decoderData.CS.A)
               {
                  case 1:
                     // For one sample per pixel, 32 bits maps to grayscale and 1 bit to RGB; above
                     // 8 bits, a palette image becomes RGB with that depth on three channels.
                     if (decoderData.CS.F == 32)
                     {
                        colorSpace = new ImageGear.Core.ImGearColorSpace(
                           ImGearColorSpaceIDs.I
                        );
                        bitsPerChannel[0] = 32;
                     }
                     else if (decoderData.CS.F == 1)
                     {
                        colorSpace = new ImageGear.Core.ImGearColorSpace(
                           ImGearColorSpaceIDs.RGB
                        );
                        bitsPerChannel = new int[1] { 1 };
                     }
                     else if (decoderData.CS.F > 8)
                     {
                        if (decoderData.CS.B == ImGearDICOMPhotoInterpretations.PALETTE_COLOR)
                        {
                           bitsPerChannel = new int[3];
                           SM.O(bitsPerChannel, decoderData.CS.F);
                           colorSpace = new ImageGear.Core.ImGearColorSpace(ImGearColorSpaceIDs.RGB);
                        }
                        else
                        {
                           colorSpace = new ImageGear.Core.ImGearColorSpace(ImGearColorSpaceIDs.I);
                           bitsPerChannel[0] = decoderData.CS.F;
                        }
                     }
                     else if (decoderData.CS.B == ImGearDICOMPhotoInterpretations.PALETTE_COLOR && decoderData.CS.T != null)
                     {
                        // Palette colour is used only when the T, U and V lookups are all present;
                        // otherwise the page falls back to 8-bit grayscale.
                        if (decoderData.CS.U != null && decoderData.CS.V != null)
                        {
                           colorSpace = new ImageGear.Core.ImGearColorSpace(ImGearColorSpaceIDs.I);
                        }
                        else
                        {
                           colorSpace = new ImageGear.Core.ImGearColorSpace(ImGearColorSpaceIDs.I);
                        }
                        bitsPerChannel = new int[1] { 8 };
                     }
                     else
                     {
                        colorSpace = new ImageGear.Core.ImGearColorSpace(ImGearColorSpaceIDs.I);
                        bitsPerChannel = new int[1] { 8 };
                     }
                     break;

                  case 3:
                     if (decoderData.CS.B == ImGearDICOMPhotoInterpretations.RGB)
                     {
                        colorSpace = new ImageGear.Core.ImGearColorSpace(ImGearColorSpaceIDs.RGB);
                     }
                     else
                     {
                        // Three-sample data that is not RGB is treated as YUV.
                        colorSpace = new ImageGear.Core.ImGearColorSpace(ImGearColorSpaceIDs.YUV);
                     }
                     bitsPerChannel = new int[] { 8, 8, 8 };
                     break;
               }
            }
         }

         if (!decodedPageHasBeenCreated)
         {
            decodedPage = new ImageGear.Core.ImGearRasterPage(decoderData.CS.D, decoderData.CS.C, colorSpace, bitsPerChannel, false);
         }

         decodedPage.DIB.ImageResolution = decoderData.CS.BB();
         // Two's complement pixel representation marks the DIB as signed.
         if (decoderData.CS.H == ImGearDICOMPixelRepresenations.COMPLEMENT_2S)
         {
            decodedPage.DIB.Signed = true;
         }

         decodedPage.Metadata.Child = (ImageGear.Core.ImGearMetadataNode)decoderData.WL;

         // Display settings are read from the metadata only for grayscale pages, after that
         // metadata has been attached.
         if (decodedPage.DIB.ColorSpace.Value == ImGearColorSpaceIDs.I)
         {
            ImageGear.Formats.DICOM.ImGearDICOMDisplaySettings ds = new ImageGear.Formats.DICOM.ImGearDICOMDisplaySettings();
            ds.UpdateFromMetadata(decodedPage.Metadata);
            decodedPage.DICOMDisplaySettings = ds;
         }
         return decodedPage;
      }
      //----------------------------------------------------------------------------
      //Creates a new File Access. 
      public override JK ZO(UU A, bool B, CK C)
      {
         WDC fileAccess = new WDC(A);
         // Setting B runs P on the new access object before options are applied.
         if (B)
         {
            fileAccess.P();
         }
         fileAccess.X(C as DicomFormat.DicomSaveOptions);
         return fileAccess;
      }
      //-------------------------------------

      //----------------------------------
      //Load Handlers
      //----------------------------------
      //LowLevel Processing
      public static bool YOB(UU A, RDC B, DicomFormat.DicomSaveOptions C)
      {
         bool isDicom = false;

         KEC syntaxHint = C.TransferSyntaxMode;

         byte[] buffer = null;
         // We must perform up to two extra reads here to determine if this is
         // a Part 10 dicom file.
         // MIN SIZE = 128 + 4.
         try
         {
            // A Part 10 file begins with a 128-byte preamble followed by the 4-byte marker, so the
            // marker is read at offset 128; a stream shorter than 132 bytes ends the read early
            // and leaves buffer null.
            A.SB(128, QCB.A);
            buffer = A.PC(4);
         }
         catch (System.IO.EndOfStreamException)
         {
         }
         // Rewind before any other check, because the fallback parsers below all expect to start
         // at offset zero.
         A.SB(0, QCB.A);
         if ((StringTable.Get(0x23ef).CompareTo(EAB.E(4, buffer, 0))) == 0)
         {
            B.D = ImGearDICOMTransferSyntaxes.PART_10;
            B.E = true; // is Part10
            isDicom = true;
         }

         if (!isDicom)
         {
            // A hint of zero means no syntax was requested, so each of the three raw encodings is
            // tried in turn: implicit little endian, explicit little endian, explicit big endian.
            if (syntaxHint == KEC.B || (int)syntaxHint == 0)
            {
               // Every attempt rewinds and resets the byte order, because a failed parse leaves
               // the position and byte order wherever it stopped.
               A.SB(0, QCB.A);
               A.FC = RL.A;
               bool explicitVr = false;
               AEC parser = new AEC(A, B, null, null);
               isDicom = parser.J(explicitVr, 3, C.SaveBigEndian);
               if (isDicom)
               {
                  B.A = QEC.B;
                  B.C = ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE;
                  // AUTODETECT marks a file without a Part 10 header, whose syntax was guessed by
                  // probing rather than read from the file.
                  B.D = ImGearDICOMTransferSyntaxes.AUTODETECT;
                  B.E = false;
               }
            }
            if (syntaxHint == KEC.E || (int)syntaxHint == 0)
            {
               // Later probes run only if an earlier one failed, so the first encoding that parses
               // wins.
               if (!isDicom)
               {
                  A.SB(0, QCB.A);
                  A.FC = RL.A;
                  bool explicitVr = true;
                  AEC parser = new AEC(A, B, null, null);
                  isDicom = parser.J(explicitVr, 3, C.SaveBigEndian);
                  if (isDicom)
                  {
                     B.A = QEC.A;
                     B.C = ImGearDICOMTransferSyntaxes.EXPLICIT_VR_LE;
                     B.D = ImGearDICOMTransferSyntaxes.AUTODETECT;
                     B.E = false;
                  }
               }
            }
            if (syntaxHint == KEC.D || (int)syntaxHint == 0)
            {
               if (!isDicom)
               {
                  A.SB(0, QCB.A);
                  A.FC = RL.B;
                  bool explicitVr = true;
                  AEC parser = new AEC(A, B, null, null);
                  isDicom = parser.J(explicitVr, 3, C.SaveBigEndian);
                  if (isDicom)
                  {
                     B.A = QEC.A;
                     B.C = ImGearDICOMTransferSyntaxes.EXPLICIT_VR_BE;
                     B.D = ImGearDICOMTransferSyntaxes.AUTODETECT;
                     B.E = false;
                  }
               }
            }
         }
         return isDicom;
      }
      public override bool GO(UU A)
      {
         // Probing without load options is not supported by this format and always throws.
         ImGearException.ThrowError(ImGearErrorCodes.DECODER_DEC_CANT_PROBE);
         return false;
      }
      public bool MP(UU A, ref DK B, CK C, ImGearLoadOptions D)
      {
         bool isDicom = false;
         // Probing needs at least 132 bytes, the preamble plus the marker; a shorter stream is
         // reported as not recognised without being parsed.
         if (A.RB(132))
         {
            // Detection changes the stream's byte order, so it is saved here and restored
            // afterwards for the caller.
            RL savedByteOrder = A.FC;
            RDC detectionInfo = new RDC();
            isDicom = YOB(A, detectionInfo, C as DicomFormat.DicomSaveOptions);
            A.FC = savedByteOrder;
         }
         return isDicom;
      }

   }
   #endregion //DEC

}
#endregion //Used Namespaces
