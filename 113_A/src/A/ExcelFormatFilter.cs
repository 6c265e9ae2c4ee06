/*
 * Plugs the Excel format into the ImageGear filter contract. The constructor sets the format
 * fields once; document reading then runs a null check, a parse through ExcelCore and a wrap in
 * ImGearExcelBookDocument. Raster page loading returns null, while page loading and page and
 * document saving raise UnsupportedByFilter.
 */
namespace A
{
    using ImageGear.Core;
    using ImageGear.Formats;
    using ImageGear.Formats.Office;
    using LIBNAME = WLD;

    internal class ExcelFormatFilter : XU
    {
        public ExcelFormatFilter()
        {
            // The format fields are filled at construction, so they are set before any override is
            // called.
            this.InitializeFormat();
        }

        public override TU IO()
        {
            // Each call returns a fresh ExcelControlParameters, which adds nothing to TU.
            return new ExcelControlParameters();
        }

        public override bool CO(FH source)
        {
            // A null source answers false without reaching ExcelCore.
            if (source == null)
            {
                return false;
            }

            return ExcelCore.O(source.OB);
        }

        /// <summary>
        /// -1 marks a missing source; otherwise the count comes from ExcelCore.P on the source.
        /// </summary>
        public override int PN(FH source, TU control)
        {
            if (source == null)
            {
                return -1;
            }

            return ExcelCore.P(source.OB);
        }

        public override ImGearRasterPage EO(FH source, int pageNumber, IW options, TU control)
        {
            // Returns null for every input without raising an error, unlike DO.
            return null;
        }

        public override ImGearPage DO(FH source, int pageNumber, IW options, TU control)
        {
            // DO, GO and HO all report UnsupportedByFilter, each passing a different LIBNAME.B
            // index.
            ImGearException.ThrowError(ImGearErrorCodes.UnsupportedByFilter, LIBNAME.B(1));
            return null;
        }

        public override void GO(ImGearPage page, FH destination, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU control)
        {
            ImGearException.ThrowError(ImGearErrorCodes.UnsupportedByFilter, LIBNAME.B(237));
        }

        /// <summary>
        /// A null source yields null instead of an exception, unlike a source that ExcelCore cannot read.
        /// </summary>
        public override ImGearDocument FO(FH source, int firstPage, int pageCount, IW options, TU control)
        {
            if (source == null)
            {
                return null;
            }

            ExcelCore doc = new ExcelCore();
            // R is called with false; if it returns false, FileIsCorrupted is raised before
            // anything is wrapped. firstPage and pageCount reach the document unchanged.
            if (!doc.R(source.OB, false))
            {
                ImGearException.ThrowError(ImGearErrorCodes.FileIsCorrupted, LIBNAME.B(367));
            }

            return new ImGearExcelBookDocument(doc, firstPage, pageCount);
        }

        public override void HO(ImGearDocument document, FH destination, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU control)
        {
            ImGearException.ThrowError(ImGearErrorCodes.UnsupportedByFilter, LIBNAME.B(418));
        }

        public override bool VN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            // Answers false for every page, compression and option set.
            return false;
        }

        private void InitializeFormat()
        { 
            // The format identifier is Excel, and B, C, D and F each come from LIBNAME.B with a
            // fixed index.
            this.A = ImGearFormats.Excel;
            this.B = LIBNAME.B(556);
            this.C = LIBNAME.B(565);
            this.D = LIBNAME.B(628);
            this.F = LIBNAME.B(641);
        }

        private class ExcelControlParameters : TU
        {
            public ExcelControlParameters()
            { 
            }
        }
    }
}
