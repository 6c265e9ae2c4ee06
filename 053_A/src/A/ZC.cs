using AnnotationConversion;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// What the mark renderers and hit testers draw with besides the marks: the ART part's mark
    /// state (MarkBase: how the annotation page measures, the resolution of the image under it,
    /// whether the mark drawn is selected, the popup icon) with the surface it is drawn on.
    /// </summary>
    internal abstract class ZC : MarkBase
    {
        private readonly IP component;

        protected ZC(IP component)
            : base(null)
        {
            this.component = component;
        }

        public IP Component
        {
            get { return component; }
        }
    }
}
