/*
 * Declares the platform-invoke bindings through which IGCore calls a native imaging library, whose
 * DLL is named by LibName. The bindings cover licensing, error records, loading and saving images
 * from files or memory, on-screen display and printing, multi-page documents, pixel processing,
 * color spaces and metadata callbacks. Images, multi-page documents, DIB descriptors and color
 * converters are opaque IntPtr handles: one call returns a handle through a ref IntPtr, and later
 * calls take it back by value. Most bindings are private and end in _A, with EntryPoint giving the
 * native export name. A few query functions are public and return bool directly.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace GalraNo.Engine.ImageProcessor
{
    /// <summary>
    /// This class is a wrapper for the C version of the ImageGear library.
    /// </summary>
    public unsafe partial class IGCore
    {
        #region Miscellaneous

        /// <summary>
        /// Every DllImport below names this constant, so changing it points all bindings at another
        /// DLL at once. It must be a const because attribute arguments have to be compile-time
        /// constants.
        /// </summary>
        public const string LibName = "igCORE16d.dll"; 
        public const string ComponentFunction = "IG_comm_function_call";
        /// <summary>
        /// These group IDs are for the uint group argument, named nGrpID or dwGrpID, of the
        /// display, layout, zoom, scroll and print bindings. Two of them are written at the top of
        /// the uint range, which an int constant could not hold without an unchecked cast.
        /// </summary>
        public const uint IgGrpDefault = 0;
        public const uint IgGrpDefaultPrint = 0xFFFFFFFE;
        public const uint IgGrpCurrentThread = 0xFFFFFFFF;
        public const int True = 1;
        public const int False = 0;

        /// <summary>
        /// The component name is marshaled as a null-terminated ANSI string. The _A suffix applies
        /// only to the managed name, so EntryPoint must carry the real export name. Being private,
        /// this binding is callable only from inside IGCore.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_comm_comp_attach")]
        private static extern int IG_comm_comp_attach_A([MarshalAs(UnmanagedType.LPStr)] String CompName);
        
        /// <summary>
        /// Returned as a C# bool. Default bool marshaling reads a 4-byte Win32 BOOL, so any nonzero
        /// native result becomes true.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_comm_comp_check")]
        public static extern bool IG_comm_comp_check([MarshalAs(UnmanagedType.LPStr)]String CompName);
        
        /// <summary>
        /// Both overloads bind the same export. This one passes the address of caller-owned memory
        /// holding a value of dwValueSize bytes, for example a buffer from Marshal.AllocHGlobal.
        /// That memory must stay allocated until the call returns.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_fltr_ctrl_set")]
        private static extern int IG_fltr_ctrl_set_A(enumIGFormats dwFormatID, [MarshalAs(UnmanagedType.LPStr)]string lpcsCtrlName, IntPtr lpValue, uint dwValueSize);
        
        /// <summary>
        /// Same export as the overload above, but the uint travels by value in the slot where the
        /// other overload passes an address. Overload resolution chooses this form whenever the
        /// third argument is a uint rather than an IntPtr.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_fltr_ctrl_set")]
        private static extern int IG_fltr_ctrl_set_A(enumIGFormats dwFormatID, [MarshalAs(UnmanagedType.LPStr)]string lpcsCtrlName, uint lpValue, uint dwValueSize);
        
        /// <summary>
        /// The solution name and the OEM key below are passed as ANSI strings; the solution key
        /// instead arrives as four separate uint words.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_lic_solution_name_set")]
        private static extern int IG_lic_solution_name_set_A([MarshalAs(UnmanagedType.LPStr)]string SolutionName);
        
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_lic_OEM_license_key_set")]
        private static extern int IG_lic_OEM_license_key_set_A([MarshalAs(UnmanagedType.LPStr)]string LicenseKey);
        
        [DllImport(LibName, EntryPoint="IG_lic_solution_key_set")]
        public static extern void IG_lic_solution_key_set(uint dwKey1, uint dwKey2, uint dwKey3, uint dwKey4);
        
        /// <summary>
        /// Both StringBuilders are output buffers. Each must be created with a capacity of at least
        /// the size passed next to it, because native code writes up to nFNameSize or nETextSize
        /// characters into them. For example, use new StringBuilder(260) with nFNameSize 260. Line
        /// number, code, level and the two values come back through the ref arguments, and nIndex
        /// selects which record is read.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_err_record_get")]
        public static extern int IG_err_record_get(uint nIndex, [MarshalAs(UnmanagedType.LPStr)]StringBuilder lpsFileName, uint nFNameSize, ref int lpnLineNumber, ref int lpnCode, ref uint lpnLevel, ref int lplValue1, ref int lplValue2, [MarshalAs(UnmanagedType.LPStr)]StringBuilder lpExtraText, uint nETextSize);
        
        /// <summary>
        /// Takes and returns nothing. Clearing before a sequence of calls means records read
        /// afterwards with IG_err_record_get come from that sequence.
        /// </summary>
        [DllImport(LibName, EntryPoint="IG_error_clear")]
        public static extern void IG_error_clear();
        
        /// <summary>
        /// The AT_RECT is passed as a pointer to a C-style struct describing the region of the
        /// image to copy.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_clipboard_copy")]
        private static extern int IG_clipboard_copy_A(IntPtr imageGearHandle, [MarshalAs(UnmanagedType.LPStruct)] AT_RECT lprcRectToCopy);
        
        /// <summary>
        /// No buffer size goes with this StringBuilder, so its capacity must already fit the whole
        /// version text before the call.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_util_version_get")]
        public static extern int IG_util_version_get([MarshalAs(UnmanagedType.LPStr)]StringBuilder String);
        
        /// <summary>
        /// The three version parts come back through ref ints; initialize them, for example to 0,
        /// before passing them.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_version_numbers")]
        private static extern int IG_version_numbers_A(ref int lpVerMajor, ref int lpVerMinor, ref int lpVerUpdate);

        #endregion Miscellaneous


        #region Image Processing Functions

        #region Common Image

        /// <summary>
        /// Pass an IntPtr variable by ref, usually holding IntPtr.Zero. On return it holds the
        /// handle that the other image bindings take as imageGearHandle.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_load_file")]
        unsafe private static extern int IG_load_file_A([MarshalAs(UnmanagedType.LPStr)]string FileName, ref IntPtr imageGearHandle);

        /// <summary>
        /// Width, height and bit depth arrive through ref uints. For example, 640, 480 and 24 mean
        /// 640 * 480 * 24 / 8 = 921,600 bytes of pixel data, before any row padding.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_dimensions_get")]
        unsafe private static extern int IG_image_dimensions_get_A(IntPtr imageGearHandle, ref uint lpWidth, ref uint lpHeight, ref uint lpBitsPerPixel);

        /// <summary>
        /// After this call the handle no longer names an image and must not be passed again.
        /// IG_image_is_valid can test a handle whose state is uncertain.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_delete")]
        unsafe private static extern int IG_image_delete_A(IntPtr imageGearHandle);

        /// <summary>
        /// The copy comes back as a second handle through the ref argument. Each of the two handles
        /// is then passed to IG_image_delete_A separately.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_duplicate")]
        unsafe private static extern int IG_image_duplicate_A(IntPtr imageGearHandle, ref IntPtr lpimageGearHandle);

        /// <summary>
        /// The output format is selected by enumSaveFormats, not by the file name's extension.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_save_file")]
        unsafe private static extern int IG_save_file_A(IntPtr imageGearHandle, [MarshalAs(UnmanagedType.LPStr)]string FileName, enumSaveFormats nFormatType);

        [DllImport(LibName, EntryPoint="IG_image_is_valid")]
        unsafe public static extern bool IG_image_is_valid(IntPtr imageGearHandle);

        /// <summary>
        /// Rotates the image behind the handle by an arbitrary double angle. The bkgrnd variant
        /// below also passes an AT_RGB, by pointer, that sets the background color.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_rotate_any_angle")]
        unsafe private static extern int IG_IP_rotate_any_angle_A(IntPtr imageGearHandle, double angle, enumRotateMode rotate_mode);

        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_rotate_any_angle_bkgrnd")]
        unsafe private static extern int IG_IP_rotate_any_angle_bkgrnd_A(IntPtr imageGearHandle, double angle, enumRotateMode rotate_mode, [MarshalAs(UnmanagedType.LPStruct)] AT_RGB lpBkgrndColor);

        /// <summary>
        /// Right-angle rotation is chosen by an enumRotateValue rather than by a numeric angle.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_rotate_multiple_90")]
        unsafe private static extern int IG_IP_rotate_multiple_90_A(IntPtr imageGearHandle, enumRotateValue mutliple_90_mode);

        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_flip")]
        unsafe private static extern int IG_IP_flip_A(IntPtr imageGearHandle, enumFlip direction);

        /// <summary>
        /// Returns through lpDIBSize the buffer size that IG_image_DIB_export_A needs. Call this
        /// first with the same options object, allocate that many bytes of unmanaged memory, then
        /// pass the pointer and the size to the export.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_DIB_export_size_calc")]
        unsafe private static extern int IG_image_DIB_export_size_calc_A(IntPtr imageGearHandle, ref int lpDIBSize, [MarshalAs(UnmanagedType.LPStruct)] AT_DIB_EXPORT_OPTIONS lpOptions);
  
        /// <summary>
        /// The byte array is marshaled as a pointer to its first element, and dwSize tells native
        /// code how many of its bytes to read. nPageNum and n_TileNum pick the page and tile, and
        /// the new image handle comes back through the ref argument.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_load_mem")]
        unsafe private static extern int IG_load_mem_A(byte[] lpImage, uint dwSize, uint nPageNum, uint n_TileNum, ref IntPtr imageGearHandle);

        /// <summary>
        /// lpOption is the address of caller memory holding the option value; the get variant below
        /// uses the same arguments, with the pointer as the destination.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_display_option_set")]
        unsafe private static extern int IG_display_option_set_A(IntPtr imageGearHandle, enumDisplayOptions nOption, IntPtr lpOption, IntPtr lpReserved);

        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_display_option_get")]
        unsafe private static extern int IG_display_option_get_A(IntPtr imageGearHandle, enumDisplayOptions nOption, IntPtr lpOption, IntPtr lpReserved);
        #endregion Common Image
        
        #region Display & Print

        /// <summary>
        /// Drawing takes both a window and a device context together with a display group. The
        /// AT_RECTANGLE is passed by pointer.
        /// </summary>
        [DllImport(LibName, EntryPoint="IG_dspl_image_draw")]
        unsafe private static extern int IG_dspl_image_draw_A(IntPtr imageGearHandle, uint nGrpID, IntPtr hWnd, IntPtr hDC, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE pRect);

        /// <summary>
        /// Takes the same handle, group, window and DC as IG_dspl_image_draw_A, plus an
        /// AT_RECTANGLE passed by pointer.
        /// </summary>
        [DllImport(LibName, EntryPoint="IG_dspl_image_calc")]
        unsafe private static extern int IG_dspl_image_calc_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, IntPtr hDC, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpActualDeviceRect);

        /// <summary>
        /// Works on GDI bitmap and palette handles rather than an image handle. The import below
        /// turns such a bitmap into a new image handle through its ref argument.
        /// </summary>
        [DllImport(LibName, EntryPoint="IG_dspl_DDB_draw")]
        unsafe private static extern int IG_dspl_DDB_draw_A(IntPtr hWnd, IntPtr hDC, IntPtr hBitmap, IntPtr hPalette, uint x, uint y);

        [DllImport(LibName, EntryPoint="IG_dspl_DDB_import")]
        unsafe private static extern int IG_dspl_DDB_import_A(IntPtr hDC, IntPtr hBitmap, IntPtr hPalette, ref IntPtr lpimageGearHandle);

		/// <summary>
		/// Here bDirectToDriver is a C# bool, marshaled as a 4-byte BOOL. The page variant adds an
		/// AT_DRECTANGLE layout passed by pointer.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_image_print")]
		unsafe private static extern int IG_dspl_image_print_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hDC, bool bDirectToDriver);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_page_print")]
		unsafe private static extern int IG_dspl_page_print_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hDC, [MarshalAs(UnmanagedType.LPStruct)] AT_DRECTANGLE lpLayout, bool bDirectToDriver);
        
		/// <summary>
		/// The IntPtr array is marshaled as a pointer to its first handle, and nImageCount tells
		/// native code how many to read, so it should not exceed the array length. Images are
		/// arranged nImagesPerWidth across by nImagesPerHeight down; for example 2 by 3 places 6
		/// images on each grid. The marshaler keeps the callback delegate alive for the length of
		/// the call.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_document_print")]
		unsafe private static extern int IG_dspl_document_print_A(IntPtr[] lpimageGearHandle, uint nImageCount, uint dwGrpID, IntPtr hDC, uint nImagesPerWidth, uint nImagesPerHeight, double dblXSpace, double dblYSpace, uint bDirectToDriver, LPFNIG_IMAGESPOOLED lpfnImageSpooled, IntPtr lpPrivateData);

        /// <summary>
        /// Instead of a width-by-height grid, this variant takes nImagesPerPage and one
        /// AT_RECTANGLE layout, passed by pointer.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_document_print_custom")]
        unsafe private static extern int IG_dspl_document_print_custom_A(IntPtr[] lpimageGearHandle, uint nImageCount, uint dwGrpID, IntPtr hDC, uint nImagesPerPage, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpImagesLayout, uint bDirectToDriver, LPFNIG_IMAGESPOOLED lpfnImageSpooled, IntPtr lpPrivateData);

		/// <summary>
		/// The three rectangles, fit, align and aspect modes and the aspect value are all set in
		/// one call for one display group.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_layout_set")]
		unsafe private static extern int IG_dspl_layout_set_A(IntPtr imageGearHandle, uint dwGrpID, enumLayoutConstants nFlags, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpImageRect, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpDeviceRect, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpClipRect, enumFitModes nFitMode, enumAlignModes nAlignMode, enumAspectModes nAspectMode, double dAspectValue);

		/// <summary>
		/// The image rectangle here is marked In explicitly; the fit, align and aspect modes and
		/// the aspect value come back through ref arguments.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_layout_get")]
		unsafe private static extern int IG_dspl_layout_get_A(IntPtr imageGearHandle, uint dwGrpID, [MarshalAs(UnmanagedType.LPStruct), In()] AT_RECTANGLE lpImageRect, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpDeviceRect, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpClipRect, ref enumFitModes lpnFitMode, ref enumAlignModes lpnAlignMode, ref enumAspectModes lpnAspectMode, ref double lpdAspectValue);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_orientation_get")]
		unsafe private static extern int IG_dspl_orientation_get_A(IntPtr imageGearHandle, uint dwGrpID, ref enumOrientModes nMode);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_orientation_set")]
		unsafe private static extern int IG_dspl_orientation_set_A(IntPtr imageGearHandle, uint dwGrpID, enumOrientModes nMode);

		/// <summary>
		/// Reading zoom needs the window handle, while setting it does not. Horizontal and vertical
		/// zoom are separate doubles, so they can differ.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_zoom_get")]
		unsafe private static extern int IG_dspl_zoom_get_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, ref enumZoomModes lpnZoomMode, ref double lpdblHZoom, ref double lpdblVZoom);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_zoom_set")]
		unsafe private static extern int IG_dspl_zoom_set_A(IntPtr imageGearHandle, uint dwGrpID, enumZoomModes nZoomMode, double dHZoom, double dVZoom);

		/// <summary>
		/// Zooms so the given rectangle fills the window, and reports the resulting horizontal and
		/// vertical zoom through the two ref doubles.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_zoom_to_rect")]
		unsafe private static extern int IG_dspl_zoom_to_rect_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpZoomRect, ref double lpdblHZoom, ref double lpdblVZoom);

		/// <summary>
		/// BufferSize is an int, matching the int that IG_image_DIB_export_size_calc_A reports, and
		/// lpBuffer must point to at least that many bytes.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_DIB_export")]
		unsafe private static extern int IG_image_DIB_export_A(IntPtr imageGearHandle, IntPtr lpBuffer, int BufferSize, [MarshalAs(UnmanagedType.LPStruct)] AT_DIB_EXPORT_OPTIONS lpOptions);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_DIB_import")]
		unsafe private static extern int IG_image_DIB_import_A(IntPtr lpDIB, ref IntPtr lpimageGearHandle);

		/// <summary>
		/// Returns a DIB descriptor handle through the ref argument. IG_DIB_info_delete_A releases
		/// that handle, and the public width, height and bit-depth getters read from it.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_DIB_info_get")]
		unsafe private static extern int IG_image_DIB_info_get_A(IntPtr imageGearHandle, ref IntPtr lphDIB);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_DIB_info_delete")]
		unsafe private static extern int IG_DIB_info_delete_A(IntPtr hDIB);

		/// <summary>
		/// channelDepths should hold channelCount entries, one depth for each channel; for example,
		/// 3 channels of 8 bits are passed as 3 and {8, 8, 8}.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_DIB_info_create")]
		unsafe private static extern int IG_DIB_info_create_A(ref IntPtr hDIB, int width, int height, enumIGColorSpaceIDs colorspace, short channelCount, short[] channelDepths);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_DIB_width_get")]
		unsafe public static extern int IG_DIB_width_get(IntPtr hDIB);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_DIB_height_get")]
		unsafe public static extern int IG_DIB_height_get(IntPtr hDIB);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_DIB_bit_depth_get")]
		unsafe public static extern int IG_DIB_bit_depth_get(IntPtr hDIB);

		/// <summary>
		/// Each scroll binding passes AtScrollInfo by pointer for one window and display group.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_scroll_handle")]
		unsafe private static extern int IG_dspl_scroll_handle_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, enumScrollTypes nScrlType, enumScrollTypes nScrlMode, uint lScrlValue, [MarshalAs(UnmanagedType.LPStruct)] AtScrollInfo lpScrollInfo);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_scroll_get")]
		unsafe private static extern int IG_dspl_scroll_get_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, ref enumScrollTypes nScrlMode, [MarshalAs(UnmanagedType.LPStruct)] AtScrollInfo lpScrollInfo);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_scroll_set")]
		unsafe private static extern int IG_dspl_scroll_set_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, int nXPage, int nYPage, enumScrollTypes nScrlMode, [MarshalAs(UnmanagedType.LPStruct)] AtScrollInfo lpScrollInfo);

		/// <summary>
		/// Only this scroll binding marks its AtScrollInfo as Out, which tells the marshaler to
		/// copy the native values back into the managed object.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_scroll_to")]
		unsafe private static extern int IG_dspl_scroll_to_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, int nXPos, int nYPos, [MarshalAs(UnmanagedType.LPStruct), Out()] AtScrollInfo lpScrollInfo);

		/// <summary>
		/// Matches IG_dspl_scroll_to_A but adds bRepaint, a bool marshaled as a 4-byte BOOL.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_scroll_to_ex")]
		unsafe private static extern int IG_dspl_scroll_to_ex_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, int nXPos, int nYPos, [MarshalAs(UnmanagedType.LPStruct)] AtScrollInfo lpScrollInfo, bool bRepaint);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_PPM_correct_set")]
		unsafe private static extern int IG_dspl_PPM_correct_set_A(IntPtr imageGearHandle, uint dwGrpID, bool bEnable);

        #endregion Display & Print

        #region Multiple Page Image

        ////////////////////////////////////////////////////////////////////
		// Multiple Page Image Frame Calls
		////////////////////////////////////////////////////////////////////

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_info_get")]
		unsafe private static extern int IG_mpf_info_get_A(IntPtr hMIGear, ref enumIGFormats lpFileType);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_count_get")]
		unsafe private static extern int IG_mpf_page_count_get_A(IntPtr hMIGear, ref uint lpnPageCount);

		/// <summary>
		/// Page ranges are given as a start page and a count. For example, start 2 and count 3
		/// covers three consecutive pages beginning at page 2. Load, save and unload below follow
		/// the same pattern.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_delete")]
		unsafe private static extern int IG_mpf_page_delete_A(IntPtr hMIGear, uint nStartPage, uint nCount);

		/// <summary>
		/// Returns the image handle of one page through the ref argument.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_get")]
		unsafe private static extern int IG_mpf_page_get_A(IntPtr hMIGear, uint nPage, ref IntPtr lpimageGearHandle);

		/// <summary>
		/// lpDib is a raw pointer to caller memory, and the page's compression comes back through
		/// the ref enum.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_info_get")]
		unsafe private static extern int IG_mpf_page_info_get_A(IntPtr hMIGear, uint nPage, ref enumCompressions lpCompression, IntPtr lpDib);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_load")]
		unsafe private static extern int IG_mpf_page_load_A(IntPtr hMIGear, uint nStartPage, uint nCount);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_save")]
		unsafe private static extern int IG_mpf_page_save_A(IntPtr hMIGear, uint nStartPage, uint nCount, enumCompressions nCompression, enumIG_MPFSaveMode nSaveMode);

		/// <summary>
		/// Exchanges the positions of two pages, each given by its index.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_swap")]
		unsafe private static extern int IG_mpf_page_swap_A(IntPtr hMIGear, uint nPage1, uint nPage2);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpf_page_unload")]
		unsafe private static extern int IG_mpf_page_unload_A(IntPtr hMIGear, uint nStartPage, uint nCount);

		////////////////////////////////////////////////////////////////////
		// Multiple Page Image Calls
		////////////////////////////////////////////////////////////////////
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_close")]
		unsafe private static extern int IG_mpi_close_A(IntPtr hMIGear);

		/// <summary>
		/// Creates the multi-page handle through the ref argument. IG_mpi_file_open_A and
		/// IG_mpi_file_save_A take that handle by value, so creation must come first.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_create")]
		unsafe private static extern int IG_mpi_create_A(ref IntPtr hMIGear, uint nPages);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_delete")]
		unsafe private static extern int IG_mpi_delete_A(IntPtr hMIGear);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_file_open")]
		unsafe private static extern int IG_mpi_file_open_A([MarshalAs(UnmanagedType.LPStr)]string lpFileName, IntPtr hMIGear, enumIGFormats nFormat, enumIG_MP_OPENMODE nOpenMode);
        
		/// <summary>
		/// nStartPageFile and nStartIndexDoc are separate starting positions, one in the file and
		/// one in the document, and nPageCount pages are saved from them.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_file_save")]
		unsafe private static extern int IG_mpi_file_save_A([MarshalAs(UnmanagedType.LPStr)]string lpFileName, IntPtr hMIGear, uint nStartPageFile, uint nStartIndexDoc, uint nPageCount, enumIGFormats nFormat, enumIG_MPISaveMode nSaveMode);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_is_valid")]
		unsafe public static extern bool IG_mpi_is_valid(IntPtr hMIGear);
		
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_page_count_get")]
		unsafe private static extern int IG_mpi_page_count_get_A(IntPtr hMIGear, ref uint lpPageCount);

		/// <summary>
		/// Page slots are read and set by count. IG_mpi_page_get_A and IG_mpi_page_set_A move
		/// single page handles in and out of a slot.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_page_count_set")]
		unsafe private static extern int IG_mpi_page_count_set_A(IntPtr hMIGear, uint nPageCount);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_page_delete")]
		unsafe private static extern int IG_mpi_page_delete_A(IntPtr hMIGear, uint nStartPage, uint nCount);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_page_get")]
		unsafe private static extern int IG_mpi_page_get_A(IntPtr hMIGear, uint nPage, ref IntPtr lpHIPage);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_page_is_valid")]
		unsafe public static extern bool IG_mpi_page_is_valid(IntPtr hMIGear, uint nPage);
		
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_mpi_page_set")]
		unsafe private static extern int IG_mpi_page_set_A(IntPtr hMIGear, uint nPage, IntPtr hIPage);
        
        #endregion Multiple Page Image

		#region GUI
        
        /// <summary>
        /// The background can be given as an AT_RGB color passed by pointer, or as a GDI brush
        /// handle, depending on the mode selected.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_background_set")]
		unsafe private static extern int IG_dspl_background_set_A(IntPtr imageGearHandle, uint dwGrpID, enumBackgroundModes nBkMode, [MarshalAs(UnmanagedType.LPStruct)] AT_RGB lpBkColor, IntPtr hBrush);

		/// <summary>
		/// Besides the mode and color, this takes a mask image handle together with a rectangle and
		/// a location describing where that mask applies.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_transparency_set")]
		unsafe private static extern int IG_dspl_transparency_set_A(IntPtr imageGearHandle, uint dwGrpID, enumTranspOptions nTranspMode, [MarshalAs(UnmanagedType.LPStruct)] AT_RGB lpTranspColor, IntPtr hIMask, [MarshalAs(UnmanagedType.LPStruct)] AT_RECTANGLE lpMaskRect, [MarshalAs(UnmanagedType.LPStruct)] AT_POINT lpMaskLocation);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_foreground_set")]
		unsafe private static extern int IG_dspl_foreground_set_A(IntPtr imageGearHandle, uint dwGrpID, [MarshalAs(UnmanagedType.LPStruct)] AT_RGB lpFrColor);

		/// <summary>
		/// Resolution is a fraction for each axis. For example, numerator 600 and denominator 2
		/// give 300 in the enumResolution units. The getter fills ref ints, while the setter below
		/// takes the same values by value.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_resolution_get")]
		unsafe private static extern int IG_image_resolution_get_A(IntPtr imageGearHandle, ref int lpXResNumerator, ref int lpXResDenominator, ref int lpYResNumerator, ref int lpYResDenominator, ref enumResolution lpnUnits);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_resolution_set")]
		unsafe private static extern int IG_image_resolution_set_A(IntPtr imageGearHandle, int lpXResNumerator, int lpXResDenominator, int lpYResNumerator, int lpYResDenominator, enumResolution lpnUnits);

		/// <summary>
		/// lpPoint is the address of nCount points in unmanaged memory, allocated by the caller for
		/// example with Marshal.AllocHGlobal. The reverse conversion below takes the same
		/// arguments.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_device_to_image")]
		unsafe private static extern int IG_dspl_device_to_image_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, IntPtr hDC, IntPtr lpPoint, uint nCount);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_image_to_device")]
		unsafe private static extern int IG_dspl_image_to_device_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWnd, IntPtr hDC, IntPtr lpPoint, uint nCount);

		#endregion GUI

		#region Save & Transcode

		/// <summary>
		/// Reports through lpdwMaxSize a maximum size for saving in the given format. This lets a
		/// caller allocate a buffer for IG_save_mem_A before saving.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_save_file_size_calc")]
		unsafe private static extern int IG_save_file_size_calc_A(IntPtr imageGearHandle, enumSaveFormats lFormatType, ref uint lpdwMaxSize);

        #endregion Save & Transcode

        #region Image Functions

		/// <summary>
		/// Both the new width and height are given, so the resize does not keep the aspect ratio on
		/// its own.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_resize")]
		unsafe private static extern int IG_IP_resize_A(IntPtr imageGearHandle, uint nNewWidth, uint nNewHeight, enumInterpolation nInterpMethod);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_promote")]
		unsafe private static extern int IG_IP_color_promote_A(IntPtr imageGearHandle, enumPromote nPromoteTo);

		/// <summary>
		/// Each reduce method below changes the color depth of the image in place through its
		/// handle. Bayer and diffuse take a target bit count; median cut, popularity and octree cap
		/// the number of colors; the bitonal variant takes a threshold and three weights.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_reduce_bayer")]
		unsafe private static extern int IG_IP_color_reduce_bayer_A(IntPtr imageGearHandle, uint nToBits, IntPtr lpPalette);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_reduce_diffuse")]
		unsafe private static extern int IG_IP_color_reduce_diffuse_A(IntPtr imageGearHandle, uint nToBits, int nLevel, [MarshalAs(UnmanagedType.LPStruct)] AT_RGBQUAD lpPalette);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_reduce_halftone")]
		unsafe private static extern int IG_IP_color_reduce_halftone_A(IntPtr imageGearHandle, uint nOption);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_reduce_median_cut")]
		unsafe private static extern int IG_IP_color_reduce_median_cut_A(IntPtr imageGearHandle, bool bFastRemap, uint nMaxColors);

		/// <summary>
		/// Octree also takes a palette size and an AT_RGB palette passed by pointer, in addition to
		/// the color limit.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_reduce_octree")]
		unsafe private static extern int IG_IP_color_reduce_octree_A(IntPtr imageGearHandle, bool bFastRemap, uint nMaxColors, uint nPaletteSize, [MarshalAs(UnmanagedType.LPStruct)] AT_RGB lpPalette);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_reduce_popularity")]
		unsafe private static extern int IG_IP_color_reduce_popularity_A(IntPtr imageGearHandle, bool bFastRemap, uint nMaxColors);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_color_reduce_to_bitonal")]
		unsafe private static extern int IG_IP_color_reduce_to_bitonal_A(IntPtr imageGearHandle, enumReduceBitonal nOption, uint nThreshold, uint nWeight1, uint nWeight2, uint nWeight3);

        /// <summary>
        /// The thumbnail comes back as a separate handle through the ref argument, so it is deleted
        /// independently of the source image.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_thumbnail_create")]
        unsafe private static extern int IG_IP_thumbnail_create_A(IntPtr hOrignalImage,  ref IntPtr lphNewThumbnail, int nNewWidth, int nNewHeight, enumInterpolation nInterpMethod );

        #endregion Image Functions



        #region Save & Load from Memory

        /// <summary>
        /// Two overloads bind the same export. One writes into unmanaged memory given by an IntPtr,
        /// the other into a managed byte array. dwBufferSize should not exceed the real buffer
        /// length, and the number of bytes written comes back in lpdwActualSize.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_save_mem")]
        unsafe private static extern int IG_save_mem_A(IntPtr imageGearHandle, IntPtr lpImage, uint dwImageSize, uint dwBufferSize, uint nPageNum, uint nReserved, enumSaveFormats lFormatType, ref uint lpdwActualSize);

        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_save_mem")]
        unsafe private static extern int IG_save_mem_A(IntPtr imageGearHandle, byte[] lpImage, uint dwImageSize, uint dwBufferSize, uint nPageNum, uint nReserved, enumSaveFormats lFormatType, ref uint lpdwActualSize);

        #endregion Save & Load from Memory

		#region Image Information

        /// <summary>
        /// Reads format, compression and a DIB descriptor for one page without loading the image.
        /// The descriptor handle in lpDIB is released with IG_DIB_info_delete_A; the memory variant
        /// below reads from a byte array.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_info_get_ex")]
        unsafe private static extern int IG_info_get_ex_A([MarshalAs(UnmanagedType.LPStr)]string lpszFileName, uint nPageNumber, ref enumSaveFormats lpFileType, ref enumCompressions lpCompression, ref IntPtr lpDIB);

        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_info_get_mem_ex")]
        unsafe private static extern int IG_info_get_mem_ex_A(byte[] lpImage32, uint dwSize, uint nPage, ref enumSaveFormats lpFileType, ref enumCompressions lpCompression, ref IntPtr lpDIB);
        #endregion Image Information

        #region Common Display & Print

        /// <summary>
        /// Resets one display group of the image, identified by its group ID.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_grp_reset")]
        unsafe private static extern int IG_dspl_grp_reset_A(IntPtr imageGearHandle, uint dwGrpID);
        #endregion Common Display & Print

        #region Common Contrast Functions

		/// <summary>
		/// Gamma here changes pixel data inside the AT_RECT region. The gamma correction binding
		/// below instead sets contrast, brightness and gamma for one display group.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_IP_contrast_gamma")]
		unsafe private static extern int IG_IP_contrast_gamma_A(IntPtr imageGearHandle, [MarshalAs(UnmanagedType.LPStruct)] AT_RECT lpRect, enumContrast nMethodMode, double dblGamma);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_gamma_correction_set")]
		unsafe private static extern int IG_dspl_gamma_correction_set_A(IntPtr imageGearHandle, uint dwGrpID, enumGammaFlags nFlags, double dblContrast, double dblBrightness, double dblGamma);        
        #endregion Common Contrast Functions

        #region GUI Magnify

        /// <summary>
        /// Follows the mouse with x and y positions inside a separate magnifier window.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_GUI_magnify_track_mouse")]
		unsafe private static extern int IG_GUI_magnify_track_mouse_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWndMagnify, int nX, int nY);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_GUI_magnify_attribute_get")]
		unsafe private static extern int IG_GUI_magnify_attribute_get_A(IntPtr hwndMag, enumGUIMagPopupAttr nAttributeID, ref uint lpData);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_GUI_magnify_attribute_set")]
		unsafe private static extern int IG_GUI_magnify_attribute_set_A(IntPtr hwndMag, enumGUIMagPopupAttr nAttributeID, uint lpData);

        #endregion GUI Magnify

        #region GUI Select

		/// <summary>
		/// The selection callback is marshaled as a function pointer and stays alive for the length
		/// of the call. If native code keeps it after returning, the delegate must also stay
		/// referenced from managed code.
		/// </summary>
		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_GUI_select_track_mouse")]
		unsafe private static extern int IG_GUI_select_track_mouse_A(IntPtr imageGearHandle, uint dwGrpID, IntPtr hWndImage, int nX, int nY, LPFNIG_GUISELECT lpfnSelect, IntPtr lpPrivate);
        
        #endregion GUI Select

        #region Vector Image

        /// <summary>
        /// Produces a raster copy as a new handle through the ref argument, leaving the source
        /// handle unchanged.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_vector_data_to_dib")]
		unsafe private static extern int IG_vector_data_to_dib_A(IntPtr imageGearHandleSource, ref IntPtr lpimageGearHandleDest);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_vector_data_get")]
		unsafe private static extern int IG_vector_data_get_A(IntPtr imageGearHandle, ref IntPtr lplpVectorData);

		/// <summary>
		/// These four public tests return bool, marshaled from a 4-byte BOOL, and take only the
		/// image handle.
		/// </summary>
		[DllImport(LibName, EntryPoint="IG_image_is_vector")]
		unsafe public static extern bool IG_image_is_vector(IntPtr imageGearHandle);

		[DllImport(LibName, EntryPoint="IG_image_is_PDF")]
		unsafe public static extern bool IG_image_is_PDF(IntPtr imageGearHandle);

		[DllImport(LibName, EntryPoint="IG_image_is_CAD")]
		unsafe public static extern bool IG_image_is_CAD(IntPtr imageGearHandle);

		[DllImport(LibName, EntryPoint="IG_image_is_raster")]
		unsafe public static extern bool IG_image_is_raster(IntPtr imageGearHandle);
        
        #endregion Vector Image

        #region Common Display & Print 

        /// <summary>
        /// The antialias mode and threshold are set per display group, and the getter returns both
        /// through ref arguments.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_antialias_set")]
		unsafe private static extern int IG_dspl_antialias_set_A(IntPtr imageGearHandle, uint dwGrpID, enumIGDsplAliasModes nAliasFlags, uint nThreshold);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_dspl_antialias_get")]
		unsafe private static extern int IG_dspl_antialias_get_A(IntPtr imageGearHandle, uint dwGrpID, ref enumIGDsplAliasModes lpnAliasFlags, ref uint lpnThreshold);
        #endregion Common Display & Print

        #region Common Image

        /// <summary>
        /// Builds a new image handle from a DIB descriptor handle, such as one from
        /// IG_DIB_info_create_A.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_image_create")]
		unsafe private static extern int IG_image_create_A(IntPtr hDIB, ref IntPtr lpimageGearHandle);
        #endregion

        #region Page Count & Info

        /// <summary>
        /// Counts pages either in a named file or in a byte array of nImageSize bytes.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_page_count_get")]
		unsafe private static extern int IG_page_count_get_A([MarshalAs(UnmanagedType.LPStr)]string lpszFileName, ref uint lpPageCount);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_page_count_get_mem")]
		unsafe private static extern int IG_page_count_get_mem_A(byte[] lpImage, uint nImageSize, ref uint lpPageCount);
        #endregion

        #region Common Save

        /// <summary>
        /// No image handle is passed, so the quality setting is not tied to any particular image.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_save_JPEG_quality_set")]
		unsafe private static extern int IG_save_JPEG_quality_set_A(uint nQuality);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_save_JPEG_quality_get")]
		unsafe private static extern int IG_save_JPEG_quality_get_A(ref uint nQuality);
        #endregion Save

        #region Color Space

        /// <summary>
        /// The converter handle returned here is applied with
        /// IG_colorspace_conversion_apply_to_image_A and must then be released with
        /// IG_colorspace_conversion_destroy_A. resultChannelDepths should hold resultChannelCount
        /// entries.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_colorspace_conversion_create_from_image")]
		unsafe private static extern int IG_colorspace_conversion_create_from_image_A(IntPtr imageGearHandle, enumIGColorSpaceIDs resultSpace, int[] resultChannelDepths, int resultChannelCount, [MarshalAs(UnmanagedType.LPStruct)] AT_COLORSPACE_CONVERSION_OPTIONS options, ref IntPtr hCSConverter);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_colorspace_conversion_apply_to_image")]
		unsafe private static extern int IG_colorspace_conversion_apply_to_image_A(IntPtr hCSConverter, IntPtr imageGearHandle);

		[DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_colorspace_conversion_destroy")]
		unsafe private static extern int IG_colorspace_conversion_destroy_A(IntPtr hCSConverter);
        #endregion Color Space

        #region Metadata

        /// <summary>
        /// The three callbacks are marshaled as function pointers. If native code keeps them after
        /// this call returns, each delegate must stay referenced from managed code, or the garbage
        /// collector may collect it.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_fltr_metad_callback_set")]
		unsafe private static extern int IG_fltr_metad_callback_set_A(IntPtr lpPrivate, LPAFT_IG_METAD_ITEM_SET_CB lplpfnSetCB, LPAFT_IG_METAD_ITEM_ADD_CB lplpfnAddCB, LPAFT_IG_METAD_ITEM_GET_CB lplpfnGetCB);
        #endregion Metadata

        #region Image Info

        /// <summary>
        /// Unlike IG_info_get_ex_A, this fills an AT_DIB object passed by pointer instead of
        /// returning a descriptor handle.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, EntryPoint="IG_fltr_pageinfo_get")]
        unsafe private static extern int IG_fltr_pageinfo_get_A([MarshalAs(UnmanagedType.LPStr)]string lpszFileName, uint nPageNumber, ref enumIGFormats lpFileType, ref enumCompressions lpCompression, [MarshalAs(UnmanagedType.LPStruct)] AT_DIB lpDIB);
        #endregion Image Info

        #region Load Image

        /// <summary>
        /// Loads one page, chosen by nPageNumber, from the named file into a new handle returned
        /// through the ref argument.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_fltr_load_file")]
        unsafe private static extern int IG_fltr_load_file_A([MarshalAs(UnmanagedType.LPStr)]string lpszFileName, uint nPageNumber, ref IntPtr lpimageGearHandle);
        #endregion Image Load

        #region IP Contrast

        /// <summary>
        /// Inverts only the pixels inside the AT_RECT, using the given contrast method.
        /// </summary>
        [DllImport(LibName, CharSet = CharSet.Ansi, EntryPoint = "IG_IP_contrast_invert")]
        unsafe private static extern int IG_IP_contrast_invert_A(IntPtr imageGearHandle, [MarshalAs(UnmanagedType.LPStruct)] AT_RECT lpRect, enumContrast nMethodMode);
        #endregion IP Contrats
        #endregion Image Processing Functions
    }
}
