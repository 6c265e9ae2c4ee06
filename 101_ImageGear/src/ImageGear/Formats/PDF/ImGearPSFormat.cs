using System;
using A;
using ImageGear.Core;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// PostScript and EPS format filter: it detects PostScript input, and loads its pages as PDF
    /// pages of the PDF the PostScript library makes of it (GPD.VR); pages are saved by printing
    /// a PDF document to PostScript (GPD.BV). Its settings are the ones GPD reads for the
    /// conversion: two sizes, a settings text and a switch.
    /// </summary>
    internal class ImGearPSFormat : GY
    {
        public ImGearPSFormat()
        {
            this.A = ImGearFormats.PS;
            this.G.B(new ImGearControlParameter(JRD.B(638), 0));
            this.G.B(new ImGearControlParameter(JRD.B(649), 0));
            this.G.B(new ImGearControlParameter(JRD.B(662), ""));
            this.G.B(new ImGearControlParameter(JRD.B(691), false));
        }

        public override CY MO()
        {
            PsFilterOptions options = new PsFilterOptions();
            options.Width = (int)this.G.GetByName(JRD.B(638)).Value;
            options.Height = (int)this.G.GetByName(JRD.B(649)).Value;
            options.Settings = (string)this.G.GetByName(JRD.B(662)).Value;
            options.Option = (bool)this.G.GetByName(JRD.B(691)).Value;
            return options;
        }

        public override bool GO(FH file)
        {
            return ImGearPDF.V(file) == ImGearMetadataFormats.PS;
        }

        public override int TN(FH file, CY filterOptions)
        {
            GPD document = Open(file, filterOptions);
            int pageCount = document.LR;
            document.Dispose();
            return pageCount;
        }

        public override ImGearRasterPage IO(FH file, int pageIndex, IW fileHandling, CY filterOptions)
        {
            return null;
        }

        public override ImGearPage HO(FH file, int pageIndex, IW fileHandling, CY filterOptions)
        {
            GPD document = Open(file, filterOptions);
            ImGearPDFPage page = new ImGearPDFPage(document.RT(pageIndex), ImGearMetadataFormats.PS);
            document.Dispose();
            return page;
        }

        /// <summary>Prints the page, a PDF page or a raster page placed on a new PDF page, to the file as PostScript.</summary>
        public override void KO(ImGearPage page, FH file, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY filterOptions)
        {
            ImGearLicense.E(true);
            GPD target = GPD.YD();
            try
            {
                if (page is ImGearPDFPage)
                {
                    target.IU(-1, ((ImGearPDFPage)page).JC.NV, ((ImGearPDFPage)page).JC.MV, 1, 0);
                }
                else
                {
                    target.VT(0, ImGearLicense.F(page), compression, ImGearPDFTextEncoding.NONE, false, 0, 0, ImGearColorSpaceIDs.NONE);
                }
                file.SB(0L, 0);
                target.BV(ImGearPSType.POSTSCRIPT, ImGearPSLevel.LEVEL_3, ImGearPDFTextEncoding.NONE, file);
            }
            finally
            {
                target.Dispose();
            }
        }

        public override ImGearMetadataHead CO(FH file, ImGearLoadOptions loadOptions)
        {
            return new ImGearMetadataHead();
        }

        public override void EO(FH sourceFile, FH targetFile, ImGearMetadataHead metadata)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED);
        }

        public override ImGearDocument JO(FH file, int firstPage, int pageCount, IW fileHandling, CY filterOptions)
        {
            return new ImGearPDFDocument(Open(file, filterOptions), fileHandling);
        }

        public override void LO(ImGearDocument document, FH file, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY filterOptions)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED);
        }

        public override bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            return ImGearPDF.enhanceToPagesPrivateInfo(page, compression, saveOptions);
        }

        private static GPD Open(FH file, CY filterOptions)
        {
            PsFilterOptions options = (PsFilterOptions)filterOptions;
            return GPD.VR(file, options.Width, options.Height, options.Settings, options.Option);
        }

        private class PsFilterOptions : CY
        {
            public int Width;

            public int Height;

            public string Settings;

            public bool Option;
        }
    }
}
