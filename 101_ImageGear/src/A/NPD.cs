/*
 * Wraps a native appearance object reached through igPDF21nu.dll. The constructor stores the
 * handle returned by NativeCreate in C, and every other method passes C to the matching native
 * call. EV, GV and IV forward the begin-text, add-text-item and end-text calls, and KV fetches the
 * native output as text. Exceptions from those calls are passed to RB, while PB deletes the native
 * object and discards any exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using ImageGear.Formats.PDF;

namespace A
{
    class NPD : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDFAppearance_Create")]
        static extern nint NativeCreate([In] double value, [In] ImGearPDFFixedRect rect);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDFAppearance_Delete")]
        static extern void NativeDelete(nint handle);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDFAppearance_BeginText")]
        static extern void NativeBeginText(nint handle);

        /// <summary>
        /// Both strings are marshaled as single-byte ANSI text, and the color arrives as three
        /// separate bytes.
        /// </summary>
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDFAppearance_AddTextItem")]
        static extern void NativeAddTextItem(nint handle, nint font, nint dictionary, [MarshalAs(UnmanagedType.LPStr)] string text, [MarshalAs(UnmanagedType.LPStr)] string fontName, float fontSize, int flags, byte red, byte green, byte blue);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDFAppearance_EndText")]
        static extern void NativeEndText(nint handle);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDFAppearance_WriteTo")]
        static extern int NativeWriteTo(nint handle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder output);

        public NPD(double value, ImGearPDFFixedRect rect)
        {
            C = NativeCreate(value, rect);
        }

        /// <summary>
        /// Releases the native object; any exception is swallowed, so this method never throws.
        /// </summary>
        internal override void PB()
        {
            try
            {
                NativeDelete(C);
            }
            catch (Exception)
            {
            }
        }

        public void EV()
        {
            try
            {
                NativeBeginText(C);
            }
            catch (Exception e)
            {
                RB(e);
            }
        }

        public void GV(GPD font, ImGearPDFBasDict dictionary, string text, string fontName, float fontSize, int flags, byte red, byte green, byte blue)
        {
            try
            {
                // Passes the native handles held in font.C and dictionary.C; a null font or
                // dictionary raises an exception, which goes to RB.
                NativeAddTextItem(C, font.C, dictionary.C, text, fontName, fontSize, flags, red, green, blue);
            }
            catch (Exception e)
            {
                RB(e);
            }
        }

        public void IV()
        {
            try
            {
                NativeEndText(C);
            }
            catch (Exception e)
            {
                RB(e);
            }
        }

        public void KV(ref string output)
        {
            try
            {
                // The first call, with a null builder, returns the length used as the builder's
                // capacity for the second call, which fills it.
                int length = NativeWriteTo(C, null);
                StringBuilder builder = new StringBuilder(length);
                NativeWriteTo(C, builder);
                // Appends to whatever output already holds rather than replacing it.
                output += builder.ToString();
            }
            catch (Exception e)
            {
                RB(e);
            }
        }
    }
}
