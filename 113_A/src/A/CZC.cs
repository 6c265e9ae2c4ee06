using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using Color = System.Windows.Media.Color;

namespace A
{
    /// <summary>
    /// A fill of a PowerPoint shape or line: its colour K (solid or gradient, resolved against a
    /// theme), or no fill. The line style SCD and the theme fills DZC build on it.
    /// </summary>
    internal class CZC
    {
        protected CZC()
        {
            K = new XGD();
        }

        protected CZC(CZC source)
        {
            K = source.K != null ? source.K.E() : null;
            IsNoFill = source.IsNoFill;
        }

        public XGD K { get; private set; }

        public bool IsNoFill { get; private set; }

        /// <summary>
        /// The colour of the fill in theme, null when it has none.
        /// </summary>
        public Color? L(WSC theme)
        {
            return K != null ? K.F(theme) : null;
        }

        /// <summary>
        /// The brush of the fill in theme over bounds.
        /// </summary>
        public Brush M(WSC theme, Rect bounds, double rotation)
        {
            return K != null ? K.G(theme, bounds, rotation) : null;
        }

        /// <summary>
        /// Takes the fill of element: a no, solid or gradient fill, or the first of these among the
        /// children of a properties element (such as a line's). Other elements leave the fill as it
        /// is; pattern and group fills only clear the no-fill flag.
        /// </summary>
        public void N(OpenXmlElement element)
        {
            if (element == null)
                return;

            if (element is NoFill)
            {
                K = new XGD();
                IsNoFill = true;
                return;
            }

            SolidFill solidFill = element as SolidFill;
            if (solidFill != null)
            {
                K = new XGD(solidFill);
                IsNoFill = false;
                return;
            }

            GradientFill gradientFill = element as GradientFill;
            if (gradientFill != null)
            {
                K = new XGD(gradientFill);
                IsNoFill = false;
                return;
            }

            // A style reference names the theme style's colour: merged into the fill read so far.
            StyleMatrixReferenceType reference = element as StyleMatrixReferenceType;
            if (reference != null)
            {
                if (K == null) K = new XGD(reference); else K.H(reference);
                return;
            }

            if (element is PatternFill || element is GroupFill)
            {
                IsNoFill = false;
                return;
            }

            if (!(element is BlipFill))
                foreach (OpenXmlElement child in element.Elements())
                    if (child is NoFill || child is SolidFill || child is GradientFill || child is PatternFill || child is GroupFill)
                    {
                        N(child);
                        return;
                    }
        }
    }
}
