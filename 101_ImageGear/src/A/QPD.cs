using System;
using System.Runtime.InteropServices;
using ImageGear.Formats.PDF;

namespace A
{
    /// <summary>
    /// A page of a document (GPD) held by the engine: acquired (ZV) or created (YD) at its index;
    /// its content is acquired (WZ), set back (YZ) and released (AAB), and it is drawn into
    /// memory (DrawToMem).
    /// </summary>
    internal class QPD : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Acquire")]
        private static extern IntPtr PageAcquire(IntPtr document, int pageIndex);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Create")]
        private static extern IntPtr PageCreate(IntPtr document, int pageIndex, [In] ImGearPDFFixedRect mediaBox);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Release")]
        private static extern void PageRelease(IntPtr page);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_AcquireContent")]
        private static extern IntPtr PageAcquireContent(IntPtr page);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_SetContent")]
        private static extern bool PageSetContent(IntPtr page);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_ReleaseContent")]
        private static extern void PageReleaseContent(IntPtr page);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetMediaBox")]
        private static extern void PageGetMediaBox(IntPtr page, [In, Out] ImGearPDFFixedRect mediaBox);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_DrawToMem")]
        private static extern int PageDrawToMem(IntPtr page, ImGearPDFSmoothFlags smoothFlags, uint background, ref ClipRect clip, uint orientation, byte[] data, int stride, int maxResolution);

        /// <summary>The pixel rectangle a page is drawn into.</summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ClipRect
        {
            public IntPtr Left;
            public IntPtr Top;
            public IntPtr Right;
            public IntPtr Bottom;
        }

        /// <summary>The document the page belongs to.</summary>
        public GPD NV;

        /// <summary>The page's index in the document.</summary>
        public int MV;

        private QPD(GPD document, int pageIndex, IntPtr page)
        {
            NV = document;
            MV = pageIndex;
            C = page;
        }

        public static QPD ZV(GPD document, int pageIndex)
        {
            return new QPD(document, pageIndex, PageAcquire(document.C, pageIndex));
        }

        /// <summary>A new page with that media box after page pageIndex (-1: first).</summary>
        public static QPD YD(GPD document, int pageIndex, ImGearPDFFixedRect mediaBox)
        {
            return new QPD(document, pageIndex + 1, PageCreate(document.C, pageIndex, mediaBox));
        }

        public ImGearPDEContent WZ()
        {
            ImGearPDEContent content = null;
            try
            {
                content = new ImGearPDEContent(PageAcquireContent(C));
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return content;
        }

        public bool YZ()
        {
            bool set = false;
            try
            {
                set = PageSetContent(C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return set;
        }

        public void AAB()
        {
            try
            {
                PageReleaseContent(C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>Gives the page metadata; the engine keeps none for a page.</summary>
        public void GW(object metadata, object options)
        {
        }

        /// <summary>The media box in PDF space.</summary>
        public ImGearPDFFixedRect MediaBox
        {
            get
            {
                ImGearPDFFixedRect mediaBox = new ImGearPDFFixedRect();
                PageGetMediaBox(C, mediaBox);
                return mediaBox;
            }
        }

        /// <summary>Draws the page into width by height 24-bit rows (blue, green, red) of stride bytes.</summary>
        public void DrawToMem(ImGearPDFSmoothFlags smoothFlags, uint background, int width, int height, byte[] data, int stride)
        {
            try
            {
                ClipRect clip = new ClipRect();
                clip.Right = (IntPtr)width;
                clip.Bottom = (IntPtr)height;
                PageDrawToMem(C, smoothFlags, background, ref clip, 0, data, stride, 720);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        internal override void PB()
        {
            PageRelease(C);
        }
    }
}
