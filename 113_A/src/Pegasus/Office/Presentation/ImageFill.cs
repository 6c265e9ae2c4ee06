using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace Pegasus.Office.Presentation
{
    /// <summary> Represents an image fill block. </summary>
    internal class ImageFill : Fill
    {
        /// <summary> Constructs an image fill from a fill element. </summary>
        /// <param name="fill">     The fill. </param>
        /// <param name="theme">    The theme part holding the image. </param>
        public ImageFill(OpenXmlElement fill, ThemePart theme)
        {
            // The base class handles the non-image fill types; a blip fill is also kept here when
            // a theme part is given.
            SetFillProperty(fill); //Base processing

            BlipFill blipFill = fill as BlipFill;
            if(blipFill != null)
            {
                // Without a theme part the image cannot be resolved, so the fill stays invalid.
                if(theme != null)
                {
                    // The embedded relationship id is looked up in the theme part; a missing or
                    // non-image part leaves Image null and IsValid false.
                    OpenXmlPart part;
                    if(blipFill.Blip.Embed != null && blipFill.Blip.Embed.HasValue && theme.TryGetPartById(blipFill.Blip.Embed.Value, out part))
                        this.Image = part as ImagePart;
                    this.BlipFill = blipFill;
                }
            }
        }

        /// <summary> Constructs an image fill. </summary>
        /// <param name="blipFill"> The blip fill. </param>
        /// <param name="image">    The image. </param>
        public ImageFill(BlipFill blipFill, ImagePart image)
        {
            // This constructor does not call SetFillProperty, so IsNoFill stays false.
            this.Image = image;
            this.BlipFill = blipFill;
        }

        /// <summary> Copy constructor. Constructs a new instance of the image fill. </summary>
        /// <param name="fill"> The fill. </param>
        private ImageFill(ImageFill fill)
            :base(fill)
        {
            // Image and blip are shared with the source, not copied; only FillProperty is cloned.
            this.Image = fill.Image;
            this.BlipFill = fill.BlipFill;
        }

        /// <summary> Gets a value indicating whether this image fill is valid. </summary>
        /// <value> true if valid, false if not. </value>
        public bool IsValid
        {
            get
            {
                return this.Image != null && this.BlipFill != null;
            }        
        }

        /// <summary> Gets the image. </summary>
        /// <value> The image. </value>
        public ImagePart Image { get; private set; }

        /// <summary> Gets the blip fill. </summary>
        /// <value> The blip fill. </value>
        public BlipFill BlipFill { get; private set; }

        /// <summary> Makes a deep copy of this object. </summary>
        /// <returns> A copy of this object. </returns>
        public ImageFill Clone()
        {
            return new ImageFill(this);
        }

        /// <summary> Gets the opacity of the image. </summary>
        /// <returns> The fixed alpha modulation of the blip, or 1 if there is none. </returns>
        public double GetAlpha()
        {
            if (this.BlipFill != null)
            {
                // The first fixed alpha modulation wins; a percentage amount is converted to a
                // factor.
                foreach (var element in this.BlipFill.Blip.Elements())
                {
                    AlphaModulationFixed alpha = element as AlphaModulationFixed;
                    if (alpha != null)
                        return UnitConverter.PercentToFactor(alpha.Amount.Value);
                }
            }

            return 1;
        }

        /// <summary> Sets fill properties from all child elements. </summary>
        /// <param name="properties">   The element holding the fills. </param>
        public void SetFillProperties(OpenXmlCompositeElement properties)
        {
            // The child elements are applied in order, so the last fill element wins.
            foreach (var element in properties.Elements())
            {
                SetFillProperty(element);
            }
        }
    }
}
