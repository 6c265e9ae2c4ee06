using ImageGear.Core;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// This class represents one thumbnail that characterizes the document.
    /// It is possible for this object to represent more than one thumbnail.
    /// Typically in PDF this class represents only one thumbnail.
    /// </summary>
    public class ImGearXMPThumbnail : ImGearXMPValue
    {
        /// <summary>
        /// Constructs an XMP thumbnail value with no acquired resources.
        /// </summary>
        public ImGearXMPThumbnail()
        {
        }

        /// <summary>
        /// Constructs an XMP thumbnail value with the specified page.
        /// The page is not stored at this time.
        /// </summary>
        public ImGearXMPThumbnail(ImGearPage page)
            : base()
        {
        }

        /// <summary>
        /// Get/Set page that represents thumbnail. Not supported at this time; always returns null.
        /// </summary>
        public ImGearPage Value
        {
            // The getter always returns null, and the setter discards what it is given.
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Parses XMP string representation of thumbnail value and initializes corresponding class.
        /// </summary>
        /// <param name="str">XMP string representation of thumbnail value.</param>
        internal override void ParseElement(string str)
        {
        }
    }
}
