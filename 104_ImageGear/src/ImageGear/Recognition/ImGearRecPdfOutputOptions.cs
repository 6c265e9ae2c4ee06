using System;
using ImageGear.Formats.PDF;
using ImageGear.Formats;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents settings of PDF output options.
    /// </summary>
    public sealed class ImGearRecPDFOutputOptions
    {
        /// <summary>
        /// Defaults for a new instance: image layer visible, text layer hidden, and every other
        /// flag off.
        /// </summary>
        private bool m_fVisibleImage = true;
        private bool m_fVisibleText = false;
        private bool m_fForceProportional = false;
        private bool m_fUseUnicodeText = false;
        private bool m_fOptimizeForPdfa = false;
        /// <summary>
        /// Left at the enum's default value until a caller sets it.
        /// </summary>
        private ImGearCompressions m_imageCompression;

        /// <summary>
        /// The three fonts start null and stay null until a caller assigns them; this class never
        /// creates or fills them.
        /// </summary>
        private ImGearPDEFont m_fontSerif = null;
        private ImGearPDEFont m_fontSans = null;
        private ImGearPDEFont m_fontCourier = null;

        /// <summary>
        /// Initializes a new instance of the ImGearRecPDFOutputOptions class.
        /// </summary>
        public ImGearRecPDFOutputOptions()
        { }

        /// <summary>
        /// Determines whether the image should be visible.
        /// </summary>
        public bool VisibleImage
        {
            get { return m_fVisibleImage; }
            set { m_fVisibleImage = value; }
        }

        /// <summary>
        /// Determines whether the text should be visible.
        /// </summary>
        public bool VisibleText
        {
            get { return m_fVisibleText; }
            set { m_fVisibleText = value; }
        }

        /// <summary>
        /// Determines whether the font point size is calculated independent of letters
        /// sizes in the font.
        /// </summary>
        public bool ForceProportional
        {
            get { return m_fForceProportional; }
            set { m_fForceProportional = value; }
        }

        /// <summary>
        /// Determines whether create a separate Type0 or Type 1 true type font to hold each
        /// unique Unicode character.
        /// </summary>
        public bool UseUnicodeText
        {
            get { return m_fUseUnicodeText; }
            set { m_fUseUnicodeText = value; }
        }

        /// <summary>
        /// Indicates that we should attempt to optimize for PDF/A compliance.
        /// </summary>
        public bool OptimizeForPdfa
        {
            get { return m_fOptimizeForPdfa; }
            set { m_fOptimizeForPdfa = value; }
        }

        /// <summary>
        /// Gets or sets image compression for the pdf output.
        /// </summary>
        public ImGearCompressions ImageCompression
        {
            get { return m_imageCompression; }
            set { m_imageCompression = value; }
        }

        /// <summary>
        /// Gets or sets PDEFont instance representing serif font.
        /// </summary>
        public ImGearPDEFont FontSerif
        {
            get { return m_fontSerif; }
            set { m_fontSerif = value; }
        }

        /// <summary>
        /// Gets or sets PDEFont instance representing sans serif font.
        /// </summary>
        public ImGearPDEFont FontSans
        {
            get { return m_fontSans; }
            set { m_fontSans = value; }
        }

        /// <summary>
        /// Gets or sets PDEFont instance representing courier font.
        /// </summary>
        public ImGearPDEFont FontCourier
        {
            get { return m_fontCourier; }
            set { m_fontCourier = value; }
        }
    }
}
