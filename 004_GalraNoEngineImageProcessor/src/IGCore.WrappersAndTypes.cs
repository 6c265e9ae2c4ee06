/*
 * Declares entry points of one unmanaged imaging library, thin public wrappers around them, and
 * the sequential-layout classes, callback delegates and enums that those entry points exchange.
 * Each public static method passes its arguments unchanged to a private extern with an _A suffix.
 * It then hands the returned int status to IGException.IGErrorCheck, so callers get no status
 * value and read native results only through ref parameters or filled-in classes. The layout
 * classes cross the boundary as pointers to their fields and convert to and from System.Drawing
 * types. The colour-space converter handle written by the create call is the input to the apply
 * and destroy calls.
 */
namespace GalraNo.Engine.ImageProcessor
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Text;

    using GalraNo.ImagingControl;

    public partial class IGCore
    {
        /// <summary>
        /// Every extern binds to an export of igCORE16d.dll named by EntryPoint, which lets the
        /// managed name carry the _A suffix and leaves the plain name free for the public wrapper;
        /// each native function returns an int status.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_dspl_antialias_get")]
        private static extern int IG_dspl_antialias_get_A(IntPtr imageGearHandle, uint dwGrpID, ref enumIGDsplAliasModes lpnAliasFlags, ref uint lpnThreshold);

        /// <summary>
        /// hDIB goes through as a raw pointer, and on success the native call writes the handle of
        /// the new image into lpimageGearHandle.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_image_create")]
        private static extern int IG_image_create_A(IntPtr hDIB, ref IntPtr lpimageGearHandle);

        /// <summary>
        /// LPStr marshals the file name as a null-terminated ANSI string, so characters outside the
        /// current ANSI code page do not reach native code as-is.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_page_count_get")]
        private static extern int IG_page_count_get_A([MarshalAs(UnmanagedType.LPStr)] string lpszFileName, ref uint lpPageCount);

        /// <summary>
        /// The native side receives only a pointer to the array and learns its length from
        /// nImageSize, so that value must not exceed lpImage.Length.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_page_count_get_mem")]
        private static extern int IG_page_count_get_mem_A(byte[] lpImage, uint nImageSize, ref uint lpPageCount);

        /// <summary>
        /// No image handle is passed, so the quality value is not tied to any particular image; the
        /// get variant reads it back through its ref parameter.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_save_JPEG_quality_set")]
        private static extern int IG_save_JPEG_quality_set_A(uint nQuality);

        [DllImport("igCORE16d.dll", EntryPoint = "IG_save_JPEG_quality_get")]
        private static extern int IG_save_JPEG_quality_get_A(ref uint nQuality);

        /// <summary>
        /// resultChannelCount travels beside resultChannelDepths because native code sees only a
        /// pointer to the array; options goes as a pointer to the class fields, and the new
        /// converter handle comes back through hCSConverter.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_colorspace_conversion_create_from_image")]
        private static extern int IG_colorspace_conversion_create_from_image_A(IntPtr imageGearHandle, enumIGColorSpaceIDs resultSpace, int[] resultChannelDepths, int resultChannelCount, [MarshalAs(UnmanagedType.LPStruct)] AT_COLORSPACE_CONVERSION_OPTIONS options, ref IntPtr hCSConverter);

        [DllImport("igCORE16d.dll", EntryPoint = "IG_colorspace_conversion_apply_to_image")]
        private static extern int IG_colorspace_conversion_apply_to_image_A(IntPtr hCSConverter, IntPtr imageGearHandle);

        /// <summary>
        /// Takes the same converter handle that the create call wrote and the apply call used.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_colorspace_conversion_destroy")]
        private static extern int IG_colorspace_conversion_destroy_A(IntPtr hCSConverter);

        /// <summary>
        /// The three delegates are marshaled to native function pointers, and the marshaler does
        /// not keep the delegate objects alive, so callers must hold references to them for as long
        /// as native code may call them.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_fltr_metad_callback_set")]
        private static extern int IG_fltr_metad_callback_set_A(IntPtr lpPrivate, LPAFT_IG_METAD_ITEM_SET_CB lplpfnSetCB, LPAFT_IG_METAD_ITEM_ADD_CB lplpfnAddCB, LPAFT_IG_METAD_ITEM_GET_CB lplpfnGetCB);

        /// <summary>
        /// lpDIB is a class, so it goes as a pointer to its fields in BITMAPINFOHEADER order; the
        /// compression comes back through a 4-byte slot because enumCompressions derives from uint.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_fltr_pageinfo_get")]
        private static extern int IG_fltr_pageinfo_get_A([MarshalAs(UnmanagedType.LPStr)] string lpszFileName, uint nPageNumber, ref enumIGFormats lpFileType, ref enumCompressions lpCompression, [MarshalAs(UnmanagedType.LPStruct)] AT_DIB lpDIB);

        /// <summary>
        /// nPageNumber picks the page of a multipage file; the handle of the loaded image is
        /// written into lpimageGearHandle.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_fltr_load_file")]
        private static extern int IG_fltr_load_file_A([MarshalAs(UnmanagedType.LPStr)] string lpszFileName, uint nPageNumber, ref IntPtr lpimageGearHandle);

        /// <summary>
        /// lpRect marks the area to process and goes as a pointer to its four uint edges;
        /// nMethodMode picks one of the two enumContrast members.
        /// </summary>
        [DllImport("igCORE16d.dll", EntryPoint = "IG_IP_contrast_invert")]
        private static extern int IG_IP_contrast_invert_A(IntPtr imageGearHandle, [MarshalAs(UnmanagedType.LPStruct)] AT_RECT lpRect, enumContrast nMethodMode);

        /// <summary>
        /// The flags and threshold are outputs: whatever native code writes into them is left in
        /// the caller's variables.
        /// </summary>
        public static void IG_dspl_antialias_get(IntPtr imageGearHandle, uint dwGrpID, ref enumIGDsplAliasModes lpnAliasFlags, ref uint lpnThreshold)
        {
            IGException.IGErrorCheck(IG_dspl_antialias_get_A(imageGearHandle, dwGrpID, ref lpnAliasFlags, ref lpnThreshold));
        }

        /// <summary>
        /// The caller's variable passed as lpimageGearHandle receives the handle of the image built
        /// from hDIB.
        /// </summary>
        public static void IG_image_create(IntPtr hDIB, ref IntPtr lpimageGearHandle)
        {
            IGException.IGErrorCheck(IG_image_create_A(hDIB, ref lpimageGearHandle));
        }
            
        /// <summary>
        /// Counts pages of a file on disk; IG_page_count_get_mem does the same for an in-memory
        /// image and needs the byte count passed explicitly.
        /// </summary>
        public static void IG_page_count_get(string lpszFileName, ref uint lpPageCount)
        {
            IGException.IGErrorCheck(IG_page_count_get_A(lpszFileName, ref lpPageCount));
        }

        public static void IG_page_count_get_mem(byte[] lpImage, uint nImageSize, ref uint lpPageCount)
        {
            IGException.IGErrorCheck(IG_page_count_get_mem_A(lpImage, nImageSize, ref lpPageCount));
        }

        /// <summary>
        /// The setter and getter share the one quality value that native code holds, and neither
        /// takes an image.
        /// </summary>
        public static void IG_save_JPEG_quality_set(uint nQuality)
        {
            IGException.IGErrorCheck(IG_save_JPEG_quality_set_A(nQuality));
        }

        public static void IG_save_JPEG_quality_get(ref uint nQuality)
        {
            IGException.IGErrorCheck(IG_save_JPEG_quality_get_A(ref nQuality));
        }

        /// <summary>
        /// Call first in the conversion sequence; the handle it leaves in hCSConverter is what the
        /// apply and destroy wrappers expect.
        /// </summary>
        public static void IG_colorspace_conversion_create_from_image(IntPtr imageGearHandle, enumIGColorSpaceIDs resultSpace, int[] resultChannelDepths, int resultChannelCount, [MarshalAs(UnmanagedType.LPStruct)] AT_COLORSPACE_CONVERSION_OPTIONS options, ref IntPtr hCSConverter)
        {
            IGException.IGErrorCheck(IG_colorspace_conversion_create_from_image_A(imageGearHandle, resultSpace, resultChannelDepths, resultChannelCount, options, ref hCSConverter));
        }

        public static void IG_colorspace_conversion_apply_to_image(IntPtr hCSConverter, IntPtr imageGearHandle)
        {
            IGException.IGErrorCheck(IG_colorspace_conversion_apply_to_image_A(hCSConverter, imageGearHandle));
        }

        public static void IG_colorspace_conversion_destroy(IntPtr hCSConverter)
        {
            IGException.IGErrorCheck(IG_colorspace_conversion_destroy_A(hCSConverter));
        }

        /// <summary>
        /// lpPrivate is passed along with the three callbacks, and each callback delegate has an
        /// lpPrivate parameter of its own.
        /// </summary>
        public static void IG_fltr_metad_callback_set(IntPtr lpPrivate, LPAFT_IG_METAD_ITEM_SET_CB lplpfnSetCB, LPAFT_IG_METAD_ITEM_ADD_CB lplpfnAddCB, LPAFT_IG_METAD_ITEM_GET_CB lplpfnGetCB)
        {
            IGException.IGErrorCheck(IG_fltr_metad_callback_set_A(lpPrivate, lplpfnSetCB, lplpfnAddCB, lplpfnGetCB));
        }

        /// <summary>
        /// The caller allocates lpDIB, and native code fills its fields for the requested page
        /// while the ref enums receive the file format and compression.
        /// </summary>
        public static void IG_fltr_pageinfo_get(string lpszFileName, uint nPageNumber, ref enumIGFormats lpFileType, ref enumCompressions lpCompression, AT_DIB lpDIB)
        {
            IGException.IGErrorCheck(IG_fltr_pageinfo_get_A(lpszFileName, nPageNumber, ref lpFileType, ref lpCompression, lpDIB));
        }

        public static void IG_fltr_load_file(string lpszFileName, uint nPageNumber, ref IntPtr lpimageGearHandle)
        {
            IGException.IGErrorCheck(IG_fltr_load_file_A(lpszFileName, nPageNumber, ref lpimageGearHandle));
        }

        /// <summary>
        /// A null lpRect marshals as a null pointer; otherwise the rectangle is passed in
        /// left/top/right/bottom form.
        /// </summary>
        public static void IG_IP_contrast_invert(IntPtr imageGearHandle, AT_RECT lpRect, enumContrast nMethodMode)
        {
            IGException.IGErrorCheck(IG_IP_contrast_invert_A(imageGearHandle, lpRect, nMethodMode));
        }

        /// <summary>
        /// Ten ints laid out in order, first the five horizontal values (min, max, current
        /// position, page, line), then the same five for the vertical axis.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AtScrollInfo
        {
            public int h_min;
            public int h_max;
            public int h_cur_pos;
            public int h_page;
            public int h_line;
            public int v_min;
            public int v_max;
            public int v_cur_pos;
            public int v_page;
            public int v_line;
        }

        /// <summary>
        /// A bool field marshals by default as a 4-byte Win32 BOOL, and Background is
        /// pointer-sized, so the layout depends on the process bitness.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_ALPHA_BLEND_OPTIONS
        {
            // Fields
            public bool Apply;
            public IntPtr Background;
        }

        /// <summary>
        /// The two bool fields each marshal as 4-byte BOOL values; ColorConverter is a raw
        /// pointer-sized handle.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_COLORSPACE_CONVERSION_OPTIONS
        {
            // Fields
            public bool IsRaw;
            public AT_ALPHA_BLEND_OPTIONS AlphaBlending;
            public AT_EXTRA_TRANSFER_OPTIONS ExtraChannels;
            public IntPtr ColorConverter;
            public bool DisableProfiles;
        }

        /// <summary>
        /// Field names, types and order match the Windows BITMAPINFOHEADER, so the layout lines up
        /// with that structure field by field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_DIB
        {
            // Fields
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }

        /// <summary>
        /// imgRect uses origin plus size (AT_RECTANGLE), not the edge form of AT_RECT; UseAlpha is
        /// a uint flag, not a bool.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_DIB_EXPORT_OPTIONS
        {
            // Fields
            public enumIGDIBExportFormats Format;
            public uint UseAlpha;
            public AT_RECTANGLE imgRect;
        }

        /// <summary>
        /// Double-precision origin and size, laid out as four consecutive doubles.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_DRECTANGLE
        {
            public double x;
            public double y;
            public double width;
            public double height;

            public AT_DRECTANGLE()
            {
            }

            public AT_DRECTANGLE(double newX, double newY, double newWidth, double newHeight)
            {
                this.x = newX;
                this.y = newY;
                this.width = newWidth;
                this.height = newHeight;
            }
        }

        /// <summary>
        /// StartChannel and ChannelCount describe a run of channels; Range is a bool and marshals
        /// as a 4-byte BOOL.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_EXTRA_TRANSFER_OPTIONS
        {
            // Fields
            public bool Range;
            public int StartChannel;
            public int ChannelCount;
        }

        /// <summary>
        /// Mirrors the Win32 LOGFONT; ByValArray with SizeConst 32 embeds the face name inline as
        /// exactly 32 bytes, not as a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_LOG_FONT
        {
            // Fields
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] lfFaceName;

            public AT_LOG_FONT()
            {
            }

            /// <summary>
            /// Fills the fields at once by running the DPI-based SetFontInfo.
            /// </summary>
            public AT_LOG_FONT(System.Drawing.Font font, float xDpi, float yDpi)
            {
                SetFontInfo(font, xDpi, yDpi);
            }

            /// <summary>
            /// Converts a System.Drawing font into LOGFONT values measured for a target resolution,
            /// then rescales height and width so they hold the same proportion at screen DPI.
            /// </summary>
            public void SetFontInfo(System.Drawing.Font newFont, float xDpi, float yDpi)
            {
                // A throwaway bitmap whose resolution is set to the target DPI gives ToLogFont a
                // device context at that resolution, so the height comes out in the target's
                // device units.
                Bitmap bitmap = new Bitmap(10, 10);
                bitmap.SetResolution(xDpi, yDpi);
                WinAPI.LOGFONT logFont = new WinAPI.LOGFONT();
                Graphics graphics = Graphics.FromImage(bitmap);
                newFont.ToLogFont(logFont, graphics);
                newFont.ToLogFont(logFont, graphics);
                graphics.Dispose();
                bitmap.Dispose();
                // Graphics.FromHwnd(IntPtr.Zero) measures the screen, and the ratio screen DPI /
                // target DPI scales the values back; e.g. lfHeight -50 at yDpi 300 with screen
                // DpiY 96 gives -50 * (96 / 300) = -16, and the int cast truncates toward zero.
                graphics = Graphics.FromHwnd(IntPtr.Zero);
                logFont.lfHeight = (int)(logFont.lfHeight * (graphics.DpiY / yDpi));
                logFont.lfWidth = (int)(logFont.lfWidth * (graphics.DpiX / xDpi));
                graphics.Dispose();
                this.lfHeight = logFont.lfHeight;
                this.lfWidth = logFont.lfWidth;
                this.lfEscapement = logFont.lfEscapement;
                this.lfOrientation = logFont.lfOrientation;
                this.lfWeight = logFont.lfWeight;
                this.lfItalic = logFont.lfItalic;
                this.lfUnderline = logFont.lfUnderline;
                this.lfStrikeOut = logFont.lfStrikeOut;
                this.lfCharSet = logFont.lfCharSet;
                this.lfOutPrecision = logFont.lfOutPrecision;
                this.lfClipPrecision = logFont.lfClipPrecision;
                this.lfQuality = logFont.lfQuality;
                this.lfPitchAndFamily = logFont.lfPitchAndFamily;
                // The face name is written as ASCII into a zeroed 32-byte buffer, so a shorter
                // name is followed by zero bytes; ASCIIEncoding turns non-ASCII characters into
                // '?'.
                ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
                this.lfFaceName = new byte[32];
                for (int i = 0; i < 32; i++)
                {
                    this.lfFaceName[i] = 0;
                }
                aSCIIEncoding.GetBytes(logFont.lfFaceName, 0, logFont.lfFaceName.Length, this.lfFaceName, 0);
            }

            public AT_LOG_FONT(System.Drawing.Font font, IntPtr hWnd)
            {
                SetFontInfo(font, hWnd);
            }

            /// <summary>
            /// Measures with the Graphics of the given window and copies the values without any DPI
            /// rescaling, unlike the overload that takes xDpi and yDpi.
            /// </summary>
            public void SetFontInfo(System.Drawing.Font newFont, IntPtr hWnd)
            {
                WinAPI.LOGFONT logFont = new WinAPI.LOGFONT();
                Graphics graphics = Graphics.FromHwnd(hWnd);
                newFont.ToLogFont(logFont, graphics);
                graphics.Dispose();
                this.lfHeight = logFont.lfHeight;
                this.lfWidth = logFont.lfWidth;
                this.lfEscapement = logFont.lfEscapement;
                this.lfOrientation = logFont.lfOrientation;
                this.lfWeight = logFont.lfWeight;
                this.lfItalic = logFont.lfItalic;
                this.lfUnderline = logFont.lfUnderline;
                this.lfStrikeOut = logFont.lfStrikeOut;
                this.lfCharSet = logFont.lfCharSet;
                this.lfOutPrecision = logFont.lfOutPrecision;
                this.lfClipPrecision = logFont.lfClipPrecision;
                this.lfQuality = logFont.lfQuality;
                this.lfPitchAndFamily = logFont.lfPitchAndFamily;
                ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
                this.lfFaceName = new byte[32];
                for (int i = 0; i < 32; i++)
                {
                    this.lfFaceName[i] = 0;
                }
                aSCIIEncoding.GetBytes(logFont.lfFaceName, 0, logFont.lfFaceName.Length, this.lfFaceName, 0);
            }

            /// <summary>
            /// Reverses SetFontInfo: it copies the fields into a WinAPI.LOGFONT and builds a Font
            /// from it, so the size follows whatever lfHeight holds, including any DPI rescaling
            /// done earlier.
            /// </summary>
            public System.Drawing.Font GetFontInfo()
            {
                WinAPI.LOGFONT logFont = new WinAPI.LOGFONT();
                logFont.lfHeight = this.lfHeight;
                logFont.lfWidth = this.lfWidth;
                logFont.lfEscapement = this.lfEscapement;
                logFont.lfOrientation = this.lfOrientation;
                logFont.lfWeight = this.lfWeight;
                logFont.lfItalic = this.lfItalic;
                logFont.lfUnderline = this.lfUnderline;
                logFont.lfStrikeOut = this.lfStrikeOut;
                logFont.lfCharSet = this.lfCharSet;
                logFont.lfOutPrecision = this.lfOutPrecision;
                logFont.lfClipPrecision = this.lfClipPrecision;
                logFont.lfQuality = this.lfQuality;
                logFont.lfPitchAndFamily = this.lfPitchAndFamily;

                ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
                // GetString decodes the whole 32-byte array, not just the bytes before the first
                // zero.
                string facename = aSCIIEncoding.GetString(this.lfFaceName);

                logFont.lfFaceName = facename;
                return System.Drawing.Font.FromLogFont(logFont);
            }
        }

        /// <summary>
        /// Two ints in x, y order; it can be built from a System.Drawing.Point or from raw
        /// coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_POINT
        {
            public int x;
            public int y;

            public AT_POINT()
            {
            }

            public AT_POINT(System.Drawing.Point point)
            {
                this.x = point.X;
                this.y = point.Y;
            }

            public AT_POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Stores edges, not size, as unsigned values; right and bottom come from Rectangle.Right
        /// and Bottom, which are X + Width and Y + Height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_RECT
        {
            // Fields
            public uint left;
            public uint top;
            public uint right;
            public uint bottom;

            public AT_RECT()
            {
            }

            /// <summary>
            /// e.g. Rectangle(10, 20, 30, 40) becomes left 10, top 20, right 40, bottom 60.
            /// </summary>
            public AT_RECT(Rectangle rectangle)
            {
                this.left = (uint)rectangle.Left;
                this.top = (uint)rectangle.Top;
                this.right = (uint)rectangle.Right;
                this.bottom = (uint)rectangle.Bottom;
            }

            public AT_RECT(uint left, uint top, uint right, uint bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            /// <summary>
            /// Turns edges back into origin plus size: left 10, top 20, right 40, bottom 60 gives
            /// Rectangle(10, 20, 30, 40), so the round trip keeps the values.
            /// </summary>
            public Rectangle GetRectangle()
            {
                return new Rectangle((int)this.left, (int)this.top, (int)(this.right - this.left), (int)(this.bottom - this.top));
            }
        }

        /// <summary>
        /// Origin plus size in signed ints, the same form as System.Drawing.Rectangle, so the
        /// conversion copies fields directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_RECTANGLE
        {
            public int x;
            public int y;
            public int width;
            public int height;

            public AT_RECTANGLE() { }

            public AT_RECTANGLE(Rectangle rectangle)
            {
                this.x = rectangle.X;
                this.y = rectangle.Y;
                this.width = rectangle.Width;
                this.height = rectangle.Height;
            }

            public AT_RECTANGLE(int x, int y, int width, int height)
            {
                this.x = x;
                this.y = y;
                this.width = width;
                this.height = height;
            }
        }

        /// <summary>
        /// Fields are declared blue, green, red, so the marshaled bytes come in B, G, R order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_RGB
        {
            public byte B;
            public byte G;
            public byte R;

            /// <summary>
            /// All three components start at zero, which is black.
            /// </summary>
            public AT_RGB()
            {
                byte num = 0;
                this.B = num;
                this.R = this.G = num;
            }

            public AT_RGB(System.Drawing.Color color)
            {
                this.SetColorInfo(color);
            }

            public void SetColorInfo(System.Drawing.Color color)
            {
                this.R = color.R;
                this.G = color.G;
                this.B = color.B;
            }

            /// <summary>
            /// Color.FromArgb with three arguments sets alpha to 255, so the Color returned is
            /// always opaque.
            /// </summary>
            public System.Drawing.Color GetColorInfo()
            {
                return System.Drawing.Color.FromArgb((int)this.R, (int)this.G, (int)this.B);
            }
        }

        /// <summary>
        /// Four bytes in blue, green, red, reserved order, the same layout as the Windows RGBQUAD.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class AT_RGBQUAD
        {
            // Fields
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;

            public AT_RGBQUAD()
            {
            }

            public AT_RGBQUAD(System.Drawing.Color color)
            {
                this.SetColorInfo(color);
            }

            /// <summary>
            /// The alpha of the incoming Color is dropped, and rgbReserved is always set to 0.
            /// </summary>
            public void SetColorInfo(System.Drawing.Color color)
            {
                this.rgbRed = color.R;
                this.rgbGreen = color.G;
                this.rgbBlue = color.B;
                this.rgbReserved = 0;
            }

            public System.Drawing.Color GetColorInfo()
            {
                return System.Drawing.Color.FromArgb((int)this.rgbRed, (int)this.rgbGreen, (int)this.rgbBlue);
            }
        }

        // Nested Types
        public delegate bool LPAFT_IG_METAD_ITEM_ADD_CB(IntPtr lpPrivate, [MarshalAs(UnmanagedType.LPStr)] ref string ItemName, ref uint ItemID, ref enumIGMETADItemType ItemType, ref IntPtr ItemValue, ref enumIGSysDataType ValueType, ref uint ValueLength, ref bool ReadOnlyValue);

        /// <summary>
        /// Receives each metadata item as read-only arguments and returns nothing; ItemValue points
        /// to ValueLength bytes of data whose type is ValueType.
        /// </summary>
        public delegate void LPAFT_IG_METAD_ITEM_GET_CB(IntPtr lpPrivate, enumIGFormats FormatID, [MarshalAs(UnmanagedType.LPStr)] string ItemName, uint ItemID, enumIGMETADItemType ItemType, IntPtr ItemValue, enumIGSysDataType ValueType, uint ValueLength, bool ReadOnlyValue);

        /// <summary>
        /// Gets the current item and can supply a replacement through the three ref New*
        /// parameters; it returns a bool to native code.
        /// </summary>
        public delegate bool LPAFT_IG_METAD_ITEM_SET_CB(IntPtr lpPrivate, [MarshalAs(UnmanagedType.LPStr)] string ItemName, uint ItemID, enumIGMETADItemType ItemType, IntPtr ItemValue, enumIGSysDataType ValueType, uint ValueLength, bool ReadOnlyValue, ref IntPtr NewItemValue, ref enumIGSysDataType NewValueType, ref uint NewValueLength);

        /// <summary>
        /// Native code passes the selected rectangle as a pointer to an AT_RECT, along with the
        /// private data pointer.
        /// </summary>
        public delegate void LPFNIG_GUISELECT(IntPtr PrivateData, [MarshalAs(UnmanagedType.LPStruct)] AT_RECT lprcRectToCopy);

        /// <summary>
        /// Receives the private data pointer and two uint values, Image and Page, and returns a
        /// uint to native code.
        /// </summary>
        public delegate uint LPFNIG_IMAGESPOOLED(IntPtr PrivateData, uint Image, uint Page);

        /// <summary>
        /// No explicit values, so the members are 0 and 1 in declaration order.
        /// </summary>
        public enum AlfaChnl
        {
            IG_ALPHA_CREATE_1,
            IG_ALPHA_CREATE_8
        }

        /// <summary>
        /// X values (0, 0x10, 0x20) and Y values (0, 1, 2) use separate bits, so one X and one Y
        /// mode can be ORed; e.g. X_CENTER | Y_BOTTOM is 0x12.
        /// </summary>
        public enum enumAlignModes : uint
        {
            IG_DSPL_ALIGN_X_CENTER = 0x10,
            IG_DSPL_ALIGN_X_LEFT = 0,
            IG_DSPL_ALIGN_X_RIGHT = 0x20,
            IG_DSPL_ALIGN_Y_BOTTOM = 2,
            IG_DSPL_ALIGN_Y_CENTER = 1,
            IG_DSPL_ALIGN_Y_TOP = 0
        }

        /// <summary>
        /// The values start at 1, so default(enumArithmetic), which is 0, is not a named member.
        /// </summary>
        public enum enumArithmetic
        {
            IG_ARITH_ADD = 1,
            IG_ARITH_ADD_SIGN_CENTERED = 8,
            IG_ARITH_AND = 5,
            IG_ARITH_DIVIDE = 4,
            IG_ARITH_MULTI = 3,
            IG_ARITH_NOT = 9,
            IG_ARITH_OR = 6,
            IG_ARITH_OVER = 10,
            IG_ARITH_SUB = 2,
            IG_ARITH_XOR = 7
        }

        /// <summary>
        /// LEGAL and LETTER share the X value 0x2134; C# allows this, but Enum.ToString on that
        /// value may return either name.
        /// </summary>
        public enum enumAsciiPageSize
        {
            IG_ASCIIXSIZEENVELOPE = 0x101d,
            IG_ASCIIXSIZEEXECUTIVE = 0x1c52,
            IG_ASCIIXSIZELEGAL = 0x2134,
            IG_ASCIIXSIZELETTER = 0x2134,
            IG_ASCIIYSIZEENVELOPE = 0x251c,
            IG_ASCIIYSIZEEXECUTIVE = 0x2904,
            IG_ASCIIYSIZELEGAL = 0x36b0,
            IG_ASCIIYSIZELETTER = 0x2af8
        }

        public enum enumAspectModes : uint
        {
            IG_DSPL_ASPECT_FIXED = 0,
            IG_DSPL_ASPECT_NOT_FIXED = 1
        }

        /// <summary>
        /// NONE is 0, so a default-initialised value means NONE.
        /// </summary>
        public enum enumBackgroundModes : uint
        {
            IG_DSPL_BACKGROUND_BEYOND_IMAGE = 2,
            IG_DSPL_BACKGROUND_EVERYWHERE = 3,
            IG_DSPL_BACKGROUND_NONE = 0,
            IG_DSPL_BACKGROUND_UNDER_IMAGE = 1
        }

        /// <summary>
        /// Values start at 1, so 0 matches no member.
        /// </summary>
        public enum enumBatchCBType
        {
            IG_BATCHCB_BEFORE_OPEN = 1,
            IG_BATCHCB_BEFORE_SAVE = 2
        }

        /// <summary>
        /// Implicit values 0, 1 and 2; 1 | 2 gives 3, which is not a member.
        /// </summary>
        public enum enumBatchProc
        {
            IG_BATCH_USE_SRC_NAME,
            IG_BATCH_MP_TO_MP,
            IG_BATCH_RECURSIVE
        }

        public enum enumBlend
        {
            IG_BLEND_OVER,
            IG_BLEND_IN,
            IG_BLEND_HELD_OUT,
            IG_BLEND_LINEAR
        }

        public enum enumBlendOn
        {
            IG_BLEND_ON_INTENSITY,
            IG_BLEND_ON_IMAGE,
            IG_BLEND_ON_HUE
        }

        public enum enumBlur
        {
            IG_BLUR_3 = 1,
            IG_BLUR_5 = 2
        }

        /// <summary>
        /// Single components are separate bits, and the composites are their ORs: RGB 7 = R 1 | G 2
        /// | B 4, and CMYK 480 = C 0x20 | M 0x40 | Y 0x80 | K 0x100.
        /// </summary>
        public enum enumColorComp
        {
            IG_COLOR_COMP_B = 4,
            IG_COLOR_COMP_C = 0x20,
            IG_COLOR_COMP_CMYK = 480,
            IG_COLOR_COMP_G = 2,
            IG_COLOR_COMP_I = 0x10,
            IG_COLOR_COMP_K = 0x100,
            IG_COLOR_COMP_M = 0x40,
            IG_COLOR_COMP_R = 1,
            IG_COLOR_COMP_RGB = 7,
            IG_COLOR_COMP_Y = 0x80
        }

        /// <summary>
        /// Values 1 to 3 with no zero member.
        /// </summary>
        public enum enumColorProfileAttr
        {
            IG_GUI_DATA_COLOR_COMPONENT = 1,
            IG_GUI_DATA_COLORPROFILE_IMGHWND = 3,
            IG_GUI_DATA_COLORPROFILE_STYLE = 2
        }

        /// <summary>
        /// MASK is -256, which as a 32-bit pattern is 0xFFFFFF00; TRACK (256) and XY (512) fall
        /// inside it, while STACK, SEPARATE and OVERLAID (1, 2, 4) fall outside.
        /// </summary>
        public enum enumColorProfileStyle
        {
            IG_GUI_COLORPROFILE_STYLE_MASK = -256,
            IG_GUI_COLORPROFILE_STYLE_OVERLAID = 4,
            IG_GUI_COLORPROFILE_STYLE_SEPARATE = 2,
            IG_GUI_COLORPROFILE_STYLE_STACK = 1,
            IG_GUI_COLORPROFILE_STYLE_TRACK = 256,
            IG_GUI_COLORPROFILE_STYLE_XY = 512
        }

        // enumColorSpace defines the image is converted to or full support.
        public enum enumColorSpace
        {
            IG_CONVERT_TO_RGB = 1,
            IG_FULL_SUPPORT = 2
        }

        // enumColorSpaces defines the Color Space Type enumeration for the image base.
        public enum enumColorSpaces
        {
            IG_COLOR_SPACE_ALPHA = 11,
            IG_COLOR_SPACE_AM = 13,
            IG_COLOR_SPACE_ARGB = 15,
            IG_COLOR_SPACE_AYCC = 0x12,
            IG_COLOR_SPACE_CMY = 6,
            IG_COLOR_SPACE_CMYK = 7,
            IG_COLOR_SPACE_HSL = 3,
            IG_COLOR_SPACE_I = 1,
            IG_COLOR_SPACE_IHS = 2,
            IG_COLOR_SPACE_Lab = 4,
            IG_COLOR_SPACE_MA = 12,
            IG_COLOR_SPACE_MONO = 10,
            IG_COLOR_SPACE_NOCHANGE = 20,
            /// <summary>
            /// RGB is 0, so a default-initialised enumColorSpaces field reads as RGB.
            /// </summary>
            IG_COLOR_SPACE_RGB = 0,
            IG_COLOR_SPACE_RGBA = 14,
            IG_COLOR_SPACE_UNKNOWN = 0x13,
            IG_COLOR_SPACE_YCC = 0x10,
            IG_COLOR_SPACE_YCCA = 0x11,
            IG_COLOR_SPACE_YCrCb = 8,
            IG_COLOR_SPACE_YIQ = 5,
            IG_COLOR_SPACE_YUV = 9
        }

        /// <summary>
        /// N is 1 and each step clockwise adds 1, through NW at 8; 0 is not a member.
        /// </summary>
        public enum enumCompass
        {
            IG_COMPASS_E = 3,
            IG_COMPASS_N = 1,
            IG_COMPASS_NE = 2,
            IG_COMPASS_NW = 8,
            IG_COMPASS_S = 5,
            IG_COMPASS_SE = 4,
            IG_COMPASS_SW = 6,
            IG_COMPASS_W = 7
        }

        /// <summary>
        /// The uint base type makes a value fill a 4-byte slot, as the ref parameter of
        /// IG_fltr_pageinfo_get needs; NONE is 0.
        /// </summary>
        public enum enumCompressions : uint
        {
            IG_COMPRESSION_ABIC = 0x10,
            IG_COMPRESSION_ABIC_BW = 9,
            IG_COMPRESSION_ABIC_GRAY = 10,
            IG_COMPRESSION_CCITT_G3 = 3,
            IG_COMPRESSION_CCITT_G32D = 5,
            IG_COMPRESSION_CCITT_G4 = 4,
            IG_COMPRESSION_DEFLATE = 14,
            IG_COMPRESSION_EQPC = 0x12,
            IG_COMPRESSION_FPX_NOCHANGE = 13,
            IG_COMPRESSION_FPX_SINCOLOR = 12,
            IG_COMPRESSION_HUFFMAN = 2,
            IG_COMPRESSION_IBM_MMR = 15,
            IG_COMPRESSION_JBIG = 11,
            IG_COMPRESSION_JBIG2 = 0x13,
            IG_COMPRESSION_JPEG = 6,
            IG_COMPRESSION_LURADOC = 0x15,
            IG_COMPRESSION_LURAJP2 = 0x16,
            IG_COMPRESSION_LURAWAVE = 20,
            IG_COMPRESSION_LZW = 8,
            IG_COMPRESSION_NONE = 0,
            IG_COMPRESSION_PACKED_BITS = 1,
            IG_COMPRESSION_PROGRESSIVE = 0x11,
            IG_COMPRESSION_RLE = 7,
        }

        /// <summary>
        /// Implicit values: PALETTE is 0 and PIXEL is 1; IG_IP_contrast_invert takes this as
        /// nMethodMode.
        /// </summary>
        public enum enumContrast
        {
            IG_CONTRAST_PALETTE,
            IG_CONTRAST_PIXEL
        }

        /// <summary>
        /// Six distinct values from 0 to 5, declared out of numeric order.
        /// </summary>
        public enum enumControlNRAOpt
        {
            IG_CONTROL_NR_ROI_CONDITION = 2,
            IG_CONTROL_NR_ROI_DIB = 0,
            IG_CONTROL_NR_ROI_REFERENCE_POINT = 1,
            IG_CONTROL_NR_ROI_REFERENCE_POINT_LEFT = 3,
            IG_CONTROL_NR_ROI_REFERENCE_POINT_TOP = 4,
            IG_CONTROL_NR_ROI_VALIDATE = 5
        }
    }
}
