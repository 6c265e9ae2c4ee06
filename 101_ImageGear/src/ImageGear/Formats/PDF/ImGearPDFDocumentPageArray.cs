using System.Collections.Generic;
using ImageGear.Core;

namespace ImageGear.Formats.PDF
{
    /// <summary>The pages of a PDF document; a page not loaded yet is held as null.</summary>
    public sealed class ImGearPDFDocumentPageArray : List<ImGearPage>
    {
        /// <summary>Appends page and returns its index.</summary>
        internal int W(ImGearPage page)
        {
            Add(page);
            return Count - 1;
        }
    }
}
