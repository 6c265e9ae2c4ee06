/*
 * Pairs a GeometryElement with a stroke flag and an Open XML path fill mode. All three are set
 * once by the constructor and only read afterwards, because their setters are private. The element
 * is stored without a null check.
 */
namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class GeometryPathEffect
    {
        private GeometryElement m_Element;
        private bool m_Stroke;
        private DocumentFormat.OpenXml.Drawing.PathFillModeValues m_Fill;

        public GeometryPathEffect(GeometryElement element, bool stroke, DocumentFormat.OpenXml.Drawing.PathFillModeValues fill)
        {
            Element = element;
            Stroke = stroke;
            Fill = fill;
        }

        public GeometryElement Element
        {
            get { return m_Element; }
            private set { m_Element = value; }
        }

        public bool Stroke
        {
            get { return m_Stroke; }
            private set { m_Stroke = value; }
        }

        public DocumentFormat.OpenXml.Drawing.PathFillModeValues Fill
        {
            get { return m_Fill; }
            private set { m_Fill = value; }
        }
    }
}
