/*
 * Re-encodes raster images on PDF pages into the color space of the output-intent profile given in
 * the preflight options, and writes a matching OutputIntents array into the document catalog.
 * Convert handles one page, or every page when the index is negative. Each image element not
 * skipped by IsColorSpaceApplicableForConversion is decoded to a raster page and converted to the
 * profile's color space. Its pixel rows are then packed into one buffer, deflated with zlib
 * framing and stored back with new ColorSpace, BitsPerComponent and Filter entries. Afterwards
 * CreateOutputIntentColorProfile builds the OutputIntent dictionary that embeds the profile bytes,
 * and the report is marked fixed.
 */
using ImageGear.Formats.PDF;
using ImageGear.Core;
using System.IO;
using ImageGear.Processing;
using System;
using System.IO.Compression;

namespace ImageGear.Formats.PDF.Preflight
{
    /// <summary>
    /// A preflight conversion rule whose work is done in the Convert override; the other members
    /// are helpers called from it.
    /// </summary>
    internal sealed class PDFConvertColorProfile : PDFPreflightConvert
    {
        #region *** class ConvertColorSpace ***

        private ImGearPDFFixedMatrix m_currentCTM;

        #region *** Constructor ***
        /// <summary>
        /// Default constructor of ConvertColorSpace.
        /// </summary>
        public PDFConvertColorProfile()
        {

        }
        #endregion
        #region *** Private methods GetOIProfileName***
        /// <summary>
        /// Picks the ColorSpace name written into each converted image dictionary: CMYK gives the
        /// cmyk name, RGB gives the RGB name, and every other color space falls back to the sRGB
        /// name.
        /// </summary>
        private string GetOIProfileName(ImGearPDFPreflightConvertOptions options)
        {
            string profileName = "CompliantColor_sRGB";
            if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.CMYK)
                profileName = "CompliantColor_cmyk";
            else if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.RGB)
                profileName = "CompliantColor_RGB";

            return profileName;
        }
        #endregion
        #region *** Private methods GetOIPDFColorSpaceId***
        /// <summary>
        /// Gives the value stored as /N in the embedded profile stream: 4 for a CMYK output
        /// profile, and 3 for RGB and for any other color space.
        /// </summary>
        private int GetOIPDFColorSpaceId(ImGearPDFPreflightConvertOptions options)
        {
            int pdfColorSpaceId = 3; //sRGB
            if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.CMYK)
                pdfColorSpaceId = 4;
            else if (options.OutputIntentColorProfile.ColorSpace == ImGearColorSpaceIDs.RGB)
                pdfColorSpaceId = 3;

            return pdfColorSpaceId;
        }
        #endregion


        /// <summary>
        /// Checks this rule and/or converts PDF
        /// </summary>
        /// <param name="report">Represents result of preflight</param>
        /// <param name="document">ImGearPDFDocument for checking/converting</param>
        /// <param name="options">options for checking</param>
        /// <param name="pageIndex">Index of page. If pageIndex is negative then operations is on the whole documet</param>
        public override void Convert(ImGearPDFPreflightReport report, ImGearPDFDocument document, ImGearPDFPreflightConvertOptions options, int pageIndex)
        {
            //first line of code in any method of rule should be next check:
            //if the output color profile is null then there 
            //is no sense to do any conversion.
            if (options.OutputIntentColorProfile == null) return;

            //if pageIndex is negative then perform conversion for whole document
            if (pageIndex < 0)
            {
                // Recurses with each non-negative page index. Each of those calls also rewrites
                // OutputIntents and adds a child report, and this outer call then does both once
                // more.
                for (int i = 0; i < document.Pages.Count; i++)
                    Convert(report, document, options, i);
            }
            else
            {
                ImGearPDFPage page;   //current page
                ImGearPDEContent content;   //contents of current page

                page = (ImGearPDFPage)document.Pages[pageIndex];
                // The content is fetched once per page, its elements are edited in place, and it
                // is written back by SetContent before ReleaseContent after the loop.
                content = page.GetContent();

                int i1, jj;

                for (i1 = 0; i1 < content.ElementCount; ++i1)
                {
                    // Each element is disposed at the end of its iteration, including images
                    // skipped by continue.
                    using (ImGearPDEElement elem = content.GetElement(i1))
                    {
                        if (elem.Type == ImGearPDEType.IMAGE)
                        {
                            ImGearPDEImage image = (ImGearPDEImage)elem;

                            using (ImGearPDEColorSpace cs = image.GetColorSpace())
                            {
                                // Images whose color space has exactly one component and is not
                                // named DeviceGray are left as they are; all others, DeviceGray
                                // included, are re-encoded.
                                if (IsColorSpaceApplicableForConversion(cs, options.OutputIntentColorProfile))
                                    continue;

                                ImGearPage imgPage = image.ToImGearPage(default(ImGearRGBQuad));
                                m_currentCTM = image.GetMatrix();

                                // Rasters reported as RGB with fewer than 8 bits per pixel are
                                // converted to BGR first; after that, every raster is converted to
                                // the output-intent color space.
                                if (imgPage.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGB && imgPage.DIB.BitDepth < 8)
                                {
                                    ImGearRasterProcessing.ConvertColorSpace((ImGearRasterPage)imgPage, new ImGearColorSpace(ImGearColorSpaceIDs.BGR));
                                }
                                ImGearRasterProcessing.ConvertColorSpace((ImGearRasterPage)imgPage, new ImGearColorSpace(options.OutputIntentColorProfile.ColorSpace));

                                // Whole bytes per pixel after conversion, by integer division. For
                                // example, a 100 x 50 raster at 32 bits gives 4 bytes per pixel
                                // and a buffer of 100 * 50 * 4 = 20000 bytes.
                                int bytesPerPixel = (imgPage.DIB.BitDepth / 8);
                                byte[] imgData = new byte[imgPage.DIB.Height * imgPage.DIB.Width * bytesPerPixel];
                                int imgIndex = 0;

                                // Only the first Width * bytesPerPixel bytes of each raster row
                                // are copied, so rows land back to back in imgData, starting at
                                // row 0, with no padding between them.
                                for (jj = 0; jj < imgPage.DIB.Height; jj++)
                                {
                                    ImGearArrayRef buffer = imgPage.DIB.GetRaster(jj);

                                    for (int k = 0; k < (imgPage.DIB.Width) * (bytesPerPixel); k++)
                                    {
                                        imgData[imgIndex++] = ((byte[])buffer.Content)[buffer.Offset + k];
                                    }
                                }

                                image.GetFilterArray();

                                // Change image ColorSpace					
                                image.GetDictionary().PutName(new ImGearPDFAtom(PDFDefines.PDFC_COLORSPACE), false, new ImGearPDFAtom(GetOIProfileName(options)));

                                // Change image Bit Depth
                                image.GetDictionary().PutInt(new ImGearPDFAtom(PDFDefines.PDFC_BITSPERCOMPONENT), false, imgPage.DIB.BitsPerChannel);

                                // Compress returns raw deflate data, but the FlateDecode filter
                                // set below reads a zlib stream. The buffer therefore gets 2 fixed
                                // header bytes in front and 4 trailer bytes after, hence the + 6.
                                byte[] compressed_data = Compress(imgData);
                                byte[] final_data = new byte[compressed_data.Length + 6];
                                final_data[0] = 0x78; final_data[1] = 0x9c;
                                compressed_data.CopyTo(final_data, 2);
                                // The four trailer bytes hold the value returned by A.IVB.TB over
                                // the uncompressed pixel data, written high byte first.
                                int adler = A.IVB.TB(1, imgData, 0, imgData.Length);
                                final_data[final_data.Length - 4] = (byte)(adler >> 24);
                                final_data[final_data.Length - 3] = (byte)(adler >> 16);
                                final_data[final_data.Length - 2] = (byte)(adler >> 8);
                                final_data[final_data.Length - 1] = (byte)adler;
                                // The framed bytes replace the image data as already encoded, and
                                // Filter is set to FlateDecode so readers inflate them.
                                image.SetData(ImGearPDEImageDataFlags.ENCODED, final_data);

                                image.GetDictionary().PutName(new ImGearPDFAtom(PDFDefines.PDFC_FILTER), false, new ImGearPDFAtom(PDFDefines.PDFC_FLATEDECODE));
                            }

                        }

                    } //end of using element

                }//end of for(element)

                // Commits all the image edits made to this page's content before the content is
                // released.
                page.SetContent();
                page.ReleaseContent();
            }
            { // Adiing correct OutputIntent into document
                // Runs after the single-page branch as well as after the whole-document loop. Any
                // existing OutputIntents entry in the catalog is removed before the new
                // one-element array is put.
                using (ImGearPDFBasDict root = document.GetRoot())
                {
                    ImGearPDFAtom oi = new ImGearPDFAtom(PDFDefines.PDFC_OUTPUTINTENTS);
                    ImGearPDFBasArray arr = CreateOutputIntentColorProfile(document, options);

                    if (root.Known(oi))
                    {
                        root.Remove(oi);
                    }
                    root.Put(oi, arr);
                }
            }
            // The report is set to Fixed whenever the profile is non-null, even when no image was
            // re-encoded, and each call adds one child report carrying this RuleID.
            report.Code = ImGearPDFPreflightReportCodes.SUCCESS;
            report.Status = ImGearPDFPreflightStatusCode.Fixed;
            ImGearPDFPreflightReport addReport = new ImGearPDFPreflightReport(report.Code, report.Status, RuleID, 0);
            report.Children.Add(addReport);
        }

        #region *** Private method Compress ***

        /// <summary>
        /// The DeflateStream is disposed before ToArray so its last block is flushed into ms.
        /// MemoryStream.ToArray still works after the DeflateStream has closed the stream.
        /// </summary>
        private static byte[] Compress(Byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress))
                {
                    ds.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }
        #endregion

        #region *** Static method DeCompress ***

        /// <summary>
        /// Inflates raw deflate data of the kind Compress returns, not the framed buffer Convert
        /// stores, by copying the whole decompressed stream into a new array.
        /// </summary>
        public static byte[] DeCompress(Byte[] data)
        {
            Byte[] dataBytes;
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Decompress))
                {
                    using (MemoryStream output = new MemoryStream())
                    {
                        ds.CopyTo(output);
                        dataBytes = output.ToArray();
                    }
                }
            }
            return dataBytes;
        }
        #endregion

        #region *** Private method CreateOutputIntentColorProfile ***
        /// <summary>
        /// Builds a one-element array holding an OutputIntent dictionary. Its DestOutputProfile is
        /// a new stream made from the option's profile bytes, and its Info string is the profile
        /// Description.
        /// </summary>
        private ImGearPDFBasArray CreateOutputIntentColorProfile(ImGearPDFDocument document, ImGearPDFPreflightConvertOptions options)
        {
            ImGearPDFStream profDataStream = new ImGearPDFStream(options.OutputIntentColorProfile.ProfileData);
            ImGearPDFBasStream imGearProf = new ImGearPDFBasStream(document.CosDocument, profDataStream);
            ImGearPDFBasDict profDataDict = imGearProf.Dict;

            //Adding number of colour components profile uses
            profDataDict.PutInt(new ImGearPDFAtom(PDFDefines.PDFC_N), false, GetOIPDFColorSpaceId(options));

            //Make Document.Catalog.OutputIntents Array
            ImGearPDFBasArray arr = new ImGearPDFBasArray(document, false, 1u);

            //Create an element of Document.Catalog.OutputIntents Array
            ImGearPDFBasDict OItype0 = new ImGearPDFBasDict(document, false, 3u);

            //Fillin OItype0
            //Set values in OutputIntent Dictionary "/Type OutputIntent"
            OItype0.Put(new ImGearPDFAtom(PDFDefines.PDFC_TYPE),
                       new ImGearPDFBasName(document.CosDocument, false, new ImGearPDFAtom(PDFDefines.PDFC_OUTPUTINTENT)));

            //Set values in OutputIntent Dictionary "/S GTS_PDFA1"
            OItype0.Put(new ImGearPDFAtom(PDFDefines.PDFC_S),
                       new ImGearPDFBasName(document.CosDocument, false, new ImGearPDFAtom(PDFDefines.PDFC_PDFA1)));

            //Set values in OutputIntent Dictionary "/OutputCondition ()"
            OItype0.Put(new ImGearPDFAtom(PDFDefines.PDFC_OUTPUTCONDITION),
                       new ImGearPDFBasString(document.CosDocument, false, ""));

            //Set values in OutputIntent Dictionary "/OutputConditionIdentifier (CompliantColor_sRGB)"
            OItype0.Put(new ImGearPDFAtom(PDFDefines.PDFC_OUTPUTCONDITIONIDENTIFIER),
                       new ImGearPDFBasString(document.CosDocument, false, "CompliantColor_sRGB"));

            //Set values in OutputIntent Dictionary " /Info (CMS Flag - Color is identified)"
            OItype0.Put(new ImGearPDFAtom(PDFDefines.PDFC_INFO),
                       new ImGearPDFBasString(document.CosDocument, false, options.OutputIntentColorProfile.Description));

            //Set values in OutputIntent Dictionary " /RegistryName (http://pdfa.org/wg1/registry/new_registry.pl)"
            OItype0.Put(new ImGearPDFAtom(PDFDefines.PDFC_REGISTRYNAME),
                       new ImGearPDFBasString(document.CosDocument, false, PDFDefines.PDFC_OIREGISTRY));

            //Add a reference to the destinationo dictionary.
            OItype0.Put(new ImGearPDFAtom(PDFDefines.PDFC_DESTOUTPUTPROFILE), imGearProf);

            //Add a sub dictionary to the OutputIntentArray element: type Estimation
            arr.Put(0, OItype0);

            //Cleaning up
            OItype0.Dispose();
            // Only the local wrappers are disposed once their values are stored; arr itself is
            // returned to Convert, which puts it into the catalog.
            profDataDict.Dispose();
            imGearProf.Dispose();
            profDataStream.Dispose();

            return arr;
        }
        #endregion

        #region *** Private method IsColorSpaceApplicableForConversion ***
        /// <summary>
        /// Returns true for a single-component color space not named DeviceGray, and the caller
        /// skips the image in that case; every other color space returns false and is converted.
        /// </summary>
        private bool IsColorSpaceApplicableForConversion(ImGearPDEColorSpace cs, ImGearColorProfile profile)
        {
            if ((cs.ColorComponents == 1) && (cs.Name.String != PDFDefines.PDFC_DEVICEGRAY))
                return true;

            return false;

        }
        #endregion
        #endregion
    }
}
