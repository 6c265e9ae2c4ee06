namespace ImageGear.Formats.DGN
{
    using System;
    using System.Security.Permissions;

    using ImageGear.Core;
    using ImageGear.Formats;

    using ImageGear.Vector;

    using A;

    /// <summary>
    /// The ImGearDGN class contains the members to register the ImageGear for .NET
    /// Vector formats extension.
    /// </summary>
    /// <remarks >ImGearDGN member.</remarks>
    public sealed class ImGearDGN
    {
        /// <overload>Creates the supported DGN format.</overload>
        /// <summary>
        /// Creates the supported DGN format.
        /// </summary>
        /// <returns>The DGN format.</returns>
        /// <example>The following code snippet shows
        /// how to create the DGN format.
        /// <code source= "..\..\..\sources\cs\ImGearDGN.cs" region="CreateDGNFormat" lang="CS"/>
        /// <code source= "..\..\..\sources\vb\ImGearDGN.vb" region="CreateDGNFormat" lang="VB"/>
        /// </example>
        /// <exception cref="ImGearException">The exception that is thrown when 
        /// an ImageGear for .NET component error occurs.</exception>
        public static IImGearFormat CreateDGNFormat()
        {
            // This overload passes an empty library path to CreateDGNFormat(string).
            return ImGearDGN.CreateDGNFormat("");
        }

        /// <summary>
        /// Creates the supported DGN format.
        /// </summary>
        /// <param name="libraryPath">The library path.</param>
        /// <returns>The DGN format.</returns>
        /// <example>The following code snippet shows
        /// how to create the DGN format.
        /// <code source= "..\..\..\sources\cs\ImGearDGN.cs" region="CreateDGNFormat1" lang="CS"/>
        /// <code source= "..\..\..\sources\vb\ImGearDGN.vb" region="CreateDGNFormat1" lang="VB"/>
        /// </example>
        /// <exception cref="ImGearException">The exception that is thrown when 
        /// an ImageGear for .NET component error occurs.</exception>
        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public static IImGearFormat CreateDGNFormat(string libraryPath)
        {
            // The FullTrust assert stops permission stack walks at this frame, so code called from
            // CreateFormat is not blocked when a caller has lower trust.
            return ImGearDGN.CreateFormat(libraryPath);
        }

        /// <summary>
        /// Both UUD calls finish before the TXD is built; if either one throws, no format object is
        /// created.
        /// </summary>
        private static IImGearFormat CreateFormat(string libraryPath)
        {
            UUD.C.D(libraryPath);
            UUD.RO(UUD.B);

            return new TXD();
        }

        private static void CheckOEMID()
        {
            //Verify License
            ImGearLicense.C(CP.IntegrationModule, 10);
            bool key = ImGearLicense.H();

            if (!key)
            {
                ImGearException.ThrowError(ImGearErrorCodes.fNoLicenseException,
                    YOE.B(7934));
            }
        }
    }
}
namespace A
{
    using System;
    using System.Security.Permissions;

    using ImageGear.Core;
    using ImageGear.Formats;
    using ImageGear.Vector;

    internal class SXD : CY
    {
        public int OC;
        public int QC;

        public SXD()
        {
        }
    }

    /// <summary>
    /// Read-only format. Pages load only as vector pages. Raster loading and both save paths throw
    /// NotSupported, and ZN reports that no page can be saved.
    /// </summary>
    internal class TXD : GY
    {
        internal TXD()
        {
            AddControlParameters();
            SetFormatInfo();
        }

        /// <summary>
        /// MO reads these two parameters back by the same keys and casts them to int. A key changed
        /// here must also change there, and the defaults 512 and 0 must stay ints.
        /// </summary>
        private void AddControlParameters()
        {
            G.B(new ImGearControlParameter(YOE.B(6840), 512));
            G.B(new ImGearControlParameter(YOE.B(7975), 0));
        }

        private void SetFormatInfo()
        {
            this.A = ImGearFormats.DGN;
            B = YOE.B(7994);
            C = YOE.B(7994);
            D = YOE.B(8001);
        }

        /// <summary>
        /// Copies the current control-parameter values into an SXD. LoadPage casts its options to
        /// SXD, so the load methods need options of this type.
        /// </summary>
        public override CY MO()
        {
            SXD options = new SXD();
            options.OC = (int)G.GetByName(YOE.B(6840)).Value;
            options.QC = (int)G.GetByName(YOE.B(7975)).Value;
            return options;
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override int TN(FH stream, CY options)
        {
            // Always one page, whatever the stream holds.
            return GetPageCount(stream, options);
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override bool GO(FH stream)
        {
            return IYD.DB(stream);
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override ImGearPage HO(FH stream, int pageIndex, IW progress, CY options)
        {
            return LoadPage(stream, pageIndex, progress, options);
        }

        public override ImGearRasterPage IO(FH stream, int pageIndex, IW progress, CY options)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NotSupported);
            // The compiler needs a return value after ThrowError.
            return null;
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override ImGearDocument JO(FH stream, int firstPage, int lastPage, IW progress, CY options)
        {
            return LoadDocument(stream, firstPage, lastPage, progress, options);
        }

        public override bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            // No page can be saved, whatever the compression or options.
            return false;
        }

        public override void KO(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression,
            ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NotSupported);
        }

        public override void LO(ImGearDocument document, FH stream, int pageIndex, ImGearCompressions compression,
            ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NotSupported);
        }

        /// <summary>
        /// The filter reads no metadata from a drawing, so the head is empty; writing metadata is
        /// refused like saving.
        /// </summary>
        public override ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
        {
            return new ImGearMetadataHead();
        }

        public override void EO(FH source, FH target, ImGearMetadataHead metadata)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NotSupported);
        }

        private ImGearDocument LoadDocument(FH stream, int firstPage, int lastPage, IW progress, CY options)
        {
            ImGearDocument document = new ImGearDocument();
            // A negative lastPage asks for every page, and TN supplies the count.
            if (lastPage < 0)
            {
                lastPage = TN(stream, options);
            }

            // lastPage is exclusive: firstPage 0 and lastPage 1 load page 0 only. Pages that come
            // back null are skipped, so the document can hold fewer pages than the range.
            for (int pageIndex = firstPage; pageIndex < lastPage; pageIndex++)
            {
                ImGearPage page = LoadPage(stream, pageIndex, progress, options);
                if (page != null)
                {
                    document.Pages.Add(page);
                }
            }

            return document;
        }

        private ImGearPage LoadPage(FH stream, int pageIndex, IW progress, CY options)
        {
            ImGearVectPage page = null;
            IntPtr handle = IntPtr.Zero;
            UUD.D(ref handle);

            // When UUD.D leaves the handle zero, nothing is read and the page stays null.
            if (handle != IntPtr.Zero)
            {
                // options must be an SXD, as built by MO.
                SXD loadOptions = (SXD)options;
                IYD reader = new IYD(handle, loadOptions.OC);
                try
                {
                    reader.EB(stream, pageIndex, loadOptions);
                }
                catch (Exception ex)
                {
                    // The handle is released only after a failed read; after a successful read it
                    // is stored on the page below. An ImGearException is rethrown unchanged, and
                    // any other exception becomes FileReadError.
                    UUD.F(handle);
                    if (ex is ImGearException)
                    {
                        throw;
                    }

                    ImGearException.ThrowError(ImGearErrorCodes.FileReadError, YOE.B(6874));
                }

                // Eight bits per channel, with three channels for RGB and one for every other
                // colour space.
                int[] bitDepths;
                if (reader.H == ImGearColorSpaceIDs.RGB)
                {
                    bitDepths = new int[3];
                }
                else
                {
                    bitDepths = new int[1];
                }

                for (int i = 0; i < bitDepths.Length; i++)
                {
                    bitDepths[i] = 8;
                }

                page = new ImGearVectPage(reader.F, reader.G, new ImGearColorSpace(reader.H), bitDepths);
                page.CB.A = handle;

                if (reader.H == ImGearColorSpaceIDs.I)
                {
                    ((ImGearPage)page).DIB.Palette = new ImGearRGBQuad[reader.L.Length];
                    Array.Copy(reader.L, ((ImGearPage)page).DIB.Palette, reader.L.Length);
                }
            }

            return page;
        }

        private int GetPageCount(FH stream, CY options)
        {
            return 1;
        }
    }
}
