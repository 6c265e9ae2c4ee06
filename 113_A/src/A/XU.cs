using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    /// <summary>
    /// The core's filter base GY under the Office map's names: the Office filters (WordFormatFilter, ExcelFormatFilter, PowerPointFormatFilter)
    /// override its options IO, detection CO, page count PN, raster page EO, page DO, page saving GO,
    /// document FO, document saving HO and VN, whether a page can be saved; the core's
    /// members hand on to them. Their options TU are the core's CY (the project file's alias).
    /// </summary>
    internal abstract class XU : GY
    {
        public abstract TU IO();

        public abstract bool CO(FH stream);

        public abstract int PN(FH stream, TU options);

        public abstract ImGearRasterPage EO(FH stream, int pageIndex, IW callback, TU options);

        public abstract ImGearPage DO(FH stream, int pageIndex, IW callback, TU options);

        public abstract void GO(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU options);

        public abstract ImGearDocument FO(FH stream, int firstPage, int pageCount, IW callback, TU options);

        public abstract void HO(ImGearDocument document, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, TU options);

        public abstract bool VN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions);

        public override CY MO()
        {
            return IO();
        }

        public override bool GO(FH stream)
        {
            return CO(stream);
        }

        public override int TN(FH stream, CY parameters)
        {
            return PN(stream, parameters);
        }

        public override ImGearRasterPage IO(FH stream, int pageIndex, IW fileHandling, CY parameters)
        {
            return EO(stream, pageIndex, fileHandling, parameters);
        }

        public override ImGearPage HO(FH stream, int pageIndex, IW fileHandling, CY parameters)
        {
            return DO(stream, pageIndex, fileHandling, parameters);
        }

        public override void KO(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters)
        {
            GO(page, stream, pageIndex, compression, savingMode, saveOptions, parameters);
        }

        public override ImGearDocument JO(FH stream, int firstPage, int pageCount, IW fileHandling, CY parameters)
        {
            return FO(stream, firstPage, pageCount, fileHandling, parameters);
        }

        public override void LO(ImGearDocument document, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters)
        {
            HO(document, stream, pageIndex, compression, savingMode, saveOptions, parameters);
        }

        public override bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            return VN(page, compression, saveOptions);
        }

        /// <summary>An Office filter lays out a document's pages together: a document loads through FO.</summary>
        internal override bool LaysOutDocument
        {
            get { return true; }
        }

        /// <summary>The Office files carry no metadata the filters read.</summary>
        public override ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
        {
            return new ImGearMetadataHead();
        }

        public override void EO(FH source, FH target, ImGearMetadataHead metadata)
        {
            ImGearException.ThrowError(ImGearErrorCodes.CAN_NOT_SAVE);
        }
    }
}
