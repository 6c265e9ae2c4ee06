using System;
using System.IO;
using A;
using ImageGear.Core;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// A PDF document: its document in the engine (FB) and its pages, of which the window from
    /// HB on, GB pages long, was asked for when it was loaded.
    /// </summary>
    public sealed class ImGearPDFDocument : ImGearDocument
    {
        /// <summary>The handler asked to authorize opening a protected document (with the data T), or null.</summary>
        internal static Func<ImGearPDFDocument, object, bool> S;

        internal static object T;

        internal GPD FB;

        /// <summary>The first page loaded (HB) and how many (GB).</summary>
        internal int HB;

        internal int GB;

        private readonly IW fileHandling;

        /// <summary>A new empty document.</summary>
        public ImGearPDFDocument()
            : this(GPD.YD(), IW.ONE_FILE)
        {
        }

        internal ImGearPDFDocument(GPD document, IW fileHandling)
            : base(new ImGearPDFDocumentPageArray())
        {
            FB = document;
            this.fileHandling = fileHandling;
            Metadata.Format = ImGearMetadataFormats.PDF;
        }

        internal GPD m_doc
        {
            get { return FB; }
        }

        internal GPD pdfObject
        {
            get { return FB; }
        }

        internal IntPtr _handle
        {
            get { return FB.C; }
        }

        /// <summary>The document as the content source page content elements are made in.</summary>
        internal ImGearPDFCSource hCSouce
        {
            get { return new ImGearPDFCSource(FB.C); }
        }

        /// <summary>Drops the pages wrapped so far, which the engine may have changed.</summary>
        internal void releaseHandle()
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                ImGearPDFPage page = Pages[i] as ImGearPDFPage;
                if (page != null)
                {
                    page.Dispose();
                    Pages[i] = null;
                }
            }
        }

        /// <summary>A new page with that media box after page pageIndex (-1: first).</summary>
        public ImGearPDFPage CreateNewPage(int pageIndex, ImGearPDFFixedRect mediaBox)
        {
            ImGearPDFPage page = new ImGearPDFPage(QPD.YD(FB, pageIndex, mediaBox), ImGearMetadataFormats.PDF);
            Pages.Insert(Math.Max(0, Math.Min(pageIndex + 1, Pages.Count)), page);
            return page;
        }

        /// <summary>The document's catalog.</summary>
        public ImGearPDFBasDict GetRoot()
        {
            return FB.GU();
        }

        /// <summary>Takes metadata as the document's.</summary>
        internal void LB(ImGearMetadataHead metadata)
        {
            Metadata = metadata;
        }

        /// <summary>Writes the whole document into stream as PDF.</summary>
        public void Save(Stream stream, ImGearSavingFormats format, int pageIndex, int firstPage, int pageCount, ImGearSavingModes savingMode)
        {
            if (format != ImGearSavingFormats.PDF)
            {
                ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED);
            }
            FB.XU(ImGearPDFSaveFlags.FULL, 0, 0, FH.ZB(stream));
        }

        public override void Dispose()
        {
            releaseHandle();
            // A document wrapped with file handling 2 only lends the engine's document to the
            // authorization handler, which keeps it.
            if (fileHandling != (IW)2)
            {
                FB.Dispose();
            }
            base.Dispose();
        }
    }
}
