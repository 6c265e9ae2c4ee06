/*
 * Declares the entry points of the native DWF library that DwfFormat calls. They cover detection,
 * a reader that counts and extracts pages, a writer that produces content and hands it out in
 * pieces, and an error list. Handles from DWFCreateReader and DWFCreateWriter are released with
 * the matching Destroy call.
 */
using System;
using System.Runtime.InteropServices;

namespace A
{
    internal class DwfNative
    {
        /// <summary>
        /// Every DllImport below binds to this constant module name.
        /// </summary>
        internal const string DllName = "igdwf21nu.dll";
        internal static NW DllNameW = new NW(YOE.B(6760), YOE.B(4622));
        [DllImport(DllName)]
        internal static extern int DWFDetect([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int bufferSize);

        [DllImport(DllName)]
        internal static extern IntPtr DWFCreateReader([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int bufferSize, int rasterDpi);

        [DllImport(DllName)]
        internal static extern void DWFDestroyReader(IntPtr reader);

        [DllImport(DllName)]
        internal static extern int DWFGetPageCount(IntPtr reader);

        [DllImport(DllName)]
        internal static extern void DWFGetPageType(IntPtr reader, int index, ref int type, ref int size);

        [DllImport(DllName)]
        internal static extern void DWFReadRasterPage(IntPtr reader, int index, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int bufferSize);

        [DllImport(DllName)]
        internal static extern void DWFReadVectorPage(IntPtr reader, int index, ref IntPtr vectorData, ref int width, ref int height);

        [DllImport(DllName)]
        internal static extern IntPtr DWFCreateWriter(IntPtr vectorData, int width, int height, int dpi, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int bufferSize);

        [DllImport(DllName)]
        internal static extern IntPtr DWFDestroyWriter(IntPtr writer);

        [DllImport(DllName)]
        internal static extern int DWFWriteContent(IntPtr writer);

        /// <summary>
        /// As DwfFormat uses it, startPos is the running offset into the written content, and size
        /// bytes land at the start of buffer.
        /// </summary>
        [DllImport(DllName)]
        internal static extern void DWFFlushInternalBuffer(IntPtr writer, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int startPos, int size);

        /// <summary>
        /// The error functions take no handle, so the error list is not tied to any reader or
        /// writer; DwfFormat reads only the entry at DWFGetErrorCount() - 1.
        /// </summary>
        [DllImport(DllName)]
        internal static extern int DWFGetErrorCount();

        [DllImport(DllName)]
        internal static extern int DWFGetError(int index, ref int code, [MarshalAs(UnmanagedType.LPArray)] byte[] errorMsg, int msgBufferSize);

        [DllImport(DllName)]
        internal static extern void DWFClearErrors();
    }
}
