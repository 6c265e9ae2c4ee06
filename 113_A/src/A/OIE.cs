using System.Xml;

namespace A
{
    /// <summary>
    /// The SVG document of one page: an XmlDocument whose elements are JSD (the root svg element
    /// UME), made with the page settings TN (size and margins).
    /// </summary>
    internal class OIE : XmlDocument
    {
        private readonly GIE settings;

        public OIE(GIE settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// The page settings the document was made with.
        /// </summary>
        public GIE TN
        {
            get { return settings; }
        }

        /// <summary>
        /// The root svg element.
        /// </summary>
        public XmlElement SN
        {
            get { return DocumentElement; }
        }

        /// <summary>
        /// Set when the page is a fixed page (a slide), whose size does not follow its content.
        /// </summary>
        public bool UQ { get; set; }

        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            if (localName == WLD.B(22600))
                return new UME(prefix, localName, namespaceURI, this);

            return new JSD(prefix, localName, namespaceURI, this);
        }
    }
}
