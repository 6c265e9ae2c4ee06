/*
 * Public entry point that creates the DWG and DXF format objects after a license check and native
 * library setup, plus the NZD option holder and the OZD P/Invoke declarations they rely on. Each
 * Create method checks the license, then under PZD.FN hands the library path to OZD.B and UUD.C,
 * calls CAD_init and passes UUD.B to CAD_set_license_info. Only then does it construct the format,
 * whose PZD constructor registers the native callbacks.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using ImageGear.Core;
using ImageGear.Formats;


namespace ImageGear.Formats.CAD
{   //---------------------------------------------------------------------------------

    public sealed class ImGearCAD
    {
        //------------------------------------------------------------------------------

        public ImGearCAD()
        {
            // default no-args constructor
        }

        //------------------------------------------------------------------------------

        private static void CheckLicense()
        {
            // When ImGearLicense.H returns false this fails with PRODUCT_NOT_LICENSED before any
            // native library is touched.
            ImGearLicense.C(CP.BL, 10);

            bool CKR = ImGearLicense.H();

            if (!CKR)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PRODUCT_NOT_LICENSED, A.YOE.B(10470));
            }
        }

        //---------------------------------------------------------------------------------

        public static IImGearFormat CreateDWGFormat()
        {
            // An empty library path is passed on to the overload below; the DXF pair works the
            // same way.
            return CreateDWGFormat("");
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public static IImGearFormat CreateDWGFormat(string libraryPath)
        {
            CheckLicense();

            IImGearFormat cmz3;
            // Initialization takes the same lock as loading and saving, so it cannot overlap a
            // native call that is already running.
            lock (A.PZD.FN)
            {
                cmz3 = InitDwgFormat(libraryPath);
            }

            return cmz3;
        }  // CreateDWGFormat(string libraryPath)

        //------------------------------------------------------------------------------

        public static IImGearFormat CreateDXFFormat()
        {
            return CreateDXFFormat("");
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public static IImGearFormat CreateDXFFormat(string libraryPath)
        {
            CheckLicense();

            IImGearFormat cmz3;
            lock (A.PZD.FN)
            {
                cmz3 = InitDxfFormat(libraryPath);
            }

            return cmz3;
        }  // CreateDXFFormat(string libraryPath)

        //------------------------------------------------------------------------------


        static IImGearFormat InitDwgFormat(string libraryPath)
        {
            // Order matters: OZD.B.D receives the library path before OZD.C makes the first native
            // call, and the format object is created last so its constructor's CAD_set_raster_CB
            // call follows CAD_init.
            A.OZD.B.D(libraryPath);

            A.OZD.C();

            A.UUD.C.D(libraryPath);
            int _errorCode = A.UUD.RO(A.UUD.B);

            A.OZD.K(A.UUD.B);

            return new A.QZD();
        }

        //------------------------------------------------------------------------------

        static IImGearFormat InitDxfFormat(string libraryPath)
        {
            // Same sequence as for DWG, but RZD is returned.
            A.OZD.B.D(libraryPath);

            A.OZD.C();

            A.UUD.C.D(libraryPath);
            int _errorCode = A.UUD.RO(A.UUD.B);

            _errorCode = A.OZD.K(A.UUD.B);

            return new A.RZD();
        } // InitDxfFormat()


    } // class ImGearCAD
}

namespace A
{
    /// <summary>
    /// Filled by PZD.MO from the control parameters; LoadPage and SavePage cast their options to
    /// this type, so any other CY there fails with InvalidCastException.
    /// </summary>
    internal class NZD : CY
    {
        public int Type;
        public bool ReadOptions;
        public int ReadOpt;
        public string Password;
        public string BackgroundColor;
        public string OutputFormat;
    }
}

// C# wrapper class for the native CAD library entry points
namespace A
{
    /// <summary>
    /// Each method maps to the named export of the native library. Strings marked LPStr go across
    /// as ANSI char strings, so file names, passwords and formats with characters outside the ANSI
    /// code page may not arrive intact.
    /// </summary>
    internal class OZD
    {
        //-----------------------------------------------------------------------------

        internal const string CadLibrary = "igcad21nu.dll";

        [DllImport(CadLibrary, EntryPoint = "CAD_init")]
        internal static extern void C();

        /// <summary>
        /// Reads a file by name and fills the GEE passed by reference; LoadPage treats any result
        /// other than 0 as an error.
        /// </summary>
        [DllImport(CadLibrary, EntryPoint = "CAD_read_dotnet")]
        internal static extern int D(
        [MarshalAs(UnmanagedType.LPStr)] string file,
                      int type,
        [MarshalAs(UnmanagedType.LPStr)] string password,
                      int readOptions,
                      int readOpt,
        [MarshalAs(UnmanagedType.LPStr)] string backgroundColor,
                                ref GEE output);


        /// <summary>
        /// Same as D, but reads from an in-memory copy of length bytes.
        /// </summary>
        [DllImport(CadLibrary, EntryPoint = "CAD_read_memory_dotnet")]
        internal static extern int E([MarshalAs(UnmanagedType.LPArray)] byte[] fileData,
            int length, int type,
            [MarshalAs(UnmanagedType.LPStr)] string password,
                                     int readOptions,
                                     int readOpt,
            [MarshalAs(UnmanagedType.LPStr)] string backgroundColor,
                                ref GEE output);


        /// <summary>
        /// Allocates the output buffer natively into dstData and reports its size in dstDataSize;
        /// callers free it with H.
        /// </summary>
        [DllImport(CadLibrary, EntryPoint = "CAD_write_dotnet")]
        internal static extern int F(IntPtr srcCADData, ref IntPtr dstData,
                          ref int dstDataSize,
            [MarshalAs(UnmanagedType.LPStr)] string outputFormat,
                                     int writeOptions);


        /// <summary>
        /// The managed array must be at least the size reported by F; SavePage allocates exactly
        /// that.
        /// </summary>
        [DllImport(CadLibrary, EntryPoint = "CADBUF_copyto")]
        internal static extern void G(IntPtr CADData, byte[] data);


        [DllImport(CadLibrary, EntryPoint = "CADBUF_destroy")]
        internal static extern void H(IntPtr CADData);


        /// <summary>
        /// Detection entry points take a stream handle, passed as zero by QZD, and a buffer with
        /// the first bytes of the file.
        /// </summary>
        [DllImport(CadLibrary, EntryPoint = "DWG_detect")]
        internal static extern int I(IntPtr dstStream,
            [MarshalAs(UnmanagedType.LPArray)] byte[] buf, uint size);


        [DllImport(CadLibrary, EntryPoint = "DXF_detect")]
        internal static extern int J(IntPtr dstStream,
            [MarshalAs(UnmanagedType.LPArray)] byte[] buf, uint size);


        /// <summary>
        /// Receives the license string from UUD.B during format creation.
        /// </summary>
        [DllImport(CadLibrary, EntryPoint = "CAD_set_license_info")]
        internal static extern int K([MarshalAs(UnmanagedType.LPStr)] string proInfo);


        //--------------------------------------------------------------------------------
        [DllImport(CadLibrary, EntryPoint = "CAD_get_error_count")]
        internal static extern int L();


        //--------------------------------------------------------------------------------
        [DllImport(CadLibrary, EntryPoint = "CAD_get_error")]
        internal static extern int M(int  index, ref int code,
                                     byte[] buffer, int size);


        //-----------------------------------------------------------------------------

        [DllImport(CadLibrary, EntryPoint = "CAD_set_raster_CB")]
        public static extern void N(
        MulticastDelegate createCallback, MulticastDelegate fillCallback, MulticastDelegate destroyCallback,
        MulticastDelegate deleteCallback);

        //================================================================

        internal static NW B = new NW(YOE.B(10511), YOE.B(4622));

        //================================================================

    } // class OZD

} // NS_A
