/*
 * Serves document conversion requests. Whole files become PDF or JPG temp files, single pages
 * become JPEG or RTF streams, and stored annotations are burned onto page images. Word-processing
 * inputs go through Aspose.Words or TX Text Control, and raster and PDF inputs go through
 * ImageGear. HED inputs are first turned into RTF by a helper process reached over HTTP on
 * localhost, which CreateProcessor starts on demand. PDF pages for annotation are rendered by a
 * second helper process under a 30-second retry loop. Intermediate files live in a TempFiles
 * folder under the application base directory and are named by fresh GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Aspose.Words;
using Aspose.Words.Fields;
using System.Drawing.Imaging;
using System.Threading;
using GalraNo.Contract.ImageProcessor;

using ImageGear.Formats;
using ImageGear.Formats.PDF;
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.Forms;
using TXTextControl;
using System.Runtime.InteropServices;
using System.Security.Principal;
using GalraNo.DataAccess.ECLPatient;
using GalraNo.Contract.ECL;
using GalraNo.Core.Logging;
using System.ServiceModel.Channels;
using System.Diagnostics;
using System.Management;
using GalraNo.ImagingControl.NGImageGear;

namespace GalraNo.Engine.ImageProcessor
{
    /// <summary>
    /// Each instance reads its helper ports once, in the constructor. All other shared state,
    /// meaning the locks and the PDF converter process id, is static, so it is shared by every
    /// instance and thread in the process.
    /// </summary>
    public class ImageProcessor : IImageProcessor
    {
		/// <summary>
		/// Serializes ServerTextControl.Create calls across all instances. Only Create is under the
		/// lock; the loads and renders that follow run concurrently, each on its own control.
		/// </summary>
		private static readonly object TxTextLock = new object();

		/// <summary>
		/// Folder holding the executing assembly, set in the constructor and handed to
		/// ImGearPDF.Initialize in ConvertPdf.
		/// </summary>
		private string IGFilePath;
        /// <summary>
        /// The constructor replaces these defaults. The port field always takes the raw HEPort
        /// setting, which is null when the key is absent. The URL is rebuilt only when that setting
        /// parses as an integer, so a missing or non-numeric value keeps the default URL.
        /// </summary>
        private string HEPort = "9009";
        private string HEURL = "http://localhost:9009/HighEditConversion";

        /// <summary>
        /// Same pattern as the HED pair: PdfURL is rebuilt from the PdfPort setting only when that
        /// setting parses as an integer. EstablishClient then connects the PDF converter channel to
        /// it.
        /// </summary>
        private string PdfPort = "9010";
        private string PdfURL = "http://localhost:9010/PdfConversion";
		/// <summary>
		/// A string made unique to this process from a new GUID, so no other code can share this
		/// lock object through an interned literal. It guards the ImGearPDF Initialize and
		/// Terminate calls in ConvertPdf.
		/// </summary>
		private static readonly string PdfInitializeLock = Guid.NewGuid().ToString();

		/// <summary>
		/// Mask for the optional text header on stored EHR annotation blobs, read character by
		/// character in GetEHRImageArt and AdjustAnnotationData. Its length, 44, is also the number
		/// of bytes stripped on a match.
		/// </summary>
		private const string EHRAnnotationHeaderMask = "GALRANO00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// These locks are static, so every instance shares them. locker guards the HED converter
        /// launch and locker3 guards the PDF converter launch in CreateProcessor.
        /// </summary>
        public static object locker = new object();
        public static object locker2 = new object();
        public static object locker3 = new object();
        //To track the external conversion process id
        private static uint PDFConverterPID = 0;
        /// <summary>
        /// Constructor
        /// </summary>
        public ImageProcessor()
        {
            IGFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // For example, an HEPort of "9011" yields the default URL with 9011 in place of the
            // default port, keeping the /HighEditConversion path. When the key is missing, HEPort
            // becomes null but HEURL keeps its default.
            HEPort = System.Configuration.ConfigurationManager.AppSettings.Get("HEPort");

            int iConvert;
            if (Int32.TryParse(HEPort, out iConvert))
            {
                StringBuilder sb = new StringBuilder(25);
                sb.Append("http://localhost:");
                sb.Append(HEPort);
                sb.Append("/HighEditConversion");
                HEURL = sb.ToString();
            }

            // Read the same way as HEPort. For example, "9012" makes PdfURL use port 9012 with the
            // /PdfConversion path, while a missing key leaves the default URL and sets PdfPort to
            // null.
            PdfPort = System.Configuration.ConfigurationManager.AppSettings.Get("PdfPort");

            if (Int32.TryParse(PdfPort, out iConvert))
            {
                StringBuilder sb = new StringBuilder(25);
                sb.Append("http://localhost:");
                sb.Append(PdfPort);
                sb.Append("/PdfConversion");
                PdfURL = sb.ToString();
            }
        }

        /// <summary>
        /// Convert From one Document format to another
        /// </summary>
        /// <param name="cInfo"></param>
        /// <returns>File path of the converted temp file</returns>
        public ConversionOutput ConvertFormat(ConversionInfo cInfo)
        {
            ConversionOutput cOutput = null;
            try
            {
                // Times the whole conversion for the trace line below. Because the trace sits
                // inside the try, the elapsed time is logged only on success.
                Stopwatch sw = new Stopwatch();
                sw.Start();

                // None, DOC, RTF and HED are word-processing inputs rendered to PDF by
                // Aspose.Words, which ignores OutputFormat and always returns a PDF. Every other
                // format, EHRICSDocumentImage included, is saved by ImageGear as PDF or JPG
                // according to OutputFormat. The returned path names a temp file that nothing here
                // deletes, so the caller must remove it.
                switch (cInfo.InputFormat)
                {
                    case FileFormat.None:
                    case FileFormat.DOC:
                    case FileFormat.RTF:
                    case FileFormat.HED:
                        {
                            cOutput = ConvertUsingAspose(cInfo);
                        }
                        break;
                    case FileFormat.EHRICSDocumentImage:
                    default:
                        {
                            cOutput = ConvertUsingIG(cInfo);
                        }
                        break;
                }

                Logger.Trace(string.Format("IImageProcessor.ConvertFormat - InputFileFormat={0}, OutputFileFormat={1}, TotalPages={2} - took {3} milliseconds to complete on the server.", Enum.GetName(typeof(FileFormat), cInfo.InputFormat), Enum.GetName(typeof(FileFormat), cInfo.OutputFormat), cOutput.TotalPages, sw.ElapsedMilliseconds));
            }
            catch (Exception ex)
            {
                // Any failure is logged and rethrown as a FaultException carrying the full
                // exception text, so the service caller receives the error as a SOAP fault.
                Logger.Error(ex.ToString());
                throw new FaultException(ex.ToString());
            }
            return cOutput;
        }

        /// <summary>
        /// Copies the request fields into the message sent to the PDF converter. PageNumber keeps
        /// the caller's value while iPageNumber carries the index chosen by the caller. For
        /// example, ApplyEHRAnnotation sends PageNumber 3 with iPageNumber 2, and
        /// ApplyICSAnnotation always sends iPageNumber 0.
        /// </summary>
        private ngIGConversionData TranslateParmsIntoDataContract(EHRDocumentPageConversionInfo annInfo, Int32 iPageNumber)
        {
            ngIGConversionData _ngIGConversionData = new ngIGConversionData();
            _ngIGConversionData.EntityID = annInfo.EntityID;
            _ngIGConversionData.InputFileFormat = annInfo.InputFileFormat;
            _ngIGConversionData.PageNumber = annInfo.PageNumber;
            _ngIGConversionData.InputFileStream = annInfo.InputFileStream;
            _ngIGConversionData.iPageNumber = iPageNumber;

            return _ngIGConversionData;
        }

        /// <summary>
        /// Apply the EHR Annotation on a PDF/DIC etc and return the resulting Image.
        /// </summary>
        /// <param name="annInfo"></param>
        public EclConversionStreamOutput ApplyEHRAnnotation(EHRDocumentPageConversionInfo annInfo)
        {
            // Rasterizes the requested page and looks up the provider's signature preference and
            // the latest EHR annotation for that page. It then burns the annotation, with the
            // signature stamp added, into the page and saves that single page in the requested
            // format.
            EclConversionStreamOutput eclOut = new EclConversionStreamOutput();
            try
            {
                // Converts a one-based page number to a zero-based index: 3 becomes 2 and 1
                // becomes 0, while 0 or a negative number passes through unchanged. The same index
                // selects both the page to render and the annotation row.
                int actualPage = annInfo.PageNumber > 0 ? annInfo.PageNumber - 1 : annInfo.PageNumber;

                ImGearPage imPage;
                if (annInfo.InputFileFormat == FileFormat.PDF)
                {
                    // PDF pages are rendered by the external converter process, which returns the
                    // page as an image stream together with the document's page count. The stream
                    // is loaded as page 0 and disposed once ImageGear holds the page.
                    var _ngIGConversionDataReturn = ConvertPdfWithExternalProcess(TranslateParmsIntoDataContract(annInfo, actualPage));
                    eclOut.TotalPages = _ngIGConversionDataReturn.TotalPages;
                    imPage = ImGearFileFormats.LoadPage(_ngIGConversionDataReturn.jpg, 0);
                    _ngIGConversionDataReturn.jpg.Dispose();
                }
                else
                {
                    // Non-PDF input reaches ConvertPdf's non-PDF branch, which always loads page 0
                    // whatever actualPage is. That branch also fills eclOut.TotalPages.
                    imPage = ConvertPdf(annInfo, actualPage, eclOut);
                }
                ECLPatientDataAccess _eclDataAccess = new ECLPatientDataAccess();
                // The preference is a semicolon-separated list parsed by GetEHRProviderSignature.
                // A null, empty or wrongly sized value yields no stamp.
                string _providerSignaturePreference = _eclDataAccess.GetEHRProviderSignaturePreference(annInfo.EntityID);
                ImGearARTTextStamp artTextStump = GetEHRProviderSignature(_providerSignaturePreference);
                ImGearARTPage imgAnnotation = GetEHRImageArt(annInfo.EntityID, actualPage);

                // With no stored annotation the page is saved unchanged. The signature stamp is
                // dropped too, because it is only ever attached to the annotation page.
                if (imgAnnotation != null)
                {
                    if (artTextStump != null)
                    {
                        // The stamp is added in image coordinates under the name Signature, so its
                        // rectangle is placed relative to the rendered page.
                        imgAnnotation.AddMark(artTextStump, ImGearARTCoordinatesType.IMAGE_COORD, "Signature");
                    }
                    // BurnIn draws all annotation marks into a new page, and imPage is switched to
                    // that result for saving.
                    ImGearPage page = ImGearART.BurnIn(imPage, imgAnnotation, ImGearARTBurnInOptions.ALL, null);
                    imPage = page;
                }

                var savingOptions = new ImGearSaveOptions() { ConversionMode = ImGearRasterConversionModes.STANDARD };
                // The page is saved to a scratch stream and then copied into a fresh MemoryStream
                // positioned at 0. The returned stream therefore outlives this using block and is
                // ready to read from the start.
                using (MemoryStream ms = new MemoryStream())
                {
                    // Only four output formats are accepted, and any other throws
                    // NotSupportedException, which the catch below logs and rethrows unchanged.
                    // EHRICSDocumentImage maps to ImageGear's DOC saving format.
                    switch (annInfo.OutputFileFormat)
                    {
                        case FileFormat.EHRICSDocumentImage:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DOC, savingOptions);
                            break;
                        case FileFormat.PDF:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, savingOptions);
                            break;
                        case FileFormat.Tiff300DpiLzw:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW, savingOptions);
                            break;
                        case FileFormat.JPG:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.JPG, savingOptions);
                            break;
                        default:
                            throw new NotSupportedException("Unknown image format specified" + annInfo.OutputFileFormat);
                    }
                    eclOut.OutputStream = new MemoryStream();
                    ms.Position = 0;
                    ms.CopyTo(eclOut.OutputStream);
                    eclOut.OutputStream.Position = 0;
                    eclOut.OutputFormat = annInfo.OutputFileFormat;
                }
            }
            catch (Exception ex)
            {
                // Unlike ConvertFormat, this catch rethrows the original exception as is instead
                // of wrapping it in a FaultException.
                Logger.Error(ex.ToString());
                throw;
            }
            return eclOut;
        }

        /// <summary>
        /// Runs the same render, burn and save flow as ApplyEHRAnnotation, but for ICS annotations.
        /// The page index passed to rendering is always 0, and the annotation is looked up by the
        /// caller's PageNumber used as a page sequence number. No signature is stamped, and the
        /// page count comes from the database rather than from the rendered document.
        /// </summary>
        public EclConversionStreamOutput ApplyICSAnnotation(EHRDocumentPageConversionInfo annInfo)
        {
            try
            {
                EclConversionStreamOutput eclOut = new EclConversionStreamOutput();

                ImGearPage imPage;
                if (annInfo.InputFileFormat == FileFormat.PDF)
                {
                    // iPageNumber is fixed at 0 here, while PageNumber carries the caller's value
                    // unchanged.
                    var _ngIGConversionDataReturn = ConvertPdfWithExternalProcess(TranslateParmsIntoDataContract(annInfo, 0));
                    imPage = ImGearFileFormats.LoadPage(_ngIGConversionDataReturn.jpg, 0);
                    _ngIGConversionDataReturn.jpg.Dispose();
                }
                else
                {
                    imPage = ConvertPdf(annInfo, 0, eclOut);
                }

                // GetImageArt returns null when no annotation row exists. A using block over null
                // is allowed in C#, and in that case the page stays unburned. When a stream is
                // returned, it is disposed here once the annotation has been loaded from it.
                using (Stream stream = GetImageArt(annInfo.EntityID, annInfo.PageNumber))
                {
                    if (stream != null)
                    {
                        ImGearARTPage imgAnnotation = ImGearART.LoadPage(stream, 0);
                        ImGearPage page = ImGearART.BurnIn(imPage, imgAnnotation, ImGearARTBurnInOptions.ALL, null);
                        imPage = page;
                    }
                }


                 var savingOptions = new ImGearSaveOptions() { ConversionMode = ImGearRasterConversionModes.STANDARD };

                string tempDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFiles");
                if (!Directory.Exists(tempDir)) Directory.CreateDirectory(tempDir);
                string tempFile = Path.Combine(tempDir, Guid.NewGuid().ToString());

                using (MemoryStream ms = new MemoryStream())
                {
                // This path throws ApplicationException for an unknown output format, whereas
                // ApplyEHRAnnotation throws NotSupportedException for the same case.
                switch (annInfo.OutputFileFormat)
                {
                    case FileFormat.EHRICSDocumentImage:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DOC, savingOptions);
                        break;
                    case FileFormat.PDF:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, savingOptions);
                        break;
                    case FileFormat.Tiff300DpiLzw:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW, savingOptions);
                        break;
                    case FileFormat.JPG:
                            ImGearFileFormats.SavePage(imPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.JPG, savingOptions);
                        break;
                    default:
                        throw new ApplicationException("Unsupported image format specified" + annInfo.OutputFileFormat.ToString());
                }
                    eclOut.OutputStream = new MemoryStream();
                    ms.Position = 0;
                    ms.CopyTo(eclOut.OutputStream);
                    eclOut.OutputStream.Position = 0;
                }

                eclOut.OutputFormat = annInfo.OutputFileFormat;

                ECLPatientDataAccess _eclDataAccess = new ECLPatientDataAccess();

                // Overwrites any count ConvertPdf set, so TotalPages is the count
                // ECLPatientDataAccess reports for the entity, not the page count of the
                // rasterized file.
                eclOut.TotalPages = _eclDataAccess.GetPageCount(annInfo.EntityID);

                return eclOut;
            }
            catch (Exception ex)
            {
                // Only the message is logged here, without the stack trace, before the original
                // exception is rethrown.
                Logger.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads the requested page of a document, rasterizing it first when the document is a PDF.
        /// </summary>
        /// <param name="convertInfo"></param>
        /// <param name="pageNum"></param>
        /// <param name="eclConversionOutput"></param>
        /// <returns></returns>
        private ImGearPage ConvertPdf(EHRDocumentPageConversionInfo convertInfo, Int32 pageNum, EclConversionStreamOutput eclConversionOutput)
        {
            // Both branches set TotalPages on the passed output object as a side effect. For PDF
            // input, the requested page is rendered to JPEG in memory and reloaded, so the caller
            // always receives a raster page rather than a PDF page object.
            ImGearPage imPage = null;

			Logger.Info($"ConvertPDF({PdfInitializeLock})");

			if (convertInfo.InputFileFormat == GalraNo.Contract.ECL.FileFormat.PDF)
            {
                try
                {
					// ImGearPDF is started and stopped around every PDF page. The shared lock
					// keeps two threads from running Initialize or Terminate at the same moment,
					// while the page work between the two calls runs outside the lock.
					lock (PdfInitializeLock)
					{ 
						ImGearPDF.Initialize(IGFilePath);
					}
					// GetPageCount with UNKNOWN lets ImageGear detect the file format from the
					// stream contents.
					eclConversionOutput.TotalPages = ImGearFileFormats.GetPageCount(convertInfo.InputFileStream, ImGearFormats.UNKNOWN);
                    ImGearPDFPage pdfPage = (ImGearPDFPage)ImGearFileFormats.LoadPage(convertInfo.InputFileStream, pageNum);
                    using (MemoryStream ms = new MemoryStream())
                    {
						var savingOptions = new ImGearSaveOptions() { ConversionMode = ImGearRasterConversionModes.STANDARD };
						// Saving to JPG is what rasterizes the PDF page. Reloading page 0 of that
						// memory stream gives an image page that no longer depends on the PDF
						// engine, which is terminated in the finally block before the caller uses
						// the page.
						ImGearFileFormats.SavePage(pdfPage, ms, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.JPG, savingOptions);
                        ms.Position = 0;
                        imPage = ImGearFileFormats.LoadPage(ms, 0);
                    }
                    // The PDF page is disposed before Terminate runs in finally; from then on only
                    // the raster copy is used.
                    pdfPage.Dispose();

                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    throw;
                }
                finally
                {
                    try
                    {
						// Terminate failures are logged and swallowed, so they never replace a
						// successful result or the exception already in flight.
						lock (PdfInitializeLock)
						{
							ImGearPDF.Terminate();
						}
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("PDF Terminate Failed! " + ex.Message);
                    }
                }
            }
            else
            {
                // Non-PDF input is read directly as an image, and only its first page is ever
                // returned, whatever pageNum is.
                eclConversionOutput.TotalPages = ImGearFileFormats.GetPageCount(convertInfo.InputFileStream, ImGearFormats.UNKNOWN);
                imPage = ImGearFileFormats.LoadPage(convertInfo.InputFileStream, 0);
            }

            return imPage;
        }

        /// <summary>
        /// Function to Convert a Document Page from the passed format (DOC/DIC/HED) to a JPEG.
        /// </summary>
        /// <param name="convertInfo"></param>
        /// <returns></returns>
        public EclConversionStreamOutput ConvertDocumentPageToImage(EHRDocumentPageConversionInfo convertInfo)
        {
            // Copies the input to a temp file, converts HED to RTF through the helper process,
            // loads the file into a ServerTextControl according to the input format, and renders
            // one page to JPEG. Every stage logs the thread id, entity id and page number so
            // concurrent requests can be told apart in the log.
            Logger.Trace($"Convert Doc Page To Image - Begin (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");

            string tempFileName;
            try
            {
                Logger.Trace($"Convert Doc Page To Image - Creating Temp File (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                // CreateTempFile copies the stream from its current position to its end into
                // TempFiles, under a new GUID name.
                tempFileName = CreateTempFile(convertInfo.InputFileStream);

                if (!File.Exists(tempFileName))
                {
                    throw new Exception($"Convert Doc Page To Image - Failed to create temp file, it's missing! (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Convert Doc Page To Image - Failed to create temp file! (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                Logger.Error(ex.ToString());
                throw;
            }

            // HED input is handed to the converter by file path. After a successful conversion the
            // code reads the same path with .RTF appended, and that path replaces tempFileName for
            // the load below.
            if (convertInfo.InputFileFormat == GalraNo.Contract.ECL.FileFormat.HED)
            {
                Logger.Trace($"Convert Doc Page To Image - Converting HED to RTF (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");

                bool retry = true;
                CreateProcessor child = new CreateProcessor();

                BasicHttpBinding binding = new BasicHttpBinding();
                EndpointAddress endpoint = new EndpointAddress(HEURL);
                // A channel factory and channel are built on every call and the channel is closed
                // after the loop. CreateChannel only builds the proxy, so a converter that is not
                // yet listening shows up as a failure of the first ConvertImage call.
                ChannelFactory<IHighEditConversion> pipeFactory = new ChannelFactory<IHighEditConversion>(binding, endpoint);
                IHighEditConversion client = null;
                try
                {
                    client = pipeFactory.CreateChannel();
                }
                catch
                {
                    if (client != null)
                    {
                        ((ICommunicationObject)client).Abort();
                    }
                }

                if (client == null)
                {
                    throw new CommunicationException("Could not create communications channel to HED conversion tool.");
                }

                // The loop has a 10-second budget measured from here. Each pass makes sure the
                // converter process is running and then tries the conversion again. For example, a
                // converter that takes three seconds to start listening fails the early calls with
                // CommunicationException and succeeds on a later pass.
                DateTime _convTimeout = System.DateTime.Now;
                _convTimeout = _convTimeout.AddMilliseconds(10000);

                bool bOK = false;
                while (retry && System.DateTime.Now < _convTimeout)
                {
                    child.StartHighEditConvertor();
                    try
                    {
                        // After each call the length of the input temp file is checked. A
                        // zero-length file repeats the pass until the deadline, leaving bOK at the
                        // value that call returned.
                        bOK = client.ConvertImage(tempFileName);
                        FileInfo finf = new FileInfo(tempFileName);
                        if (finf.Length == 0)
                        {
                            Logger.Trace(tempFileName + " zero length");
                            retry = true;
                            continue;
                        }
                        if (bOK)
                            retry = false;
                    }
                    catch (CommunicationException)
                    {
                        // Only CommunicationException is retried; any other exception from
                        // ConvertImage leaves the method immediately.
                        retry = true;
                    }
                }

                if (client != null)
                {
                    ((ICommunicationObject)client).Close();
                }

                if (!bOK)
                {
                    Logger.Error($"Convert Doc Page To Image - Converting HED to RTF failed! (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                    throw new ApplicationException($"Convert Doc Page To Image - Converting HED to RTF failed! (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                }

                Logger.Trace($"Convert Doc Page To Image - Converting HED to RTF Successful (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                try
                {
                    // The original HED temp file is deleted once the conversion succeeds. A delete
                    // failure is only logged, because the rest of the method reads the RTF, not
                    // this file.
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Unable to delete temp file. " + ex.Message);
                    Logger.Error(ex.ToString());
                }
                tempFileName += ".RTF";
            }

            EclConversionStreamOutput eclConversionOutput = new EclConversionStreamOutput();

            try
            {
                Logger.Trace($"Convert Doc Page To Image - TxText Saving Page as JPG (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");

				// For HED input this opens the RTF written by the converter; for every other
				// format it opens the copied temp file itself.
				using (FileStream m_fsTxt = new FileStream(tempFileName, FileMode.Open, FileAccess.Read))
                {
                    using (ServerTextControl tx = new ServerTextControl())
                    {
						// Only Create is serialized here. Load and GetImage run outside the lock,
						// each on the request's own ServerTextControl.
						lock (TxTextLock)
						{
							tx.Create();
						}
						switch (convertInfo.InputFileFormat)
                        {
                            case FileFormat.RTF:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.RichTextFormat);
                                break;
                            // HED content gets margins of 25 and a page of 850 by 1100 in the
                            // control's units after loading and before pages are counted. Its page
                            // breaks therefore follow these values rather than whatever the RTF
                            // specifies.
                            case FileFormat.HED:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.RichTextFormat);
                                tx.PageMargins.Top = 25;
                                tx.PageMargins.Bottom = 25;
                                tx.PageMargins.Left = 25;
                                tx.PageMargins.Right = 25;
                                tx.PageSize.Height = 1100;
                                tx.PageSize.Width = 850;
                                break;
                            case FileFormat.None:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.InternalUnicodeFormat);
                                break;
                            case FileFormat.DOC:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.MSWord);
                                break;
                            case FileFormat.PlainText:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.PlainText);
                                break;
                            // EHRICSDocumentImage and any unlisted format load nothing, so the
                            // pages counted below are those of the control's empty document.
                            case FileFormat.EHRICSDocumentImage:
                                break;
                            default:
                                break;
                        }

                        // TotalPages is the number of laid-out pages in the loaded document,
                        // computed with the margins and size set above.
                        eclConversionOutput.TotalPages = tx.GetPages().Count;
                        eclConversionOutput.OutputStream = new MemoryStream();
                        // GetPages() is indexed with PageNumber unchanged. When the page count is
                        // below PageNumber nothing is rendered, and the empty OutputStream is
                        // still returned along with TotalPages.
                        if (tx.GetPages().Count >= convertInfo.PageNumber)
                        {
                            // GetImage renders all page content into a bitmap, which is saved as
                            // JPEG into the output stream and then disposed. The stream is rewound
                            // so the caller reads it from the start.
                            using (var target = tx.GetPages()[convertInfo.PageNumber].GetImage(100, TXTextControl.Page.PageContent.All))
                            {
                                target.Save(eclConversionOutput.OutputStream, ImageFormat.Jpeg);
                                eclConversionOutput.OutputStream.Position = 0;
                            }

                        }
                    }
                    m_fsTxt.Close();
                }
                Logger.Trace($"Convert Doc Page To Image - TxText Converted page to JPG successfuly (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
            }
            catch (Exception ex)
            {
                Logger.Error($"Convert Doc Page To Image - TxText Exception while converting page to JPG (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                Logger.Error(ex.ToString());
                throw;
            }
            finally
            {
                // The finally block deletes whichever file the load used, either the copied input
                // or the HED-derived RTF, on success and failure alike. Delete errors are logged
                // without hiding the result or the exception.
                try
                {
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error($"Convert Doc Page To Image - Exception in Finalizer (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
                    Logger.Error(ex.ToString());
                }
            }

            Logger.Trace($"Convert Doc Page To Image - Conversion Successful (Thread Id: {Thread.CurrentThread.ManagedThreadId}) - Repository: EHRDocument, Id: {convertInfo.EntityID}, PageNum: {convertInfo.PageNumber}");
            return eclConversionOutput;
        }

        /// <summary>
        /// Uses the same temp-file and HED steps as ConvertDocumentPageToImage, but the text
        /// control only counts pages. The returned stream is a byte copy of the loaded file, so RTF
        /// and HED requests return RTF, while DOC, PlainText and None requests return their
        /// original bytes unchanged.
        /// </summary>
        public EclConversionStreamOutput ConvertDocumentPageToRTF(EHRDocumentPageConversionInfo convertInfo)
        {
            string tempFileName;
            try
            {
                tempFileName = CreateTempFile(convertInfo.InputFileStream);
                if (!File.Exists(tempFileName))
                {
                    Logger.Error("The temp file " + tempFileName + " is missing");
                    throw new ApplicationException("The temp file " + tempFileName + " is missing");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                throw;
            }

            if (convertInfo.InputFileFormat == GalraNo.Contract.ECL.FileFormat.HED)
            {
                bool retry = true;
                CreateProcessor child = new CreateProcessor();

                BasicHttpBinding binding = new BasicHttpBinding();
                EndpointAddress endpoint = new EndpointAddress(HEURL);
                ChannelFactory<IHighEditConversion> pipeFactory = new ChannelFactory<IHighEditConversion>(binding, endpoint);
                IHighEditConversion client = null;
                try
                {
                    client = pipeFactory.CreateChannel();
                }
                catch
                {
                    if (client != null)
                    {
                        ((ICommunicationObject)client).Abort();
                    }
                }

                if (client == null)
                {
                    throw new CommunicationException("Could not create communications channel to HED conversion tool.");
                }

                DateTime _convTimeout = System.DateTime.Now;
                _convTimeout = _convTimeout.AddMilliseconds(10000);

                bool bOK = false;
                // Same 10-second retry loop as in ConvertDocumentPageToImage, but without the
                // zero-length file check.
                while (retry && System.DateTime.Now < _convTimeout)
                {
                    child.StartHighEditConvertor();
                    try
                    {
                        bOK = client.ConvertImage(tempFileName);
                        if (bOK)
                            retry = false;
                    }
                    catch (CommunicationException)
                    {
                        retry = true;
                    }
                }

                if (client != null)
                {
                    ((ICommunicationObject)client).Close();
                }

                if (!bOK)
                {
                    Logger.Trace("Failed to convert HED file " + tempFileName + " to RTF");
                    throw new ApplicationException("Failed to convert HED to RTF");
                }
                try
                {
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Unable to delete temp file. " + ex.Message);
                    Logger.Error(ex.ToString());
                }
                tempFileName += ".RTF";
            }

            EclConversionStreamOutput eclConversionOutput = new EclConversionStreamOutput();

            try
            {
                using (FileStream m_fsTxt = new FileStream(tempFileName, FileMode.Open, FileAccess.Read))
                {
                    using (ServerTextControl tx = new ServerTextControl())
                    {
                        lock (TxTextLock)
                        {
                            tx.Create();
                        }

                        switch (convertInfo.InputFileFormat)
                        {
                            case FileFormat.RTF:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.RichTextFormat);
                                break;
                            case FileFormat.HED:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.RichTextFormat);
                                break;
                            case FileFormat.None:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.InternalUnicodeFormat);
                                break;
                            case FileFormat.DOC:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.MSWord);
                                break;
                            case FileFormat.PlainText:
                                tx.Load(m_fsTxt, TXTextControl.StreamType.PlainText);
                                break;
                            case FileFormat.EHRICSDocumentImage:
                                break;
                            default:
                                break;
                        }

                        eclConversionOutput.TotalPages = tx.GetPages().Count;
                        eclConversionOutput.OutputStream = new MemoryStream();
                        // Rewinding makes the copy start at the first byte, whatever position Load
                        // left the file stream at.
                        m_fsTxt.Position = 0;
                        m_fsTxt.CopyTo(eclConversionOutput.OutputStream);
                        eclConversionOutput.OutputStream.Position = 0;
                    }
                    m_fsTxt.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                throw;
            }
            finally
            {
                try
                {
                    if (File.Exists(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.ToString());
                }
            }
            return eclConversionOutput;
        }

        /// <summary>
        /// Copies the input to a TempFiles file and returns its path without converting anything.
        /// Nothing here deletes the file, so the caller owns it.
        /// </summary>
        public string GetTempFilePath(EHRDocumentPageConversionInfo convertInfo)
        {
            Logger.Trace("ConvertDocumentPageToImage using Aspose: Format = " + convertInfo.InputFileFormat);
            string tempFileName = CreateTempFile(convertInfo.InputFileStream);
            if (!File.Exists(tempFileName))
            {
                Logger.Error("The temp file " + tempFileName + " is missing");
                throw new ApplicationException("The temp file " + tempFileName + " is missing");
            }

            return tempFileName;
        }

        /// <summary>
        /// Passed to GetThumbnailImage as the abort delegate; it always returns false, so it never
        /// requests an abort.
        /// </summary>
        private bool ThumbnailCallback()
        {
            return false;
        }
        /// <summary>
        /// Returns a data URI string. GetThumbnailImage scales to exactly width by height, so a 400
        /// by 200 source becomes a 128 by 128 JPEG with its aspect ratio changed. The bytes must be
        /// in a format Bitmap can decode; otherwise the constructor throws and the error reaches
        /// the caller as a FaultException.
        /// </summary>
        public string GetDocumentThumbnail(byte[] image, int width = 128, int height = 128)
        {
            Image.GetThumbnailImageAbort myCallback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
            try
            {
                using (MemoryStream imageStream = new MemoryStream(image))
                {
                    using (Bitmap myBitmap = new Bitmap(imageStream))
                    {
                        Image myThumbnail = myBitmap.GetThumbnailImage(width, height, myCallback, IntPtr.Zero);
                        using (MemoryStream bs = new MemoryStream())
                        {
                            myThumbnail.Save(bs, System.Drawing.Imaging.ImageFormat.Jpeg);
                            return string.Format("data:image/jpg;base64,{0}", Convert.ToBase64String(bs.ToArray()));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error(string.Format("Failed to create image thumbnail {0}", ex.Message));
                throw new FaultException(ex.ToString());
            }
        }
        /// <summary>
        /// Reads the solution name, four numeric keys and the OEM key from Resources.
        /// Convert.ToUInt32 throws on a non-numeric key, and that error is logged and rethrown as a
        /// FaultException.
        /// </summary>
        public static void SetIGLicense()
        {
            try
            {
                ImGearLicense.SetSolutionName(Resources.SolutionName);
                ImGearLicense.SetSolutionKey(Convert.ToUInt32(Resources.Key1), Convert.ToUInt32(Resources.Key2), Convert.ToUInt32(Resources.Key3), Convert.ToUInt32(Resources.Key4));
                ImGearLicense.SetOEMLicenseKey(Resources.OEMLicenseKey);
            }
            catch (System.Exception ex)
            {
                Logger.Error(string.Format("Failed to create image thumbnail {0}", ex.Message));
                throw new FaultException(ex.ToString());
            }
        }

        /// <summary>
        /// Repeated calls are tolerated. The PDF filter check skips re-adding the filters and
        /// controllers, and an ALREADY_INITIALIZED error from ImGearPDF.Initialize is swallowed.
        /// Any other ImageGear error becomes a FaultException.
        /// </summary>
        public static void InitFormats()
        {
            // The assembly folder is handed to the PDF and JPEG 2000 filter factories below; it is
            // created only if it is absent.
            string tmpFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            try
            {
                if (!Directory.Exists(tmpFilePath))
                {
                    Directory.CreateDirectory(tmpFilePath);
                }

                ImGearCameraRawFormats.Initialize();
                ImGearCommonFormats.Initialize();
                ImGearAdvancedFormats.Initialize();
                // Each Insert at index 0 pushes the earlier entries back, so the filter list ends
                // with JPX, JP2 and PDF at its head, in that order, ahead of the formats
                // initialized above.
                if (!ImGearFileFormats.Filters.Contains(ImGearFormats.PDF))
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePDFFormat(tmpFilePath));
                    ImGearFileFormats.Filters.Insert(0, ImageGear.Formats.JPEG2K.ImGearJPEG2K.CreateJP2Format(tmpFilePath));
                    ImGearFileFormats.Filters.Insert(0, ImageGear.Formats.JPEG2K.ImGearJPEG2K.CreateJPXFormat(tmpFilePath));

                    // The airbrush controller lookup guards the registration of both custom mark
                    // types, AirbrushMark and NicMark. Each gets an edit controller, a drawing
                    // controller and a mark type, and all of them are registered only when the
                    // lookup finds nothing.
                    ImGearARTFormsMarkController airbrushCtlr = ImGearARTFormsMarkController.GetCustomController("AirbrushMark");
                    if (airbrushCtlr == null)
                    {
                        ImGearARTFormsMarkController.RegisterCustomController("AirbrushMark", new AirbrushMarkEditController() as ImGearARTFormsMarkController);
                        ImGearARTCustomDrawingController.RegisterCustomController("AirbrushMark", new AirbrushMarkController() as ImGearARTCustomDrawingController);
                        ImGearARTCustomController.RegisterCustomMark("AirbrushMark", typeof(AirbrushMark));

                        ImGearARTFormsMarkController.RegisterCustomController("NicMark", new NicMarkEditController() as ImGearARTFormsMarkController);
                        ImGearARTCustomDrawingController.RegisterCustomController("NicMark", new NicMarkController() as ImGearARTCustomDrawingController);
                        ImGearARTCustomController.RegisterCustomMark("NicMark", typeof(NicMark));
                    }
                }

                // This is the parameterless Initialize. ConvertPdf separately initializes with the
                // assembly folder and terminates around every PDF page.
                ImGearPDF.Initialize();
            }
            catch (ImGearException exp)
            {
                if (exp.ErrorCode != ImGearErrorCodes.ALREADY_INITIALIZED)
                {
                    Logger.Error(exp.ToString());
                    throw new FaultException(exp.ToString());
                }
            }
        }


        /// <summary>
        /// Writes the input stream to a temp file and turns HED into RTF. It then loads the file
        /// with format detection, freezes REF fields to static text, repairs negative page setups,
        /// and saves a PDF beside it. Intermediate files are deleted, and the returned path names
        /// the PDF, which the caller must remove.
        /// </summary>
        private ConversionOutput ConvertUsingAspose(ConversionInfo cInfo)
        {
            Logger.Trace("Convert using Aspose: Format = " + cInfo.InputFormat);
            string tempFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFiles");
            string fontsDirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFFonts");
            string tempFileName = Path.Combine(tempFolderPath, Guid.NewGuid().ToString());
            try
            {
                if (!Directory.Exists(tempFolderPath)) Directory.CreateDirectory(tempFolderPath);
                if (!Directory.Exists(fontsDirPath)) Directory.CreateDirectory(fontsDirPath);

                // CreateNew throws if a file of that name already exists, which the fresh GUID
                // name avoids in practice. The input is copied in 4096-byte chunks until Read
                // returns 0.
                using (FileStream fs = new FileStream(tempFileName, FileMode.CreateNew, FileAccess.Write))
                {
                    Int32 bufferSize = 4096;
                    byte[] buffer = new Byte[bufferSize];

                    while (true)
                    {
                        Int32 byteCount = cInfo.InputFileStream.Read(buffer, 0, bufferSize);
                        if (byteCount == 0) break;
                        fs.Write(buffer, 0, byteCount);
                    }
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                throw new FaultException(ex.ToString());
            }

            if (cInfo.InputFormat == FileFormat.HED)
            {
                //EHRHighE
                bool retry = true;
                CreateProcessor child = new CreateProcessor();
                BasicHttpBinding binding = new BasicHttpBinding();
                EndpointAddress endpoint = new EndpointAddress(HEURL);
                ChannelFactory<IHighEditConversion> pipeFactory = new ChannelFactory<IHighEditConversion>(binding, endpoint);
                IHighEditConversion client = null;

                try
                {
                    client = pipeFactory.CreateChannel();
                }
                catch
                {
                    if (client != null)
                    {
                        ((ICommunicationObject)client).Abort();
                    }
                }

                if (client == null)
                {
                    throw new CommunicationException("Could not create communications channel to HED conversion tool.");
                }

                DateTime _convTimeout = System.DateTime.Now;
                _convTimeout = _convTimeout.AddMilliseconds(10000);

                bool bOK = false;
                while (retry && System.DateTime.Now < _convTimeout)
                {
                    child.StartHighEditConvertor();
                    try
                    {
                        bOK = client.ConvertImage(tempFileName);
                        if (bOK)
                            retry = false;
                    }
                    catch (CommunicationException)
                    {
                        retry = true;
                    }
                }
                if (client != null)
                {
                    ((ICommunicationObject)client).Close();
                }

                if (!bOK)
                {
                    Logger.Trace("Failed to convert HED file " + tempFileName + " to RTF");
                    throw new ApplicationException("Failed to convert HED to RTF");
                }

                // This delete is unguarded, so a failure here propagates to ConvertFormat, which
                // wraps it in a FaultException.
                File.Delete(tempFileName);
                tempFileName += ".RTF";
            }


            // Load the license. The license can be temporary or permanent
            Aspose.Words.License license = new Aspose.Words.License();
            // The license file is loaded from the application base folder on every call.
            license.SetLicense(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aspose.Words.lic"));

            Aspose.Words.LoadOptions txtLoadOptions = new Aspose.Words.LoadOptions();
            // Auto lets Aspose.Words detect DOC, RTF or the RTF made from HED from the file
            // content, so one load path serves every input.
            txtLoadOptions.LoadFormat = Aspose.Words.LoadFormat.Auto;

            Aspose.Words.Document wordDoc = new Document(tempFileName, txtLoadOptions);
            // REF fields become plain text before layout, so the PDF shows their current results
            // as fixed text.
            FieldsHelper.ConvertFieldsToStaticText(wordDoc, Aspose.Words.Fields.FieldType.FieldRef);
            FixPageSizes(wordDoc);

            // The PDF is written next to the source, named as the source plus .PDF. The source is
            // then deleted and tempFileName switches to the PDF path.
            FileStream fsPDF = new FileStream(tempFileName + ".PDF", FileMode.Create);
            wordDoc.Save(fsPDF, Aspose.Words.SaveFormat.Pdf);
            int totalPages = wordDoc.PageCount;

            File.Delete(tempFileName);
            tempFileName += ".PDF";
            fsPDF.Dispose();

            return new ConversionOutput { OutputFormat = FileFormat.PDF, OutputFilePath = tempFileName };
        }

        /// <summary>
        /// Any section with a negative margin or page dimension gets all six values replaced, not
        /// just the bad one; values are in points. For example, a section with LeftMargin -5 ends
        /// with 18-point margins on all sides and a 612 by 792 page. Sections whose values are all
        /// non-negative are left alone.
        /// </summary>
        private void FixPageSizes(Document wordDoc)
        {
            foreach (Section wordSection in wordDoc.Sections)
            {
                if (wordSection.PageSetup.TopMargin < 0 ||
                    wordSection.PageSetup.BottomMargin < 0 ||
                    wordSection.PageSetup.LeftMargin < 0 ||
                    wordSection.PageSetup.RightMargin < 0 ||
                    wordSection.PageSetup.PageWidth < 0 ||
                    wordSection.PageSetup.PageHeight < 0)
                {
                    //Incorrect the docment has some section with min margins or page size with wrong values.
                    wordSection.PageSetup.TopMargin = 18.00;
                    wordSection.PageSetup.BottomMargin = 18.00;
                    wordSection.PageSetup.LeftMargin = 18.00;
                    wordSection.PageSetup.RightMargin = 18.00;
                    wordSection.PageSetup.PageHeight = 792.00;
                    wordSection.PageSetup.PageWidth = 612.00;
                }
            }
        }

        /// <summary>
        /// Copies the stream from its current position to a new GUID-named file under TempFiles and
        /// returns the path. Any error, including a failed directory creation, is logged and
        /// rethrown as a FaultException. The caller owns the file.
        /// </summary>
        private string CreateTempFile(Stream fileStream)
        {
            string tempFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFiles");
            string tempFileName = Path.Combine(tempFolderPath, Guid.NewGuid().ToString());
            try
            {
                if (!Directory.Exists(tempFolderPath)) Directory.CreateDirectory(tempFolderPath);

                using (FileStream fs = new FileStream(tempFileName, FileMode.CreateNew, FileAccess.Write))
                {
                    Int32 bufferSize = 4096;
                    byte[] buffer = new Byte[bufferSize];

                    while (true)
                    {
                        Int32 byteCount = fileStream.Read(buffer, 0, bufferSize);
                        if (byteCount == 0) break;
                        fs.Write(buffer, 0, byteCount);
                    }
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
				Logger.Error("CreateTempFile - failed to write temporary file '" + tempFileName + "' for conversion, error:", ex.Message);
                throw new FaultException(ex.ToString());
            }
            return tempFileName;
        }

        /// <summary>
        /// Loads the input document through ImageGear and saves it to a new TempFiles file as PDF
        /// or JPG. Any other output format throws, and the catch turns that error into a
        /// FaultException.
        /// </summary>
        private ConversionOutput ConvertUsingIG(ConversionInfo cInfo)
        {
            string tempFileName;
            try
            {
                ImGearDocument imDoc = ImGearFileFormats.LoadDocument(cInfo.InputFileStream, 0, -1);

                var savingOptions = new ImGearSaveOptions() { ConversionMode = ImGearRasterConversionModes.STANDARD };

                //Create the output file
                string tempFolderPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFiles");
                if (!Directory.Exists(tempFolderPath))
                {
                    Directory.CreateDirectory(tempFolderPath);
                }
                tempFileName = System.IO.Path.Combine(tempFolderPath, Guid.NewGuid().ToString());

                using (FileStream fs = new FileStream(tempFileName, FileMode.CreateNew, FileAccess.Write))
                {
                    switch (cInfo.OutputFormat)
                    {
                        case FileFormat.PDF:
                            ImGearFileFormats.SaveDocument(imDoc, fs, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, savingOptions);
                            break;
                        case FileFormat.JPG:
                            ImGearFileFormats.SaveDocument(imDoc, fs, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.JPG, savingOptions);
                            break;
                        default:
                            throw new ApplicationException("Output file format not supported");
                    }
                    fs.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                throw new FaultException(ex.ToString());
            }
            return new ConversionOutput { OutputFormat = cInfo.OutputFormat, OutputFilePath = tempFileName };
        }

        /// <summary>
        /// Gets the latest ICS annotation blob for the specified document and page sequence number if the annotation exists.
        /// </summary>
        /// <param name="documentID">The unique identifier of the document.</param>
        /// <param name="seqNum">The page sequence number.</param>
        /// <returns>A MemoryStream containing the blob for the annotation if it exists, otherwise null.</returns>
        /// <exception cref="System.ApplicationException">In an error condition.</exception>
        private MemoryStream GetImageArt(Guid documentID, int seqNum)
        {
            // Reads only the newest annotation row for the document and page sequence number,
            // taking the top row by create_timestamp descending. ExecuteScalar gives null when no
            // row matches, and the method then returns null. Otherwise the blob is wrapped in a
            // MemoryStream that the caller disposes. Any failure becomes an ApplicationException
            // with the original as its inner exception.
            try
            {
                    StringBuilder query = new StringBuilder();
                    query.Append(" select top(1) ia.annotation_blob from document d, page p, ics_annotation ia");
                    query.Append(" where d.document_id = '{0}'");
                    query.Append(" and d.document_id = p.document_id");
                    query.Append(" and p.sequence_nbr = {1}");
                    query.Append(" and ia.page_id = p.page_id");
                    query.Append(" and ia.document_id = d.document_id");
                query.Append(" order by ia.create_timestamp DESC");
                    // The GUID and page number are formatted straight into the SQL text, with the
                    // GUID in its standard hyphenated form inside quotes.
                    var sql = string.Format(query.ToString(), documentID, seqNum);
                    MemoryStream image = null;

						using (var db = new GalraNo.Data.DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance,
						                                                                    GalraNo.iFX.Core.Settings.MainDbDriver,
                                                                                            GalraNo.iFX.Core.Settings.MainDbConnectionString))
						{
						using (var dbCmd = db.CreateDBCommand(sql.ToString()))
						{
							var results = (byte[])dbCmd.ExecuteScalar();
							if (results == null)
								image = null;
							else
							image = new MemoryStream(results);
						}
                    }

                    return image;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error getting ICS Annotation blob from DB", ex);
            }
        }

        /// <summary>
        /// Reads the newest EHR annotation blob for an image and page from imaging_annotation and
        /// strips the optional text header. It then converts legacy marks to XML through
        /// AdjustAnnotationData and loads the result as an ART page. It returns null when no row
        /// exists, which makes ApplyEHRAnnotation save the page without annotation. pageNum is the
        /// zero-based index computed by ApplyEHRAnnotation.
        /// </summary>
        private ImGearARTPage GetEHRImageArt(Guid imageID, int pageNum)
        {
            //EHR image annotation; not ICS annotation
            ImGearARTPage imgAnnotation = null;
            StringBuilder query = new StringBuilder();
            query.Append(" select top(1) ia.annotation_blob from imaging_annotation ia");
            query.Append(" where ia.image_id = '{0}' and page_number = {1} order by create_timestamp DESC");
            var sql = string.Format(query.ToString(), imageID, pageNum);
				using (var db = new GalraNo.Data.DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance,
					GalraNo.iFX.Core.Settings.MainDbDriver,
                    GalraNo.iFX.Core.Settings.MainDbConnectionString))
				{
						using ( var dbCmd = db.CreateDBCommand(sql.ToString()))
						{
							var results = (byte[])dbCmd.ExecuteScalar();
                    if (results == null)
                    {
                        return null;
                    }

                    // A stored EHR annotation may begin with a 44-character text header:
                    // "GALRANO" followed by a GUID-shaped block. Each '0' in the mask accepts any
                    // hex digit in either case; every other character must match exactly. Only on
                    // a full match are those 44 bytes stripped. Any mismatch sets the strip length
                    // to 0 and keeps the blob whole.
                    int HeaderDeleteLength = EHRAnnotationHeaderMask.Length;
                    for (int i = 0; i < EHRAnnotationHeaderMask.Length; i++)
                    {
                        if (EHRAnnotationHeaderMask[i] == '0')
                        {
                            // Bytes are compared with char literals, so the header is expected as
                            // single-byte ASCII, e.g. "GALRANO1A2b..." but not UTF-16 text.
                            if ((results[i] >= '0' && results[i] <= '9') || (results[i] >= 'a' && results[i] <= 'f') || (results[i] >= 'A' && results[i] <= 'F'))
                            {
                                continue;
                            }

                            HeaderDeleteLength = 0;
                            break;
                        }

                        if (results[i] != EHRAnnotationHeaderMask[i])
                        {
                            HeaderDeleteLength = 0;
                            break;
                        }
                    }

                    // With the header matched, a 1044-byte blob becomes 1000 bytes. With no match,
                    // newLength equals the full length and the whole blob is copied.
                    int newLength = results.Length - HeaderDeleteLength;
                    byte[] newResults = new byte[newLength];
                    Array.Copy(results, HeaderDeleteLength, newResults, 0, newLength);

                    // The empty format string is not "XML", so AdjustAnnotationData runs the
                    // legacy mark conversion and returns XML bytes. It checks for the header
                    // again, this time on data already stripped here.
                    byte[] workingResults = AdjustAnnotationData(newResults, "");
                    imgAnnotation = ImageGearHelper.LoadAnnotationData(workingResults);
                }
            }

            return imgAnnotation;
        }
        /// <summary>
        /// Strips the header, then converts legacy-format annotation data unless format is "XML".
        /// LegacyMarkConversion extracts the airbrush, NIC and point marks, the data is loaded as
        /// an ART page, those marks are added back in image coordinates, and the page is saved as
        /// XML bytes. With format "XML" the stripped bytes are returned as they are.
        /// </summary>
        private byte[] AdjustAnnotationData(byte[] originalData, string format)
        {
            byte[] annotationData = null;
            // The header rule here matches GetEHRImageArt: 44 bytes are stripped only when
            // "GALRANO" plus a hex GUID pattern matches in full. Otherwise nothing is stripped.
            int HeaderDeleteLength = EHRAnnotationHeaderMask.Length;
            for (int i = 0; i < EHRAnnotationHeaderMask.Length; i++)
            {
                if (EHRAnnotationHeaderMask[i] == '0')
                {
                    if ((originalData[i] >= '0' && originalData[i] <= '9') || (originalData[i] >= 'a' && originalData[i] <= 'f') || (originalData[i] >= 'A' && originalData[i] <= 'F'))
                    {
                        continue;
                    }

                    HeaderDeleteLength = 0;
                    break;
                }

                if (originalData[i] != EHRAnnotationHeaderMask[i])
                {
                    HeaderDeleteLength = 0;
                    break;
                }
            }

            int newLength = originalData.Length - HeaderDeleteLength;
            annotationData = new byte[newLength];
            Array.Copy(originalData, HeaderDeleteLength, annotationData, 0, newLength);

            if (format != "XML")
            {
                LegacyMarkConversion legacyConv = new LegacyMarkConversion();
                // ConvertMarks reads annotationData and fills the three mark lists used below; the
                // same bytes are then loaded by ImGearART.
                legacyConv.ConvertMarks(annotationData);

                ImGearARTPage imgAnnotation = null;
                using (System.IO.MemoryStream annotationStream = new System.IO.MemoryStream(annotationData))
                {
                    imgAnnotation = ImGearART.LoadPage(annotationStream, 0);
                }
                foreach (GalraNo.ImagingControl.NGImageGear.AirbrushMark mark in legacyConv.AirbrushMarks)
                {
                    imgAnnotation.AddMark(mark, ImGearARTCoordinatesType.IMAGE_COORD);
                }
                foreach (GalraNo.ImagingControl.NGImageGear.NicMark mark in legacyConv.NicMarks)
                {
                    imgAnnotation.AddMark(mark, ImGearARTCoordinatesType.IMAGE_COORD, "NIC_ICON");
                }
                foreach (ImGearARTPoint mark in legacyConv.PointMarks)
                {
                    imgAnnotation.AddMark(mark, ImGearARTCoordinatesType.IMAGE_COORD);
                }

                annotationData = ImageGearHelper.SaveAnnotationData(imgAnnotation, ImageGearHelper.enumAnnotationSaveFormat.XML);
            }
            return annotationData;
        }


        /// <summary>
        /// Parses the preference as X;Y;W;H;fontSize;text. For example, "10;20;200;50;12;Signed"
        /// gives a stamp reading Signed in a rectangle at 10,20 that is 200 wide and 50 high. A
        /// null or empty string, or any field count other than six, yields null, so a signature
        /// text containing a semicolon also yields no stamp. A non-numeric number field makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        private static ImGearARTTextStamp GetEHRProviderSignature(string providerSignaturePreference)
        {
            if (string.IsNullOrEmpty(providerSignaturePreference))
            {
                return null;
            }

            string delayedPrint = providerSignaturePreference;
            int rectX;
            int rectY;
            int rectW;
            int rectH;
            string signCodeString;
            char[] splitter = { ';' };

            string[] words = delayedPrint.Split(splitter);

            if (words.Length == 6)
            {
                rectX = Convert.ToInt32(words[0]);
                rectY = Convert.ToInt32(words[1]);
                rectW = Convert.ToInt32(words[2]);
                rectH = Convert.ToInt32(words[3]);
                int fontSize = Convert.ToInt32(words[4]); //use default font size for preference
                signCodeString = words[5];
            }
            else
            {
                return null;
            }

            ImGearRectangle rect = new ImGearRectangle(rectX, rectY, rectW, rectH);
            ImGearRGBQuad clr = new ImGearRGBQuad(255, 0, 0);
            ImGearARTTextStamp textStump = new ImGearARTTextStamp(rect, signCodeString, clr);
            return textStump;
        }
        /// <summary>
        /// Retries the remote conversion for up to 30 seconds. Each pass makes sure the PDF
        /// converter process is running, calls ConvertPdf and accepts the first non-null result. On
        /// an exception, converter processes are killed so that a later pass starts a fresh one. If
        /// the deadline passes without a result, ApplicationException is thrown.
        /// </summary>
        private ngIGConversionDataReturn ConvertPdfWithExternalProcess(ngIGConversionData _ngIGConversionData)
        {
            ngIGConversionDataReturn _ngIGConversionDataReturn = null;
            bool retry = true;
            CreateProcessor child = new CreateProcessor();


            //Call syc method to get built up page
            IPDFConversion client = EstablishClient();
            // The 30-second deadline starts after EstablishClient, which throws
            // CommunicationException before any pass if no channel can be built.
            DateTime _convTimeout = System.DateTime.Now;
            _convTimeout = _convTimeout.AddMilliseconds(30000);
            bool bOK = false;
            GalraNo.Core.Logging.Logger.Trace(Thread.CurrentThread.ManagedThreadId.ToString() + " timeout for " + _ngIGConversionData.EntityID.ToString() + " " + _convTimeout.ToString());

            while (retry && System.DateTime.Now < _convTimeout)
            {
                int number = Thread.CurrentThread.ManagedThreadId;
                GalraNo.Core.Logging.Logger.Trace(number.ToString() + " DateTime.Now " + System.DateTime.Now.ToString());
                // StartPDFConvertor returns the new process id, or 999 when a converter is already
                // running or the launch threw. Only a value other than 999 replaces the stored id,
                // so the static field holds the id from the most recent launch by any thread.
                uint ele = child.StartPDFConvertor();
                //Important to save pdf convert process id
                if (ele != 999)
                {
                    PDFConverterPID = ele;
                }

                try
                {
                    // Each call is bounded by the 15-second binding timeouts set in
                    // EstablishClient. A call that starts just before the 30-second deadline can
                    // therefore run past it by up to 15 seconds.
                    _ngIGConversionDataReturn = client.ConvertPdf(_ngIGConversionData);
                    // A null reply is retried at once, with no pause between passes.
                    if (_ngIGConversionDataReturn == null)
                    {
                        GalraNo.Core.Logging.Logger.Trace("ImGearPage null retry");
                        retry = true;
                        continue;
                    }
                    else
                    {
                        bOK = true;
                        retry = false;
                    }
                }
                catch (Exception ex)
                {
                    // The stored PID is used only to look up the executable name. Every process
                    // with that name on this machine is then terminated through WMI, not just the
                    // one this service started. When no process has the stored PID, the converter
                    // has exited: nothing is left to terminate, and the next pass starts it again.
                    Process _p;
                    try
                    {
                        _p = Process.GetProcessById((int)PDFConverterPID);
                    }
                    catch (ArgumentException)
                    {
                        GalraNo.Core.Logging.Logger.Trace("client timeout " + ex.Message);
                        continue;
                    }
                    string _pname = _p.ProcessName + ".exe";
                    ManagementScope Scope;
                    // The WMI scope is the cimv2 namespace of this machine, addressed by the
                    // machine's own name.
                    Scope = new ManagementScope("\\\\" + Environment.MachineName + "\\root\\cimv2");
                    Scope.Connect();
                    ObjectQuery Query = new ObjectQuery("SELECT * FROM Win32_Process WHERE Name='" + _pname + "'");
                    ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Scope, Query);
                    ManagementObjectCollection List = Searcher.Get();

                    // Terminate is invoked on every Win32_Process instance the query returns, and
                    // the result of each call is not checked.
                    foreach (ManagementObject item in List)
                    {
                        item.InvokeMethod("Terminate", null);
                    }
                    GalraNo.Core.Logging.Logger.Trace("client timeout " + ex.Message);
                }
            }

            // The channel is closed once, after the loop, whether the conversion succeeded or the
            // deadline passed.
            if (client != null)
            {
                ((ICommunicationObject)client).Close();
            }

            if (!bOK)
            {
                GalraNo.Core.Logging.Logger.Trace(Thread.CurrentThread.ManagedThreadId.ToString() + " Failed to convert PDF file with external conversion tool");
                throw new ApplicationException("Failed to convert PDF file with external conversion tool");
            }

            return _ngIGConversionDataReturn;
        }
        /// <summary>
        /// Builds the HTTP channel to the PDF converter at PdfURL. Message, buffer, string and
        /// array limits are raised to Int32.MaxValue so a whole page image fits in one reply. The
        /// open, send and receive timeouts are 15 seconds each.
        /// </summary>
        private IPDFConversion EstablishClient()
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReceiveTimeout = new TimeSpan(0, 0, 15);
            binding.OpenTimeout = new TimeSpan(0, 0, 15);
            binding.SendTimeout = new TimeSpan(0, 0, 15);

            EndpointAddress endpoint = new EndpointAddress(PdfURL);
            ChannelFactory<IPDFConversion> pipeFactory = new ChannelFactory<IPDFConversion>(binding, endpoint);
            IPDFConversion client = null;

            try
            {
                client = pipeFactory.CreateChannel();
            }
            catch
            {
                if (client != null)
                {
                    ((ICommunicationObject)client).Abort();
                }
            }

            if (client == null)
            {
                throw new CommunicationException("Could not create communications channel to HED conversion tool for PDF conversion.");
            }
            return client;
        }
        /// <summary>
        /// Starts the two helper converters as hidden child processes through CreateProcessAsUser,
        /// using a duplicate of the current identity's token. Each start method holds its own
        /// static lock and scans running processes by name first, so at most one launch of each
        /// converter is in progress within this process. Launch errors are logged, never thrown,
        /// which leaves it to the callers' retry loops to notice the helper is absent.
        /// </summary>
        private class CreateProcessor
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool CloseHandle(IntPtr handle);

            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern bool CreateProcessAsUser(
                IntPtr hToken,
                String lpApplicationName,
                String lpCommandLine,
                ref SECURITY_ATTRIBUTES lpProcessAttributes,
                ref SECURITY_ATTRIBUTES lpThreadAttributes,
                bool bInheritHandle,
                Int32 dwCreationFlags,
                IntPtr lpEnvironment,
                String lpCurrentDirectory,
                ref STARTUPINFO lpStartupInfo,
                out PROCESS_INFORMATION lpProcessInformation);

            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern Int32 WaitForSingleObject(IntPtr handle, Int32 dwMilliseconds);

            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern bool LogonUser(string lpszUsername,
                 string lpszDomain, string lpszPassword, int dwLogonType,
                 int dwLogonProvider, out IntPtr phToken);

            [DllImport("advapi32.dll")]
            public static extern bool DuplicateTokenEx(
                [In] IntPtr ExistingTokenHandle,
                [In] uint dwDesiredAccess,
                ref SECURITY_ATTRIBUTES lpThreadAttributes,
                [In] int TokenType,
                [In] int ImpersonationLevel,
                [In, Out] ref IntPtr DuplicateTokenHandle);

            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern int DuplicateToken(IntPtr hToken,
                int impersonationLevel,
                ref IntPtr hNewToken);

            /// <summary>
            /// C# structs get sequential layout by default, so these fields must stay in this order
            /// for CreateProcessAsUser to fill them correctly.
            /// </summary>
            public struct PROCESS_INFORMATION
            {
                public IntPtr hProcess;
                public IntPtr hThread;
                public uint dwProcessId;
                public uint dwThreadId;
            }

            /// <summary>
            /// Length must hold the marshalled size of the struct; both start methods set it with
            /// Marshal.SizeOf before use.
            /// </summary>
            public struct SECURITY_ATTRIBUTES
            {
                public int Length;
                public IntPtr lpSecurityDescriptor;
                public bool bInheritHandle;
            }

            /// <summary>
            /// cb is set to the marshalled size before each launch. Only cb, lpDesktop and
            /// wShowWindow are assigned; every other field stays zero or null.
            /// </summary>
            public struct STARTUPINFO
            {
                public Int32 cb;
                public string lpReserved;
                public string lpDesktop;
                public string lpTitle;
                public uint dwX;
                public uint dwY;
                public uint dwXSize;
                public uint dwYSize;
                public uint dwXCountChars;
                public uint dwYCountChars;
                public uint dwFillAttribute;
                public uint dwFlags;
                public short wShowWindow;
                public short cbReserved2;
                public IntPtr lpReserved2;
                public IntPtr hStdInput;
                public IntPtr hStdOutput;
                public IntPtr hStdError;
            }

            /// <summary>
            /// The static lock plus the process-name check let only one GalraNoHEDConverter run at
            /// a time. Concurrent callers either see the running process or wait for the launch in
            /// progress.
            /// </summary>
            public void StartHighEditConvertor()
            {
                //Make sure only 1 instance of HED Converter
                lock (locker)
                {
                    // The scan matches the process name without .exe, so a converter already
                    // running on this machine under any account counts as running and no second
                    // one is launched.
                    foreach (Process proc in Process.GetProcesses())
                    {
                        if (proc.ProcessName == "GalraNoHEDConverter")
                            return;
                    }
                    try
                    {
                        IntPtr adminToken = new IntPtr(0);
                        IntPtr systemToken = new IntPtr(0);

                        SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
                        sa.bInheritHandle = false;
                        sa.Length = Marshal.SizeOf(sa);
                        sa.lpSecurityDescriptor = new System.IntPtr(0);

                        // The current identity's token is duplicated with the access, type and
                        // level arguments given below. A failed duplicate is only logged, and the
                        // launch is still attempted with whatever handle systemToken holds.
                        adminToken = WindowsIdentity.GetCurrent().Token;
                        Boolean ok = DuplicateTokenEx(adminToken,
                            0x10000000u,
                            ref sa, 2, 1, ref systemToken);

                        if (!ok)
                        {
                            Logger.Error("DuplicateTokenEx failed with " + Marshal.GetLastWin32Error());
                        }

                        STARTUPINFO si = new STARTUPINFO();
                        si.cb = Marshal.SizeOf(si);
                        si.lpDesktop = ""; //IMPORTANT - set to run in interactive session

                        si.wShowWindow = 0; //SW_HIDE to run in non-interactive admin session (no window and therefore can't run Process.GetProcesses)

                        StringBuilder sb = new StringBuilder();
                        int iTimeInMillsec;
                        int iPort;
                        string _sKeepAliveTime = System.Configuration.ConfigurationManager.AppSettings.Get("KeepAliveTime");
                        // KeepAliveTime is configured in seconds and passed to the converter in
                        // milliseconds, so 60 becomes 60000, and a missing or non-numeric value
                        // falls back to 120000. Because the multiplication is unchecked by
                        // default, a value above 2147483 wraps the int product.
                        if (Int32.TryParse(_sKeepAliveTime, out iTimeInMillsec))
                        {
                            _sKeepAliveTime = (iTimeInMillsec * 1000).ToString();
                        }
                        else
                        {
                            _sKeepAliveTime = "120000";
                        }
                        // The converter's port also comes from HEPort, falling back to 9009, the
                        // same port the default HEURL uses. The process therefore listens where
                        // the client connects whenever the setting is numeric or absent.
                        string _sPort = System.Configuration.ConfigurationManager.AppSettings.Get("HEPort");

                        if (!Int32.TryParse(_sPort, out iPort))
                        {
                            _sPort = "9009";
                        }

                        // The command line is "GalraNoHEDConverter.exe <keepAliveMs> <port>",
                        // resolved against the current directory "." passed below.
                        sb.Append("GalraNoHEDConverter.exe ").Append(_sKeepAliveTime).Append(" ").Append(_sPort);

                        string strTest = sb.ToString();
                        PROCESS_INFORMATION pi = new PROCESS_INFORMATION();

                        // No application name is passed, so the executable is taken from the first
                        // token of the command line, with "." as the working directory.
                        ok = CreateProcessAsUser(systemToken, null, strTest,
                            ref sa, ref sa,
                            false, 0x08000000, new IntPtr(0), ".", ref si,
                            out pi);
                        if (!ok)
                        {
                            Logger.Error("CreateProcessAsUser failed with " + Marshal.GetLastWin32Error());
                        }
                        else
                        {
                            Logger.Trace("CreateProcessAsUser success - " + strTest);
                        }

                        // Waiting up to 1000 ms on the new process handle gives the converter up
                        // to a second to start before the caller's first request. The wait ends
                        // early only if the process exits.
                        WaitForSingleObject(pi.hProcess, 1000);
                        // Both handles in PROCESS_INFORMATION and the duplicated token are closed
                        // here; closing them does not stop the child process.
                        CloseHandle(pi.hProcess);
                        CloseHandle(pi.hThread);
                        ok = CloseHandle(systemToken);
                        if (!ok)
                        {
                            Logger.Error("CloseHandle FAILED with " + Marshal.GetLastWin32Error());
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Run HED converter failure " + ex.ToString());
                    }
                }
            }

            /// <summary>
            /// Launches the PDF converter the same way StartHighEditConvertor launches the HED
            /// converter, under its own lock. It uses PDFKeepAliveTime (default 30000 ms) and
            /// PDFPort (default 9010) and appends this service's process id as a fourth argument.
            /// It returns 999 when a converter is already running or the launch throws. If
            /// CreateProcessAsUser only reports failure, dwProcessId stays 0 and 0 is returned.
            /// </summary>
            public uint StartPDFConvertor()
            {
                lock (locker3)
                {
                    foreach (Process proc in Process.GetProcesses())
                    {
                        if (proc.ProcessName == "GalraNoPdfConverter")
                            return 999;
                    }
                    try
                    {
                        IntPtr adminToken = new IntPtr(0);
                        IntPtr systemToken = new IntPtr(0);

                        SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
                        sa.bInheritHandle = false;
                        sa.Length = Marshal.SizeOf(sa);
                        sa.lpSecurityDescriptor = new System.IntPtr(0);

                        adminToken = WindowsIdentity.GetCurrent().Token;
                        Boolean ok = DuplicateTokenEx(adminToken,
                            0x10000000u,
                            ref sa, 2, 1, ref systemToken);

                        if (!ok)
                        {
                            Logger.Error("DuplicateTokenEx failed with " + Marshal.GetLastWin32Error());
                        }

                        STARTUPINFO si = new STARTUPINFO();
                        si.cb = Marshal.SizeOf(si);
                        si.lpDesktop = ""; //IMPORTANT - set to run in interactive session

                        si.wShowWindow = 0; //SW_HIDE to run in non-interactive admin session (no window and therefore can't run Process.GetProcesses)

                        StringBuilder sb = new StringBuilder();
                        int iTimeInMillsec;
                        int iPort;
                        string _sKeepAliveTime = System.Configuration.ConfigurationManager.AppSettings.Get("PDFKeepAliveTime");
                        if (Int32.TryParse(_sKeepAliveTime, out iTimeInMillsec))
                        {
                            _sKeepAliveTime = (iTimeInMillsec * 1000).ToString();
                        }
                        else
                        {
                            _sKeepAliveTime = "30000";
                        }
                        // This reads the PDFPort key, spelled differently from the PdfPort key the
                        // constructor reads; in both places a missing value leads to port 9010.
                        string _sPort = System.Configuration.ConfigurationManager.AppSettings.Get("PDFPort");

                        if (!Int32.TryParse(_sPort, out iPort))
                        {
                            _sPort = "9010";
                        }

                        // Only the PDF converter receives this service's process id as a fourth
                        // argument; the HED converter command line has two arguments.
                        sb.Append("GalraNoPdfConverter.exe ").Append(_sKeepAliveTime).Append(" ").Append(_sPort).Append(" ").Append(System.Diagnostics.Process.GetCurrentProcess().Id); 

                        string strTest = sb.ToString();
                        PROCESS_INFORMATION pi = new PROCESS_INFORMATION();

                        ok = CreateProcessAsUser(systemToken, null, strTest,
                            ref sa, ref sa,
                            false, 0x08000000, new IntPtr(0), ".", ref si,
                            out pi);
                        if (!ok)
                        {
                            Logger.Error("CreateProcessAsUser failed with " + Marshal.GetLastWin32Error());
                        }
                        else
                        {
                            Logger.Trace("CreateProcessAsUser success - " + strTest);
                        }

                        WaitForSingleObject(pi.hProcess, 1000);
                        CloseHandle(pi.hProcess);
                        CloseHandle(pi.hThread);
                        ok = CloseHandle(systemToken);
                        if (!ok)
                        {
                            Logger.Error("CloseHandle FAILED with " + Marshal.GetLastWin32Error());
                        }
                        return pi.dwProcessId;

                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Run PDF converter failure " + ex.ToString());
                    }
                    return 999;
                }

            }
        }
    }
}
