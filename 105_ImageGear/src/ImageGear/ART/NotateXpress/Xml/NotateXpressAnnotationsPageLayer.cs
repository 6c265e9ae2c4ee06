namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;

    /// <summary>
    /// One layer of a page: its name, description, password and the items (marks) in it.
    /// </summary>
    public class NotateXpressAnnotationsPageLayer
    {
        public string LayerName;

        public string Description;

        public string Password;

        [XmlElementAttribute("Text", typeof(NotateXpressAnnotationsPageLayerText))]
        [XmlElementAttribute("Rectangle", typeof(NotateXpressAnnotationsPageLayerRectangle))]
        [XmlElementAttribute("Ellipse", typeof(NotateXpressAnnotationsPageLayerEllipse))]
        [XmlElementAttribute("Polygon", typeof(NotateXpressAnnotationsPageLayerPolygon))]
        [XmlElementAttribute("PolyLine", typeof(NotateXpressAnnotationsPageLayerPolyLine))]
        [XmlElementAttribute("Line", typeof(NotateXpressAnnotationsPageLayerLine))]
        [XmlElementAttribute("Freehand", typeof(NotateXpressAnnotationsPageLayerFreehand))]
        [XmlElementAttribute("Stamp", typeof(NotateXpressAnnotationsPageLayerStamp))]
        [XmlElementAttribute("Image", typeof(NotateXpressAnnotationsPageLayerImage))]
        [XmlElementAttribute("Ruler", typeof(NotateXpressAnnotationsPageLayerRuler))]
        [XmlElementAttribute("BlockHighlight", typeof(NotateXpressAnnotationsPageLayerBlockHighlight))]
        [XmlElementAttribute("Note", typeof(NotateXpressAnnotationsPageLayerNote))]
        [XmlElementAttribute("Protractor", typeof(NotateXpressAnnotationsPageLayerProtractor))]
        public object[] Items;

        [XmlAttributeAttribute()]
        public bool Visible;

        [XmlIgnoreAttribute()]
        public bool VisibleSpecified;
    }
}
