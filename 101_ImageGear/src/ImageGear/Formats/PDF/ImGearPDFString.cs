using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ImageGear.Formats.PDF
{
    /// <summary>A text string of the engine.</summary>
    public sealed class ImGearPDFString : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFString_Create([MarshalAs(UnmanagedType.LPStr)] string text);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFString_GetText(IntPtr str, StringBuilder buffer, int length);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFString_Delete(IntPtr str);

        public ImGearPDFString(string text)
        {
            try
            {
                C = CPDFString_Create(text);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        internal ImGearPDFString(IntPtr str)
        {
            C = str;
        }

        public string GetText()
        {
            StringBuilder text = new StringBuilder(1024);
            try
            {
                CPDFString_GetText(C, text, text.Capacity);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return text.ToString();
        }

        internal override void PB()
        {
            CPDFString_Delete(C);
        }
    }
}
