/*
 * Represents one native page image for recognition, owning its image handle until a document takes
 * it over through EC. A page bundles its image, zone collection and statistics, all sharing the
 * recognition settings handle. Recognize writes the zones to the engine, runs recognition, reads
 * zones back and refreshes statistics. GetLetters and SetLetters move per-letter results between
 * managed ImGearRecLetter objects and native structures, with FC, GC and HC decoding the tables
 * each letter is built from. Dispose or the finalizer frees the native image only while this page
 * still owns it.
 */
using ImageGear.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ImageGear.Recognition
{
    public sealed partial class ImGearRecPage : ImGearRecSettingsCollectionObjectBase, IDisposable
    {
        private readonly ImGearRecognition parent;
        private bool disposed;
        /// <summary>
        /// Cleared once the native image is freed; a handle taken away through EC is instead
        /// zeroed, which also stops Dispose from freeing it.
        /// </summary>
        private bool ownsHandle = true;
        private IntPtr handle = IntPtr.Zero;
        private bool recognizedAgain;
        private ImGearRecStatistics statistics;
        private ImGearRecZoneCollection zones;
        private ImGearRecImage image;

        internal ImGearRecPage(A.NativeHandle settings, ImGearRecognition recognition, IntPtr pageHandle)
        {
            this.Handle = settings;
            this.parent = recognition;
            this.handle = pageHandle;
            this.statistics = new ImGearRecStatistics(settings);
            this.zones = new ImGearRecZoneCollection(settings, recognition);
            this.image = new ImGearRecImage(settings);
            // The image and zones get their back link to this page before UpdateImageProperties
            // reads the image properties.
            this.image.Page = this;
            this.zones.Page = this;
            this.image.UpdateImageProperties();
        }

        ~ImGearRecPage() => this.Dispose(false);

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize((object)this);
        }

        /// <summary>
        /// Runs at most one native free: a later call finds disposed set or the handle zero. If
        /// kRecFreeImg fails, CheckError throws before disposed is set, so a later Dispose can try
        /// again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            A.RecUtils.Log(string.Format(A.ABF.B(5745), (object)disposing.ToString()));
            if (!this.disposed)
            {
                if (this.ownsHandle && this.handle != IntPtr.Zero)
                {
                    A.RecUtils.Log(A.ABF.B(5844));
                    int errorCode = A.NativeMethods.kRecFreeImg(this.handle);
                    A.RecUtils.CheckError(errorCode);
                    this.handle = IntPtr.Zero;
                    this.ownsHandle = false;
                }
            }
            this.disposed = true;
        }

        /// <summary>
        /// ImGearRecDocument sets this to IntPtr.Zero after inserting or updating a page, handing
        /// the native image to the document.
        /// </summary>
        internal IntPtr EC
        {
            get => this.handle;
            set => this.handle = value;
        }

        /// <summary>
        /// Copies the native choice buffer of count chars and frees it before parsing. The buffer
        /// holds NUL-separated segments: the first char of each segment is not kept as text, only
        /// its position becomes the key, and the chars after it form the value. For example,
        /// ['x','a','b',0,'y','c',0] gives (0,"ab") and (4,"c"). A segment with no text after its
        /// first char, and any text after the last NUL, add nothing.
        /// </summary>
        internal List<KeyValuePair<uint, string>> FC()
        {
            int num = 0;
            int count;
            var keyValuePairList = new List<KeyValuePair<uint, string>>();
            num = A.NativeMethods.kRecGetChoiceStr(this.handle, out var source, out count);
            A.RecUtils.CheckError(num);
            var destination = new char[count];
            Marshal.Copy(source, destination, 0, count);
            num = A.NativeMethods.kRecFree(source);
            A.RecUtils.CheckError(num);
            bool keySeen = false;
            string str = "";
            uint key = 0;
            for (uint index = 0; (long)index < count; ++index)
            {
                if (destination[(int)index] == 0)
                {
                    if (!string.IsNullOrEmpty(str))
                        keyValuePairList.Add(new KeyValuePair<uint, string>(key, str));
                    str = string.Empty;
                    keySeen = false;
                }
                else if (keySeen)
                    str += destination[(int)index].ToString();
                else
                {
                    key = index;
                    keySeen = true;
                }
            }
            return keyValuePairList;
        }

        /// <summary>
        /// Parses the suggestion buffer with the same segment rules as FC.
        /// </summary>
        internal List<KeyValuePair<uint, string>> GC()
        {
            int num = 0;
            int count;
            var keyValuePairList = new List<KeyValuePair<uint, string>>();
            num = A.NativeMethods.kRecGetSuggestionStr(this.handle, out var source, out count);
            A.RecUtils.CheckError(num);
            var destination = new char[count];
            Marshal.Copy(source, destination, 0, count);
            num = A.NativeMethods.kRecFree(source);
            A.RecUtils.CheckError(num);
            bool keySeen = false;
            string str = "";
            uint key = 0;
            for (uint index = 0; (long)index < count; ++index)
            {
                if (destination[(int)index] == 0)
                {
                    if (!string.IsNullOrEmpty(str))
                        keyValuePairList.Add(new KeyValuePair<uint, string>(key, str));
                    str = string.Empty;
                    keySeen = false;
                }
                else if (keySeen)
                    str += destination[(int)index].ToString();
                else
                {
                    key = index;
                    keySeen = true;
                }
            }
            return keyValuePairList;
        }

        /// <summary>
        /// Each palette entry packs red in the low byte, then green and blue, with alpha in the
        /// high byte; for example 0x80FF0010 gives alpha 0x80, red 0x10, green 0x00, blue 0xFF.
        /// Masking after the shift keeps a negative entry's alpha in 0..255.
        /// </summary>
        internal List<Color> HC()
        {
            int num = 0;
            int count;
            var colorList = new List<Color>();
            num = A.NativeMethods.kRecGetLetterPalette(this.handle, out var source, out count);
            A.RecUtils.CheckError(num);
            var destination = new int[count];
            Marshal.Copy(source, destination, 0, count);
            num = A.NativeMethods.kRecFree(source);
            A.RecUtils.CheckError(num);
            for (uint index = 0; (long)index < count; ++index)
            {
                int red = destination[(int)index] & byte.MaxValue;
                int green = destination[(int)index] >> 8 & byte.MaxValue;
                int blue = destination[(int)index] >> 16 & byte.MaxValue;
                int alpha = destination[(int)index] >> 24 & byte.MaxValue;
                colorList.Add(Color.FromArgb(alpha, red, green, blue));
            }
            return colorList;
        }

        public ImGearRecImage Image => this.image;

        public ImGearRecognition Parent => this.parent;

        public ImGearRecStatistics Statistics => this.statistics;

        public ImGearRecZoneCollection Zones => this.zones;

        /// <summary>
        /// False after Dispose has freed the image or after a document has taken the handle.
        /// </summary>
        public bool IsValid => this.handle != IntPtr.Zero;

        public void DeleteRecognitionData()
        {
            int num = A.NativeMethods.kRecFreeRecognitionData(this.handle);
            A.RecUtils.CheckError(num);
        }

        public ImGearRecFillingMethod DetectFillingMethod()
        {
            ImGearRecFillingMethod recFillingMethod;
            try
            {
                // The callback is on for the native call only and is turned off in finally even
                // when the call throws.
                this.parent.SetCallback(true);
                int num = A.NativeMethods.kRecDetectFillingMethod(this.Handle.Value, this.handle, out recFillingMethod);
                A.RecUtils.CheckError(num);
            }
            finally
            {
                this.parent.SetCallback(false);
            }
            return recFillingMethod;
        }

        public ImGearRecLetter[] GetLetters()
        {
            // The native call returns a block of count letter structures. Each is copied into the
            // reused structure, the pointer advances by its marshaled size, and the block is freed
            // once all letters are built.
            int num = A.NativeMethods.kRecGetLetters(this.handle, ImageIndex.Original, out var source, out var count);
            A.RecUtils.CheckError(num);
            var recLetterArray = new ImGearRecLetter[count];
            var structure = new A.MAF();
            IntPtr letterPtr = source;
            // The three tables are read once and the same lists are passed to every letter.
            List<KeyValuePair<uint, string>> choices = this.FC();
            List<KeyValuePair<uint, string>> suggestions = this.GC();
            List<Color> colorList = this.HC();
            for (int index = 0; index < count; ++index)
            {
                Marshal.PtrToStructure(letterPtr, (object)structure);
                letterPtr += Marshal.SizeOf((object)structure);
                recLetterArray[index] = new ImGearRecLetter(structure, suggestions, choices, colorList);
            }
            num = A.NativeMethods.kRecFree(source);
            A.RecUtils.CheckError(num);
            return recLetterArray;
        }

        public void SetLetters(ImGearRecLetter[] letters)
        {
            // Null and empty arrays are rejected before any memory is allocated.
            if (letters == null)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, A.ABF.B(5905));
            if (letters.Length == 0)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, A.ABF.B(5950));
            var structure = new A.MAF();
            // One unmanaged block holds all letters back to back; with three letters of size S it
            // is 3S bytes. It is freed in finally after kRecSetLetters returns, whether or not
            // that call failed.
            IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf((object)structure) * letters.Length);
            var ptr = buffer;
            try
            {
                for (int index = 0; index < letters.Length; ++index)
                {
                    letters[index].Export(structure);
                    // The last argument is false because the block is fresh memory with nothing to
                    // release at ptr.
                    Marshal.StructureToPtr((object)structure, ptr, false);
                    ptr += Marshal.SizeOf((object)structure);
                }
                int letterCount = letters.Length;
                int num = A.NativeMethods.kRecSetLetters(A.ZZE.A, this.handle, ImageIndex.Original, buffer, letterCount);
                A.RecUtils.CheckError(num);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        public void Recognize()
        {
            // Licensing for the enabled language modules is checked before anything changes in the
            // engine, and zones are written first so recognition uses the current zone collection.
            A.OcrRequirement languageSettings = this.Parent.Recognition.LanguageEnabled.GetModules();
            A.LicenseHelper.CheckFeaturesLicensed(languageSettings);
            this.Zones.WriteZones();
            A.RecUtils.Log(A.ABF.B(5997));
            try
            {
                this.parent.SetCallback(true);
                int num = A.NativeMethods.kRecRecognize(this.Handle.Value, this.handle, IntPtr.Zero);
                A.RecUtils.CheckError(num);
                // When ImGearLicense.G is set, a text watermark is applied once per page; if Apply
                // reports true the page is recognized a second time, and recognizedAgain stops
                // this on later Recognize calls.
                if (ImGearLicense.G)
                {
                    if (!this.recognizedAgain)
                    {
                        var wafP = new A.TextWatermark(this, true);
                        if (wafP.Apply())
                        {
                            this.recognizedAgain = true;
                            num = A.NativeMethods.kRecRecognize(this.Handle.Value, this.handle, IntPtr.Zero);
                            A.RecUtils.CheckError(num);
                        }
                    }
                }
                // Zones are read back inside the try while the callback is still on; statistics
                // are refreshed after it, and only when recognition did not throw.
                this.Zones.ReadZones();
            }
            finally
            {
                this.parent.SetCallback(false);
            }
            A.RecUtils.Log(A.ABF.B(6042));
            this.statistics.IC();
        }
    }
}
