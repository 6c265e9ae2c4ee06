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

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEFont_GetSubtype(IntPtr font);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEFont_GetEncoding(IntPtr font);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEFont_CreateToUnicodeNow(IntPtr font, IntPtr document);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEFont_CreateWidthsNow(IntPtr font, IntPtr document);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEFont_SubsetNow(IntPtr font, IntPtr document);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEFont_EmbedNow(IntPtr font, IntPtr document);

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
        public ImGearPDEFont(ImGearPDEFontAttrs attrs, int firstChar, int lastChar, short[] widths, string[] encoding,
            ImGearPDFAtom encodingBaseName, ImGearPDFStream fontStream, int length1, int length2, int length3)
        {
            try
            {
                ImGearPDFAtom encodingName = encodingBaseName ?? attrs.Encoding;
                C = CPDEFont_Create(attrs.Name.C, attrs.Type.C, encodingName != null ? encodingName.C : IntPtr.Zero,
                    firstChar, lastChar, widths != null ? Array.ConvertAll(widths, width => (int)width) : null);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// A font of the system font sysFont in its own encoding (or the one named), for codes
        /// 0..255; widths are left to the engine.
        /// </summary>
        public ImGearPDEFont(ImGearPDFSysFont sysFont, ImGearPDEFontCreateFlags flags, ImGearPDFAtom encodingName, int[] widths)
            : this(sysFont.Attributes, 0, 255, null, null, encodingName, null, 0, 0, 0)
        {
        }

        /// <summary>A font of the system font sysFont in the system encoding sysEncoding, under name.</summary>
        public ImGearPDEFont(ImGearPDFSysFont sysFont, ImGearPDFSysEncoding sysEncoding, ImGearPDFAtom name, ImGearPDEFontCreateFlags flags)
            : this(new ImGearPDEFontAttrs { Name = name, Type = sysFont.Attributes.Type, Encoding = sysEncoding.Name }, 0, 255, null, null, null, null, 0, 0, 0)
        {
        }

        /// <summary>The font's name, type and encoding.</summary>
        public ImGearPDEFontAttrs GetAttributes()
        {
            ImGearPDEFontAttrs attrs = new ImGearPDEFontAttrs();
            try
            {
                attrs.Name = new ImGearPDFAtom(CPDEFont_GetName(C));
                attrs.Type = new ImGearPDFAtom(CPDEFont_GetSubtype(C));
                IntPtr encoding = CPDEFont_GetEncoding(C);
                attrs.Encoding = encoding != IntPtr.Zero ? new ImGearPDFAtom(encoding) : null;
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return attrs;
        }

        /// <summary>Whether every character of text has a code in the font (its codes are one byte).</summary>
        public bool IsTextRepresentable(string text)
        {
            foreach (char c in FindUnrepresentableCharacters(text))
            {
                return false;
            }
            return true;
        }

        /// <summary>The characters of text that have no code in the font.</summary>
        public System.Collections.Generic.IEnumerable<char> FindUnrepresentableCharacters(string text)
        {
            System.Collections.Generic.List<char> missing = new System.Collections.Generic.List<char>();
            foreach (char c in text)
            {
                if (c > 0xFF && !missing.Contains(c))
                {
                    missing.Add(c);
                }
            }
            return missing;
        }

        /// <summary>Makes the font's map from codes to Unicode in document now.</summary>
        public void CreateToUnicodeNow(ImGearPDFDocument document)
        {
            try
            {
                CPDEFont_CreateToUnicodeNow(C, document.FB.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>Writes the font's widths into document now.</summary>
        public void CreateWidthsNow(ImGearPDFDocument document)
        {
            try
            {
                CPDEFont_CreateWidthsNow(C, document.FB.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>Embeds the subset of the font that document uses now.</summary>
        public void SubsetNow(ImGearPDFDocument document)
        {
            try
            {
                CPDEFont_SubsetNow(C, document.FB.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>Embeds the font's program in document now.</summary>
        public void EmbedNow(ImGearPDFDocument document)
        {
            try
            {
                CPDEFont_EmbedNow(C, document.FB.C);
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
