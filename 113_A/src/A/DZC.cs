using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;

namespace A
{
    /// <summary>
    /// A fill of a theme's fill or background list: a colour fill, or a picture (Image, from the
    /// relationship of its blip).
    /// </summary>
    internal class DZC : CZC
    {
        public DZC(OpenXmlElement fill, ThemePart theme)
        {
            N(fill);

            BlipFill blipFill = fill as BlipFill;
            // Without a theme part the picture cannot be found, so the fill has no image.
            if (blipFill != null && theme != null && blipFill.Blip != null && blipFill.Blip.Embed != null)
            {
                Image = theme.GetPartById(blipFill.Blip.Embed) as ImagePart;
                BlipFill = blipFill;
            }
        }

        public DZC(BlipFill blipFill, ImagePart image)
        {
            Image = image;
            BlipFill = blipFill;
        }

        private DZC(DZC source)
            : base(source)
        {
            Image = source.Image;
            BlipFill = source.BlipFill;
        }

        public ImagePart Image { get; private set; }

        public BlipFill BlipFill { get; private set; }

        /// <summary>
        /// True when the fill is a picture (its image part was found).
        /// </summary>
        public bool P
        {
            get { return Image != null; }
        }

        /// <summary>
        /// The opacity of the picture: the blip's fixed alpha (alphaModFix), 1 when it has none.
        /// </summary>
        public double R()
        {
            AlphaModulationFixed alpha = BlipFill != null && BlipFill.Blip != null ? BlipFill.Blip.GetFirstChild<AlphaModulationFixed>() : null;
            if (alpha == null || alpha.Amount == null)
                return 1.0;

            return TSC.Pct(alpha.Amount.Value);
        }

        public DZC Clone()
        {
            return new DZC(this);
        }
    }
}
