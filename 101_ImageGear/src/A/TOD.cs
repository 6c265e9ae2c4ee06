using ImageGear.Core;
using ImageGear.Formats.PDF;

namespace A
{
    /// <summary>
    /// Writes a drawing of annotation marks (KYD) into a PDF document as a page (X). The
    /// annotation model this needs (ImageGear.ART.XML) is not part of this build, so X refuses.
    /// </summary>
    internal class TOD
    {
        private readonly ImGearPDFDocument document;

        private readonly KYD picture;

        public TOD(ImGearPDFDocument document, KYD picture)
        {
            this.document = document;
            this.picture = picture;
        }

        public void X()
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED);
        }
    }
}
