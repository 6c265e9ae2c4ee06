using ImageGear.ART;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// What the mark renderers and hit testers draw with besides the marks: the surface, how the
    /// annotation page measures (AspectKind), the resolution of the image under it and whether the mark drawn is
    /// selected.
    /// </summary>
    internal abstract class ZC
    {
        private readonly IP component;

        protected ZC(IP component)
        {
            this.component = component;
        }

        public IP Component
        {
            get { return component; }
        }

        public ImGearARTAspectKind AspectKind { get; set; }

        public ImGearResolution ImageResolution { get; set; }

        /// <summary>
        /// Whether the mark being drawn is selected.
        /// </summary>
        public bool IsMarkSelected { get; set; }
    }
}
