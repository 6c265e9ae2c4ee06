using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>Marked content: page content elements under one tag, with its properties.</summary>
    public sealed class ImGearPDEContainer : ImGearPDEElement
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEContainer_Create(IntPtr tag, IntPtr properties, bool inlineProperties);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEContainer_SetMCTag(IntPtr container, IntPtr tag);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEContainer_SetContent(IntPtr container, IntPtr content);

        /// <summary>A container tagged tag, with the properties dictionary (written inline when inlineProperties).</summary>
        public ImGearPDEContainer(ImGearPDFAtom tag, ImGearPDFBasDict properties, bool inlineProperties)
        {
            try
            {
                C = CPDEContainer_Create(tag.C, properties != null ? properties.C : IntPtr.Zero, inlineProperties);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void SetMCTag(ImGearPDFAtom tag)
        {
            try
            {
                CPDEContainer_SetMCTag(C, tag.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>Puts the elements of content in the container.</summary>
        public void SetContent(ImGearPDEContent content)
        {
            try
            {
                CPDEContainer_SetContent(C, content.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }
    }
}
