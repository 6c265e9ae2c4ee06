// The plug-in names this part's filters use for the core's filter base and its helpers.
global using DataSource = A.FH;
global using CodecHandle = A.CY;
global using FormatOptions = A.CY;
global using ReadContext = A.DY;
global using SaveContext = A.FX;
global using PageSaveContext = A.FX;
global using ChannelDescriptor = A.MX;
global using SaveHelper = A.ACB;
global using ImGearFormatParameters = ImageGear.Formats.ImGearControlParameters;
global using LicenseProduct = ImageGear.Internal.LicenseComponent;
global using StreamSeekMode = A.EZ;
global using CX = A.WY;
global using QQ = A.WN;
global using CQ = A.NQ;

using A;
using ImageGear.Core;
using ImageGear.Formats;

namespace AssemblyInfo
{
    /// <summary>
    /// The base of the JPEG 2000 filters: the core's filter base (KY) under the plug-in's names.
    /// </summary>
    internal abstract class FormatPluginBase : KY
    {
        public abstract bool IsJpeg2KFile(DataSource source);

        public abstract int GetPageCount(DataSource source, CodecHandle options);

        public abstract CodecHandle CreateDefaultOptions();

        /// <summary>The default options with the load flags applied.</summary>
        public virtual CodecHandle ApplyOptions(FormatTypes.Jpeg2KOptionFlags flags)
        {
            return CreateDefaultOptions();
        }

        public abstract PageInfo LoadPage(DataSource source, int pageIndex, bool flag, CodecHandle options);

        public virtual PageInfo LoadPageWithOptions(DataSource source, int pageIndex, bool flag, CodecHandle options, ReadContext context, ImGearLoadOptions loadOptions)
        {
            return LoadPage(source, pageIndex, flag, options);
        }

        public abstract ImGearRasterPage CreateRasterPage(PageInfo pageInfo);

        public abstract void WriteRasterPage(ImGearRasterPage page, DataSource source, PageInfo pageInfo);

        public virtual SaveContext CreateSaveContext(ImGearRasterPage page, CodecHandle options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool flag)
        {
            return base.DP(page, options, compression, saveOptions, flag);
        }

        public SaveContext CreateSaveContext(ImGearRasterPage page, CodecHandle options, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            return DP(page, options, compression, saveOptions);
        }

        public abstract void SavePage(ImGearRasterPage page, DataSource target, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CodecHandle options);

        public virtual void SavePageWithContext(ImGearRasterPage page, DataSource target, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CodecHandle options, SaveContext context)
        {
            SavePage(page, target, pageNumber, compression, savingMode, saveOptions, options);
        }

        public virtual void CopyMetadata(DataSource source, DataSource target, ImGearMetadataHead metadata, int flags)
        {
            base.FO(source, target, metadata, flags);
        }

        public override bool GO(FH stream)
        {
            return IsJpeg2KFile(stream);
        }

        public override int TN(FH stream, CY parameters)
        {
            return GetPageCount(stream, parameters);
        }

        public override CY MO()
        {
            return CreateDefaultOptions();
        }

        public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY parameters)
        {
            return LoadPage(stream, pageIndex, loadMetadata, parameters);
        }

        public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY parameters, DY info, ImGearLoadOptions loadOptions)
        {
            return LoadPageWithOptions(stream, pageIndex, loadMetadata, parameters, info, loadOptions);
        }

        public override ImGearRasterPage RO(HY info)
        {
            return CreateRasterPage((PageInfo)info);
        }

        public override void QO(ImGearRasterPage page, FH stream, HY info)
        {
            WriteRasterPage(page, stream, (PageInfo)info);
        }

        public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters)
        {
            SavePage(page, stream, pageIndex, compression, savingMode, saveOptions, parameters);
        }

        public override FX DP(ImGearRasterPage page, CY parameters, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool prepareRows)
        {
            return CreateSaveContext(page, parameters, compression, saveOptions, prepareRows);
        }

        public override void FO(FH source, FH target, ImGearMetadataHead metadata, int pageIndex)
        {
            CopyMetadata(source, target, metadata, pageIndex);
        }
    }

    /// <summary>What a JPEG 2000 filter read of a page's header, with the page's compression.</summary>
    internal abstract class PageInfo : HY
    {
        public virtual ImGearCompressions Compression
        {
            get { return ImGearCompressions.NONE; }
        }

        public override ImGearCompressions VL
        {
            get { return Compression; }
        }
    }

    /// <summary>The load flags a host may hand a JPEG 2000 filter.</summary>
    internal static class FormatTypes
    {
        /// <summary>A: read a raw codestream; B: use the reversible filter.</summary>
        internal struct Jpeg2KOptionFlags
        {
            public bool A;
            public bool B;
        }
    }
}
