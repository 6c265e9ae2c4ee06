using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    /// <summary>The settings a filter reads from its control parameters for one load or save.</summary>
    public abstract class CY
    {
    }

    /// <summary>What a filter read from a page's header: size, format, compression, metadata.</summary>
    public abstract class HY
    {
        /// <summary>The metadata read with the header.</summary>
        public ImGearMetadataTree WL;

        /// <summary>The palette read with the header.</summary>
        public ImGearRGBQuad[] YL;

        public virtual ImGearCompressions VL
        {
            get { return ImGearCompressions.NONE; }
        }
    }

    /// <summary>What a filter read of a whole file: its metadata (A) and the offsets of its pages (B).</summary>
    public abstract class JY
    {
        public ImGearMetadataTree A;

        public int[] B;

        /// <summary>The number of pages found.</summary>
        public int L
        {
            get { return B == null ? 0 : B.Length; }
        }

        /// <summary>The offset of page index.</summary>
        public int M(int index)
        {
            return B[index];
        }

        /// <summary>The file's metadata, A.</summary>
        public ImGearMetadataTree N
        {
            get { return A; }
            set { A = value; }
        }
    }

    /// <summary>What the caller of a load already knows of the file: metadata attached to it (A, B).</summary>
    public struct DY
    {
        public ImGearMetadataHead A;

        public ImGearMetadataHead B;
    }

    /// <summary>
    /// The base of the file format filters. A filter says what format it is (A, the names and
    /// MIME types in B to F) and which settings it has (G); it tells whether a stream holds its
    /// format (GO), counts the pages (TN), reads a page's header (OO), makes the page the header
    /// describes (RO), reads the pixels into it (QO) and saves a page (BP).
    /// </summary>
    public abstract class KY : IImGearFormat
    {
        /// <summary>The format.</summary>
        public ImGearFormats A;

        /// <summary>The format's names and MIME types.</summary>
        public string B;
        public string C;
        public string D;
        public string E;
        public string F;

        /// <summary>The filter's settings.</summary>
        public ImGearControlParameters G = new ImGearControlParameters();

        public ImGearFormats ID
        {
            get { return A; }
        }

        public string DefaultExtension
        {
            get { return B; }
        }

        public string FullName
        {
            get { return C; }
        }

        public string MIMEType
        {
            get { return D; }
        }

        public ImGearControlParameters Parameters
        {
            get { return G; }
        }

        /// <summary>True when the stream holds this format.</summary>
        public abstract bool GO(FH stream);

        /// <summary>The number of pages in the stream.</summary>
        public abstract int TN(FH stream, CY parameters);

        /// <summary>The settings for one load or save, taken from G.</summary>
        public abstract CY MO();

        /// <summary>Reads the header of page pageIndex.</summary>
        public abstract HY OO(FH stream, int pageIndex, bool loadMetadata, CY parameters);

        /// <summary>Reads the header of page pageIndex, knowing what info holds and with the load options.</summary>
        public virtual HY OO(FH stream, int pageIndex, bool loadMetadata, CY parameters, DY info, ImGearLoadOptions loadOptions)
        {
            return OO(stream, pageIndex, loadMetadata, parameters);
        }

        /// <summary>True when the stream holds this format, knowing what info holds.</summary>
        public virtual bool GO(FH stream, ref DY info)
        {
            return GO(stream);
        }

        /// <summary>True when the stream holds this format, with what the load options and info tell of the file.</summary>
        protected bool SN(FH stream, ImGearLoadOptions loadOptions, ref DY info)
        {
            return GO(stream, ref info);
        }

        /// <summary>Reads the metadata of page pageIndex alone.</summary>
        public virtual ImGearMetadataHead DO(FH stream, int pageIndex, ImGearLoadOptions loadOptions)
        {
            ImGearMetadataHead head = new ImGearMetadataHead();
            HY info = OO(stream, pageIndex, true, MO());
            if (info.WL != null)
            {
                head.Children.Add(info.WL);
            }
            return head;
        }

        /// <summary>Reads what the whole file holds; null from a filter that reads no such thing.</summary>
        public virtual JY ZO(FH stream, bool loadMetadata, CY parameters)
        {
            return null;
        }

        /// <summary>Makes the page the header describes, with its pixels still to be read.</summary>
        public abstract ImGearRasterPage RO(HY info);

        /// <summary>Reads the pixels of the page the header describes.</summary>
        public abstract void QO(ImGearRasterPage page, FH stream, HY info);

        /// <summary>Saves page as page pageIndex of the stream.</summary>
        public abstract void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters);

        /// <summary>How page is written with these settings and compression (see ACB.U).</summary>
        public FX DP(ImGearRasterPage page, CY parameters, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            return DP(page, parameters, compression, saveOptions, true);
        }

        /// <summary>
        /// How page is written, with the row readers when prepareRows is set; null when the
        /// filter writes no pixel format that fits, as for a filter that does not save.
        /// </summary>
        public virtual FX DP(ImGearRasterPage page, CY parameters, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool prepareRows)
        {
            return null;
        }

        /// <summary>
        /// The thumbnail of page that options ask for, sampled from the nearest pixels; null when
        /// they ask for none or the channels are not bytes.
        /// </summary>
        public static ImGearRasterPage MP(ImGearRasterPage page, ImGearThumbnailSaveOptions options)
        {
            ImGearDIB dib = page.DIB;
            if (options == null || options.Width <= 0 || options.Height <= 0 || dib.BitDepth != 8 * dib.ChannelCount)
            {
                return null;
            }
            int pixelBytes = dib.ChannelCount;
            ImGearRasterPage thumbnail = new ImGearRasterPage(options.Width, options.Height, dib.ColorSpace, dib.ChannelDepths, true);
            for (int y = 0; y < options.Height; y++)
            {
                ImGearArrayRef source = dib.GetRaster((int)((long)y * dib.Height / options.Height));
                ImGearArrayRef target = thumbnail.DIB.GetRaster(y);
                for (int x = 0; x < options.Width; x++)
                {
                    int from = source.Offset + (int)((long)x * dib.Width / options.Width) * pixelBytes;
                    System.Array.Copy(source.Content, from, target.Content, target.Offset + x * pixelBytes, pixelBytes);
                }
            }
            return thumbnail;
        }

        /// <summary>Writes a copy of source with the metadata of page pageIndex replaced.</summary>
        public virtual void FO(FH source, FH target, ImGearMetadataHead metadata, int pageIndex)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, QDB.B(48342));
        }

        /// <summary>Reads the metadata of the whole file alone.</summary>
        public virtual ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, QDB.B(48342));
            return null;
        }

        /// <summary>Reads the pixels of one tile of the page the header describes.</summary>
        public virtual void SO(ImGearRasterPage page, FH stream, HY info, IImGearPoint tile)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, QDB.B(48342));
        }

        /// <summary>The size of the page the header describes.</summary>
        public virtual ImGearSize UO(HY info)
        {
            return new ImGearSize();
        }

        /// <summary>The size of a tile of the page the header describes; 0 by 0 when it is not tiled.</summary>
        public virtual ImGearSize VO(HY info)
        {
            return new ImGearSize();
        }

        /// <summary>True when the page the header describes is stored in tiles.</summary>
        public virtual bool TO(HY info)
        {
            return false;
        }

        /// <summary>Reads the header of the thumbnail stored with page pageIndex; null when there is none.</summary>
        public virtual IY WO(FH stream, int pageIndex, bool loadMetadata, CY parameters)
        {
            return null;
        }

        /// <summary>Makes the thumbnail page the thumbnail header describes.</summary>
        public virtual ImGearRasterPage YO(IY info)
        {
            return null;
        }

        /// <summary>Reads the pixels of the thumbnail the thumbnail header describes.</summary>
        public virtual void XO(ImGearRasterPage page, FH stream, IY info)
        {
        }
    }
}
