using System;
using System.IO;
using A;
using ImageGear.Core;

namespace ImageGear.Formats
{
    /// <summary>
    /// The format registry: it finds the filter that reads a stream and hands pages to the filter
    /// that writes the chosen format.
    /// </summary>
    public sealed class ImGearFileFormats
    {
        private static readonly ImGearFileFilters filters = new ImGearFileFilters();
        private static readonly ImGearFileFilters registered = new ImGearFileFilters();

        private ImGearFileFormats()
        {
        }

        /// <summary>The filters asked when a stream is loaded or a page saved.</summary>
        public static ImGearFileFilters Filters
        {
            get { return filters; }
        }

        /// <summary>The filters as the format modules registered them.</summary>
        public static ImGearFileFilters M
        {
            get { return registered; }
        }

        /// <summary>The filter that reads the stream, or null when none does.</summary>
        public static IImGearFormat Detect(Stream stream)
        {
            FH io = new StreamAdapter(stream, XY.A, false);
            return Find(io);
        }

        public static int GetPageCount(Stream stream, ImGearLoadOptions loadOptions)
        {
            FH io = new StreamAdapter(stream, XY.A, false);
            KY filter = Find(io, loadOptions);
            return filter.TN(io, filter.MO());
        }

        /// <summary>The page count read by the filter of format; UNKNOWN detects the filter.</summary>
        public static int GetPageCount(Stream stream, ImGearFormats format)
        {
            return GetPageCount(stream, new ImGearLoadOptions { Format = format });
        }

        public static ImGearPage LoadPage(Stream stream, int pageIndex)
        {
            return LoadPage(stream, pageIndex, null);
        }

        public static ImGearPage LoadPage(Stream stream, int pageIndex, ImGearLoadOptions loadOptions)
        {
            FH io = new StreamAdapter(stream, XY.A, false);
            KY filter = Find(io, loadOptions);
            return Load(filter, io, pageIndex, loadOptions);
        }

        /// <summary>Page pageIndex of the stream with its metadata, its pixels not read.</summary>
        public static ImGearPage LoadPageHeader(Stream stream, int pageIndex)
        {
            FH io = new StreamAdapter(stream, XY.A, false);
            KY filter = Find(io, null);
            io.SB(0, EZ.A);
            GY pageFilter = filter as GY;
            if (pageFilter != null)
            {
                return pageFilter.HO(io, pageIndex, IW.ONE_FILE, filter.MO());
            }
            return filter.RO(filter.OO(io, pageIndex, true, filter.MO(), new DY(), new ImGearLoadOptions()));
        }

        /// <summary>Loads count pages from firstPage on; a count of -1 loads them all.</summary>
        public static ImGearDocument LoadDocument(Stream stream, int firstPage, int count)
        {
            FH io = new StreamAdapter(stream, XY.A, false);
            KY filter = Find(io, null);
            // A filter that lays out a document's pages together loads the document itself.
            GY documentFilter = filter as GY;
            if (documentFilter != null && documentFilter.LaysOutDocument)
            {
                io.SB(0, EZ.A);
                return documentFilter.JO(io, firstPage, count, IW.ONE_FILE, filter.MO());
            }
            int pages = filter.TN(io, filter.MO());
            int last = count < 0 ? pages : Math.Min(pages, firstPage + count);
            ImGearDocument document = new ImGearDocument();
            for (int i = firstPage; i < last; i++)
            {
                ImGearPage page = Load(filter, io, i, null);
                page.Document = document;
                document.Pages.Add(page);
            }
            return document;
        }

        /// <summary>
        /// The saving formats whose filter is registered, Unknown first; a page that is not raster
        /// is offered the formats too, as it is rasterized to save.
        /// </summary>
        public static ImGearSavingFormats[] GetSavingFormats(ImGearPage page, ImGearRasterConversionModes conversionMode)
        {
            System.Collections.Generic.List<ImGearSavingFormats> formats = new System.Collections.Generic.List<ImGearSavingFormats>();
            formats.Add(ImGearSavingFormats.Unknown);
            foreach (ImGearSavingFormats format in Enum.GetValues(typeof(ImGearSavingFormats)))
            {
                if (format != ImGearSavingFormats.Unknown && filters.Contains((ImGearFormats)((int)format >> 16)) && !formats.Contains(format))
                {
                    formats.Add(format);
                }
            }
            return formats.ToArray();
        }

        /// <summary>
        /// The file dialog filter of a saving format, "Name (*.ext)|*.ext" with the filter's default
        /// extension, named after its filter
        /// and compression; Unknown gives all files.
        /// </summary>
        public static string GetSavingFilter(ImGearSavingFormats savingFormat)
        {
            IImGearFormat filter = savingFormat == ImGearSavingFormats.Unknown ? null : filters.Get((ImGearFormats)((int)savingFormat >> 16));
            if (filter == null)
            {
                return "All Files (*.*)|*.*";
            }
            string name = savingFormat.ToString() == filter.ID.ToString() ? filter.FullName : filter.FullName + " " + (ImGearCompressions)((int)savingFormat & 0xFFFF);
            return name + " (" + filter.DefaultExtension + ")|" + filter.DefaultExtension;
        }

        public static void SavePage(ImGearPage page, Stream stream, int pageIndex, ImGearSavingModes savingMode, ImGearSavingFormats savingFormat)
        {
            SavePage(page, stream, pageIndex, savingMode, savingFormat, null);
        }

        public static void SavePage(ImGearPage page, Stream stream, int pageIndex, ImGearSavingModes savingMode, ImGearSavingFormats savingFormat, ImGearSaveOptions saveOptions)
        {
            ImGearRasterPage raster = page as ImGearRasterPage;
            GY pageFilter = filters.Get((ImGearFormats)((int)savingFormat >> 16)) as GY;
            // A filter of whole pages takes any page, and reads a file it adds to from its start.
            if (pageFilter != null)
            {
                FH pageIo = new StreamAdapter(stream, XY.A, false);
                if (savingMode == ImGearSavingModes.OVERWRITE)
                {
                    pageIo.NB();
                }
                else
                {
                    pageIo.SB(0, EZ.A);
                }
                pageFilter.KO(page, pageIo, pageIndex, (ImGearCompressions)((int)savingFormat & 0xFFFF), savingMode, saveOptions ?? new ImGearSaveOptions(), pageFilter.MO());
                pageIo.TB();
                return;
            }
            // A drawing page goes to a raster format as its pixels.
            if (raster == null && page is ImGearVectorPage)
            {
                raster = ((ImGearVectorPage)page).Rasterize();
            }
            if (raster == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, QDB.B(48342));
            }
            KY filter = filters.Get((ImGearFormats)((int)savingFormat >> 16)) as KY;
            if (filter == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FORMAT, QDB.B(48342));
            }
            FH io = new StreamAdapter(stream, XY.A, false);
            if (savingMode == ImGearSavingModes.OVERWRITE)
            {
                io.NB();
            }
            else
            {
                // The filter reads the file it adds to from its start, wherever the last save left the stream.
                io.SB(0, EZ.A);
            }
            filter.BP(raster, io, pageIndex, (ImGearCompressions)((int)savingFormat & 0xFFFF), savingMode, saveOptions ?? new ImGearSaveOptions(), filter.MO());
            io.TB();
        }

        /// <summary>Saves the pages one after another from pageIndex on.</summary>
        public static void SaveDocument(ImGearDocument document, Stream stream, int pageIndex, ImGearSavingModes savingMode, ImGearSavingFormats savingFormat, ImGearSaveOptions saveOptions)
        {
            if (!stream.CanRead && document.Pages.Count > 1)
            {
                // A filter reads back the file it appends to: a stream it can't read gets the whole file at once.
                using (MemoryStream file = new MemoryStream())
                {
                    SaveDocument(document, file, pageIndex, savingMode, savingFormat, saveOptions);
                    file.WriteTo(stream);
                }
                return;
            }
            for (int i = 0; i < document.Pages.Count; i++)
            {
                SavePage(document.Pages[i], stream, pageIndex + i, i == 0 ? savingMode : ImGearSavingModes.APPEND, savingFormat, saveOptions);
            }
        }

        private static ImGearPage Load(KY filter, FH io, int pageIndex, ImGearLoadOptions loadOptions)
        {
            // A page is read from the start of the file, wherever an earlier page count left it.
            io.SB(0, EZ.A);
            GY pageFilter = filter as GY;
            if (pageFilter != null)
            {
                return pageFilter.HO(io, pageIndex, IW.ONE_FILE, filter.MO());
            }
            // The overload with the file's info and load options: filters that need them (TIFF) throw from the plain one.
            HY info = filter.OO(io, pageIndex, true, filter.MO(), new DY(), loadOptions ?? new ImGearLoadOptions());
            ImGearRasterPage page = filter.RO(info);
            // The palette read with the header goes to the page's DIB.
            if (info.YL != null)
            {
                page.DIB.Palette = info.YL;
            }
            page.DIB.AllocateImage();
            filter.QO(page, io, info);
            return page;
        }

        private static KY Find(FH io)
        {
            foreach (IImGearFormat format in filters)
            {
                KY filter = format as KY;
                if (filter != null)
                {
                    io.SB(0, EZ.A);
                    bool found;
                    try
                    {
                        // The overload with the file's info: filters that need it (TIFF) throw from the plain one.
                        DY info = new DY();
                        found = filter.GO(io, ref info);
                    }
                    catch (Exception)
                    {
                        // A stream the filter can't read as its format (too short for its header, or
                        // refused by its reader) is not of its format; the search goes on.
                        found = false;
                    }
                    io.SB(0, EZ.A);
                    if (found)
                    {
                        return filter;
                    }
                }
            }
            return null;
        }

        /// <summary>The filter of the load options' format, else the one that detects the stream.</summary>
        private static KY Find(FH io, ImGearLoadOptions loadOptions)
        {
            KY filter = loadOptions != null && loadOptions.Format != ImGearFormats.UNKNOWN
                ? filters.Get(loadOptions.Format) as KY
                : Find(io);
            if (filter == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_FORMAT, QDB.B(48342));
            }
            return filter;
        }
    }
}
