using System;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.Office;

namespace Leadtools.ImageProcessing.OfficeFormats.PowerPoint
{
   /// <summary>
   /// Implementation of the IGXDocumentService interface for Microsoft Office
   /// files.
   /// </summary>
   internal class PowerPointFormatFilter : XU
   {
      #region Public Constructors

      public PowerPointFormatFilter()
         : base()
      {
         this.InitializeService();
      }

      #endregion

      #region Public Method Overrides

      #region CreateOptions

      /// <summary>
      /// Creates document loading options.
      /// </summary>
      /// 
      /// <returns>
      /// An instance of <see cref="TU"/> that can be used to load an entire document.
      /// </returns>
      /// 
      /// <seealso cref="TU"/>
      public override TU IO()
      {
         return new HRC();
      }

      #endregion // CreateOptions

      #region CanLoadFile

      /// <summary>
      /// Returns true when given an Office file that this
      /// service can load for viewing or editing.
      /// </summary>
      /// 
      /// <param name="filePackage">
      /// An FH that represents an Office file.
      /// </param>
      /// 
      /// <returns>
      /// True if this service can load the file for viewing or editing.
      /// </returns>
      public override bool CO(FH filePackage)
      {
         // A null package is reported as not loadable rather than raising an exception.
         if (filePackage == null)
         {
            return false;
         }

         return PowerPointCore.IsValid(filePackage.OB);
      }

      #endregion // CanLoadFile

      #region GetDocumentPageCount

      /// <summary>
      /// Retrieves the number of logical pages associated with the document
      /// stored in the specified <see cref="FH"/>.
      /// </summary>
      /// 
      /// <param name="storage">
      /// An FH that represents an Office file.
      /// </param>
      /// 
      /// <param name="loadOptions">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <returns>
      /// An integer containing the number of pages in the Office file, or -1
      /// when <paramref name="storage"/> is null.
      /// </returns>
      /// 
      /// <seealso cref="FH"/>
      /// <seealso cref="TU"/>
      /// <seealso cref="CO"/>
      public override int PN(FH storage, TU loadOptions)
      {
         // -1 signals a null package. Any other value comes from PowerPointCore.NumberOfPages.
         if (storage == null)
         {
            return -1;
         }

         return PowerPointCore.NumberOfPages(storage.OB);
      }

      #endregion // GetDocumentPageCount

      #region LoadRasterPage

      /// <summary>
      /// This method is not supported by Office file formats and therefore always returns <b>null</b>.
      /// </summary>
      /// 
      /// <param name="filePackage">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="zeroBasedPageNumber">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="loadFlags">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="loadOptions">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <returns>
      /// Always returns <b>null</b>.
      /// </returns> 
      public override ImGearRasterPage EO(FH filePackage, int zeroBasedPageNumber, IW loadFlags, TU loadOptions)
      {
         return null;
      }

      #endregion // LoadRasterPage

      #region LoadPage

      /// <summary>
      /// Loads a page of the Microsoft Office document stored in the given <see cref="FH"/>.
      /// </summary>
      /// 
      /// <remarks>
      /// <b>Note</b>: The <paramref name="filePackage"/> parameter must
      /// be opened in the same thread as this method call.
      /// </remarks>
      /// 
      /// <param name="filePackage">
      /// The <see cref="FH"/> (a.k.a. the file) from which to load the page.
      /// </param>
      /// 
      /// <param name="zeroBasedPageNumber">
      /// The zero based page number inside you want to load.
      /// </param>
      /// 
      /// <param name="loadFlags">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="loadOptions">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <returns>
      /// A new <see cref="ImGearPage"/> containing the data in the given FH, or <b>null</b>
      /// when the page does not exist.
      /// </returns>
      /// 
      /// <seealso cref="TU"/>
      /// 
      /// <exception cref="ImGearException">
      /// <b>ImGearErrorCodes.DocumentHandlerFileMissing</b> - The file parts needed to load the
      /// document were not found.
      /// </exception>
      public override ImGearPage DO(FH filePackage, int zeroBasedPageNumber, IW loadFlags, TU loadOptions)
      {
         if (filePackage == null)
         {
            return null;
         }

         // Not disposed when a page is returned, because the slide's shapes stay bound to the
         // document and its pictures are decoded from the package's streams when drawn.
         PowerPointCore doc = new PowerPointCore();

         // A package that cannot be opened throws an exception. A page index with no slide
         // returns null.
         if (!doc.Load(filePackage.OB, false))
         {
            doc.Dispose();
            ImGearException.ThrowError(ImGearErrorCodes.DocumentHandlerFileMissing, WLD.B(367));
         }

         // Requests exactly one slide, starting at the given index.
         OIE[] slides = doc.RenderPages(zeroBasedPageNumber, 1);

         if (slides == null || slides.Length < 1)
         { doc.Dispose(); return null; }

         return new ImGearPowerPointPage(null, new OBE(slides[0]), 0);
      }

      #endregion // LoadPage

      #region SavePage

      /// <summary>
      /// Save the loaded page to the file.
      /// </summary>
      /// 
      /// <remarks>
      /// Since support for saving office files is currently unimplemented, this function always throws an
      /// exception.
      /// </remarks>
      /// 
      /// <param name="page">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="filePackage">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="zeroBasedPageNumber">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="compression">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="savingMode">
      /// This parameter is not used.
      /// </param>
      /// <param name="saveOptions">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="saveFlags">
      /// This parameter is not used.
      /// </param>
      public override void GO(ImGearPage page, FH filePackage,
          int zeroBasedPageNumber, ImGearCompressions compression,
          ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU saveFlags)
      {
         ImGearException.ThrowError(ImGearErrorCodes.CAN_NOT_SAVE, WLD.B(7803));
      }

      #endregion // SavePage

      #region LoadDocument

      /// <summary>
      /// Loads the Microsoft Office document stored in the given <see cref="FH"/>.
      /// </summary>
      /// 
      /// <param name="filePackage">
      /// The <see cref="FH"/> from which to load the document.
      /// </param>
      /// 
      /// <param name="zeroBasedFirstPageNumber">
      /// The zero based start page number you want to start loading.
      /// </param>
      /// 
      /// <param name="pageCount">
      /// How many pages to load.
      /// </param>
      /// 
      /// <param name="loadFlags">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="loadOptions">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <returns>
      /// A new <see cref="ImGearDocument"/>.
      /// </returns>
      /// 
      /// <seealso cref="FH"/>
      /// <seealso cref="ImGearDocument"/>
      /// 
      /// <exception cref="ImGearException">
      /// ImGearErrorCodes.DocumentHandlerFileMissing - The file parts needed to load the document were not found.
      /// </exception>
      public override ImGearDocument FO(FH filePackage, int zeroBasedFirstPageNumber,
                                        int pageCount, IW loadFlags, TU loadOptions)
      {
         if (filePackage == null)
         {
            return null;
         }

         // Not disposed here, because the document is handed on to the returned
         // ImGearPowerPointDocument.
         PowerPointCore doc = new PowerPointCore();

         if (!doc.Load(filePackage.OB, false))
         {
            ImGearException.ThrowError(ImGearErrorCodes.DocumentHandlerFileMissing, WLD.B(367));
         }

         // A negative start index is clamped to the first slide.
         if (zeroBasedFirstPageNumber < 0)
         {
            zeroBasedFirstPageNumber = 0;
         }

         // A negative count means all remaining slides. For example, with PageCount = 10 and start 3 the
         // count is 7; with start 12 it is 0.
         if (pageCount < 0)
         {
            pageCount = Math.Max(0, doc.PageCount - zeroBasedFirstPageNumber); //[-V3073]
         }

         return new ImGearPowerPointDocument(doc, zeroBasedFirstPageNumber, pageCount);
      }

      #endregion // LoadDocument

      #region SaveDocument

      /// <summary>
      /// Saves an <see cref="ImGearDocument"/> into a Microsoft Office document at the
      /// given <see cref="FH"/>.
      /// </summary>
      /// 
      /// <remarks>
      /// Since support for saving office files is currently unimplemented, this function always throws an
      /// exception.
      /// </remarks>
      /// 
      /// <param name="document">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="filePackage">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="zeroBasedPageNumber">
      /// This parameter is not used.
      /// </param>        
      /// 
      /// <param name="compression">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="savingMode">
      /// This parameter is not used.
      /// </param>
      /// <param name="saveOptions">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="saveFlags">
      /// This parameter is not used.
      /// </param>
      public override void HO(ImGearDocument document, FH filePackage,
          int zeroBasedPageNumber, ImGearCompressions compression,
          ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU saveFlags)
      {
         ImGearException.ThrowError(ImGearErrorCodes.CAN_NOT_SAVE, WLD.B(7943));
      }
      #endregion // SaveDocument

      #region CanSavePage

      /// <summary>
      /// This service does not support saving office files.
      /// </summary>
      /// 
      /// <param name="page">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="compression">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <param name="saveOptions">
      /// This parameter is not used.
      /// </param>
      /// 
      /// <returns>
      /// Always returns <b>false</b>.
      /// </returns> 
      public override bool VN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
      {
         return false;
      }

      #endregion
      #endregion // Public Methods Overrides

      #region Private functions

      /// <summary>
      /// Sets the format identifier and the descriptive strings this service reports.
      /// </summary>
      private void InitializeService()
      {
         this.A = ImGearFormats.OfficeOpenXmlPowerPoint;
         this.B = WLD.B(8091);
         this.C = WLD.B(8100);
         this.D = WLD.B(8173);
         this.F = WLD.B(8186);
      }
      #endregion // Private functions
      #region Private Class OfficeFileLoaderFlags

      /// <summary>
      /// Load options with no settings of their own. The service ignores load options.
      /// </summary>
      private class HRC : TU
      {
         public HRC()
            : base()
         {
         }
      }
      #endregion OfficeFileLoaderFlags
   } // class PowerPointFormatFilter
}
