using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using XMedia = System.Windows.Media;

namespace ImageGear.Formats.Office.Internal
{
    /// <summary>
    /// Base for shapes that carry a fill; the brush starts empty and is replaced or merged as fill
    /// elements are read.
    /// </summary>
    internal abstract class FillContainer
    {
        private OfficeBrush brush;
        private bool isNoFill;
        protected FillContainer()
        {
            brush = new OfficeBrush();
        }
        /// <summary>
        /// Copy constructor helper
        /// </summary>
        protected FillContainer(FillContainer toCopy)
        {
            // A source with a null brush leaves the copy's brush null, so later
            // UpdateBrush(StyleMatrixReferenceType) builds a new one instead of merging. IsNoFill
            // is copied from the source.
            isNoFill = toCopy.isNoFill;
            if (toCopy.brush != null)
            {
                brush = toCopy.brush.Clone();
            }
        }
        /// <summary>
        /// Fill container brush
        /// </summary>
        public OfficeBrush Brush
        {
            get { return brush; }
        }
        public bool IsNoFill
        {
            get { return isNoFill; }
            private set { isNoFill = value; }
        }
        public static XMedia.Color? GetColorFromFillFormat(FillContainer fillContainer, OfficeDocumentModel context)
        {
            if (fillContainer == null)
            {
                return null;
            }

            // Only the container is checked for null; a null brush here throws.
            return fillContainer.brush.GetColor(context);
        }
        public XMedia.Color? GetColorFromFillFormat(OfficeDocumentModel context)
        {
            return this.brush.GetColor(context);
        }
        /// <summary>
        /// Creates the fill brush based on the XAML fill being defined. Uses the visual rect for 
        /// gradient and image fill frames of reference.
        /// </summary>
        /// <param name="context">Used to map DrawingML colors onto XAML colors</param>
        /// <param name="visualRect">Used as the basis for the gradient and image fill frames of reference</param>
        /// <param name="alphaOverride">Overrides the alpha value of the brush.</param>
        /// <returns>Brush that can be applied to a XAML fill</returns>
        public XMedia.Brush CreateBrush(OfficeDocumentModel context, System.Windows.Rect visualRect, double alphaOverride)
        {
            return this.brush.CreateBrush(context, visualRect, alphaOverride);
        }
        /// <summary>
        /// Determines the fill container type and assigns a brush to it
        /// </summary>
        /// <param name="element">Element representing the fill</param>
        public void UpdateBrush(SolidFill element)
        {
            this.brush = new OfficeBrush(element);
        }
        public void UpdateBrush(GradientFill element)
        {
            this.brush = new OfficeBrush(element);
        }
        /// <summary>
        /// An empty brush together with IsNoFill marks an explicit "no fill", as opposed to a fill
        /// not yet read.
        /// </summary>
        public void UpdateBrush(NoFill element)
        {
            this.brush = new OfficeBrush();
            IsNoFill = true;
        }

        public void UpdateBrush(StyleMatrixReferenceType element)
        {
            // A style matrix reference is merged into an existing brush so an explicit fill
            // already read is kept; a new brush is built only when none exists.
            if (this.brush == null) { this.brush = new OfficeBrush(element); } else { this.brush.IncorporateBrush(element); }
        }

        /// <summary>
        /// Represents the properties of filling a region.
        /// </summary>
        /// <param name="element">Attributes of filling a region</param>
        protected void UpdateBrush(OpenXmlElement element)
        {
            // Elements of other types are ignored and leave both brush and IsNoFill unchanged.
            if (element == null)
                return;

            if (element is NoFill)
            {
                this.brush = new OfficeBrush();
                IsNoFill = true;
            }
            else if (element is SolidFill)
            {
                this.brush = new OfficeBrush(element as SolidFill);
                IsNoFill = false;
            }
            else if (element is GradientFill)
            {
                this.brush = new OfficeBrush(element as GradientFill);
                IsNoFill = false;
            }
            else if (element is PatternFill)
            {
                // Pattern and group fills clear IsNoFill but keep the previous brush.
                IsNoFill = false;
            }
            else if (element is GroupFill)
            {
                IsNoFill = false;
            }
        }
    }

    /// <summary>
    /// Container for Images
    /// </summary>
    internal class ImageFillContainer : FillContainer
    {
        private ImagePart imagePart;
        private BlipFill blipFill;

        /// <summary>
        /// Constructor for an ImageFillContainer given a brush and a filled region
        /// </summary>
        /// <param name="element">Properties of the brush to create</param>
        /// <param name="themePart">Theme part holding the referenced image</param>
        public ImageFillContainer(OpenXmlElement element, ThemePart themePart)
        {
            // Reads the element as an ordinary fill first; for a BlipFill this leaves the brush
            // untouched.
            UpdateBrush(element);

            BlipFill blipFill = element as BlipFill;
            if (blipFill != null)
            {
                // Without a theme part the image cannot be resolved, so Image and BlipFill stay
                // null and BlipFillIsValid is false.
                if (themePart != null)
                {
                    // Resolves the blip's relationship id through the theme part; a part that is
                    // not an image gives null.
                    this.Image = themePart.GetPartById(blipFill.Blip.Embed) as ImagePart;
                    this.BlipFill = blipFill;
                }
            }
        }
        /// <summary>
        /// Constructor for an image fill region
        /// </summary>
        /// <param name="blipFillProperties">Properties of the image to create</param>
        /// <param name="imagePart">Image part associated with the attributes</param>
        public ImageFillContainer(BlipFill blipFillProperties, ImagePart imagePart)
        {
            this.Image = imagePart;
            this.BlipFill = blipFillProperties;
        }

        /// <summary>
        /// Helper for the copy constructor
        /// </summary>
        /// <param name="toCopy">Image container to copy</param>
        private ImageFillContainer(ImageFillContainer toCopy)
            : base(toCopy)
        {
            // The image part and BlipFill are shared with the source, not copied; only the brush
            // is cloned by the base constructor.
            this.Image = toCopy.Image;
            this.BlipFill = toCopy.BlipFill;
        }

        /// <summary>
        /// Determines if the ImageFillContainer is valid
        /// </summary>
        public bool BlipFillIsValid
        {
            get
            {
                return this.Image != null && this.BlipFill != null;
            }
        }

        /// <summary>
        /// Property to get and set the image
        /// </summary>
        public ImagePart Image
        {
            get { return imagePart; }
            private set { imagePart = value; }
        }

        /// <summary>
        /// Properties of the image being set
        /// </summary>
        public BlipFill BlipFill
        {
            get { return blipFill; }
            private set { blipFill = value; }
        }

        /// <summary>
        /// Creates a new instance of the image fill container that is a copy of the original
        /// </summary>
        public ImageFillContainer Clone()
        {
            return new ImageFillContainer(this);
        }

        /// <summary>
        /// Helper function to find opacity of image
        /// </summary>
        /// <returns>Picture opacity level</returns>
        public double GetImageOpacity()
        {
            if (this.BlipFill != null)
            {
                // The first AlphaModulationFixed under the blip wins; without one the image is
                // fully opaque.
                foreach (OpenXmlElement blipElement in this.BlipFill.Blip.Elements())
                {
                    var alphaMod = blipElement as AlphaModulationFixed;
                    if (alphaMod != null)
                    {
                        return ST_Percentage.PercentValue(alphaMod.Amount);
                    }
                }
            }

            return 1.0;
        }

        /// <summary>
        /// Helper function to get image fill properties
        /// </summary>
        /// <param name="compositeElement">Image to find properties for</param>
        public void GetImageFillProperties(OpenXmlCompositeElement compositeElement)
        {
            // Each child goes through UpdateBrush in document order, so a later fill element
            // overrides an earlier one.
            foreach (OpenXmlElement element in compositeElement.Elements())
            {
                UpdateBrush(element);
            }
        }
    }
}
