/*
 * Declares the managed entry points into two native recognition libraries, RecAPIPlus.dll and
 * kernelapi.dll, as static extern methods that the rest of the program calls directly. Every
 * declaration uses stdcall and returns the native int status unchanged because PreserveSig is
 * true. SetLastError is off throughout, so callers must check the returned value and fetch error
 * details through kRecGetLastError or kRecGetErrorUIText, not from exceptions or
 * Marshal.GetLastWin32Error. Most calls take an int settingsId first, image calls take an IntPtr
 * image handle from calls such as kRecLoadImgF or kRecStopWriteImg, and document calls take the
 * IntPtr produced by RecCreateDoc or RecOpenDoc. Strings travel as ANSI unless a declaration sets
 * CharSet.Unicode or an LPWStr attribute, and text results come back through caller-sized
 * StringBuilder buffers.
 */
namespace A
{
    using ImageGear.Recognition;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    internal partial class NativeMethods
    {
        /// <summary>
        /// CharSet.None behaves like CharSet.Ansi, so company and product are copied to
        /// null-terminated ANSI strings; with ExactSpelling false the runtime also accepts an
        /// export named RecInitPlusA if the plain name is absent.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecInitPlus", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecInitPlus(string company, string product);

        /// <summary>
        /// Takes no handle or settingsId, so nothing the caller holds says what is released; the
        /// outcome is visible only through the returned status.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecQuitPlus", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecQuitPlus();

        /// <summary>
        /// Same ANSI marshalling as RecInitPlus but bound to kernelapi.dll; each library is loaded
        /// the first time one of its own declarations is called, so the two load independently.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecInit", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecInit(string company, string product);

        /// <summary>
        /// Like RecQuitPlus, a failure here shows up only in the int result because SetLastError is
        /// false.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecQuit", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecQuit();

        /// <summary>
        /// Both arguments are ANSI strings; a null string reference reaches native code as a null
        /// pointer, not as an empty string.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetLicense", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetLicense(string licenseFile, string oemCode);

        /// <summary>
        /// No size argument accompanies the StringBuilder, so its capacity has to be large enough
        /// before the call; length comes back through the out parameter and language goes in as an
        /// ANSI string.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetErrorUIText", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetErrorUIText(int errorCode, int settingsId, string language, StringBuilder text, out int length);

        /// <summary>
        /// Same export with the text buffer as a raw pointer, which lets the caller pass
        /// IntPtr.Zero or memory it allocated itself; length is still returned through the out
        /// parameter.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetErrorUIText", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetErrorUIText(int errorCode, int settingsId, string language, IntPtr text, out int length);

        /// <summary>
        /// With SetLastError off this is the route to error details: the code arrives in errorCode
        /// and the message in the StringBuilder, and size should not exceed its capacity, for
        /// example 256 for new StringBuilder(256).
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetLastError", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetLastError(out int errorCode, StringBuilder message, int size);

        /// <summary>
        /// VZE, WZE and XZE are passed by value after the settingsId, the same int that
        /// kRecCreateSettingsCollection and kRecDeleteSettingsCollection take.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgFormat", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgFormat(int settingsId, VZE imageFormat, WZE compression, XZE quality);

        /// <summary>
        /// hasPalette is an int out value rather than bool, so the caller tests it against zero.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecIsImgPalette", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecIsImgPalette(int settingsId, IntPtr image, ImageIndex imageIndex, out int hasPalette);

        /// <summary>
        /// The IntPtr overload suits palette data already in unmanaged memory, which the caller
        /// keeps owning and must keep valid for the call.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgPalette", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgPalette(IntPtr image, IntPtr palette);

        /// <summary>
        /// The byte array is pinned and passed as a pointer to its first element with no length, so
        /// it must hold at least as many bytes as the native side reads.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgPalette", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgPalette(IntPtr image, byte[] palette);

        /// <summary>
        /// [In, Out] makes the written bytes visible in the caller's array afterwards; no length is
        /// passed, so the array must be allocated at full size before calling.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgPalette", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgPalette(int settingsId, IntPtr image, ImageIndex imageIndex, [In, Out] byte[] palette);

        /// <summary>
        /// bitmap is caller-owned raw memory, imageInfo goes by reference so its EAF layout must
        /// match the native structure, and the new image handle comes back through the out
        /// parameter.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecLoadImgM", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecLoadImgM(int settingsId, IntPtr bitmap, ref EAF imageInfo, out IntPtr image);

        /// <summary>
        /// fileName is ANSI, so path characters outside the current ANSI code page cannot pass
        /// through unchanged; page comes last, after the out handle.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecLoadImgF", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecLoadImgF(int settingsId, string fileName, out IntPtr image, int page);

        /// <summary>
        /// The handle is passed by value, so the caller's IntPtr still holds the old value after
        /// the call and nothing on the managed side marks it as released.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecFreeImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecFreeImg(IntPtr image);

        /// <summary>
        /// format is a plain int rather than a typed value, and append is a C# bool sent by default
        /// marshalling as a 4-byte Win32 BOOL, 1 for true and 0 for false.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSaveImgF", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSaveImgF(int settingsId, string fileName, int format, IntPtr image, ImageIndex imageIndex, bool append);

        /// <summary>
        /// imageInfo is by reference, so its layout must match the native structure; this call,
        /// kRecWriteImg and kRecStopWriteImg share only the settingsId argument.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecStartWriteImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecStartWriteImg(int settingsId, ref EAF imageInfo);

        /// <summary>
        /// buffer is caller-owned unmanaged memory, and nothing in the signature gives its length.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecWriteImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecWriteImg(int settingsId, IntPtr buffer);

        /// <summary>
        /// The finished image handle appears only here, through the out parameter, so a write
        /// sequence yields nothing usable until this call returns a success status.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecStopWriteImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecStopWriteImg(int settingsId, out IntPtr image);

        /// <summary>
        /// letters is a raw pointer, which allows IntPtr.Zero; the int result is a status, not a
        /// count of letters.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecRecognize", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecRecognize(int settingsId, IntPtr image, IntPtr letters);

        /// <summary>
        /// The document handle comes back through the out parameter, and flags is a plain int whose
        /// bits the managed side does not name.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecCreateDoc", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecCreateDoc(int settingsId, string fileName, out IntPtr document, int flags);

        /// <summary>
        /// Same out-handle pattern as RecCreateDoc but without flags; check the status before using
        /// the returned handle.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecOpenDoc", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecOpenDoc(int settingsId, string fileName, out IntPtr document);

        /// <summary>
        /// document comes before fileName here, whereas RecCreateDoc and RecOpenDoc take fileName
        /// first.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecSaveDoc", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecSaveDoc(int settingsId, IntPtr document, string fileName);

        /// <summary>
        /// count is returned through an out int, separate from the status code.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecGetPageCount", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecGetPageCount(int settingsId, IntPtr document, out int count);

        /// <summary>
        /// page precedes index here while RecUpdatePage takes index first; because IntPtr and int
        /// differ, the compiler rejects a swapped argument order.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecInsertPage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecInsertPage(int settingsId, IntPtr document, IntPtr page, int index);

        /// <summary>
        /// The page handle is passed by value as an IntPtr, so ownership of what it refers to is
        /// not expressed in the managed signature.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecUpdatePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecUpdatePage(int settingsId, IntPtr document, int index, IntPtr page);

        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecDeletePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecDeletePage(int settingsId, IntPtr document, int index);

        /// <summary>
        /// fromIndex and toIndex share the int type, so unlike RecInsertPage the compiler cannot
        /// catch them passed in the wrong order.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecMovePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecMovePage(int settingsId, IntPtr document, int fromIndex, int toIndex);

        /// <summary>
        /// No format argument is taken; the output format is configured on the same settingsId, for
        /// example through RecSetOutputFormat.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecConvert2Doc", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecConvert2Doc(int settingsId, IntPtr document, string fileName);

        /// <summary>
        /// As with kRecFreeImg, the caller's IntPtr keeps its old value after the document is
        /// closed.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecCloseDoc", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecCloseDoc(int settingsId, IntPtr document);

        /// <summary>
        /// codePage is an ANSI buffer and size its room; a builder made as new StringBuilder(64)
        /// pairs with size 64, not more.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetCodePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetCodePage(int settingsId, StringBuilder codePage, int size);

        /// <summary>
        /// The code page is named by an ANSI string, the same form kRecGetFirstCodePage and
        /// kRecGetNextCodePage write into their buffers.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetCodePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetCodePage(int settingsId, string codePage);

        /// <summary>
        /// The level is passed by value; this export lives in RecAPIPlus.dll, which is loaded
        /// separately from kernelapi.dll.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecSetOutputLevel", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecSetOutputLevel(int settingsId, ImGearRecOutputLevel level);

        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecGetOutputLevel", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecGetOutputLevel(int settingsId, out ImGearRecOutputLevel level);

        /// <summary>
        /// CharSet.Unicode makes the char travel as a 2-byte UTF-16 unit; under CharSet.None it
        /// would be narrowed to one ANSI byte. A character outside the Basic Multilingual Plane
        /// cannot fit in one char.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecSetMissingSymbol", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetMissingSymbol(int settingsId, char symbol);

        /// <summary>
        /// With CharSet.Unicode and ExactSpelling false the runtime first looks for an export named
        /// with a W suffix, then the plain name.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecGetMissingSymbol", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetMissingSymbol(int settingsId, out char symbol);

        /// <summary>
        /// Same single UTF-16 char marshalling as kRecSetMissingSymbol, applied to the rejection
        /// symbol of the given settingsId.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecSetRejectionSymbol", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetRejectionSymbol(int settingsId, char symbol);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecGetRejectionSymbol", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetRejectionSymbol(int settingsId, out char symbol);

        /// <summary>
        /// Under CharSet.Unicode the StringBuilder is a UTF-16 buffer, unlike the ANSI buffer of
        /// kRecGetCodePage; size should stay within its capacity.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecCheckCodePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecCheckCodePage(int settingsId, StringBuilder missingCharacters, int size);

        /// <summary>
        /// Takes no settingsId and returns no cursor, so the enumeration position continued by
        /// kRecGetNextCodePage is kept on the native side.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetFirstCodePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetFirstCodePage(StringBuilder codePage, int size);

        /// <summary>
        /// Carries no cursor argument, so each result depends on the preceding first or next call;
        /// only the status code can signal the end of the list.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetNextCodePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetNextCodePage(StringBuilder codePage, int size);

        /// <summary>
        /// The code page name goes in as ANSI, its description comes back in a caller-sized buffer,
        /// and its category in an ImGearRecOutputCodePageType out value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetCodePageInfo", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetCodePageInfo(string codePage, StringBuilder description, int size, out ImGearRecOutputCodePageType type);

        /// <summary>
        /// The format is named by an ANSI string rather than an enum, the same form the first and
        /// next format enumerators write out.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecSetOutputFormat", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecSetOutputFormat(int settingsId, string format);

        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecGetOutputFormat", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecGetOutputFormat(int settingsId, StringBuilder format, int size);

        /// <summary>
        /// Like the code page enumeration, there is no settingsId or cursor, so
        /// RecGetNextOutputFormat continues from position held inside RecAPIPlus.dll.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecGetFirstOutputFormat", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecGetFirstOutputFormat(StringBuilder format, int size);

        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecGetNextOutputFormat", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecGetNextOutputFormat(StringBuilder format, int size);

        /// <summary>
        /// No size is needed because FAF is a fixed-layout out structure, which must match the
        /// native layout field for field.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecGetOutputFormatInfo", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecGetOutputFormatInfo(string format, out FAF info);

        /// <summary>
        /// ref byte hands over the address of one byte and length is read and updated in place; a
        /// multi-byte sequence reaches native code whole only if the ref points at the first
        /// element of a buffer holding the rest, for example ref bytes[0] with length 2.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecConvertCodePage2Unicode", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecConvertCodePage2Unicode(int settingsId, ref byte codePageCharacter, ref uint length, out char unicodeCharacter);

        /// <summary>
        /// The Unicode character goes in as a UTF-16 unit, and length is by reference so native
        /// code can both read and update it alongside the out byte.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecConvertUnicode2CodePage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecConvertUnicode2CodePage(int settingsId, char unicodeCharacter, out byte codePageCharacter, ref uint length);

        /// <summary>
        /// The array is pinned and passed as a pointer with no length, so it must already be as
        /// long as the native side fills; values land directly in the caller's array.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetLanguages", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetLanguages(int settingsId, [In, Out] int[] languages);

        /// <summary>
        /// Also [In, Out], so any change native code makes to the array is visible to the caller
        /// after the call.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetLanguages", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetLanguages(int settingsId, [In, Out] int[] languages);

        /// <summary>
        /// enabled is an int out value, not bool, so the caller compares it with zero.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetSpell", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetSpell(int settingsId, out int enabled);

        /// <summary>
        /// enabled is a plain int, so the managed side chooses the numeric value sent for on or
        /// off.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetSpell", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetSpell(int settingsId, int enabled);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetSpellLanguage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetSpellLanguage(int settingsId, out ImGearRecLanguage language);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetSpellLanguage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetSpellLanguage(int settingsId, ImGearRecLanguage language);

        /// <summary>
        /// No settingsId or cursor is passed, so kRecGetNextSpellLanguage continues from state kept
        /// natively after this call.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetFirstSpellLanguage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetFirstSpellLanguage(out ImGearRecLanguage language);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetNextSpellLanguage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetNextSpellLanguage(out ImGearRecLanguage language);

        /// <summary>
        /// The dictionary names come back together in one ANSI buffer with a separate count; the
        /// signature does not say how names are separated inside it.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetVerticalDictionaries", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetVerticalDictionaries(int settingsId, StringBuilder dictionaries, int size, out int count);

        /// <summary>
        /// One string carries all count names, so it must be packed the way the native side
        /// expects; the count is not derived from the string.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetVerticalDictionaries", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetVerticalDictionaries(int settingsId, string dictionaries, int count);

        /// <summary>
        /// Filter text comes back as UTF-16 because of CharSet.Unicode, unlike the ANSI buffers
        /// most getters here use.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecGetFilterPlus", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetFilterPlus(int settingsId, StringBuilder filter, int size);

        /// <summary>
        /// The filter is sent as UTF-16, so characters outside the ANSI code page survive, which
        /// they would not through a CharSet.None string.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecSetFilterPlus", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetFilterPlus(int settingsId, string filter);

        /// <summary>
        /// Returns the language list as UTF-16 text, unlike kRecGetLanguages, which fills an int
        /// array.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecGetLanguagesPlus", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetLanguagesPlus(int settingsId, StringBuilder languages, int size);

        /// <summary>
        /// Takes the list as one UTF-16 string rather than the int array kRecSetLanguages takes.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "kRecSetLanguagesPlus", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetLanguagesPlus(int settingsId, string languages);

        /// <summary>
        /// The filter comes back as a typed ImGearRecFilter out value rather than text, unlike
        /// kRecGetFilterPlus.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetDefaultFilter", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetDefaultFilter(int settingsId, out ImGearRecFilter filter);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetDefaultFilter", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetDefaultFilter(int settingsId, ImGearRecFilter filter);

        /// <summary>
        /// The ImGearRecFillingMethod type here is the same one kRecDetectFillingMethod reports per
        /// image.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetDefaultFillingMethod", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetDefaultFillingMethod(int settingsId, out ImGearRecFillingMethod fillingMethod);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetDefaultFillingMethod", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetDefaultFillingMethod(int settingsId, ImGearRecFillingMethod fillingMethod);

        /// <summary>
        /// enabled is an int out value, tested against zero like the other on/off getters in this
        /// file.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetSpellCorrection", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetSpellCorrection(int settingsId, out int enabled);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetSpellCorrection", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetSpellCorrection(int settingsId, int enabled);

        /// <summary>
        /// The method is a typed ImGearRecDecompositionMethod value passed through an out
        /// parameter.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetDecompMethod", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetDecompMethod(int settingsId, out ImGearRecDecompositionMethod method);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetDecompMethod", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetDecompMethod(int settingsId, ImGearRecDecompositionMethod method);

        /// <summary>
        /// Another int on/off getter; the status code, not this value, tells whether the read
        /// succeeded.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetNongriddedTableDetect", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetNongriddedTableDetect(int settingsId, out int enabled);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetNongriddedTableDetect", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetNongriddedTableDetect(int settingsId, int enabled);

        /// <summary>
        /// Plain int flag, like kRecGetNongriddedTableDetect.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetForceSingleColumn", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetForceSingleColumn(int settingsId, out int enabled);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetForceSingleColumn", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetForceSingleColumn(int settingsId, int enabled);

        /// <summary>
        /// Takes only the image handle and no settingsId, so the count belongs to that image.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetZoneCount", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetZoneCount(IntPtr image, out int count);

        /// <summary>
        /// The NativeZone zone is passed by reference and filled for the given index. Its managed
        /// layout must match the native struct.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetZoneInfo", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetZoneInfo(IntPtr image, ImageIndex imageIndex, ref NativeZone zone, int index);

        /// <summary>
        /// Same NativeZone-by-reference marshalling as kRecGetZoneInfo. The zone's contents are
        /// copied to native memory for the call.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecInsertZone", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecInsertZone(IntPtr image, ImageIndex imageIndex, ref NativeZone zone, int index);

        /// <summary>
        /// Takes only the image handle, with no index or settingsId.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDeleteAllZones", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDeleteAllZones(IntPtr image);

        /// <summary>
        /// fileName is ANSI, with the same code page limits as the other file paths here.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSaveZones", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSaveZones(IntPtr image, string fileName);

        /// <summary>
        /// Loads into the given image handle from an ANSI file name.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecLoadZones", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecLoadZones(IntPtr image, string fileName);

        /// <summary>
        /// Unlike the other zone calls, this one passes a settingsId as well as the image handle.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecLocateZones", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecLocateZones(int settingsId, IntPtr image);

        /// <summary>
        /// Fills the caller's NativeZone in place through the ref pointer.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecInitZone", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecInitZone(ref NativeZone zone);

        /// <summary>
        /// Takes only the image handle, like kRecDeleteAllZones.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecCopyOCRZones", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecCopyOCRZones(IntPtr image);

        /// <summary>
        /// Both results are out values, a raw pointer and an int count; the managed side must walk
        /// the pointer itself using the matching entry size.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetModulesInfo", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetModulesInfo(out IntPtr modules, out int count);

        /// <summary>
        /// faxed is a plain int rather than a bool.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetMorFaxed", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetMorFaxed(int settingsId, int faxed);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetMorFaxed", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetMorFaxed(int settingsId, out int faxed);

        /// <summary>
        /// The deskew mode is a typed ImGearRecDeskewMode passed by value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgDeskew", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgDeskew(int settingsId, ImGearRecDeskewMode mode);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgDeskew", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgDeskew(int settingsId, out ImGearRecDeskewMode mode);

        /// <summary>
        /// mode is a plain int here, unlike the typed enums used for deskew, invert and rotation.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgDespeckleMode", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgDespeckleMode(int settingsId, int mode);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgDespeckleMode", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgDespeckleMode(int settingsId, out int mode);

        /// <summary>
        /// The invert mode is a typed ImGearRecInvertMode passed by value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgInvert", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgInvert(int settingsId, ImGearRecInvertMode mode);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgInvert", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgInvert(int settingsId, out ImGearRecInvertMode mode);

        /// <summary>
        /// Takes ImGearRecOrientationMode, the same type kRecRotateImg and kRecDetectImgSkew use.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgRotation", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgRotation(int settingsId, ImGearRecOrientationMode mode);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgRotation", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgRotation(int settingsId, out ImGearRecOrientationMode mode);

        /// <summary>
        /// Takes ImGearRecReductionMode, the type kRecConvertImg2BW also takes for its conversion
        /// argument.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgConvMode", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgConvMode(int settingsId, ImGearRecReductionMode mode);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgConvMode", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgConvMode(int settingsId, out ImGearRecReductionMode mode);

        /// <summary>
        /// Uses the same ImGearRecReductionMode type as kRecSetImgConvMode, so the compiler cannot
        /// tell the two settings apart if the wrong call is chosen.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgBinarizationMode", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgBinarizationMode(int settingsId, ImGearRecReductionMode mode);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgBinarizationMode", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgBinarizationMode(int settingsId, out ImGearRecReductionMode mode);

        /// <summary>
        /// brightness is a plain int with no range enforced on the managed side.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgBrightness", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgBrightness(int settingsId, int brightness);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgBrightness", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgBrightness(int settingsId, out int brightness);

        /// <summary>
        /// threshold is a plain int, also taken explicitly by kRecConvertImg2BW.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgThreshold", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgThreshold(int settingsId, int threshold);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgThreshold", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgThreshold(int settingsId, out int threshold);

        /// <summary>
        /// Takes ImGearRecResEnhancementMode, the type kRecConvertImg2BW also accepts.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgResolEnhancement", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgResolEnhancement(int settingsId, ImGearRecResEnhancementMode mode);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgResolEnhancement", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgResolEnhancement(int settingsId, out ImGearRecResEnhancementMode mode);

        /// <summary>
        /// slope is a plain int, the same kind kRecDetectImgSkew returns and kRecDeskewImg takes.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgSlope", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetImgSlope(int settingsId, int slope);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgSlope", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgSlope(int settingsId, out int slope);

        /// <summary>
        /// The NativeStatistics struct is passed by reference and filled in place, so its layout
        /// must match the native struct.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetStatistics", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetStatistics(int settingsId, ref NativeStatistics statistics);

        /// <summary>
        /// imageInfo is the same EAF type kRecLoadImgM and kRecStartWriteImg take by reference, so
        /// a value filled here can be passed to them without conversion.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetImgInfo", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetImgInfo(int settingsId, IntPtr image, ImageIndex imageIndex, ref EAF imageInfo);

        /// <summary>
        /// The area goes in as a pointer to the caller's NativeRect.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecClearImgArea", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecClearImgArea(int settingsId, IntPtr image, ref NativeRect area);

        /// <summary>
        /// Overload on the same export. An IntPtr area allows IntPtr.Zero, which a ref NativeRect
        /// cannot express.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecClearImgArea", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecClearImgArea(int settingsId, IntPtr image, IntPtr area);

        /// <summary>
        /// slope is the same int kRecDetectImgSkew returns through its out slope, so a detected
        /// value can be passed straight back here.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDeskewImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDeskewImg(int settingsId, IntPtr image, int slope);

        /// <summary>
        /// Takes no slope argument, unlike kRecDeskewImg.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRec3DDeskewImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRec3DDeskewImg(int settingsId, IntPtr image);

        /// <summary>
        /// isBlank is an int out value, so the caller tests it against zero.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDetectBlankPage", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDetectBlankPage(int settingsId, IntPtr image, out int isBlank);

        /// <summary>
        /// Takes only settingsId and the image handle.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDespeckleImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDespeckleImg(int settingsId, IntPtr image);

        /// <summary>
        /// Returns two out values: slope as int and orientation as ImGearRecOrientationMode, the
        /// type kRecRotateImg takes.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDetectImgSkew", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDetectImgSkew(int settingsId, IntPtr image, out int slope, out ImGearRecOrientationMode orientation);

        /// <summary>
        /// Same pairing as kRecClearImgArea: a ref NativeRect here and an IntPtr overload below so
        /// a null pointer can be passed.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecInvertImgArea", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecInvertImgArea(int settingsId, IntPtr image, ref NativeRect area);

        /// <summary>
        /// The IntPtr form also accepts a pointer to a NativeRect the caller has pinned or
        /// allocated itself.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecInvertImgArea", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecInvertImgArea(int settingsId, IntPtr image, IntPtr area);

        /// <summary>
        /// orientation is passed by value as ImGearRecOrientationMode.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecRotateImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecRotateImg(int settingsId, IntPtr image, ImGearRecOrientationMode orientation);

        /// <summary>
        /// Takes only settingsId and the image handle.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecPreprocessImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecPreprocessImg(int settingsId, IntPtr image);

        /// <summary>
        /// preserve is an int out value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetPreserveOriginalImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetPreserveOriginalImg(int settingsId, out int preserve);

        /// <summary>
        /// Conversion, brightness, threshold and resolution enhancement are passed explicitly,
        /// using the types of the matching setters above; the converted image arrives as a separate
        /// out handle.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecConvertImg2BW", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecConvertImg2BW(int settingsId, IntPtr image, ImGearRecReductionMode conversion, int brightness, int threshold, ImGearRecResEnhancementMode resolutionEnhancement, out IntPtr result);

        /// <summary>
        /// count tells native code how many entries to process while ref hands over the address of
        /// one DAF, so for count above one the entries must follow it contiguously, for example ref
        /// items[0] of an array of three with count 3.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecTransformCoordinates", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecTransformCoordinates(IntPtr image, ImageIndex targetIndex, ImageIndex sourceIndex, int count, ref DAF coordinates);

        /// <summary>
        /// NativeRect variant of the same export, with the same rule about count and contiguous
        /// memory.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecTransformCoordinates", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecTransformCoordinates(IntPtr image, ImageIndex targetIndex, ImageIndex sourceIndex, int count, ref NativeRect coordinates);

        /// <summary>
        /// area is an IntPtr, so IntPtr.Zero can be passed; lineLength is an unsigned 16-bit out
        /// value, so it cannot report more than 65535.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecStartReadImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecStartReadImg(int settingsId, IntPtr image, ImageIndex imageIndex, IntPtr area, ImGearRecOrientationMode orientation, out ushort lineLength);

        /// <summary>
        /// buffer is caller-owned unmanaged memory with no length argument; the lineLength from
        /// kRecStartReadImg is the only size the managed side receives for this sequence.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecReadImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecReadImg(int settingsId, IntPtr buffer);

        /// <summary>
        /// Takes only settingsId, so like the write sequence the read is tied to that id rather
        /// than to a handle.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecStopReadImg", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecStopReadImg(int settingsId);

        /// <summary>
        /// fillingMethod comes back as a typed out value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDetectFillingMethod", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDetectFillingMethod(int settingsId, IntPtr image, out ImGearRecFillingMethod fillingMethod);

        /// <summary>
        /// IntPtr overload on the same export, which lets the caller pass IntPtr.Zero instead of an
        /// out variable.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDetectFillingMethod", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDetectFillingMethod(int settingsId, IntPtr image, IntPtr fillingMethod);

        /// <summary>
        /// Takes only the image handle.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecFreeRecognitionData", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecFreeRecognitionData(IntPtr image);

        /// <summary>
        /// Returns a raw pointer and an int count rather than a managed array, so the caller reads
        /// count entries from the pointer itself.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetLetters", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetLetters(IntPtr image, ImageIndex imageIndex, out IntPtr letters, out int count);

        /// <summary>
        /// ZZE comes first, before the image handle, unlike the other image calls; letters is raw
        /// memory passed with its entry count.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetLetters", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetLetters(ZZE mode, IntPtr image, ImageIndex imageIndex, IntPtr letters, int count);

        /// <summary>
        /// The text arrives as a raw pointer plus length, not a StringBuilder, so the caller
        /// decodes it; the character width is not fixed by this signature.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetChoiceStr", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetChoiceStr(IntPtr image, out IntPtr choices, out int length);

        /// <summary>
        /// Same pointer-plus-length shape as kRecGetChoiceStr.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetSuggestionStr", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetSuggestionStr(IntPtr image, out IntPtr suggestions, out int length);

        /// <summary>
        /// Returns a raw pointer and count, read by the caller like kRecGetLetters.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetLetterPalette", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetLetterPalette(IntPtr image, out IntPtr palette, out int count);

        /// <summary>
        /// Takes a raw pointer by value; the signatures do not state which out IntPtr results it
        /// applies to.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecFree", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecFree(IntPtr memory);

        /// <summary>
        /// The ProgressCallback delegate is converted to a native function pointer. The marshaller
        /// keeps the delegate alive only for the duration of this call, so if the engine stores the
        /// pointer, the caller must hold a reference to the delegate for as long as callbacks can
        /// arrive. Otherwise the garbage collector may reclaim it.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetCBProgMon", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetCBProgMon(int settingsId, ProgressCallback callback, IntPtr context);

        /// <summary>
        /// Same signature as kRecLoadSettings but bound to RecAPIPlus.dll.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecLoadSettings", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecLoadSettings(int settingsId, string fileName);

        /// <summary>
        /// Counterpart of RecLoadSettings in RecAPIPlus.dll; fileName is ANSI.
        /// </summary>
        [DllImport("RecAPIPlus.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "RecSaveSettings", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int RecSaveSettings(int settingsId, string fileName);

        /// <summary>
        /// The settingsId is supplied by the caller and not returned, so the caller picks the id.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecCreateSettingsCollection", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecCreateSettingsCollection(int settingsId);

        /// <summary>
        /// Takes the same caller-chosen settingsId given to kRecCreateSettingsCollection.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDeleteSettingsCollection", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDeleteSettingsCollection(int settingsId);

        /// <summary>
        /// Same shape as RecLoadSettings but resolved in kernelapi.dll.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecLoadSettings", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecLoadSettings(int settingsId, string fileName);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSaveSettings", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSaveSettings(int settingsId, string fileName);

        /// <summary>
        /// fileName is ANSI, like the other settings file calls.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSettingLoad", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSettingLoad(int settingsId, string fileName);

        /// <summary>
        /// setting is a handle of the kind kRecSettingGetHandle returns; saveAll and append are C#
        /// bools sent as 4-byte Win32 BOOL values.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSettingSave", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSettingSave(int settingsId, IntPtr setting, string fileName, bool saveAll, bool append);

        /// <summary>
        /// parent is a raw handle, so IntPtr.Zero can be passed; the found handle and an int type
        /// code come back as out values.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSettingGetHandle", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSettingGetHandle(IntPtr parent, string name, out IntPtr setting, out int type);

        /// <summary>
        /// Reads through a setting handle, with settingsId still passed alongside it.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSettingGetInt", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSettingGetInt(int settingsId, IntPtr setting, out int value);

        /// <summary>
        /// Writes a plain int through a setting handle, with no type check on the managed side.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSettingSetInt", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSettingSetInt(int settingsId, IntPtr setting, int value);

        /// <summary>
        /// Takes only settingsId.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetDefaults", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetDefaults(int settingsId);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetTrainingFileName", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetTrainingFileName(int settingsId, string fileName);

        /// <summary>
        /// fileName is an ANSI buffer; size should stay within its capacity.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetTrainingFileName", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetTrainingFileName(int settingsId, StringBuilder fileName, int size);

        /// <summary>
        /// Both strings are ANSI, and a null section string is marshalled as a null pointer.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetUserDictionary", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetUserDictionary(int settingsId, string fileName, string section);

        /// <summary>
        /// IntPtr overload on the same export, letting the caller pass IntPtr.Zero or its own
        /// unmanaged section text.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetUserDictionary", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetUserDictionary(int settingsId, string fileName, IntPtr section);

        /// <summary>
        /// Takes only settingsId, as does kRecCloseMaintenanceUD.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecOpenMaintenanceUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecOpenMaintenanceUD(int settingsId);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecCloseMaintenanceUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecCloseMaintenanceUD(int settingsId);

        /// <summary>
        /// format is passed by value as AAF and fileName as ANSI.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSaveUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSaveUD(int settingsId, string fileName, AAF format);

        /// <summary>
        /// section travels as ANSI but item is forced to UTF-16 by its LPWStr attribute, so one
        /// call mixes two encodings; type is a signed int.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecAddItemUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecAddItemUD(int settingsId, string section, [MarshalAs(UnmanagedType.LPWStr)] string item, int type);

        /// <summary>
        /// Same mixed encoding as kRecAddItemUD: ANSI section, UTF-16 item.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecDeleteItemUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecDeleteItemUD(int settingsId, string section, [MarshalAs(UnmanagedType.LPWStr)] string item, int type);

        /// <summary>
        /// The item buffer is UTF-16 because of LPWStr while section is ANSI; type comes back as an
        /// unsigned int, unlike the signed int taken by kRecAddItemUD.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetFirstItemUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetFirstItemUD(int settingsId, string section, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder item, int size, out uint type);

        /// <summary>
        /// No section argument is passed, so the enumeration continues from native state set by
        /// kRecGetFirstItemUD on the same settingsId.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetNextItemUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetNextItemUD(int settingsId, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder item, int size, out uint type);

        /// <summary>
        /// Section names come back in an ANSI buffer, unlike the UTF-16 item buffers.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetFirstSectionUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetFirstSectionUD(int settingsId, StringBuilder section, int size);

        /// <summary>
        /// No cursor argument; continues from the preceding first or next section call.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetNextSectionUD", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetNextSectionUD(int settingsId, StringBuilder section, int size);

        /// <summary>
        /// state is an int out value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetUDState", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetUDState(int settingsId, out int state);

        /// <summary>
        /// Takes ImGearRecTradeoff by value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetRMTradeoff", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetRMTradeoff(int settingsId, ImGearRecTradeoff tradeoff);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetRMTradeoff", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetRMTradeoff(int settingsId, out ImGearRecTradeoff tradeoff);

        /// <summary>
        /// images is copied to a native array of handles; count is passed separately and should
        /// equal images.Length, for example 3 for three loaded pages.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecConvert2DTXT", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecConvert2DTXT(int settingsId, IntPtr[] images, int count, string fileName);

        /// <summary>
        /// The format is a typed ImGearRecDirectTextFormat out value.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecGetDTXTFormat", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecGetDTXTFormat(int settingsId, out ImGearRecDirectTextFormat format);

        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetDTXTFormat", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int kRecSetDTXTFormat(int settingsId, ImGearRecDirectTextFormat format);
    }
}
