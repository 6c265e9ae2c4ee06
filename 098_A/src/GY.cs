using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    /// <summary>
    /// The base of the filters that load and save whole pages of any kind (vector and document
    /// pages as well as raster ones): a raster page (IO), any page (HO), a document (JO), the
    /// metadata of the file (CO) or a copy with new metadata (EO), and saving a page (KO) or a
    /// document (LO); ZN tells whether a page fits the format as it is. The registry loads
    /// through HO and saves through KO.
    /// </summary>
    public abstract class GY : KY
    {
        public abstract ImGearRasterPage IO(FH stream, int pageIndex, IW fileHandling, CY parameters);

        public abstract ImGearPage HO(FH stream, int pageIndex, IW fileHandling, CY parameters);

        public abstract void KO(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters);

        public abstract ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions);

        public abstract void EO(FH source, FH target, ImGearMetadataHead metadata);

        public abstract ImGearDocument JO(FH stream, int firstPage, int pageCount, IW fileHandling, CY parameters);

        public abstract void LO(ImGearDocument document, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters);

        public abstract bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions);

        /// <summary>
        /// Whether the filter lays out a document's pages together (the Office filters), so that a
        /// document is loaded through JO and not page by page.
        /// </summary>
        internal virtual bool LaysOutDocument
        {
            get { return false; }
        }

        /// <summary>Pages are not read header first here: the registry loads them through HO.</summary>
        public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY parameters)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, QDB.B(48342));
            return null;
        }

        public override ImGearRasterPage RO(HY info)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, QDB.B(48342));
            return null;
        }

        public override void QO(ImGearRasterPage page, FH stream, HY info)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, QDB.B(48342));
        }

        public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters)
        {
            KO(page, stream, pageIndex, compression, savingMode, saveOptions, parameters);
        }
    }
}
