// Stand-in for the FreeImage .NET wrapper (FreeImageNET, namespace FreeImageAPI), which is not
// served here: the members the ECL engine (078) calls, handing the decoding and encoding to the
// FreeImage library itself (Debian's libfreeimage3, mapped in FreeImageNET.dll.config).
namespace FreeImageAPI
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    public enum FREE_IMAGE_FORMAT
    {
        FIF_UNKNOWN = -1,
        FIF_JPEG = 2
    }

    [Flags]
    public enum FREE_IMAGE_SAVE_FLAGS
    {
        DEFAULT = 0,
        JPEG_QUALITYGOOD = 0x0100
    }

    /// <summary>
    /// A handle of a bitmap that the library holds.
    /// </summary>
    public struct FIBITMAP
    {
        private IntPtr _data;

        internal FIBITMAP(IntPtr data)
        {
            _data = data;
        }

        public bool IsNull
        {
            get { return _data == IntPtr.Zero; }
        }

        internal IntPtr Data
        {
            get { return _data; }
        }

        public void SetNull()
        {
            _data = IntPtr.Zero;
        }
    }

    public static class FreeImage
    {
        private const string Library = "FreeImage";

        static FreeImage()
        {
            FreeImage_Initialise(0);
        }

        /// <summary>
        /// Decodes the rest of the stream in whatever format the library finds in it; a null handle
        /// when it can't.
        /// </summary>
        public static FIBITMAP LoadFromStream(Stream stream)
        {
            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                bytes = buffer.ToArray();
            }

            GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                IntPtr memory = FreeImage_OpenMemory(pinned.AddrOfPinnedObject(), (uint)bytes.Length);
                try
                {
                    int format = FreeImage_GetFileTypeFromMemory(memory, 0);
                    return format < 0 ? new FIBITMAP() : new FIBITMAP(FreeImage_LoadFromMemory(format, memory, 0));
                }
                finally
                {
                    FreeImage_CloseMemory(memory);
                }
            }
            finally
            {
                pinned.Free();
            }
        }

        /// <summary>
        /// Writes the bitmap to the file in the format; JPEG takes 8 or 24 bits a pixel, so another
        /// depth is written from a 24-bit copy.
        /// </summary>
        public static bool Save(FREE_IMAGE_FORMAT format, FIBITMAP dib, string filename, FREE_IMAGE_SAVE_FLAGS flags)
        {
            IntPtr data = dib.Data;
            bool converted = false;
            uint bpp = FreeImage_GetBPP(data);
            if (format == FREE_IMAGE_FORMAT.FIF_JPEG && bpp != 8 && bpp != 24)
            {
                data = FreeImage_ConvertTo24Bits(data);
                converted = true;
            }
            try
            {
                return FreeImage_Save((int)format, data, filename, (int)flags) != 0;
            }
            finally
            {
                if (converted)
                {
                    FreeImage_Unload(data);
                }
            }
        }

        public static void Unload(FIBITMAP dib)
        {
            FreeImage_Unload(dib.Data);
        }

        [DllImport(Library)]
        private static extern void FreeImage_Initialise(int loadLocalPluginsOnly);

        [DllImport(Library)]
        private static extern IntPtr FreeImage_OpenMemory(IntPtr data, uint sizeInBytes);

        [DllImport(Library)]
        private static extern void FreeImage_CloseMemory(IntPtr stream);

        [DllImport(Library)]
        private static extern int FreeImage_GetFileTypeFromMemory(IntPtr stream, int size);

        [DllImport(Library)]
        private static extern IntPtr FreeImage_LoadFromMemory(int format, IntPtr stream, int flags);

        [DllImport(Library)]
        private static extern int FreeImage_Save(int format, IntPtr dib, string filename, int flags);

        [DllImport(Library)]
        private static extern void FreeImage_Unload(IntPtr dib);

        [DllImport(Library)]
        private static extern uint FreeImage_GetBPP(IntPtr dib);

        [DllImport(Library)]
        private static extern IntPtr FreeImage_ConvertTo24Bits(IntPtr dib);
    }
}
