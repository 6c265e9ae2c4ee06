using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ImageGear.Formats.PDF
{
    /// <summary>A name in PDF (a key, a filter or colour space name), held once by the engine.</summary>
    public sealed class ImGearPDFAtom : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFAtom_FromString([MarshalAs(UnmanagedType.LPStr)] string name);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFAtom_GetString(IntPtr atom, StringBuilder buffer, int length);

        /// <summary>The empty name.</summary>
        public ImGearPDFAtom()
            : this("")
        {
        }

        public ImGearPDFAtom(string name)
        {
            try
            {
                C = CPDFAtom_FromString(name);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        internal ImGearPDFAtom(IntPtr atom)
        {
            C = atom;
        }

        /// <summary>The name's text.</summary>
        public string String
        {
            get
            {
                StringBuilder text = new StringBuilder(256);
                try
                {
                    CPDFAtom_GetString(C, text, text.Capacity);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return text.ToString();
            }
            set
            {
                try
                {
                    C = CPDFAtom_FromString(value);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
            }
        }
    }
}
