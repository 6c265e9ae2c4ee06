using System;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.IO.Packaging;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.WPF.BitmapSourceConversion;
using A;

namespace ImageGear.WPF.XPS
{
    /// <summary>
    /// Represents all pages of an XPS document
    /// </summary>
    public class ImGearXPSDocument : ImGearDocument, ICloneable
    {
        private XpsDocument m_doc;

        /// <summary>
        /// Initializes a new instance of the ImGearXPSDocument class.
        /// </summary>
        public ImGearXPSDocument() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ImGearXPSDocument class. Loads all pages of an XPS document.
        /// </summary>
        /// <param name="stmIn">A stream that contains the data to load a document from.</param>
        internal ImGearXPSDocument(Stream stmIn)
            : base()
        {
            commonConstructor(stmIn, 0, -1);
        }

        /// <summary>
        /// Initializes a new instance of the ImGearXPSDocument class. Loads a specified page range of an XPS document.
        /// </summary>
        /// <param name="stmIn">A stream that contains the data to load a document from.</param>
        /// <param name="startPage">The index of the document page to start loading the document from. The index of the first document page is 0.</param>
        /// <param name="count">The number of pages to load starting from the start page. -1 (minus one) to load to
        /// the last document page.</param>
        internal ImGearXPSDocument(Stream stmIn, int startPage, int count)
            : base()
        {
            commonConstructor(stmIn, startPage, count);
        }

        /// <summary>
        /// Opens an XPS document over a stream, returning null for a null stream. A FileStream is
        /// reopened by its file name for reading, not read through the stream itself.
        /// </summary>
        private static XpsDocument xpsDocumnetFromStream(Stream stm)
        {
            if (stm == null)
                return null;

            XpsDocument xpsDoc = null;
            
            if (stm is FileStream)
            {
                FileStream file = (FileStream)stm;
                xpsDoc = new XpsDocument(file.Name, FileAccess.Read);
            }
            else
            {
                // Other streams are wrapped in a package and registered in PackageStore under a
                // URI made unique with a new GUID, so the XpsDocument can resolve it. Every
                // document made here must later go through closeXpsDocument, or the package stays
                // registered.
                Package pkgXps = Package.Open(stm);
                string strUri = VHF.B(6033) + Guid.NewGuid();
                Uri uri = new Uri(strUri);
                PackageStore.AddPackage(uri, pkgXps);
                xpsDoc = new XpsDocument(pkgXps, CompressionOption.Maximum, strUri);
                // WPF 3.0 workaround
                FixedDocumentSequence fds = xpsDoc.GetFixedDocumentSequence();
            }
            return xpsDoc;
        }

        /// <summary>
        /// Returns the page count of the first fixed document sequence, or 0 when the stream is
        /// null.
        /// </summary>
        internal static int countPagesInStream(Stream stm)
        {
            using (XpsDocument xpsDoc = xpsDocumnetFromStream(stm))
            {
                if (xpsDoc != null)
                {
                    FixedDocumentSequence fds = xpsDoc.GetFixedDocumentSequence();
                    // The sequence is fetched and the count is read before the package is removed
                    // from PackageStore.
                    int pageCount = fds.DocumentPaginator.PageCount;
                    closeXpsDocument(xpsDoc);
                    return pageCount;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Removes the package from PackageStore only when the document URI holds the marker used
        /// by stream-opened documents. Documents opened by file name are left alone, so this never
        /// unregisters a package it did not register.
        /// </summary>
        internal static void closeXpsDocument(XpsDocument doc)
        {
            //close XpsDocument correctly using PackageStore
            if (doc.Uri != null)
                if (doc.Uri.AbsoluteUri.Contains(VHF.B(6064)))
                {
                    PackageStore.RemovePackage(doc.Uri);
                }
        }

        /// <summary>
        /// Returns the embedded thumbnail of the page whose PageNumber equals pageNumber, looking
        /// only in the first fixed document. Returns null when no such page exists or that page has
        /// no thumbnail.
        /// </summary>
        internal static ImGearRasterPage getThumbnailFromStream(Stream stm, int pageNumber)
        {
            ImGearRasterPage page = null;
            XpsDocument xpsDoc = xpsDocumnetFromStream(stm);
            if (xpsDoc != null)
            {
                IXpsFixedDocumentSequenceReader sequence = xpsDoc.FixedDocumentSequenceReader;
                ICollection<IXpsFixedDocumentReader> documents = sequence.FixedDocuments;
                
                try
                {
                    IEnumerator<IXpsFixedDocumentReader> docRdr = documents.GetEnumerator();
                    
                    // The result of MoveNext is not checked, so a sequence with no fixed documents
                    // fails on Current.
                    bool flag = docRdr.MoveNext();
                    ICollection<IXpsFixedPageReader> pages = docRdr.Current.FixedPages;

                    foreach(IXpsFixedPageReader pge in pages)
                    {
                        if (pge.PageNumber == pageNumber)
                        {
                            XpsThumbnail thumb = pge.Thumbnail;
                            if (thumb != null)
                            {
                                // The thumbnail part is read through a second package opened on the
                                // same stream, separate from the one held by xpsDoc.
                                using (Package pkgXps = Package.Open(stm))
                                {
                                    PackagePart pkp = pkgXps.GetPart(thumb.Uri);
                                    using (Stream stm2 = pkp.GetStream(FileMode.Open, FileAccess.Read))
                                    {
                                        page = (ImGearRasterPage)(ImGearFileFormats.LoadPage(stm2, 0));
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    closeXpsDocument(xpsDoc);
                    xpsDoc.Close();
                }
            }
            return page;
        }

        /// <summary>
        /// Fills m_Pages from startPage onward and stops at the first index getPageFromFDS cannot
        /// supply. So a count past the end just loads to the last page, and a null stream leaves
        /// the document empty.
        /// </summary>
        private void commonConstructor(Stream stmIn, int startPage, int count)
        {
            m_doc = xpsDocumnetFromStream(stmIn); 
            if (m_doc == null)
            {
                this.m_Pages.Clear();
                return;
            }

            //setting default PropertyBag with this document properties
            Metadata = new ImGearMetadataHead(ImGearMetadataFormats.XPS);
            // The document properties are copied into the document metadata and, below, into each
            // page's own metadata.
            getPropertiesFromXPSDocument(m_doc, this.Metadata);

            int endIndex = count;
            // -1 means no upper limit. The loop compares the offset from startPage, so the bound
            // does not overflow.
            if (endIndex == -1)
                endIndex = int.MaxValue;

            m_Pages.Clear();

            FixedDocumentSequence fds = m_doc.GetFixedDocumentSequence();

            // loading all pages of a document
            for (int i = startPage; i - startPage < endIndex; ++i)
            {
                ImGearXPSPage page = (ImGearXPSPage)ImGearXPSPage.FromDocument(fds, i);
                if (page == null)
                    return;

                getPropertiesFromXPSDocument(m_doc, page.Metadata);

                m_Pages.Add(page);
            }
        }

        /// <summary>
        /// Replaces head.Child with a new XPS tree built from the package core properties; anything
        /// head held before is lost.
        /// </summary>
        internal ImGearMetadataHead getPropertiesFromXPSDocument(XpsDocument doc, ImGearMetadataHead head)
        {
            // root tag
            ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.XPS, 63);
            head.Format = ImGearMetadataFormats.XPS;

            metadataTagsTable().getFromPackageProperties(doc.CoreDocumentProperties, tree);
            
            head.Child = tree;
            return head;
        }

        internal void setPropertiesToXPSDocument(ImGearMetadataHead root, XpsDocument doc)
        {
            metadataTagsTable().setToPackageProperties((ImGearMetadataTree)root.Child, doc.CoreDocumentProperties);
        }

        /// <summary>
        /// Builds a fresh tag table on each call, filled from the shared tag list QGF.H.
        /// </summary>
        private static ImGearPackagePropertiesTagTable metadataTagsTable()
        {
            ImGearPackagePropertiesTagTable table = new ImGearPackagePropertiesTagTable();
            table.A.AddRange(QGF.H);
            return table;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Cloning is not supported for this document.
        /// </summary>
        /// <returns>Always null.</returns>
        public ImGearDocument Clone()
        {
           // Always returns null; callers of Clone must handle a null document.
           ImGearXPSDocument doc = null;
            return doc;
        }

        /// <summary>
        /// Disposes resources taken by this document.
        /// </summary>
        public override void Dispose()
        {
            // base.Dispose runs in finally so the base class is disposed even if closing the
            // package throws.
            try
            {
                if (!this.Disposed)
                {
                    {
                        if (m_doc != null)
                        {
                            //close XpsDocument correctly using PackageStore
                            closeXpsDocument(m_doc);
                            m_doc.Close();
                            m_doc = null;
                        }
                    }
                }
            }
            finally
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// PageFrom and PageTo are 1-based and are turned into 0-based indexes here. For 10 pages,
        /// a range of 3..0 gives pageFrom 2 and pageTo 9, since pageTo -1 falls back to the last
        /// page. An inverted range such as 8..3 prints only page 3 (index 2).
        /// </summary>
        public void Print(ImGearXPSPrintOptions printOptions)
        {
            int pageFrom = printOptions.PageRange.PageFrom - 1;
            int pageTo = printOptions.PageRange.PageTo - 1;
            if (pageTo < 0 || pageTo >= m_Pages.Count)
                pageTo = m_Pages.Count - 1;

            if (pageFrom > pageTo)
                pageFrom = pageTo;

            if (pageFrom < 0)
                pageFrom = 0;

            try
            {
                XpsDocumentWriter xpsWriter = PrintQueue.CreateXpsDocumentWriter(printOptions.PrintQueue);

                int copyCount = 1;
                // Without a CopyCount in the print ticket, one copy is printed.
                if (printOptions.PrintTicket.CopyCount != null)
                    copyCount = (int)printOptions.PrintTicket.CopyCount; // number of copies

                writeDocument(xpsWriter, pageFrom, pageTo, copyCount, (printOptions.PrintTicket.Collation == Collation.Collated) ? true : false);
            }
            catch (PrintingCanceledException)
            {
            }
        }

        /// <summary>
        /// Gets a document page collection.
        /// </summary>
        private List<ImGearPage> m_Pages
        {
            get
            {
                return this.Pages;
            }
        }

        /// <summary>
        /// Used internally.
        /// </summary>
        internal static ImGearXPSDocument getBlankDocument()
        {
            return new ImGearXPSDocument();
        }

        /// <summary>
        /// bPageCollate is accepted but not passed on. Copies are always written page by page, as
        /// in 1,1,2,2.
        /// </summary>
        internal void writeDocument(XpsDocumentWriter xpsWriter, int pageFrom, int pageTo, int copyCount, bool bPageCollate)
        {
            writeDocumentImpl(xpsWriter, pageFrom, pageTo, copyCount);
        }

        /// <summary>
        /// Writes pages pageFrom..pageTo inclusive, each copyCount times, as one batch. Both
        /// indexes must already lie within m_Pages.
        /// </summary>
        internal void writeDocumentImpl(XpsDocumentWriter writer, int pageFrom, int pageTo, int copyCount)
        {
            SerializerWriterCollator writerCollator = writer.CreateVisualsCollator();
            writerCollator.BeginBatchWrite();

            for (int i = pageFrom; i <= pageTo; ++i)
            {
                ImGearXPSPage pg = (ImGearXPSPage)this.m_Pages[i];

                for (int j = 0; j < copyCount; ++j)
                {
                    ContainerVisual pageSink = new ContainerVisual();

                    // The page's FixedPage is sized to the page size before it is written.
                    FixedPage fp = (FixedPage)(pg.documentPage.Visual);
                    fp.Width = pg.documentPage.Size.Width;
                    fp.Height = pg.documentPage.Size.Height;
                    pageSink.Children.Add(fp);

                    try
                    {
                        writerCollator.Write(pageSink);
                    }
                    finally
                    {
                        // The FixedPage is removed from its container after each write. A visual
                        // can have only one parent, so the next copy could not add it again
                        // otherwise.
                        pageSink.Children.Clear();
                    }
                }
            }
            writerCollator.EndBatchWrite();
        }

        /// <summary>
        /// Writes every page to options.FileName and overwrites any existing file. When the
        /// document has no metadata of its own, it uses the first page's metadata for the core
        /// properties.
        /// </summary>
        internal void saveDocument(Stream stream)
        {
            //package pointing to desired file. Must use FileMode.Create or else Open will always fail
            Package pkgXps = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            XpsDocument doc = null;

            try
            {
                //Create new XpsDocument by using the overload with the pre-loaded 
                //Package and *no* pre-created uri
                doc = new XpsDocument(pkgXps);

                XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);

                writeDocument(writer, 0, this.m_Pages.Count - 1, 1, false);

                ImGearMetadataHead head = this.Metadata;
                if (head == null || head.Child == null)
                {
                    if (m_Pages.Count != 0 && (m_Pages[0].Metadata != null && m_Pages[0].Metadata.Child != null))
                        head = m_Pages[0].Metadata;
                }

                if (head != null && head.Child != null)
                    setPropertiesToXPSDocument(head, doc);
            }
            finally
            {
                if (doc != null)
                    doc.Close();
                pkgXps.Close();
            }
        }

        /// <summary>
        /// Inserts a page into this document at the specified position.
        /// </summary>
        /// <param name="index">The index of the insertion location.</param>
        /// <param name="page">A page to insert.</param>
        /// <param name="width">A width value used to create a new fixed document page, if page is ImGearPage.</param>
        /// <param name="height">A height value used to create a new fixed document page, if page is ImGearPage.</param>
        /// <returns>An index of the inserted page. -1 if inserting failed.</returns>
        public int InsertPage(int index, ImGearPage page, int width, int height)
        {
            //when not xps page, but want to create one from vector page
            //we should use the width/height of current doc and not the transmitted one

            if (this.Pages.Count > 0)
            {
                // When the document already has pages, the first page's DIB size replaces the
                // width and height passed in.
                if (this.Pages[0] != null)
                {
                    width = this.Pages[0].DIB.Width;
                    height = this.Pages[0].DIB.Height;
                }
            }
            ImGearXPSPage xpsPage;
            if (page is ImGearXPSPage)
                xpsPage = (ImGearXPSPage)page;
            else
            {
                BitmapSource bs = null;
                if (page != null)
                {

                    ImGearRasterPage rasterPage = null;
                    //produce ImGearRasterPage from ImGearVectorPage
                    if (page is ImGearRasterPage)
                        rasterPage = (ImGearRasterPage)page;
                    else
                        rasterPage = ((ImGearVectorPage)page).Rasterize();
                    
                    {
                        ImGearBitmapSourceConverter bmpConv = new ImGearBitmapSourceConverter();
                        bs = bmpConv.BitmapSourceFromImGearPage(rasterPage);
                    }
                }

                // A null page produces an empty FixedPage of the given size.
                FixedPage fp = makeFPFromBmp(bs, width, height);
                xpsPage = new ImGearXPSPage(fp, new Size(fp.Width, fp.Height));
            }

            if (xpsPage != null)
            {
                // A page that already belongs to a document is cloned, so one page object is never
                // shared by two documents.
                if (xpsPage.Document != null)
                {
                    xpsPage = (ImGearXPSPage)xpsPage.Clone();
                }

                int insIndex = index;
                if (index >= this.Pages.Count || this.Pages.Count <= 0 || index < 0)
                    {
                    this.Pages.Add(xpsPage);
                    insIndex = this.Pages.Count - 1;
                }
                else
                    this.Pages.Insert(insIndex, xpsPage);

                return insIndex;
            }
            return -1;
        }

        /// <summary>
        /// Builds a FixedPage of width by height points, filled with the bitmap scaled uniformly to
        /// fit. A null bitmap gives an empty page.
        /// </summary>
        internal static FixedPage makeFPFromBmp(BitmapSource bmpSrc, int width, int height)
        {
            Size size = new Size();
            size.Width = width;
            size.Height = height;

            FixedPage fix = new FixedPage();
            Rectangle rect = null;

            if (bmpSrc != null)
            {
                ImageBrush ibr = new ImageBrush(bmpSrc);

                fix.Background = ibr;

                //prepare rectangle for drawing on XpsPage (not background, because of totally black )
                rect = new Rectangle();

                ibr.ViewboxUnits = BrushMappingMode.Absolute;
                ibr.ViewportUnits = BrushMappingMode.Absolute;
                ibr.Stretch = Stretch.Uniform; //units are in dpi of image; in logical units still 72dpi
                // The viewbox is in pixels and the viewport in page units. A 1000x500 px bitmap on
                // a 612x792 page is drawn 612x306 at the top.
                ibr.Viewbox = new Rect(0, 0, bmpSrc.PixelWidth, bmpSrc.PixelHeight);
                ibr.Viewport = new Rect(0, 0, size.Width, size.Height); // in points

                rect.Fill = ibr;
            }

            fix.Width = size.Width;
            fix.Height = size.Height;
            if (rect != null)
            {
                fix.Children.Add(rect);
                // The rectangle is measured and arranged on its own. The page's measure pass does
                // not size it.
                rect.Measure(new Size(bmpSrc.PixelWidth, bmpSrc.PixelHeight)); //can't measure rect with fix meseaure
                rect.Arrange(new Rect(0, 0, bmpSrc.Width, bmpSrc.Height));
            }

            fix.Measure(size);
            fix.Arrange(new Rect(size));
            fix.UpdateLayout();
            if (rect != null)
                rect.UpdateLayout();

            return fix;
        }
    }
}
