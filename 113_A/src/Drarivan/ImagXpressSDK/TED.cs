/*
 * Collects a worksheet's header and footer definitions, the flags that choose among them, and a
 * list of image entries. The constructor calls Clear, so a new instance starts with no headers or
 * footers, with AlignWithMargins and ScaleWithDoc set to true, with both selection flags false,
 * and with an empty image list. Callers fill the properties and then ask GetHeader or GetFooter
 * for the text element of a given page. Those two methods share one rule: first page, then even
 * pages, then the odd variant as fallback. The nested SED type describes one stored image part
 * with its place, size, title and crop values.
 */
using System.Collections.Generic;
using DP = DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Packaging;

namespace Drarivan.ImagXpressSdk
{
    /// <summary>
    /// Holds the headerFooter information and the ImageParts of a worksheet.
    /// </summary>
    internal class TED
    {
        DocumentFormat.OpenXml.Spreadsheet.FirstHeader _firstHeader;
        DocumentFormat.OpenXml.Spreadsheet.FirstFooter _firstFooter;
        DocumentFormat.OpenXml.Spreadsheet.OddHeader _oddHeader;
        DocumentFormat.OpenXml.Spreadsheet.OddFooter _oddFooter;
        DocumentFormat.OpenXml.Spreadsheet.EvenHeader _evenHeader;
        DocumentFormat.OpenXml.Spreadsheet.EvenFooter _evenFooter;
        /// <summary>
        /// DifferentFirst and DifferentOddEven steer which header or footer GetHeader and GetFooter
        /// return.
        /// </summary>
        bool _differentFirst;
        bool _differentOddEven;
        bool _scaleWithDoc;
        bool _alignWithMargins;
        List<SED> _images;

        public TED()
        {
            // Calling Clear here guarantees Images is never null on a fresh instance.
            Clear();
        }

        #region Public properties

        public DocumentFormat.OpenXml.Spreadsheet.FirstHeader FirstHeader
        {
            get { return this._firstHeader; }
            set { _firstHeader = value; }
        }
        public DocumentFormat.OpenXml.Spreadsheet.FirstFooter FirstFooter
        {
            get { return _firstFooter; }
            set { _firstFooter = value; }
        }
        public DocumentFormat.OpenXml.Spreadsheet.OddHeader OddHeader
        {
            get { return _oddHeader; }
            set { _oddHeader = value; }
        }
        public DocumentFormat.OpenXml.Spreadsheet.OddFooter OddFooter
        {
            get { return _oddFooter; }
            set { _oddFooter = value; }
        }
        public DocumentFormat.OpenXml.Spreadsheet.EvenHeader EvenHeader
        {
            get { return _evenHeader; }
            set { _evenHeader = value; }
        }
        public DocumentFormat.OpenXml.Spreadsheet.EvenFooter EvenFooter
        {
            get { return _evenFooter; }
            set { _evenFooter = value; }
        }
        public bool DifferentFirst
        {
            get { return _differentFirst; }
            set { _differentFirst = value; }
        }
        public bool DifferentOddEven
        {
            get { return _differentOddEven; }
            set { _differentOddEven = value; }
        }
        public bool ScaleWithDoc
        {
            get { return _scaleWithDoc; }
            set { _scaleWithDoc = value; }
        }
        public bool AlignWithMargins
        {
            get { return _alignWithMargins; }
            set { _alignWithMargins = value; }
        }
        public List<SED> Images
        {
            get { return _images; }
            private set { _images = value; }
        }
        #endregion

        /// <summary>
        /// Images receives a new list rather than being emptied, so any list reference obtained
        /// earlier keeps its old entries.
        /// </summary>
        public void Clear()
        {
            // Default values.
            FirstHeader = null;
            FirstFooter = null;
            OddHeader = null;
            OddFooter = null;
            EvenHeader = null;
            EvenFooter = null;
            AlignWithMargins = true;
            ScaleWithDoc = true;
            DifferentFirst = false;
            DifferentOddEven = false;
            Images = new List<SED>();
        }

        /// <summary>
        /// The page number is 1-based. Page 1 returns FirstHeader only when DifferentFirst is set;
        /// otherwise the even/odd rule applies. With both flags true, page 4 gives EvenHeader and
        /// page 1 gives FirstHeader. With only DifferentOddEven set, page 1 is odd and gives
        /// OddHeader.
        /// </summary>
        public DocumentFormat.OpenXml.Spreadsheet.XstringType GetHeader(int pageIndex)
        {
            if (pageIndex == 1 && DifferentFirst)
                return FirstHeader;
            // Checking the low bit treats 0 and every even number as even. The chosen header may
            // be null, and there is no fallback to OddHeader then.
            if ((pageIndex & 1) == 0 && DifferentOddEven)
                return EvenHeader;
            return OddHeader;
        }
        /// <summary>
        /// Uses the same selection order as GetHeader: first page, then even pages, then OddFooter
        /// for everything else.
        /// </summary>
        public DocumentFormat.OpenXml.Spreadsheet.XstringType GetFooter(int pageIndex)
        {
            if (pageIndex == 1 && DifferentFirst)
                return FirstFooter;
            if ((pageIndex & 1) == 0 && DifferentOddEven)
                return EvenFooter;
            return OddFooter;
        }

        #region class SED - OPC image part stored
        /// <summary>
        /// Plain property bag for one image; nothing validates the values, and the crop and size
        /// units are whatever the caller stores.
        /// </summary>
        internal class SED
        {
            private DocumentFormat.OpenXml.Packaging.ImagePart _imgPart;
            private string _imgPlace;
            private double _imgWidth;
            private double _imgHeight;
            private string _imgTitle;
            private int _imgCropTop;
            private int _imgCropBottom;
            private int _imgCropLeft;
            private int _imgCropRight;

            public ImagePart ImgPart
            {
                get { return this._imgPart; }
                set { _imgPart = value; }
            }
            public string ImgPlace
            {
                get { return _imgPlace; }
                set { _imgPlace = value; }
            }
            public double ImgWidth
            {
                get { return _imgWidth; }
                set { _imgWidth = value; }
            }
            public double ImgHeight
            {
                get { return _imgHeight; }
                set { _imgHeight = value; }
            }
            public string ImgTitle
            {
                get { return _imgTitle; }
                set { _imgTitle = value; }
            }
            public int ImgCropTop
            {
                get { return _imgCropTop; }
                set { _imgCropTop = value; }
            }
            public int ImgCropBottom
            {
                get { return _imgCropBottom; }
                set { _imgCropBottom = value; }
            }
            public int ImgCropLeft
            {
                get { return _imgCropLeft; }
                set { _imgCropLeft = value; }
            }
            public int ImgCropRight
            {
                get { return _imgCropRight; }
                set { _imgCropRight = value; }
            }

            /// <summary>
            /// Leaves every field at its default: null part, place and title, and zero for sizes
            /// and crops.
            /// </summary>
            public SED()
            {

            }

        }
        #endregion
    }
}
