using System;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The content source of a document: the engine's document (hDoc) in which page content
    /// elements such as transparency groups and soft masks are made.
    /// </summary>
    internal sealed class ImGearPDFCSource
    {
        internal IntPtr hDoc;

        internal ImGearPDFCSource(IntPtr document)
        {
            hDoc = document;
        }
    }
}
