/*
 * Connects a native JPEG 2000 codec library to ImageGear pages through P/Invoke. Initialize hands
 * the library 35 static callback delegates, and the exported read, write, header, metadata and
 * page-count entry points then call back into this class. The callbacks that take a stream pointer
 * unmarshal it as a PageState and, where they move the metadata cursor or change fields, write the
 * copy back with Marshal.StructureToPtr, so that struct is the state shared between calls. DIB
 * callbacks work the same way on a DibBuffer marshalled into memory from exported_malloc. Metadata
 * travels both ways as a depth-first walk: AddMetadataItem builds an ImGear tree from enter, leaf
 * and leave steps, and EnumerateMetadata replays an existing tree one node per call.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.JPEG2K;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AssemblyInfo
{
    /// <summary>
    /// Every member is static apart from the nested types. State that lasts between callbacks lives
    /// in native memory as PageState and DibBuffer, or in the static delegate fields.
    /// </summary>
    internal class Jpeg2kNativeMethods
    {
        /// <summary>
        /// State that native code passes back to the stream, raster and metadata callbacks.
        /// PtrToStructure gives each callback a copy, so a change reaches later callbacks only
        /// after it is written back with StructureToPtr.
        /// </summary>
        public struct PageState : IDisposable
        {
            /// <summary>
            /// Stream object used by ReadFromStream, WriteToStream, SeekStream and
            /// GetStreamPosition through its QB, PB, PC, XB and SB members.
            /// </summary>
            public DataSource Context;

            private ImGearRasterPage raster;

            /// <summary>
            /// Tree the metadata cursor is inside. Null means the walk is at the head: either
            /// before the first tree is entered or after the root tree has been left.
            /// </summary>
            public ImGearMetadataTree CurrentTree;

            /// <summary>
            /// Position within CurrentTree.Children. AddMetadataItem inserts the next leaf here,
            /// and EnumerateMetadata reports the child at this position next.
            /// </summary>
            public int CurrentIndex;

            /// <summary>
            /// Unmanaged row buffer that GetRasterPointer fills and returns to native code. The
            /// Raster setter allocates it and Dispose releases it.
            /// </summary>
            public IntPtr BufferPointer;

            /// <summary>
            /// Head whose Child is the root of the metadata being built or enumerated. Its Format
            /// chooses between the JP2 and JPX tag tables in AddMetadataItem.
            /// </summary>
            public ImGearMetadataHead MetadataHead;

            public ImGearRasterPage Raster
            {
                get { return this.raster; }
                // Assigning a page with a DIB of positive width allocates a buffer for one row,
                // rounded up to whole 32-bit words. Assigning null, or a page whose DIB has zero
                // width, leaves BufferPointer as it was.
                set
                {
                    this.raster = value;
                    if (this.raster != null && ((ImGearPage)this.raster).DIB != null && ((ImGearPage)this.raster).DIB.Width > 0)
                    {
                        ImGearDIB dib = ((ImGearPage)this.raster).DIB;
                        // Bits per row are rounded up to a multiple of 32 and then turned into
                        // bytes. Width 100 at 8 bits and 3 channels is 2400 bits, already a
                        // multiple of 32, so 300 bytes. Width 10 at 1 bit and 1 channel is 10
                        // bits, rounded to 32, so 4 bytes. The product is formed in long before
                        // the cast back to int.
                        int size = (int)(((((long)dib.Width * (long)dib.BitsPerChannel * dib.ChannelCount) + 31L) & -32L) >> 3);
                        this.BufferPointer = Marshal.AllocHGlobal(size);
                    }
                }
            }

            /// <summary>
            /// Frees the row buffer and zeroes the pointer, so a second Dispose on the same copy
            /// does nothing. Being a struct, only the copy that Dispose is called on sees the
            /// zeroed pointer.
            /// </summary>
            public void Dispose()
            {
                if (this.BufferPointer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this.BufferPointer);
                    this.BufferPointer = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Image description behind the DIB pointers that native code holds. CreateDib and
        /// ExportPageDib marshal it into exported_malloc memory. The Dib callbacks read it back
        /// with PtrToStructure and, when they change it, write it back with StructureToPtr.
        /// </summary>
        public struct DibBuffer
        {
            public int Width;

            public int Height;

            public ImGearColorSpaceIDs ColorSpace;

            public int ChannelCount;

            /// <summary>
            /// One depth per channel. The constructor fills every entry with the same value.
            /// </summary>
            public int[] ChannelDepths;

            public ImGearResolution Resolution;

            /// <summary>
            /// Set by SetFlag and read by GetFlag; the constructor starts it at false.
            /// </summary>
            public bool IsFlagged;

            /// <summary>
            /// Palette table, four bytes per entry. It is allocated only for a palette color space
            /// and is null otherwise.
            /// </summary>
            public byte[] PixelData;

            public ImGearColorProfile Profile;

            /// <summary>
            /// Gives every channel the same depth and leaves Resolution at its default and Profile
            /// null. A palette table is allocated only when the color space id marks a palette.
            /// </summary>
            public DibBuffer(int width, int height, ImGearColorSpaceIDs colorSpace, int channelCount, int channelDepth)
            {
                this.Width = width;
                this.Height = height;
                this.ChannelCount = channelCount;
                this.ChannelDepths = new int[this.ChannelCount];
                for (int i = 0; i < this.ChannelCount; i++)
                {
                    this.ChannelDepths[i] = channelDepth;
                }

                this.ColorSpace = colorSpace;
                this.Resolution = default(ImGearResolution);
                this.IsFlagged = false;
                // Only the low eight bits of the color space id are compared with
                // PaletteColorSpace. The table holds one four-byte entry per possible index: depth
                // 8 gives 256 entries and 1024 bytes, and depth 4 gives 16 entries and 64 bytes.
                if (((int)colorSpace & 0xFF) == PaletteColorSpace)
                {
                    this.PixelData = new byte[(1 << channelDepth) * 4];
                }
                else
                {
                    this.PixelData = null;
                }

                this.Profile = null;
            }
        }

        /// <summary>
        /// Copy of an image resolution that SetAttributeValue writes into native memory. Its
        /// declared field order (XNumerator, XDenominator, YNumerator, YDenominator, Units) is the
        /// order native code receives.
        /// </summary>
        public struct ResolutionInfo
        {
            public int XNumerator;

            public int XDenominator;

            public int YNumerator;

            public int YDenominator;

            public ImGearResolutionUnits Units;

            public ResolutionInfo(IImGearResolution resolution)
            {
                this.Units = resolution.Units;
                this.XDenominator = resolution.XDenominator;
                this.YDenominator = resolution.YDenominator;
                this.XNumerator = resolution.XNumerator;
                this.YNumerator = resolution.YNumerator;
            }
        }

        /// <summary>
        /// Native read request, handled by ReadFromStream. The return value is the number of bytes
        /// delivered, marshalled as a four-byte int.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int StreamReadCallback(IntPtr Ios, IntPtr pBuffer, int BytesToRead);

        /// <summary>
        /// Handled by ExportPageDib, which builds the DIB from the state's page alone and returns
        /// it through DibPtr.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int OpenDibCallback(IntPtr IosPtr, out IntPtr DibPtr, IntPtr lpfnPrepareSavingParamsEx, IntPtr lpImageCtl, int nCompression, bool bUseRunEnds);

        /// <summary>
        /// Native write request, handled by WriteToStream. The return value is the number of bytes
        /// accepted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int StreamWriteCallback(IntPtr Ios, IntPtr pBuffer, int BytesToWrite);

        /// <summary>
        /// The bool return is marshalled as a single byte. Bool parameters in these delegates carry
        /// no MarshalAs and keep the default four-byte marshalling.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool StreamSeekCallback(IntPtr Ios, int Offset, int Flag);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int StreamPositionCallback(IntPtr Ios);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int WriteTagCallback(IntPtr Ios, ImGearJP2TagIDs itemId, IntPtr pBuffer, int nBytesToWrite, int ValueType);

        /// <summary>
        /// Handled by SetRasterRow. Native code supplies len bytes for the given row; the return is
        /// 0 when the row is stored and 1 when an exception occurred.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int ReadRowCallback(IntPtr Ios, IntPtr pBuffer, int row, int len);

        /// <summary>
        /// Handled by AddMetadataItem. ItemType carries a NodeStep value (1 enter, 2 leaf, 3
        /// leave), and ValueType carries a native data kind, which is the ImGear type plus 20.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool GetMetadataItemCallback(IntPtr Ios, int FormatID, IntPtr ItemName, uint ItemID, uint ItemType, IntPtr ItemValue, uint ValueType, int ValueLength, bool ReadOnlyValue);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int SetMetadataItemCallback(IntPtr Ios, int memtag, int FormatID, IntPtr ItemName, uint ItemID, uint ItemType, IntPtr ItemValue, uint ValueType, int ValueLength, bool ReadOnlyValue);

        /// <summary>
        /// Handled by GetMetadataItem. The out parameters return a replacement value in
        /// exported_malloc memory, its type, length and buffer size, and whether a replacement was
        /// produced.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int ConvertMetadataItemCallback(IntPtr Ios, int memtag, int FormatID, IntPtr ItemName, uint ItemID, uint ItemType, IntPtr ItemValue, uint ValueType, int ValueLength, bool ReadOnlyValue, out IntPtr new_value, out uint new_value_type, out int new_value_length, out int buffer_size, out bool value_changed);

        /// <summary>
        /// Handled by SeekMetadataNode, which moves the metadata cursor and always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool SetMetadataValueCallback(IntPtr Ios, int FormatID, IntPtr ItemName, uint ItemID, uint ItemType, IntPtr ItemValue, uint ValueType, int ValueLength, bool ReadOnlyValue, IntPtr NewItemValue, IntPtr NewValueType, IntPtr NewValueLength);

        /// <summary>
        /// Handled by GetMetadataValue, which returns whether more nodes follow.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool GetMetadataValueCallback(IntPtr Ios, int FormatID, out IntPtr ItemName, out uint ItemID, out uint ItemType, out IntPtr ItemValue, out uint ValueType, out int ValueLength, out bool ReadOnlyValue);

        /// <summary>
        /// Handled by EnumerateMetadata. It has no MarshalAs on the return, so the int uses the
        /// default four-byte marshalling.
        /// </summary>
        public delegate int EnumerateMetadataCallback(IntPtr Ios, int memtag, int FormatID, out IntPtr ItemName, out uint ItemID, out uint ItemType, out IntPtr ItemValue, out uint ValueType, out int ValueLength, out bool ReadOnlyValue, out int BufferSize, out bool ValueChanged);

        /// <summary>
        /// Handled by GetRasterPointer. The bool result is false on success and true on failure.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool GetRasterCallback(IntPtr Ios, int Row, out IntPtr Raster);

        /// <summary>
        /// channeldepths_ arrives as an int array; CreateDib reads only its first element.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int CreateDibCallback(out IntPtr Dib, int width_, int height_, ImGearColorSpaceIDs id_, int channelcount_, int[] channeldepths_);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibReleaseCallback(IntPtr DibPtr);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibResolutionCallback(IntPtr DibPtr, IntPtr res, int size);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibRasterCallback(IntPtr DibPtr, IntPtr res, int size);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibInfoCallback(IntPtr Dib, IntPtr res);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibProfileCallback(IntPtr DibPtr, IntPtr ICC, int size);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int GetSignCallback(IntPtr Dib, bool sign);

        /// <summary>
        /// Handled by GetFlag, which reports the DibBuffer's IsFlagged through the out parameter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibIdCallback(IntPtr Dib, out bool sign);

        /// <summary>
        /// Handled by GetDibId, which returns the DibBuffer's Width.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibIdCallbackPlaceholder(IntPtr DibPtr);

        /// <summary>
        /// Handled by SetColorProfileBuffer, which attaches the bytes to the page as a color
        /// profile.
        /// </summary>
        public delegate void WriteProfileCallback(IntPtr Ios, IntPtr ICC, int size);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibChannelCountCallback(IntPtr DibPtr);

        /// <summary>
        /// Handled by GetColorProfileBuffer. The returned buffer comes from exported_malloc, or is
        /// IntPtr.Zero with size 0 when the page has no profile.
        /// </summary>
        public delegate void ReadProfileCallback(IntPtr Ios, out IntPtr ICC, out int size);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibDepthCallback(IntPtr DibPtr);

        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool SetAttributeCallback(IntPtr Ios, int nAttributeID, IntPtr lpAttributeValue);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibPageCountCallback(IntPtr DibPtr);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibRowCountCallback(IntPtr DibPtr);

        [return: MarshalAs(UnmanagedType.I4)]
        public delegate int DibRowReadCallback(IntPtr DibPtr, int ChannelCount, IntPtr pBuffer);

        /// <summary>
        /// Handled by ConvertPixelsNoop, which returns 1 for every call.
        /// </summary>
        public delegate int ConvertPixelsCallback(int channelCount, int channelDepth, int pixelCount, IntPtr src, IntPtr dst, int dstSize);

        /// <summary>
        /// Handled by PackPixels. Only one-channel, one-bit requests return 0.
        /// </summary>
        public delegate int PackPixelsCallback(int channelCount, int channelDepth, int pixelCount, IntPtr src, IntPtr dst, int dstSize);

        /// <summary>
        /// The description arrives as an ANSI C string pointer; the same holds for WarningCallback.
        /// </summary>
        public delegate int ErrorCallback(int code, IntPtr description);

        public delegate int WarningCallback(int code, IntPtr description);

        /// <summary>
        /// Handled by ReadColorSpace, which parses Size bytes of profile data and reports only the
        /// resulting color space.
        /// </summary>
        public delegate int ProfileColorSpaceCallback(IntPtr ICC, int Size, out ImGearColorSpaceIDs Id);

        /// <summary>
        /// Library named by every DllImport below. A failure to load it on the init_j2k8 call is
        /// caught in Initialize.
        /// </summary>
        private const string LibraryName = "igjpeg2k21nu.dll";

        private const string LibraryVersion = "22.1.0.0";

        /// <summary>
        /// Compared with the low byte of a color space id in DibBuffer's constructor to decide
        /// whether a palette table is needed.
        /// </summary>
        private const int PaletteColorSpace = 3;

        /// <summary>
        /// ImGear metadata format numbers for JP2 and JPX. ToMetadataFormat and
        /// ToMetadataFormatKind map them to and from the native ids 100 and 101.
        /// </summary>
        private const int Jp2MetadataFormat = 45;

        private const int JpxMetadataFormat = 47;

        /// <summary>
        /// ImGear tags of the JP2 and JPX root trees. They carry the same numbers as the format
        /// values, and native tags 100 and 101 map to them.
        /// </summary>
        private const int Jp2RootTag = 45;

        private const int JpxRootTag = 47;

        /// <summary>
        /// ImGear tags that the small native tags 6, 3, 5, 2 and 11 are renumbered to. Tag 1006
        /// string data is handled as UTF-8 or raw bytes rather than ANSI.
        /// </summary>
        private const int ImGearTag1002 = 1002;

        private const int ImGearTag1003 = 1003;

        private const int ImGearTag1005 = 1005;

        private const int ImGearTag1006 = 1006;

        private const int ImGearTag1007 = 1007;

        /// <summary>
        /// ImGear native data type numbers. The native library's value type for each is 20 higher:
        /// 22 for bytes, 25 for ints, 28 for strings, 31 for floats and 33 for raw data.
        /// </summary>
        private const int NativeByteType = 2;

        private const int NativeIntType = 5;

        private const int NativeStringType = 8;

        private const int NativeFloatType = 11;

        private const int NativeRawType = 13;

        /// <summary>
        /// Error and warning codes passed to ImGearException and ImGearWarning. NativeErrorCode is
        /// used for every message that comes from the native library.
        /// </summary>
        private const int UnsupportedTypeErrorCode = 2;

        private const int MetadataErrorCode = 10;

        private const int NativeErrorCode = 28;

        private const int MetadataWarningCode = 38;

        private const int LibraryNotFoundErrorCode = 39;

        private static DV nativeLibrary = new DV(EmbeddedStringTable.ReadString(1905), EmbeddedStringTable.ReadString(1938));

        /// <summary>
        /// Each callback delegate is kept in a static field so the garbage collector cannot reclaim
        /// it while native code still holds the function pointer that init_j2k8 made from it.
        /// </summary>
        private static StreamReadCallback readFromStreamCallback = new StreamReadCallback(ReadFromStream);

        private static StreamWriteCallback writeToStreamCallback = new StreamWriteCallback(WriteToStream);

        private static StreamSeekCallback seekStreamCallback = new StreamSeekCallback(SeekStream);

        private static StreamPositionCallback getStreamPositionCallback = new StreamPositionCallback(GetStreamPosition);

        private static CreateDibCallback createDibCallback = new CreateDibCallback(CreateDib);

        private static DibInfoCallback setResolutionCallback = new DibInfoCallback(SetResolution);

        private static DibProfileCallback setColorProfileCallback = new DibProfileCallback(SetColorProfile);

        private static GetSignCallback setFlagCallback = new GetSignCallback(SetFlag);

        private static DibIdCallbackPlaceholder getDibIdCallback = new DibIdCallbackPlaceholder(GetDibId);

        private static DibChannelCountCallback getChannelCountCallback = new DibChannelCountCallback(GetChannelCount);

        private static DibDepthCallback getDepthCallback = new DibDepthCallback(GetDepth);

        private static DibPageCountCallback getColorSpaceCallback = new DibPageCountCallback(GetColorSpace);

        private static DibRowCountCallback getChannelsCallback = new DibRowCountCallback(GetChannels);

        private static DibRowReadCallback copyChannelDataCallback = new DibRowReadCallback(CopyChannelData);

        private static GetMetadataItemCallback addMetadataItemCallback = new GetMetadataItemCallback(AddMetadataItem);

        private static SetMetadataValueCallback seekMetadataNodeCallback = new SetMetadataValueCallback(SeekMetadataNode);

        private static GetMetadataValueCallback getMetadataValueCallback = new GetMetadataValueCallback(GetMetadataValue);

        private static SetMetadataItemCallback addMetadataItemResultCallback = new SetMetadataItemCallback(AddMetadataItemResult);

        private static ConvertMetadataItemCallback getMetadataItemCallback = new ConvertMetadataItemCallback(GetMetadataItem);

        private static EnumerateMetadataCallback enumerateMetadataCallback = new EnumerateMetadataCallback(EnumerateMetadata);

        private static ReadRowCallback setRasterRowCallback = new ReadRowCallback(SetRasterRow);

        private static GetRasterCallback getRasterPointerCallback = new GetRasterCallback(GetRasterPointer);

        /// <summary>
        /// Bound to ConvertPixelsNoop, so every pixel conversion request is answered with 1.
        /// </summary>
        private static ConvertPixelsCallback convertPixelsCallback = new ConvertPixelsCallback(ConvertPixelsNoop);

        private static PackPixelsCallback packPixelsCallback = new PackPixelsCallback(PackPixels);

        private static SetAttributeCallback setAttributeValueCallback = new SetAttributeCallback(SetAttributeValue);

        private static DibReleaseCallback getRasterLengthCallback = new DibReleaseCallback(GetRasterLength);

        private static DibResolutionCallback setRasterBufferCallback = new DibResolutionCallback(SetRasterBuffer);

        private static DibRasterCallback copyRasterBufferCallback = new DibRasterCallback(CopyRasterBuffer);

        private static OpenDibCallback exportPageDibCallback = new OpenDibCallback(ExportPageDib);

        private static DibIdCallback getFlagCallback = new DibIdCallback(GetFlag);

        private static ErrorCallback errorCallback = new ErrorCallback(ThrowNativeError);

        private static WarningCallback warningCallback = new WarningCallback(LogNativeWarning);

        private static ProfileColorSpaceCallback readColorSpaceCallback = new ProfileColorSpaceCallback(ReadColorSpace);

        private static WriteProfileCallback setColorProfileBufferCallback = new WriteProfileCallback(SetColorProfileBuffer);

        private static ReadProfileCallback getColorProfileBufferCallback = new ReadProfileCallback(GetColorProfileBuffer);

        /// <summary>
        /// Registers the callbacks by position. The argument order must match the native signature,
        /// and Initialize must pass the delegates in the same order, or the library will call the
        /// wrong methods.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "init_j2k8")]
        public static extern void init_j2k8(
            [MarshalAs(UnmanagedType.FunctionPtr)] StreamReadCallback readFromStream,
            [MarshalAs(UnmanagedType.FunctionPtr)] StreamWriteCallback writeToStream,
            [MarshalAs(UnmanagedType.FunctionPtr)] StreamSeekCallback seekStream,
            [MarshalAs(UnmanagedType.FunctionPtr)] StreamPositionCallback getStreamPosition,
            [MarshalAs(UnmanagedType.FunctionPtr)] CreateDibCallback createDib,
            [MarshalAs(UnmanagedType.FunctionPtr)] OpenDibCallback exportPageDib,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibInfoCallback setResolution,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibProfileCallback setColorProfile,
            [MarshalAs(UnmanagedType.FunctionPtr)] GetSignCallback setFlag,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibIdCallback getFlag,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibIdCallbackPlaceholder getDibId,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibChannelCountCallback getChannelCount,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibDepthCallback getDepth,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibPageCountCallback getColorSpace,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibRowCountCallback getChannels,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibRowReadCallback copyChannelData,
            [MarshalAs(UnmanagedType.FunctionPtr)] GetMetadataItemCallback addMetadataItem,
            [MarshalAs(UnmanagedType.FunctionPtr)] SetMetadataValueCallback seekMetadataNode,
            [MarshalAs(UnmanagedType.FunctionPtr)] GetMetadataValueCallback getMetadataValue,
            [MarshalAs(UnmanagedType.FunctionPtr)] SetMetadataItemCallback addMetadataItemResult,
            [MarshalAs(UnmanagedType.FunctionPtr)] ConvertMetadataItemCallback getMetadataItem,
            [MarshalAs(UnmanagedType.FunctionPtr)] EnumerateMetadataCallback enumerateMetadata,
            [MarshalAs(UnmanagedType.FunctionPtr)] ReadRowCallback setRasterRow,
            [MarshalAs(UnmanagedType.FunctionPtr)] GetRasterCallback getRasterPointer,
            [MarshalAs(UnmanagedType.FunctionPtr)] SetAttributeCallback setAttributeValue,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibResolutionCallback setRasterBuffer,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibRasterCallback copyRasterBuffer,
            [MarshalAs(UnmanagedType.FunctionPtr)] DibReleaseCallback getRasterLength,
            [MarshalAs(UnmanagedType.FunctionPtr)] ErrorCallback error,
            [MarshalAs(UnmanagedType.FunctionPtr)] WarningCallback warning,
            [MarshalAs(UnmanagedType.FunctionPtr)] ProfileColorSpaceCallback readColorSpace,
            [MarshalAs(UnmanagedType.FunctionPtr)] WriteProfileCallback setColorProfileBuffer,
            [MarshalAs(UnmanagedType.FunctionPtr)] ReadProfileCallback getColorProfileBuffer,
            [MarshalAs(UnmanagedType.FunctionPtr)] ConvertPixelsCallback convertPixels,
            [MarshalAs(UnmanagedType.FunctionPtr)] PackPixelsCallback packPixels);

        /// <summary>
        /// Allocates size bytes inside the native library. DIB structs, profile copies and metadata
        /// values handed to native code come from here. The row buffer in PageState.BufferPointer
        /// instead comes from Marshal.AllocHGlobal.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "exported_malloc")]
        public static extern IntPtr exported_malloc(int size);

        /// <summary>
        /// The JP2 and JPX entry points mirror each other. Only ig_net_jpx_write takes a
        /// compression together with a page index and page count, and only the JPX side has
        /// ig_net_jpx_count_pages.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "ig_net_jp2_read")]
        public static extern int ig_net_jp2_read(IntPtr state, ref ImGearJPEG2K.NativeOptions options, double[] values, int pageIndex);

        [DllImport(LibraryName, EntryPoint = "ig_net_jp2_write")]
        public static extern int ig_net_jp2_write(IntPtr state, ref ImGearJPEG2K.NativeOptions options, double[] values);

        [DllImport(LibraryName, EntryPoint = "get_ig_jp2_net_header")]
        public static extern int get_ig_jp2_net_header(IntPtr state, ref ImGearJPEG2K.NativeOptions options, double[] values, out IntPtr header);

        [DllImport(LibraryName, EntryPoint = "ig_net_jp2_update_page_metadata")]
        public static extern int ig_net_jp2_update_page_metadata(IntPtr state, IntPtr metadata, ref ImGearJPEG2K.NativeOptions options, int pageIndex);

        [DllImport(LibraryName, EntryPoint = "ig_net_jpx_read")]
        public static extern int ig_net_jpx_read(IntPtr state, ref ImGearJPEG2K.NativeOptions options, double[] values, int pageIndex);

        [DllImport(LibraryName, EntryPoint = "ig_net_jpx_write")]
        public static extern int ig_net_jpx_write(IntPtr state, ImGearJPEG2KCompressions compression, ref ImGearJPEG2K.NativeOptions options, double[] values, int pageIndex, int pageCount);

        [DllImport(LibraryName, EntryPoint = "get_ig_jpx_net_header")]
        public static extern int get_ig_jpx_net_header(IntPtr state, ref ImGearJPEG2K.NativeOptions options, double[] values, out IntPtr header);

        [DllImport(LibraryName, EntryPoint = "ig_net_jpx_update_page_metadata")]
        public static extern int ig_net_jpx_update_page_metadata(IntPtr state, IntPtr metadata, ref ImGearJPEG2K.NativeOptions options, int pageIndex);

        [DllImport(LibraryName, EntryPoint = "ig_net_jpx_count_pages")]
        public static extern int ig_net_jpx_count_pages(IntPtr state, ref ImGearJPEG2K.NativeOptions options);

        /// <summary>
        /// Native kind 100 (Jp2) becomes ImGear format 45 and 101 (Jpx) becomes 47; any other kind
        /// gives 0.
        /// </summary>
        private static ImGearMetadataFormats ToMetadataFormat(MetadataFormatKind kind)
        {
            switch (kind)
            {
                case MetadataFormatKind.Jp2:
                    return (ImGearMetadataFormats)Jp2MetadataFormat;
                case MetadataFormatKind.Jpx:
                    return (ImGearMetadataFormats)JpxMetadataFormat;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// ImGear format 45 becomes Jp2 and 47 becomes Jpx; any other format gives Unknown, which
        /// later makes ToTagId return 0.
        /// </summary>
        private static MetadataFormatKind ToMetadataFormatKind(ImGearMetadataFormats format)
        {
            switch ((int)format)
            {
                case Jp2MetadataFormat:
                    return MetadataFormatKind.Jp2;
                case JpxMetadataFormat:
                    return MetadataFormatKind.Jpx;
                default:
                    return MetadataFormatKind.Unknown;
            }
        }

        /// <summary>
        /// Five native tags are renumbered: 100 to 45, 6 to 1002, 3 to 1003, 5 to 1005 and 2 to
        /// 1006. Other values from 4 to 30 keep their number, and anything else gives 0, which
        /// AddMetadataItem reports as an error. For example, 9 gives 9 and 50 gives 0.
        /// </summary>
        private static ImGearJP2TagIDs ToJp2TagId(Jp2TagKind kind)
        {
            switch (kind)
            {
                case Jp2TagKind.Tag100:
                    return (ImGearJP2TagIDs)Jp2RootTag;
                case Jp2TagKind.Tag6:
                    return (ImGearJP2TagIDs)ImGearTag1002;
                case Jp2TagKind.Tag3:
                    return (ImGearJP2TagIDs)ImGearTag1003;
                case Jp2TagKind.Tag5:
                    return (ImGearJP2TagIDs)ImGearTag1005;
                case Jp2TagKind.Tag2:
                    return (ImGearJP2TagIDs)ImGearTag1006;
            }

            // The switch runs first, so 5 and 6 are renumbered even though they lie inside 4..30.
            // The range test compares numbers, so 10 to 19 also pass through although no member is
            // named for them.
            if (kind >= Jp2TagKind.Tag4 && kind <= Jp2TagKind.Tag30)
            {
                return (ImGearJP2TagIDs)kind;
            }

            return 0;
        }

        /// <summary>
        /// Inverse of ToJp2TagId for the five renumbered tags. ImGear tags from 4 to 30 come back
        /// unchanged, so ImGear 5 or 6 returns as native 5 or 6.
        /// </summary>
        private static Jp2TagKind ToJp2TagKind(ImGearJP2TagIDs tagId)
        {
            switch ((int)tagId)
            {
                case Jp2RootTag:
                    return Jp2TagKind.Tag100;
                case ImGearTag1002:
                    return Jp2TagKind.Tag6;
                case ImGearTag1003:
                    return Jp2TagKind.Tag3;
                case ImGearTag1005:
                    return Jp2TagKind.Tag5;
                case ImGearTag1006:
                    return Jp2TagKind.Tag2;
            }

            if ((int)tagId >= 4 && (int)tagId <= 30)
            {
                return (Jp2TagKind)tagId;
            }

            return 0;
        }

        /// <summary>
        /// Differs from the JP2 table: 101 becomes 47, and 11 becomes 1007. There is no 1005 entry,
        /// so native 5 passes through as 5.
        /// </summary>
        private static ImGearJPXTagIDs ToJpxTagId(JpxTagKind kind)
        {
            switch (kind)
            {
                case JpxTagKind.Tag101:
                    return (ImGearJPXTagIDs)JpxRootTag;
                case JpxTagKind.Tag6:
                    return (ImGearJPXTagIDs)ImGearTag1002;
                case JpxTagKind.Tag3:
                    return (ImGearJPXTagIDs)ImGearTag1003;
                case JpxTagKind.Tag11:
                    return (ImGearJPXTagIDs)ImGearTag1007;
                case JpxTagKind.Tag2:
                    return (ImGearJPXTagIDs)ImGearTag1006;
            }

            if (kind >= JpxTagKind.Tag4 && kind <= JpxTagKind.Tag30)
            {
                return (ImGearJPXTagIDs)kind;
            }

            return 0;
        }

        /// <summary>
        /// Inverse of ToJpxTagId. ImGear 47 becomes 101, 1007 becomes 11, and values from 4 to 30
        /// pass through.
        /// </summary>
        private static JpxTagKind ToJpxTagKind(ImGearJPXTagIDs tagId)
        {
            switch ((int)tagId)
            {
                case JpxRootTag:
                    return JpxTagKind.Tag101;
                case ImGearTag1002:
                    return JpxTagKind.Tag6;
                case ImGearTag1003:
                    return JpxTagKind.Tag3;
                case ImGearTag1007:
                    return JpxTagKind.Tag11;
                case ImGearTag1006:
                    return JpxTagKind.Tag2;
            }

            if ((int)tagId >= 4 && (int)tagId <= 30)
            {
                return (JpxTagKind)tagId;
            }

            return 0;
        }

        /// <summary>
        /// Chooses the JP2 or JPX table by format kind; Unknown gives 0. For example, Jpx with
        /// native 11 gives 1007, while Jp2 with native 11 gives 11 through the pass-through range.
        /// </summary>
        private static int ToTagId(MetadataFormatKind kind, int nativeTag)
        {
            switch (kind)
            {
                case MetadataFormatKind.Jp2:
                    return (int)ToJp2TagId((Jp2TagKind)nativeTag);
                case MetadataFormatKind.Jpx:
                    return (int)ToJpxTagId((JpxTagKind)nativeTag);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns tag unchanged for every format.
        /// </summary>
        private static int ResolveTag(ImGearMetadataFormats format, int tag)
        {
            switch ((int)format)
            {
                case Jp2MetadataFormat:
                    ToJp2TagKind((ImGearJP2TagIDs)tag);
                    break;
                case JpxMetadataFormat:
                    ToJpxTagKind((ImGearJPXTagIDs)tag);
                    break;
            }

            return tag;
        }

        /// <summary>
        /// Native data kinds 21 to 35 map to ImGear types 1 to 15 by subtracting 20, so 25 becomes
        /// 5, the int type. Any other kind gives 0, which CreateMetadataLeaf rejects.
        /// </summary>
        private static ImGearNativeDataTypes ToNativeDataType(NativeDataKind kind)
        {
            if (kind >= NativeDataKind.Type21 && kind <= NativeDataKind.Type35)
            {
                return (ImGearNativeDataTypes)((int)kind - 20);
            }

            return 0;
        }

        /// <summary>
        /// Adds 20 to ImGear types 1 to 15, so 5 becomes 25. Any other type gives 0.
        /// </summary>
        private static NativeDataKind ToNativeDataKind(ImGearNativeDataTypes dataType)
        {
            if ((int)dataType >= 1 && (int)dataType <= 15)
            {
                return (NativeDataKind)((int)dataType + 20);
            }

            return 0;
        }

        /// <summary>
        /// pairs holds native and ImGear tags side by side: the even index is the native tag and
        /// the following odd index its ImGear tag. The first native match wins and an unmatched tag
        /// is returned as is. For example, 101 gives 47, 6 gives 1002, and 5 or 9 stay 5 or 9.
        /// Unlike ToJp2TagId and ToJpxTagId, the table does not depend on the format.
        /// </summary>
        private static uint ToImGearTag(uint nativeTag)
        {
            uint result = nativeTag;
            uint[] pairs = new uint[] { 101u, 47u, 100u, 45u, 6u, 1002u, 3u, 1003u, 2u, 1006u, 11u, 1007u };
            for (int i = 0; i < pairs.Length / 2; i++)
            {
                if (pairs[i * 2] == nativeTag)
                {
                    result = pairs[i * 2 + 1];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Same pairs read the other way round: 1002 gives 6 and 45 gives 100. An unmatched tag,
        /// such as 1005, is returned unchanged.
        /// </summary>
        private static uint ToNativeTag(uint tag)
        {
            uint[] pairs = new uint[] { 101u, 47u, 100u, 45u, 6u, 1002u, 3u, 1003u, 2u, 1006u, 11u, 1007u };
            for (int i = 0; i < pairs.Length / 2; i++)
            {
                if (pairs[i * 2 + 1] == tag)
                {
                    return pairs[i * 2];
                }
            }

            return tag;
        }

        /// <summary>
        /// Length of the palette table in bytes. Only a DibBuffer created for a palette color space
        /// has a PixelData array.
        /// </summary>
        public static int GetRasterLength(IntPtr dib)
        {
            return ((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).PixelData.Length;
        }

        /// <summary>
        /// count is in four-byte palette entries, so 256 entries copy 1024 bytes into PixelData.
        /// The changed struct is then written back, with fDeleteOld true so the old native contents
        /// are released first.
        /// </summary>
        public static int SetRasterBuffer(IntPtr dib, IntPtr source, int count)
        {
            DibBuffer buffer = (DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer));
            Marshal.Copy(source, buffer.PixelData, 0, count * 4);
            Marshal.StructureToPtr(buffer, dib, true);
            return 0;
        }

        /// <summary>
        /// Reverse of SetRasterBuffer: copies count four-byte palette entries, count * 4 bytes,
        /// from PixelData into destination.
        /// </summary>
        public static int CopyRasterBuffer(IntPtr dib, IntPtr destination, int count)
        {
            Marshal.Copy(((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).PixelData, 0, destination, count * 4);
            return 0;
        }

        /// <summary>
        /// Builds a DibBuffer from the native request, using channelDepths[0] as the depth of every
        /// channel, and returns it in exported_malloc memory. fDeleteOld is false because the new
        /// block holds nothing to release. Always returns 0.
        /// </summary>
        public static int CreateDib(out IntPtr dib, int width, int height, ImGearColorSpaceIDs colorSpace, int channelCount, int[] channelDepths)
        {
            DibBuffer buffer = new DibBuffer(width, height, colorSpace, channelCount, channelDepths[0]);
            IntPtr pointer = exported_malloc(Marshal.SizeOf((object)buffer));
            Marshal.StructureToPtr(buffer, pointer, false);
            dib = pointer;
            return 0;
        }

        /// <summary>
        /// Describes the state's current page as a newly allocated DibBuffer. It takes the size,
        /// color space and channel count from the page DIB, takes only the first channel depth, and
        /// copies the palette into PixelData.
        /// </summary>
        public static int ExportPageDib(IntPtr state, out IntPtr dibPointer, IntPtr prepareSavingParams, IntPtr imageControl, int compression, bool useRunEnds)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            ImGearRasterPage page = pageState.Raster;
            ImGearDIB dib = ((ImGearPage)page).DIB;
            DibBuffer buffer = new DibBuffer(dib.Width, dib.Height, dib.ColorSpace.Value, dib.ChannelCount, dib.ChannelDepths[0]);
            if (dib.Palette != null)
            {
                // Each palette entry becomes four bytes in the order blue, green, red, reserved.
                // Entry 1 fills bytes 4 to 7, with blue at byte 4 and red at byte 6.
                for (int i = 0; i < dib.Palette.Length; i++)
                {
                    buffer.PixelData[i * 4 + 2] = dib.Palette[i].Red;
                    buffer.PixelData[i * 4 + 1] = dib.Palette[i].Green;
                    buffer.PixelData[i * 4] = dib.Palette[i].Blue;
                    buffer.PixelData[i * 4 + 3] = dib.Palette[i].Reserved;
                }
            }

            IntPtr pointer = exported_malloc(Marshal.SizeOf((object)buffer));
            Marshal.StructureToPtr(buffer, pointer, false);
            dibPointer = pointer;
            return 0;
        }

        /// <summary>
        /// Reads five consecutive 32-bit ints: X numerator, X denominator, Y numerator, Y
        /// denominator, units. It stores them in the DibBuffer's Resolution and writes the struct
        /// back.
        /// </summary>
        public static int SetResolution(IntPtr dib, IntPtr resolution)
        {
            int[] values = new int[5];
            Marshal.Copy(resolution, values, 0, 5);
            DibBuffer buffer = (DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer));
            buffer.Resolution.XNumerator = values[0];
            buffer.Resolution.XDenominator = values[1];
            buffer.Resolution.YNumerator = values[2];
            buffer.Resolution.YDenominator = values[3];
            buffer.Resolution.Units = (ImGearResolutionUnits)values[4];
            Marshal.StructureToPtr(buffer, dib, true);
            return 0;
        }

        /// <summary>
        /// Copies size bytes of profile data into a managed array, attaches a new
        /// ImGearColorProfile to the DibBuffer and writes it back.
        /// </summary>
        public static int SetColorProfile(IntPtr dib, IntPtr profile, int size)
        {
            byte[] data = new byte[size];
            Marshal.Copy(profile, data, 0, size);
            DibBuffer buffer = (DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer));
            buffer.Profile = new ImGearColorProfile(data);
            Marshal.StructureToPtr(buffer, dib, true);
            return 0;
        }

        /// <summary>
        /// Parses size bytes as an ImGearColorProfile only to report its ColorSpace. Nothing is
        /// stored, and the return is always 0.
        /// </summary>
        public static int ReadColorSpace(IntPtr profile, int size, out ImGearColorSpaceIDs colorSpace)
        {
            byte[] data = new byte[size];
            Marshal.Copy(profile, data, 0, size);
            colorSpace = new ImGearColorProfile(data).ColorSpace;
            return 0;
        }

        /// <summary>
        /// Stores flag in IsFlagged and writes the struct back so later GetFlag calls see it.
        /// </summary>
        public static int SetFlag(IntPtr dib, bool flag)
        {
            DibBuffer buffer = (DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer));
            buffer.IsFlagged = flag;
            Marshal.StructureToPtr(buffer, dib, true);
            return 0;
        }

        /// <summary>
        /// Reports IsFlagged. The struct is written back unchanged.
        /// </summary>
        public static int GetFlag(IntPtr dib, out bool flag)
        {
            DibBuffer buffer = (DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer));
            flag = buffer.IsFlagged;
            Marshal.StructureToPtr(buffer, dib, true);
            return 0;
        }

        /// <summary>
        /// Returns the DibBuffer's Width.
        /// </summary>
        public static int GetDibId(IntPtr dib)
        {
            return ((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).Width;
        }

        /// <summary>
        /// Returns the DibBuffer's Height.
        /// </summary>
        public static int GetChannelCount(IntPtr dib)
        {
            return ((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).Height;
        }

        /// <summary>
        /// Returns the first channel depth, which the constructor copies to every channel.
        /// </summary>
        public static int GetDepth(IntPtr dib)
        {
            return ((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).ChannelDepths[0];
        }

        /// <summary>
        /// Returns the full ColorSpace id as an int, not just the low byte that the constructor
        /// tests.
        /// </summary>
        public static int GetColorSpace(IntPtr dib)
        {
            return (int)((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).ColorSpace;
        }

        /// <summary>
        /// Returns the DibBuffer's ChannelCount.
        /// </summary>
        public static int GetChannels(IntPtr dib)
        {
            return ((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).ChannelCount;
        }

        /// <summary>
        /// Copies count ints from ChannelDepths to destination. A count larger than ChannelCount
        /// makes Marshal.Copy throw.
        /// </summary>
        public static int CopyChannelData(IntPtr dib, int count, IntPtr destination)
        {
            Marshal.Copy(((DibBuffer)Marshal.PtrToStructure(dib, typeof(DibBuffer))).ChannelDepths, 0, destination, count);
            return 0;
        }

        /// <summary>
        /// Answers two attribute requests by writing into attributeValue. Id 18 receives a zero
        /// int, and id 4 receives the page DIB's resolution as a ResolutionInfo; any other id
        /// leaves the buffer untouched. The result is false in every case, and the PageState is
        /// only read.
        /// </summary>
        public static bool SetAttributeValue(IntPtr state, int attributeId, IntPtr attributeValue)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            if (attributeId == 18)
            {
                Marshal.WriteInt32(attributeValue, 0);
            }
            else if (attributeId == 4)
            {
                ResolutionInfo resolution = new ResolutionInfo(((ImGearPage)pageState.Raster).DIB.ImageResolution);
                Marshal.StructureToPtr(resolution, attributeValue, false);
            }

            return false;
        }

        /// <summary>
        /// Copies size bytes into a new ImGearColorProfile, assigns it to the page's ColorProfile,
        /// then writes the state back.
        /// </summary>
        public static void SetColorProfileBuffer(IntPtr state, IntPtr profile, int size)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            byte[] data = new byte[size];
            Marshal.Copy(profile, data, 0, size);
            pageState.Raster.ColorProfile = new ImGearColorProfile(data);
            Marshal.StructureToPtr(pageState, state, true);
        }

        /// <summary>
        /// Hands the page's profile to native code as a copy in exported_malloc memory, together
        /// with its length. With no profile it returns IntPtr.Zero and size 0.
        /// </summary>
        public static void GetColorProfileBuffer(IntPtr state, out IntPtr profile, out int size)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            if (pageState.Raster.ColorProfile != null)
            {
                size = pageState.Raster.ColorProfile.ProfileData.Length;
                profile = exported_malloc(size);
                Marshal.Copy(pageState.Raster.ColorProfile.ProfileData, 0, profile, size);
                return;
            }

            profile = IntPtr.Zero;
            size = 0;
        }

        /// <summary>
        /// Copies one row of the page into the state's BufferPointer and returns that pointer. It
        /// returns false on success. Any exception leaves raster as IntPtr.Zero and returns true.
        /// </summary>
        public static bool GetRasterPointer(IntPtr state, int row, out IntPtr raster)
        {
            raster = IntPtr.Zero;
            try
            {
                PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
                ImGearDIB dib = ((ImGearPage)pageState.Raster).DIB;
                // For a CX DIB the row is produced as one bit per pixel, rounded up to whole
                // 32-bit words. Width 100 gives 131 & -32 = 128 bits, which is 16 bytes.
                if (dib is CX)
                {
                    ImGearArrayRef rowRef = dib.GetRaster(row);
                    int byteCount = ((dib.Width + 31) & -32) >> 3;
                    byte[] bytes = new byte[byteCount];
                    QQ.S((int[])rowRef.Content, bytes, 0, bytes.Length);
                    Marshal.Copy(bytes, 0, pageState.BufferPointer, bytes.Length);
                }
                else
                {
                    // Otherwise the row length is the distance between the offsets of rows 0 and 1
                    // in the content array, counted in elements. Offsets 0 and 300 give 300
                    // elements: 300 bytes for byte[] content, or 300 shorts (600 bytes) for
                    // short[] content.
                    ImGearArrayRef secondRow = dib.GetRaster(1);
                    int stride = secondRow.Offset - dib.GetRaster(0).Offset;
                    ImGearArrayRef rowRef = dib.GetRaster(row);
                    Array content = rowRef.Content;
                    int offset = dib.GetRaster(row).Offset;
                    // Only byte[] and short[] content is copied. Any other element type copies
                    // nothing but still returns the buffer pointer with false.
                    if (content is byte[])
                    {
                        Marshal.Copy((byte[])content, offset, pageState.BufferPointer, stride);
                    }
                    else if (content is short[])
                    {
                        Marshal.Copy((short[])content, offset, pageState.BufferPointer, stride);
                    }
                }

                raster = pageState.BufferPointer;
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Stores one row delivered by native code into the page DIB, with length counted in bytes.
        /// It returns 0 on success and 1 if any exception is thrown.
        /// </summary>
        public static int SetRasterRow(IntPtr state, IntPtr source, int row, int length)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            try
            {
                ImGearDIB dib = ((ImGearPage)pageState.Raster).DIB;
                // For a CX DIB each source byte is one pixel, packed most significant bit first:
                // pixel i sets bit 7 - i % 8 of byte i / 8. Pixel 0 lands in bit 7 of byte 0 and
                // pixel 9 in bit 6 of byte 1. packed is sized at length bytes, more than the
                // length / 8 the bits occupy.
                if (dib is CX)
                {
                    byte[] bytes = new byte[length];
                    byte[] packed = new byte[length];
                    int[] words = QQ.O(length);
                    Marshal.Copy(source, bytes, 0, length);
                    for (int i = 0; i < length; i++)
                    {
                        packed[i / 8] |= (byte)(bytes[i] << (7 - i % 8));
                    }

                    // The packed bytes go through QQ.R and QQ.P, and the result replaces entry row
                    // of the CX DIB's F.
                    CX bitonal = (CX)(object)dib;
                    QQ.R(packed, 0, words, length);
                    bitonal.F[row] = QQ.P(words);
                }
                else
                {
                    // Other DIBs receive the bytes directly at the row's offset. For short[]
                    // content the byte length is halved, so 200 bytes become 100 shorts.
                    Array content = dib.GetRaster(row).Content;
                    int offset = dib.GetRaster(row).Offset;
                    if (content is byte[])
                    {
                        Marshal.Copy(source, (byte[])content, offset, length);
                    }
                    else if (content is short[])
                    {
                        Marshal.Copy(source, (short[])content, offset, length / 2);
                    }
                }
            }
            catch (Exception)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns 1 whatever the arguments, leaving destination untouched.
        /// </summary>
        public static int ConvertPixelsNoop(int channelCount, int channelDepth, int pixelCount, IntPtr source, IntPtr destination, int destinationSize)
        {
            return 1;
        }

        /// <summary>
        /// Handles only single-channel, 1-bit data with both pointers set and a positive pixel
        /// count, and returns 0 for that case. Every other call returns 1 without touching
        /// destination.
        /// </summary>
        public static int PackPixels(int channelCount, int channelDepth, int pixelCount, IntPtr source, IntPtr destination, int destinationSize)
        {
            int result = 0;
            if (channelCount == 1 && channelDepth == 1 && source != IntPtr.Zero && destination != IntPtr.Zero && pixelCount > 0)
            {
                // The source is read as bits padded to 32-bit words. 100 pixels read 128 bits (16
                // bytes), and 33 pixels read 64 bits (8 bytes).
                int byteCount = ((pixelCount + 31) & -32) >> 3;
                byte[] packed = new byte[byteCount];
                Marshal.Copy(source, packed, 0, byteCount);
                // destinationSize bytes are always written out, and QQ.Z receives at most
                // destinationSize pixels. For example, pixelCount 100 with destinationSize 64
                // passes 64.
                byte[] unpacked = new byte[destinationSize];
                QQ.Z(packed, 0, unpacked, 0, Math.Min(pixelCount, destinationSize));
                Marshal.Copy(unpacked, 0, destination, destinationSize);
            }
            else
            {
                result++;
            }

            return result;
        }

        /// <summary>
        /// Reads description as an ANSI C string and passes it to ImGearException.ThrowError with
        /// the fixed NativeErrorCode, whatever code the native side sent.
        /// </summary>
        public static int ThrowNativeError(int code, IntPtr description)
        {
            string message = Marshal.PtrToStringAnsi(description);
            ImGearException.ThrowError((ImGearErrorCodes)NativeErrorCode, message);
            return 0;
        }

        /// <summary>
        /// Converts the message the same way as ThrowNativeError, but passes it to ImGearWarning.D,
        /// and returns 0.
        /// </summary>
        public static int LogNativeWarning(int code, IntPtr description)
        {
            string message = Marshal.PtrToStringAnsi(description);
            ImGearWarning.D((ImGearErrorCodes)NativeErrorCode, message);
            return 0;
        }

        /// <summary>
        /// Delivers at most bytesToRead bytes, capped at Context.QB minus Context.PB. A request for
        /// 4096 when that difference is 1000 returns 1000. PC(count) is called even when buffer is
        /// IntPtr.Zero, but bytes are copied out only for a non-null buffer and a positive count.
        /// Any exception returns 0.
        /// </summary>
        public static int ReadFromStream(IntPtr state, IntPtr buffer, int bytesToRead)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            int count = Math.Min(bytesToRead, (int)(pageState.Context.QB - pageState.Context.PB));
            try
            {
                byte[] data = pageState.Context.PC(count);
                if (buffer != IntPtr.Zero && count > 0)
                {
                    Marshal.Copy(data, 0, buffer, count);
                }
            }
            catch (Exception)
            {
                count = 0;
            }

            return count;
        }

        /// <summary>
        /// Copies bytesToWrite bytes out of native memory and passes them to Context.XB in one
        /// call. It returns bytesToWrite, or 0 if any step throws.
        /// </summary>
        public static int WriteToStream(IntPtr state, IntPtr buffer, int bytesToWrite)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            int count = bytesToWrite;
            try
            {
                byte[] data = new byte[bytesToWrite];
                Marshal.Copy(buffer, data, 0, bytesToWrite);
                pageState.Context.XB(data);
            }
            catch (Exception)
            {
                count = 0;
            }

            return count;
        }

        /// <summary>
        /// origin indexes a three-entry table: 0 is StreamSeekMode.A, 1 is B and 2 is C. An origin
        /// outside 0..2 throws inside the try, so it returns false just like a failing SB. Success
        /// returns true.
        /// </summary>
        public static bool SeekStream(IntPtr state, int offset, int origin)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            bool result = true;
            StreamSeekMode[] modes = new StreamSeekMode[] { StreamSeekMode.A, StreamSeekMode.B, StreamSeekMode.C };
            try
            {
                pageState.Context.SB((long)offset, modes[origin]);
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns Context.PB cast to int.
        /// </summary>
        public static int GetStreamPosition(IntPtr state)
        {
            return (int)((PageState)Marshal.PtrToStructure(state, typeof(PageState))).Context.PB;
        }

        /// <summary>
        /// Creates a tree for tag and attaches it. With no current tree it becomes the head's
        /// child, and ImGearException.ThrowError is called if the head already has one, with a
        /// different message for a leaf or a tree. Otherwise it is appended to the current tree and
        /// index is reset to 0. state is a struct passed by value, so the caller must store the
        /// returned tree; only the index change reaches the caller, through ref.
        /// </summary>
        private static ImGearMetadataTree EnterMetadataTree(PageState state, ImGearMetadataFormats format, int tag, ref int index)
        {
            ImGearMetadataTree tree = new ImGearMetadataTree(format, tag);
            if (state.CurrentTree == null)
            {
                if (state.MetadataHead.Child != null)
                {
                    if (state.MetadataHead.Child is ImGearMetadataLeaf)
                    {
                        ImGearException.ThrowError((ImGearErrorCodes)MetadataErrorCode, EmbeddedStringTable.ReadString(585));
                    }
                    else
                    {
                        ImGearException.ThrowError((ImGearErrorCodes)MetadataErrorCode, EmbeddedStringTable.ReadString(733));
                    }
                }

                state.CurrentTree = tree;
                state.MetadataHead.Child = tree;
            }
            else
            {
                // The new tree is appended to the end of the parent's children, not inserted at
                // the cursor the way AddMetadataItem inserts leaves.
                state.CurrentTree.Children.Add(tree);
                state.CurrentTree = tree;
                index = 0;
            }

            return tree;
        }

        /// <summary>
        /// Tag 1006 is decoded as UTF-8 from exactly length bytes, and other tags are read as ANSI
        /// with length characters. A null pointer gives an empty string when length is 0, and
        /// otherwise null with a warning.
        /// </summary>
        private static string ReadStringValue(IntPtr value, uint length, int tag)
        {
            string text;
            if (value != IntPtr.Zero)
            {
                if (tag == ImGearTag1006)
                {
                    byte[] bytes = new byte[length];
                    Marshal.Copy(value, bytes, 0, (int)length);
                    text = Encoding.UTF8.GetString(bytes);
                }
                else
                {
                    text = Marshal.PtrToStringAnsi(value, (int)length);
                }
            }
            else if (length == 0u)
            {
                text = string.Empty;
            }
            else
            {
                text = null;
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(808));
            }

            return text;
        }

        /// <summary>
        /// length counts ints, not bytes, so length 3 copies 12 bytes. A null pointer with length 0
        /// gives an empty array; a null pointer with a nonzero length gives null and a warning.
        /// </summary>
        private static int[] ReadIntValues(IntPtr value, uint length)
        {
            int[] values;
            if (value != IntPtr.Zero)
            {
                values = new int[length];
                Marshal.Copy(value, values, 0, (int)length);
            }
            else if (length == 0u)
            {
                values = new int[0];
            }
            else
            {
                values = null;
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(879));
            }

            return values;
        }

        /// <summary>
        /// Same rules as ReadIntValues, counting four-byte floats.
        /// </summary>
        private static float[] ReadFloatValues(IntPtr value, uint length)
        {
            float[] values;
            if (value != IntPtr.Zero)
            {
                values = new float[length];
                Marshal.Copy(value, values, 0, (int)length);
            }
            else if (length == 0u)
            {
                values = new float[0];
            }
            else
            {
                values = null;
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(948));
            }

            return values;
        }

        /// <summary>
        /// Same rules as ReadIntValues, with one byte per element.
        /// </summary>
        private static byte[] ReadByteValues(IntPtr value, uint length)
        {
            byte[] values;
            if (value != IntPtr.Zero)
            {
                values = new byte[length];
                Marshal.Copy(value, values, 0, (int)length);
            }
            else if (length == 0u)
            {
                values = new byte[0];
            }
            else
            {
                values = null;
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1017));
            }

            return values;
        }

        /// <summary>
        /// Unlike the other readers, a null pointer gives an empty array whatever length says, and
        /// raises no warning.
        /// </summary>
        private static byte[] ReadRawBytes(IntPtr value, uint length)
        {
            byte[] values;
            if (value != IntPtr.Zero)
            {
                values = new byte[length];
                Marshal.Copy(value, values, 0, (int)length);
            }
            else
            {
                values = new byte[0];
            }

            return values;
        }

        /// <summary>
        /// The outputs start as IntPtr.Zero and 0, and that is what the caller gets when Data is
        /// null or not a string; both cases only raise a warning. A string's bytes from CQ.A are
        /// copied into exported_malloc memory with a trailing zero: if CQ.A returns 3 bytes, count
        /// is 3 and size is 4.
        /// </summary>
        private static void WriteStringValue(ImGearMetadataLeaf leaf, out IntPtr value, out int count, out int size)
        {
            value = IntPtr.Zero;
            count = 0;
            size = 0;
            if (leaf.Data == null)
            {
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1125));
                return;
            }

            if (leaf.Data is string)
            {
                string text = (string)leaf.Data;
                byte[] bytes = CQ.A(text);
                value = exported_malloc(bytes.Length + 1);
                Marshal.Copy(bytes, 0, value, bytes.Length);
                Marshal.WriteByte(value, bytes.Length, (byte)0);
                count = bytes.Length;
                size = count + 1;
                return;
            }

            ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1144));
        }

        /// <summary>
        /// A boxed int becomes a 4-byte buffer with count 1. An int[] of 3 values gives count 3 and
        /// size 12. Any other Data type leaves the outputs zeroed and raises a warning, as null
        /// does.
        /// </summary>
        private static void WriteIntValue(ImGearMetadataLeaf leaf, out IntPtr value, out int count, out int size)
        {
            value = IntPtr.Zero;
            count = 0;
            size = 0;
            if (leaf.Data == null)
            {
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1125));
                return;
            }

            if (leaf.Data is int)
            {
                size = 4;
                value = exported_malloc(size);
                Marshal.WriteInt32(value, (int)leaf.Data);
                count = 1;
                return;
            }

            if (leaf.Data is int[])
            {
                int[] values = (int[])leaf.Data;
                count = values.Length;
                size = count * 4;
                value = exported_malloc(size);
                Marshal.Copy(values, 0, value, values.Length);
                return;
            }

            ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1175));
        }

        /// <summary>
        /// Same as WriteIntValue for float and float[], four bytes per value.
        /// </summary>
        private static void WriteFloatValue(ImGearMetadataLeaf leaf, out IntPtr value, out int count, out int size)
        {
            value = IntPtr.Zero;
            count = 0;
            size = 0;
            if (leaf.Data == null)
            {
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1125));
                return;
            }

            if (leaf.Data is float)
            {
                count = 1;
                size = 4;
                value = exported_malloc(size);
                float[] single = new float[1];
                single[0] = (float)leaf.Data;
                Marshal.Copy(single, 0, value, 1);
                return;
            }

            if (leaf.Data is float[])
            {
                float[] values = (float[])leaf.Data;
                count = values.Length;
                size = count * 4;
                value = exported_malloc(size);
                Marshal.Copy(values, 0, value, values.Length);
                return;
            }

            ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1204));
        }

        /// <summary>
        /// A single byte gives count and size 1, and a byte[] gives count and size equal to its
        /// length.
        /// </summary>
        private static void WriteByteValue(ImGearMetadataLeaf leaf, out IntPtr value, out int count, out int size)
        {
            value = IntPtr.Zero;
            count = 0;
            size = 0;
            if (leaf.Data == null)
            {
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1125));
                return;
            }

            if (leaf.Data is byte)
            {
                count = 1;
                size = 1;
                value = exported_malloc(1);
                Marshal.WriteByte(value, (byte)leaf.Data);
                return;
            }

            if (leaf.Data is byte[])
            {
                byte[] values = (byte[])leaf.Data;
                count = values.Length;
                size = count;
                value = exported_malloc(size);
                Marshal.Copy(values, 0, value, values.Length);
                return;
            }

            ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1233));
        }

        /// <summary>
        /// Accepts only byte[]. A single boxed byte, which WriteByteValue accepts, only raises a
        /// warning here.
        /// </summary>
        private static void WriteRawValue(ImGearMetadataLeaf leaf, out IntPtr value, out int count, out int size)
        {
            value = IntPtr.Zero;
            count = 0;
            size = 0;
            if (leaf.Data == null)
            {
                ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1125));
                return;
            }

            if (leaf.Data is byte[])
            {
                byte[] values = (byte[])leaf.Data;
                count = values.Length;
                size = count;
                value = exported_malloc(size);
                Marshal.Copy(values, 0, value, values.Length);
                return;
            }

            ImGearWarning.D((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1086) + leaf.Name + EmbeddedStringTable.ReadString(1262));
        }

        /// <summary>
        /// Turns one native value into an ImGearMetadataLeaf. valueType is a native kind: 25
        /// becomes type 5 and is read as ints, and 28 becomes 8 and is read as a string. A kind
        /// outside 21..35 maps to 0 and is reported through ImGearException.ThrowError.
        /// </summary>
        private static ImGearMetadataLeaf CreateMetadataLeaf(PageState state, ImGearMetadataFormats format, int tag, uint valueType, IntPtr value, uint length, bool readOnly, string name)
        {
            ImGearNativeDataTypes dataType = ToNativeDataType((NativeDataKind)valueType);
            if (dataType == 0)
            {
                ImGearException.ThrowError((ImGearErrorCodes)MetadataErrorCode, EmbeddedStringTable.ReadString(1287));
            }

            object data = null;
            switch ((int)dataType)
            {
                // A one-element result is stored as a scalar, so a leaf holds an int for length 1
                // and an int[] for any other length. WriteIntValue and GetMetadataItem test for
                // exactly those two shapes. Bytes and floats follow the same rule; raw bytes
                // always stay an array.
                case NativeIntType:
                    int[] intValues = ReadIntValues(value, length);
                    if (intValues.Length == 1)
                    {
                        data = intValues[0];
                    }
                    else
                    {
                        data = intValues;
                    }

                    break;
                case NativeByteType:
                    byte[] byteValues = ReadByteValues(value, length);
                    if (byteValues.Length == 1)
                    {
                        data = byteValues[0];
                    }
                    else
                    {
                        data = byteValues;
                    }

                    break;
                case NativeStringType:
                    data = ReadStringValue(value, length, tag);
                    break;
                case NativeFloatType:
                    float[] floatValues = ReadFloatValues(value, length);
                    if (floatValues.Length == 1)
                    {
                        data = floatValues[0];
                    }
                    else
                    {
                        data = floatValues;
                    }

                    break;
                case NativeRawType:
                    data = ReadRawBytes(value, length);
                    break;
                // Types 1 to 15 other than the five handled here are reported with
                // UnsupportedTypeErrorCode, and data stays null.
                default:
                    ImGearException.ThrowError((ImGearErrorCodes)UnsupportedTypeErrorCode, EmbeddedStringTable.ReadString(1384) + dataType.ToString() + EmbeddedStringTable.ReadString(1423));
                    break;
            }

            return new ImGearMetadataLeaf(format, tag, data, dataType, readOnly, name);
        }

        /// <summary>
        /// Receives one step of a metadata tree from native code and applies it to the tree under
        /// MetadataHead. itemId is turned into an ImGear tag, and a tag of 0 is reported as an
        /// error. The updated cursor is written back to state before returning false.
        /// </summary>
        public static bool AddMetadataItem(IntPtr state, int formatId, IntPtr itemName, uint itemId, uint itemType, IntPtr itemValue, uint valueType, int valueLength, bool readOnly)
        {
            if (state == IntPtr.Zero)
            {
                throw new ArgumentNullException(EmbeddedStringTable.ReadString(1472), EmbeddedStringTable.ReadString(1479));
            }

            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            // The incoming formatId is replaced by the kind derived from the head's own format,
            // which picks the JP2 or JPX table. For example, a JPX head (47) with itemId 11 gives
            // tag 1007.
            ImGearMetadataFormats format = pageState.MetadataHead.Format;
            formatId = (int)ToMetadataFormatKind(format);
            int tag = ToTagId((MetadataFormatKind)formatId, (int)itemId);
            if (tag == 0)
            {
                ImGearException.ThrowError((ImGearErrorCodes)MetadataErrorCode, EmbeddedStringTable.ReadString(1582));
            }

            string name = null;
            IImGearMetadataDictRecord record = ImGearMetadataDictionary.LookUp(format, tag);
            // The native itemName is used only when a pointer is supplied and the dictionary
            // record's name equals one particular string from EmbeddedStringTable. Otherwise the
            // dictionary name is used.
            if (record.Name == EmbeddedStringTable.ReadString(1649) && itemName != IntPtr.Zero)
            {
                name = Marshal.PtrToStringAnsi(itemName);
            }
            else
            {
                name = record.Name;
            }

            switch ((NodeStep)itemType)
            {
                case NodeStep.EnterTree:
                    // EnterMetadataTree receives CurrentIndex by ref. Its returned tree is stored
                    // here because the changes it makes to its by-value state copy are lost.
                    pageState.CurrentTree = EnterMetadataTree(pageState, format, tag, ref pageState.CurrentIndex);
                    break;
                case NodeStep.AddLeaf:
                    ImGearMetadataLeaf leaf = CreateMetadataLeaf(pageState, format, tag, valueType, itemValue, (uint)valueLength, readOnly, name);
                    // Leaves are inserted at the cursor and the cursor then advances, so leaves
                    // keep their arrival order. Starting at index 0, leaves A then B end up at
                    // positions 0 and 1.
                    pageState.CurrentTree.Children.Insert(pageState.CurrentIndex++, leaf);
                    break;
                case NodeStep.LeaveTree:
                    // A leave step needs an open tree whose tag equals the tag sent with the step.
                    if (pageState.CurrentTree == null)
                    {
                        ImGearException.ThrowError((ImGearErrorCodes)MetadataErrorCode, EmbeddedStringTable.ReadString(1287));
                    }

                    if (tag != pageState.CurrentTree.Tag)
                    {
                        ImGearException.ThrowError((ImGearErrorCodes)MetadataErrorCode, EmbeddedStringTable.ReadString(1664));
                    }

                    // The cursor moves to the parent just past the tree being left: a tree at
                    // position 1 makes the next insert go to position 2. When the parent is not an
                    // ImGearMetadataTree, CurrentTree becomes null and CurrentIndex keeps its
                    // value.
                    ImGearMetadataTree parent = pageState.CurrentTree.Parent as ImGearMetadataTree;
                    if (parent != null)
                    {
                        pageState.CurrentIndex = parent.Children.IndexOf(pageState.CurrentTree) + 1;
                    }

                    pageState.CurrentTree = parent;
                    break;
                default:
                    ImGearException.ThrowError((ImGearErrorCodes)MetadataErrorCode, EmbeddedStringTable.ReadString(1791));
                    break;
            }

            // pageState is an unmarshalled copy, so without this write-back the cursor changes
            // above would be lost.
            Marshal.StructureToPtr(pageState, state, true);
            return false;
        }

        /// <summary>
        /// Int form of AddMetadataItem for the SetMetadataItemCallback slot: false becomes 0 and
        /// true becomes 1.
        /// </summary>
        public static int AddMetadataItemResult(IntPtr state, int memoryTag, int formatId, IntPtr itemName, uint itemId, uint itemType, IntPtr itemValue, uint valueType, int valueLength, bool readOnly)
        {
            if (!AddMetadataItem(state, formatId, itemName, itemId, itemType, itemValue, valueType, valueLength, readOnly))
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Moves the metadata cursor by tag. itemType 1 restarts from the page's metadata root, and
        /// a null CurrentTree also starts there. itemId goes through ToImGearTag, so 6 looks up
        /// 1002. If tree.Children.LookUp finds an entry, it becomes CurrentTree through an as cast.
        /// For itemType 1 the index resets to 0. For any other itemType the cursor climbs to the
        /// current tree's parent, if it has one, before the index resets. Always returns true.
        /// </summary>
        public static bool SeekMetadataNode(IntPtr state, int formatId, IntPtr itemName, uint itemId, uint itemType, IntPtr itemValue, uint valueType, int valueLength, bool readOnly, IntPtr newItemValue, IntPtr newValueType, IntPtr newValueLength)
        {
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            if (itemType == 1u)
            {
                pageState.CurrentTree = null;
            }

            ImGearMetadataTree tree = pageState.CurrentTree;
            if (tree == null)
            {
                tree = pageState.CurrentTree = ((ImGearPage)pageState.Raster).Metadata.Child as ImGearMetadataTree;
            }

            itemId = ToImGearTag(itemId);
            if (tree.Children.LookUp((int)itemId) != null)
            {
                pageState.CurrentTree = tree.Children.LookUp((int)itemId) as ImGearMetadataTree;
            }

            if (itemType == 1u)
            {
                pageState.CurrentIndex = 0;
            }
            else
            {
                if (pageState.CurrentTree.Parent != null)
                {
                    pageState.CurrentTree = pageState.CurrentTree.Parent as ImGearMetadataTree;
                }

                pageState.CurrentIndex = 0;
            }

            Marshal.StructureToPtr(pageState, state, true);
            return true;
        }

        /// <summary>
        /// Looks up the node for itemId in the current tree. For a leaf whose data fits the
        /// requested type, it returns a copy of the value in exported_malloc memory and sets
        /// valueChanged to true. The outputs default to the incoming type and length with no new
        /// value, so a missing node or an unhandled type leaves the native value as it was. Always
        /// returns 0.
        /// </summary>
        public static int GetMetadataItem(IntPtr state, int memoryTag, int formatId, IntPtr itemName, uint itemId, uint itemType, IntPtr itemValue, uint valueType, int valueLength, bool readOnly, out IntPtr newValue, out uint newValueType, out int newValueLength, out int bufferSize, out bool valueChanged)
        {
            itemId = ToImGearTag(itemId);
            // formatId goes through the same tag table, so 101 becomes 47 and 100 becomes 45.
            formatId = (int)ToImGearTag((uint)formatId);
            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            ImGearMetadataTree tree = pageState.CurrentTree;
            valueChanged = false;
            newValueType = valueType;
            newValueLength = valueLength;
            bufferSize = valueLength;
            newValue = IntPtr.Zero;
            ImGearMetadataNode node = tree.Children.LookUp((int)itemId);
            // CurrentIndex ends at the last matching position plus one. A node at position 2 gives
            // 3, and a missing node gives -1 + 1 = 0.
            pageState.CurrentIndex = -1;
            for (int i = 0; i < tree.Children.Count; i++)
            {
                if (tree.Children[i] == node)
                {
                    pageState.CurrentIndex = i;
                }
            }

            pageState.CurrentIndex++;
            if (node != null)
            {
                // valueType is a native kind, so subtracting 20 gives the ImGear type; 28 gives 8,
                // the string case.
                int dataType = (int)(valueType - 20u);
                ImGearMetadataLeaf leaf = node as ImGearMetadataLeaf;
                switch (dataType)
                {
                    case NativeStringType:
                        // A non-leaf node here, or empty string data below, returns 0 at once
                        // without writing the state back, so the index change above is dropped in
                        // those cases.
                        if (leaf == null)
                        {
                            return 0;
                        }

                        // Tag 1006 with byte[] data is copied as is, followed by two zero bytes
                        // from WriteInt16. Ten data bytes need a 12-byte buffer.
                        if (node.Tag == ImGearTag1006)
                        {
                            byte[] rawText = leaf.Data as byte[];
                            if (rawText != null)
                            {
                                bufferSize = rawText.Length + 2;
                                newValueLength = rawText.Length;
                                newValue = exported_malloc(bufferSize);
                                Marshal.Copy(rawText, 0, newValue, newValueLength);
                                Marshal.WriteInt16(newValue, newValueLength, 0);
                                valueChanged = true;
                                break;
                            }
                        }

                        string text = leaf.Data as string;
                        if (string.IsNullOrEmpty(text))
                        {
                            return 0;
                        }

                        // itemType 2 encodes the text with CQ.C and appends two zero bytes, the
                        // same layout as the tag 1006 case.
                        if (itemType == 2u)
                        {
                            byte[] encoded = CQ.C(text);
                            bufferSize = encoded.Length + 2;
                            newValueLength = encoded.Length;
                            newValue = exported_malloc(bufferSize);
                            Marshal.Copy(encoded, 0, newValue, newValueLength);
                            Marshal.WriteInt16(newValue, newValueLength, 0);
                            valueChanged = true;
                            break;
                        }

                        // Otherwise the text becomes a null-terminated ANSI string: "abc" gives a
                        // bufferSize and newValueLength of 4, counting the zero. The HGlobal copy
                        // is freed once its bytes are in the managed array, and the result is
                        // placed in exported_malloc memory.
                        bufferSize = newValueLength = text.Length + 1;
                        IntPtr ansiText = Marshal.StringToHGlobalAnsi(text);
                        byte[] ansiBytes = new byte[bufferSize];
                        Marshal.Copy(ansiText, ansiBytes, 0, bufferSize);
                        Marshal.FreeHGlobal(ansiText);
                        newValue = exported_malloc(bufferSize);
                        Marshal.Copy(ansiBytes, 0, newValue, bufferSize);
                        valueChanged = true;
                        break;
                    case NativeFloatType:
                        // float[] data is copied whole; otherwise Data is unboxed as one float
                        // into 4 bytes. newValueLength keeps the incoming length in both paths.
                        if (leaf.Data is float[])
                        {
                            float[] floatValues = leaf.Data as float[];
                            bufferSize = 4 * floatValues.Length;
                            newValue = exported_malloc(bufferSize);
                            Marshal.Copy(floatValues, 0, newValue, floatValues.Length);
                            valueChanged = true;
                            break;
                        }

                        float[] singleFloat = new float[] { (float)leaf.Data };
                        bufferSize = 4 * singleFloat.Length;
                        newValue = exported_malloc(4 * singleFloat.Length);
                        Marshal.Copy(singleFloat, 0, newValue, singleFloat.Length);
                        valueChanged = true;
                        break;
                    case NativeIntType:
                        // Same pattern as floats: an int[] is copied whole, otherwise one unboxed
                        // int fills 4 bytes.
                        if (leaf.Data is int[])
                        {
                            int[] intValues = leaf.Data as int[];
                            bufferSize = 4 * intValues.Length;
                            newValue = exported_malloc(bufferSize);
                            Marshal.Copy(intValues, 0, newValue, intValues.Length);
                            valueChanged = true;
                            break;
                        }

                        bufferSize = 4;
                        newValue = exported_malloc(bufferSize);
                        Marshal.WriteInt32(newValue, (int)leaf.Data);
                        valueChanged = true;
                        break;
                    case NativeByteType:
                    case NativeRawType:
                        // Byte and raw types are converted only when Data is a byte[]. A single
                        // boxed byte leaves valueChanged false and the outputs at their defaults.
                        if (leaf.Data is byte[])
                        {
                            byte[] byteValues = leaf.Data as byte[];
                            bufferSize = byteValues.Length;
                            newValue = exported_malloc(bufferSize);
                            Marshal.Copy(byteValues, 0, newValue, byteValues.Length);
                            valueChanged = true;
                        }

                        break;
                }
            }

            Marshal.StructureToPtr(pageState, state, true);
            return 0;
        }

        /// <summary>
        /// Advances the enumeration by one node through EnumerateMetadata with memory tag 0 and
        /// returns its hasMore flag. A positive result is reported through
        /// ImGearException.ThrowError with MetadataWarningCode; bufferSize is discarded.
        /// </summary>
        public static bool GetMetadataValue(IntPtr state, int formatId, out IntPtr itemName, out uint itemId, out uint itemType, out IntPtr itemValue, out uint valueType, out int valueLength, out bool readOnly)
        {
            bool hasMore = false;
            int bufferSize = 0;
            int result = EnumerateMetadata(state, 0, formatId, out itemName, out itemId, out itemType, out itemValue, out valueType, out valueLength, out readOnly, out bufferSize, out hasMore);
            if (result > 0)
            {
                ImGearException.ThrowError((ImGearErrorCodes)MetadataWarningCode, EmbeddedStringTable.ReadString(1846));
            }

            return hasMore;
        }

        /// <summary>
        /// Reports the metadata tree one node per call in depth-first order, with CurrentTree and
        /// CurrentIndex as the saved cursor. Take a root R with children L1 and T2, where T2 holds
        /// L3. Successive calls give enter R, leaf L1, enter T2, leaf L3, leave T2, and finally
        /// leave R with hasMore false when R's Parent is not an ImGearMetadataTree. Leaf values are
        /// copied into exported_malloc memory by the Write*Value helpers.
        /// </summary>
        public static int EnumerateMetadata(IntPtr state, int memoryTag, int formatId, out IntPtr itemName, out uint itemId, out uint itemType, out IntPtr itemValue, out uint valueType, out int valueLength, out bool readOnly, out int bufferSize, out bool hasMore)
        {
            // A null state pointer throws ArgumentNullException, with its parameter name and
            // message read from EmbeddedStringTable.
            if (state == IntPtr.Zero)
            {
                throw new ArgumentNullException(EmbeddedStringTable.ReadString(1472), EmbeddedStringTable.ReadString(1479));
            }

            PageState pageState = (PageState)Marshal.PtrToStructure(state, typeof(PageState));
            ImGearMetadataNode node;
            NodeStep step;
            // At the start of a walk, a head whose child is a single leaf reports that leaf with
            // hasMore false and leaves CurrentTree null. A tree child is entered with the index at
            // 0.
            if (pageState.CurrentTree == null)
            {
                if (pageState.MetadataHead.Child != null)
                {
                    // ResolveTag returns the tag unchanged. In the tree case this itemId is
                    // replaced below by the tree's own tag.
                    itemId = (uint)ResolveTag(pageState.MetadataHead.Format, pageState.MetadataHead.Child.Tag);
                    if (pageState.MetadataHead.Child is ImGearMetadataLeaf)
                    {
                        node = pageState.MetadataHead.Child;
                        hasMore = false;
                        step = NodeStep.AddLeaf;
                    }
                    else
                    {
                        pageState.CurrentTree = (ImGearMetadataTree)pageState.MetadataHead.Child;
                        node = pageState.CurrentTree;
                        step = NodeStep.EnterTree;
                        pageState.CurrentIndex = 0;
                        hasMore = true;
                    }
                }
                else
                {
                    // With no metadata at all, every output is zeroed except itemType, which is
                    // LeaveTree (3). The state is not written back.
                    itemName = IntPtr.Zero;
                    itemId = 0u;
                    itemType = (uint)NodeStep.LeaveTree;
                    itemValue = IntPtr.Zero;
                    valueType = 0u;
                    valueLength = 0;
                    readOnly = false;
                    bufferSize = 0;
                    hasMore = false;
                    return 0;
                }
            }
            else if (pageState.CurrentIndex >= pageState.CurrentTree.Children.Count)
            {
                // All children of the current tree have been reported, so a leave step is emitted
                // for it and the cursor returns to the parent, just past it. At the top,
                // CurrentTree becomes null and hasMore false, so the next call starts over from
                // the head.
                node = pageState.CurrentTree;
                step = NodeStep.LeaveTree;
                ImGearMetadataTree parent = pageState.CurrentTree.Parent as ImGearMetadataTree;
                if (parent == null)
                {
                    pageState.CurrentTree = null;
                    pageState.CurrentIndex = 0;
                    hasMore = false;
                }
                else
                {
                    pageState.CurrentIndex = parent.Children.IndexOf(pageState.CurrentTree) + 1;
                    pageState.CurrentTree = parent;
                    hasMore = true;
                }
            }
            else
            {
                // The index is advanced before a subtree is entered. After that subtree is left,
                // the parent's index is recomputed from IndexOf in any case.
                node = pageState.CurrentTree.Children[pageState.CurrentIndex++];
                hasMore = true;
                if (node is ImGearMetadataTree)
                {
                    step = NodeStep.EnterTree;
                    pageState.CurrentTree = (ImGearMetadataTree)node;
                    pageState.CurrentIndex = 0;
                }
                else
                {
                    step = NodeStep.AddLeaf;
                }
            }

            // Trees carry only their tag and the step. Their name, value, type and lengths are
            // always reported empty.
            if (node is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                itemName = IntPtr.Zero;
                itemId = (uint)tree.Tag;
                itemType = (uint)step;
                itemValue = IntPtr.Zero;
                valueType = 0u;
                valueLength = 0;
                readOnly = false;
                bufferSize = 0;
            }
            else
            {
                ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
                // itemName is IntPtr.Zero for leaves too, and readOnly reports the leaf's
                // IgnoredOnSave.
                itemName = IntPtr.Zero;
                itemId = (uint)leaf.Tag;
                itemType = (uint)NodeStep.AddLeaf;
                itemValue = IntPtr.Zero;
                valueType = 0u;
                valueLength = 0;
                bufferSize = 0;
                readOnly = leaf.IgnoredOnSave;
                // valueType is sent in native numbering, so ImGear int type 5 goes out as 25. Only
                // the five handled types produce a value buffer. A NativeType that is not an
                // ImGearNativeDataTypes leaves valueType at 0.
                if (leaf.NativeType is ImGearNativeDataTypes)
                {
                    ImGearNativeDataTypes dataType = (ImGearNativeDataTypes)leaf.NativeType;
                    valueType = (uint)ToNativeDataKind(dataType);
                    switch ((int)dataType)
                    {
                        case NativeStringType:
                            WriteStringValue(leaf, out itemValue, out valueLength, out bufferSize);
                            break;
                        case NativeFloatType:
                            WriteFloatValue(leaf, out itemValue, out valueLength, out bufferSize);
                            break;
                        case NativeIntType:
                            WriteIntValue(leaf, out itemValue, out valueLength, out bufferSize);
                            break;
                        case NativeByteType:
                            WriteByteValue(leaf, out itemValue, out valueLength, out bufferSize);
                            break;
                        case NativeRawType:
                            WriteRawValue(leaf, out itemValue, out valueLength, out bufferSize);
                            break;
                    }
                }
            }

            // Stores the advanced cursor so the next call continues from this node.
            Marshal.StructureToPtr(pageState, state, true);
            return 0;
        }

        /// <summary>
        /// Registers every static callback delegate with the native library, in init_j2k8's
        /// parameter order. A library that cannot be loaded surfaces as DllNotFoundException on
        /// this call, which is passed to ImGearException.H with LibraryNotFoundErrorCode. Other
        /// exceptions propagate to the caller.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                init_j2k8(
                    readFromStreamCallback,
                    writeToStreamCallback,
                    seekStreamCallback,
                    getStreamPositionCallback,
                    createDibCallback,
                    exportPageDibCallback,
                    setResolutionCallback,
                    setColorProfileCallback,
                    setFlagCallback,
                    getFlagCallback,
                    getDibIdCallback,
                    getChannelCountCallback,
                    getDepthCallback,
                    getColorSpaceCallback,
                    getChannelsCallback,
                    copyChannelDataCallback,
                    addMetadataItemCallback,
                    seekMetadataNodeCallback,
                    getMetadataValueCallback,
                    addMetadataItemResultCallback,
                    getMetadataItemCallback,
                    enumerateMetadataCallback,
                    setRasterRowCallback,
                    getRasterPointerCallback,
                    setAttributeValueCallback,
                    setRasterBufferCallback,
                    copyRasterBufferCallback,
                    getRasterLengthCallback,
                    errorCallback,
                    warningCallback,
                    readColorSpaceCallback,
                    setColorProfileBufferCallback,
                    getColorProfileBufferCallback,
                    convertPixelsCallback,
                    packPixelsCallback);
            }
            catch (DllNotFoundException exception)
            {
                ImGearException.H((ImGearErrorCodes)LibraryNotFoundErrorCode, exception.Message, exception);
            }
        }

        /// <summary>
        /// Native format ids. ToMetadataFormat maps 100 and 101 to ImGear formats 45 and 47, and
        /// Unknown stands for any other format.
        /// </summary>
        private enum MetadataFormatKind : uint
        {
            Unknown = 0,
            Jp2 = 100,
            Jpx = 101
        }

        /// <summary>
        /// Native JP2 tag numbers. ToJp2TagId renumbers 100, 2, 3, 5 and 6; the other members pass
        /// through unchanged.
        /// </summary>
        private enum Jp2TagKind : uint
        {
            Tag100 = 100,
            Tag2 = 2,
            Tag3 = 3,
            Tag4 = 4,
            Tag5 = 5,
            Tag6 = 6,
            Tag7 = 7,
            Tag8 = 8,
            Tag9 = 9,
            Tag20 = 20,
            Tag21 = 21,
            Tag22 = 22,
            Tag23 = 23,
            Tag24 = 24,
            Tag25 = 25,
            Tag26 = 26,
            Tag27 = 27,
            Tag28 = 28,
            Tag29 = 29,
            Tag30 = 30
        }

        /// <summary>
        /// Native JPX tag numbers. ToJpxTagId renumbers 101, 2, 3, 6 and 11; the other members,
        /// including 5, pass through unchanged.
        /// </summary>
        private enum JpxTagKind : uint
        {
            Tag101 = 101,
            Tag2 = 2,
            Tag3 = 3,
            Tag4 = 4,
            Tag5 = 5,
            Tag6 = 6,
            Tag7 = 7,
            Tag8 = 8,
            Tag9 = 9,
            Tag10 = 10,
            Tag11 = 11,
            Tag20 = 20,
            Tag21 = 21,
            Tag22 = 22,
            Tag23 = 23,
            Tag24 = 24,
            Tag25 = 25,
            Tag26 = 26,
            Tag27 = 27,
            Tag28 = 28,
            Tag29 = 29,
            Tag30 = 30
        }

        /// <summary>
        /// Step codes exchanged as itemType: AddMetadataItem consumes them, and EnumerateMetadata
        /// produces them.
        /// </summary>
        private enum NodeStep : uint
        {
            None = 0,
            EnterTree = 1,
            AddLeaf = 2,
            LeaveTree = 3
        }

        /// <summary>
        /// Native value type codes, each 20 above the matching ImGear native data type.
        /// </summary>
        private enum NativeDataKind : uint
        {
            Type21 = 21,
            Type22 = 22,
            Type23 = 23,
            Type24 = 24,
            Type25 = 25,
            Type26 = 26,
            Type27 = 27,
            Type28 = 28,
            Type29 = 29,
            Type30 = 30,
            Type31 = 31,
            Type32 = 32,
            Type33 = 33,
            Type34 = 34,
            Type35 = 35
        }
    }
}
