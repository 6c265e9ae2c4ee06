/*
 * Holds one section's page size, margins, theme color pairs and header and footer parts, and picks
 * the header or footer for a page number. renderPageIndex is treated as 1-based. Page 1 gets the
 * first-page part when DifferentFirstPageHeaderFooterOn is set, and even pages get the even-page
 * part when EvenOddPageHeaderFooterOn is set. Every other case falls back to PageHeader or
 * PageFooter. Reset returns every property to null or false so the instance can be filled again.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    using OfcCollections = A.ValueTuples;

    internal class SectionLayout
    {
        private DocumentFormat.OpenXml.Wordprocessing.PageSize m_PageSize;
        private DocumentFormat.OpenXml.Wordprocessing.PageMargin m_PageMargin;
        private DocumentFormat.OpenXml.Packaging.HeaderPart m_FirstPageHeader;
        private DocumentFormat.OpenXml.Packaging.HeaderPart m_EvenPageHeader;
        private DocumentFormat.OpenXml.Packaging.HeaderPart m_PageHeader;
        private DocumentFormat.OpenXml.Packaging.FooterPart m_FirstPageFooter;
        private DocumentFormat.OpenXml.Packaging.FooterPart m_EvenPageFooter;
        private DocumentFormat.OpenXml.Packaging.FooterPart m_PageFooter;
        private bool m_DifferentFirstPageHeaderFooterOn;
        private bool m_EvenOddPageHeaderFooterOn;
        private System.Collections.Generic.List<OfcCollections.Pair<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues, DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues>> m_ColorSchemeMapping;

        public DocumentFormat.OpenXml.Wordprocessing.PageSize PageSize
        {
            get { return m_PageSize; }
            set { m_PageSize = value; }
        }

        public DocumentFormat.OpenXml.Wordprocessing.PageMargin PageMargin
        {
            get { return m_PageMargin; }
            set { m_PageMargin = value; }
        }

        public DocumentFormat.OpenXml.Packaging.HeaderPart FirstPageHeader
        {
            get { return m_FirstPageHeader; }
            set { m_FirstPageHeader = value; }
        }

        public DocumentFormat.OpenXml.Packaging.HeaderPart EvenPageHeader
        {
            get { return m_EvenPageHeader; }
            set { m_EvenPageHeader = value; }
        }

        public DocumentFormat.OpenXml.Packaging.HeaderPart PageHeader
        {
            get { return m_PageHeader; }
            set { m_PageHeader = value; }
        }

        public DocumentFormat.OpenXml.Packaging.FooterPart FirstPageFooter
        {
            get { return m_FirstPageFooter; }
            set { m_FirstPageFooter = value; }
        }

        public DocumentFormat.OpenXml.Packaging.FooterPart EvenPageFooter
        {
            get { return m_EvenPageFooter; }
            set { m_EvenPageFooter = value; }
        }

        public DocumentFormat.OpenXml.Packaging.FooterPart PageFooter
        {
            get { return m_PageFooter; }
            set { m_PageFooter = value; }
        }

        public bool DifferentFirstPageHeaderFooterOn
        {
            get { return m_DifferentFirstPageHeaderFooterOn; }
            set { m_DifferentFirstPageHeaderFooterOn = value; }
        }

        public bool EvenOddPageHeaderFooterOn
        {
            get { return m_EvenOddPageHeaderFooterOn; }
            set { m_EvenOddPageHeaderFooterOn = value; }
        }

        public System.Collections.Generic.List<OfcCollections.Pair<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues, DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues>> ColorSchemeMapping
        {
            get { return m_ColorSchemeMapping; }
            set { m_ColorSchemeMapping = value; }
        }

        public DocumentFormat.OpenXml.Packaging.HeaderPart GetHeader(int renderPageIndex)
        {
            // Example: page 1 with the first-page flag set gives FirstPageHeader, page 4 with the
            // even/odd flag set gives EvenPageHeader, and page 3 gives PageHeader. Page 0 counts
            // as even. If a flag is on but its part is null, null is returned with no fallback.
            if (renderPageIndex == 1)
            {
                if (DifferentFirstPageHeaderFooterOn)
                {
                    return FirstPageHeader;
                }
            }
            else if ((renderPageIndex & 1) == 0)
            {
                if (EvenOddPageHeaderFooterOn)
                {
                    return EvenPageHeader;
                }
            }

            // Page 1 never reaches the even check here. The footer method does reach it, but 1 is
            // odd, so both methods choose the same way.
            return PageHeader;
        }

        public DocumentFormat.OpenXml.Packaging.FooterPart GetFooter(int renderPageIndex)
        {
            // The first-page footer wins over the even/odd rule for page 1. With the flag off,
            // page 1 falls through as an odd page to PageFooter.
            if (renderPageIndex == 1 && DifferentFirstPageHeaderFooterOn)
            {
                return FirstPageFooter;
            }

            if ((renderPageIndex & 1) == 0)
            {
                if (EvenOddPageHeaderFooterOn)
                {
                    return EvenPageFooter;
                }
            }

            return PageFooter;
        }

        public void Reset()
        {
            // Clears all eleven properties, so every Get call afterwards returns null until parts
            // are set again.
            PageSize = null;
            PageMargin = null;
            ColorSchemeMapping = null;
            FirstPageHeader = null;
            EvenPageHeader = null;
            PageHeader = null;
            FirstPageFooter = null;
            EvenPageFooter = null;
            DifferentFirstPageHeaderFooterOn = false;
            EvenOddPageHeaderFooterOn = false;
            PageFooter = null;
        }
    }
}
