using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A font of page text, known to the engine by its attributes and the widths of its codes.</summary>
    public sealed class ImGearPDEFont : ImGearPDEObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEFont_Create(IntPtr name, IntPtr type, IntPtr encoding, int firstChar, int lastChar, int[] widths);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEFont_GetName(IntPtr font);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEFont_Release(IntPtr font);

        internal ImGearPDEFont(IntPtr font)
        {
            C = font;
        }

        /// <summary>
        /// A font of the codes firstChar..lastChar with those widths (thousandths of an em; null
        /// leaves them to the engine), in the named encoding or the attributes' one. The font
        /// program (fontStream and its three lengths) and a code-by-code encoding are not taken
        /// by the engine: it writes base fonts only.
        /// </summary>
        public ImGearPDEFont(ImGearPDEFontAttrs attrs, int firstChar, int lastChar, int[] widths, string[] encoding,
            ImGearPDFAtom encodingBaseName, ImGearPDFStream fontStream, int length1, int length2, int length3)
        {
            try
            {
                ImGearPDFAtom encodingName = encodingBaseName ?? attrs.Encoding;
                C = CPDEFont_Create(attrs.Name.C, attrs.Type.C, encodingName != null ? encodingName.C : IntPtr.Zero,
                    firstChar, lastChar, widths);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>The font's base name.</summary>
        public ImGearPDFAtom Name
        {
            get
            {
                ImGearPDFAtom result = null;
                try
                {
                    result = new ImGearPDFAtom(CPDEFont_GetName(C));
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return result;
            }
        }

        internal override void NB()
        {
            CPDEFont_Release(C);
        }
    }
}
